namespace CA301UI
{
    /// <summary>
    /// アニメーションなしの表示切替を持つビューのインターフェース
    /// </summary>
    public interface IViewEx : IView
    {
        /// <summary>アニメーションなしで表示する</summary>
        void ShowNoAnimation();

        /// <summary>アニメーションなしで非表示にする</summary>
        void HideNoAnimation();

        /// <summary>コントローラを設定する</summary>
        void SetController();
    }
}
