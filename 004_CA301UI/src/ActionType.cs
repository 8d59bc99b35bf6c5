/*
 * Defines the kinds of work a view asks MainWindow_Controller to do, the callback that reports
 * completion with a result that differs per action, and the event signature carrying both.
 */
namespace CA301UI
{
    /// <summary>
    /// ビューからMainWindow_Controllerへ依頼する処理の種類
    /// </summary>
    public enum ActionType
    {
        Menu_AllTrans,
        Menu_UnTrans,
        SelectTrans,
        PC2Camera,
        RotateAngle_Right,
        RotateAngle_Left,
        Protect,
        Unprotect,
        Delete,
        TransMuy,
    }

    /// <summary>
    /// 処理完了の通知(結果は処理ごとに異なる)
    /// </summary>
    public delegate void ActionComplete(object result);

    /// <summary>
    /// 処理依頼のイベント
    /// </summary>
    public delegate void ParentActionEvent(object sender, ActionType actionType, ActionComplete actionComplete);
}
