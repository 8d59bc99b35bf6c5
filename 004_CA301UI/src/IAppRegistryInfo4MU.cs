namespace CA301UI {
    /// <summary>
    /// アプリケーションレジストリ情報（MU用）
    /// </summary>
    public interface IAppRegistryInfo4MU : IAppRegistryInfo {
        /// <summary>
        /// インポーター実行ファイルパス
        /// </summary>
        string ImporterExePath { get; }
    }
}
