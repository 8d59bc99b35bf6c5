namespace CA301UI
{
    /// <summary>
    /// アプリケーションレジストリ情報
    /// </summary>
    public interface IAppRegistryInfo
    {
        /// <summary>インストール済みか</summary>
        bool IsInstalled { get; }

        /// <summary>実行ファイルパス</summary>
        string ExePath { get; }
    }

    /// <summary>
    /// アプリケーションレジストリ情報（MUY用）
    /// </summary>
    public interface IAppRegistryInfo4MUY : IAppRegistryInfo
    {
        /// <summary>制限情報XMLのパス</summary>
        string LimitedXmlPath { get; }

        /// <summary>制限情報XMLのバージョン</summary>
        string LimitedXmlVersion { get; }

        /// <summary>制限情報XMLのバージョンを設定する</summary>
        void SetLimitedXmlVersion(string version);
    }
}
