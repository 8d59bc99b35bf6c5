/*
 * Carries the settings for playing back one file: its path, whether sound is on, and whether
 * high-speed playback is used and at what rate. All four values are fixed by the constructor and
 * exposed read-only.
 */
namespace CA301UI
{
    /// <summary>
    /// プレビュー再生データクラス
    /// </summary>
    public class PreviewMDPData
    {
        // ファイルパス
        private string m_filePath;
        // サウンド有無
        private bool m_isSound;
        // ハイスピード
        private bool m_isHighSpeed;
        // ハイスピード再生レート
        private double m_speedRate;

        /// <summary>
        /// ファイルパス取得関数
        /// </summary>
        public string FilePath
        {
            get { return m_filePath; }
        }

        /// <summary>
        /// サウンド有無取得関数
        /// </summary>
        public bool IsSound
        {
            get { return m_isSound; }
        }

        /// <summary>
        /// ハイスピード取得関数
        /// </summary>
        public bool IsHighSpeed
        {
            get { return m_isHighSpeed; }
        }

        /// <summary>
        /// ハイスピード再生レート取得関数
        /// </summary>
        public double SpeedRate
        {
            // Returned as passed in, even when IsHighSpeed is false.
            get { return m_speedRate; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PreviewMDPData(string path, bool isSound, bool isHighSpeed, double speedRate)
        {
            // Arguments are stored without checks, so a null path or any rate value is accepted.
            m_filePath = path;
            m_isSound = isSound;
            m_isHighSpeed = isHighSpeed;
            m_speedRate = speedRate;
        }
    }
}
