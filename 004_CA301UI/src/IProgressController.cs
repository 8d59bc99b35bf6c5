namespace CA301UI
{
    /// <summary>
    /// 進捗を表示するビューのインターフェース
    /// </summary>
    public interface IProgressController
    {
        /// <summary>
        /// 進捗を設定する
        /// </summary>
        /// <param name="count">処理済み件数</param>
        /// <param name="totalNum">総件数</param>
        void SetProgress(int count, int totalNum);
    }
}
