/*
 * Enumerates the screens the program can open first, numbered from ToolMenu at 0 upward in
 * declared order.
 */
namespace CA301UI
{
    /// <summary>
    /// 起動時に表示する画面(設定ファイルへは名前で保存される)
    /// </summary>
    public enum StartView
    {
        ToolMenu = 0,
        AutoTransfer_Untrans,
        AutoTransfer_All,
        OrganizeImage,
        CameraToPC,
        Print,
        Muy,
        MyCamera_Image,
        MyCamera_Sound,
        MyCamera_Theme,
    }
}
