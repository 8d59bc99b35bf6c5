namespace CA301UI
{
    /// <summary>
    /// 画面遷移を受け持つコントローラのインターフェース
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// 指定IDの画面へ遷移する
        /// </summary>
        /// <param name="nextViewId">遷移先の画面ID</param>
        void TransView(string nextViewId);
    }

    /// <summary>
    /// 画面遷移通知のイベントハンドラ
    /// </summary>
    public delegate void TransViewEventHandler(object sender, TransViewEventArgs e);
}
