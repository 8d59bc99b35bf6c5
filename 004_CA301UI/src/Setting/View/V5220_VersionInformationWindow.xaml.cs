using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Setting.View
{
    /// <summary>
    /// 仕様バージョン情報(V5220)
    /// </summary>
    public partial class V5220_VersionInformationWindow : System.Windows.Window
    {
        #region "コンストラクタ"

        /// <summary>
        /// コンストラクタ
        /// ウィンドウの初期化 + OK ボタン押下時のイベントを登録する
        /// </summary>
        public V5220_VersionInformationWindow()
        {
            // WPF デザイナで作成した画面の初期化処理
            this.InitializeComponent();

            // OK ボタン押下時のイベント
            this.v_VersionOkButton.Click += new RoutedEventHandler(v_VersionOkButton_Click);

        }

        #endregion

        #region "メソッド・プロシージャ"

        /// <summary>
        /// バージョン情報の設定処理
        /// </summary>
        /// <param name="version">バージョン情報(C3S_Version)</param>
        public void SetVersion(string version)
        {
            v_VersionLabel.Text = version;
        }

        /// <summary>
        /// 著作権情報の設定処理
        /// </summary>
        /// <param name="copyright">著作権情報(C3S_Copyright)</param>
        public void SetCopyright(string copyright)
        {
            v_CopyrightLabel.Text = copyright;
        }
        #endregion

        #region "イベントプロシージャ"

        /// <summary>
        /// OKボタン押下時イベント
        /// 保存せずにウィンドウを閉じる
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void v_VersionOkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

    }
}
