using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Resources;
using System.Drawing;
using System.Drawing.Drawing2D;
using ActionServiceFramework.UserInfo;

namespace MovieUploaderForYouTube
{
    /// <summary>
    /// バージョン情報画面クラス
    /// </summary>
    public partial class VersionDialog : Form
    {
        #region Fileds

        // 定数
        private const int GRADATION_HEIGHT = 151; // 図形描画で使用するグラデーション描画幅
        /// <summary>
        /// OnPaint subtracts this from the client width and height so the frame's right and bottom
        /// edges stay inside the client area.
        /// </summary>
        private const int FRAME_WIDTH = 1;        // 図形描画で使用する枠線の太さ
        private const string SPACE = " ";         // 空白文字列
        // 注：当該名前空間を変更した場合には本値もあわせて変更のこと。
        private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";

        // 文字列が長い場合に、デバッグで実行しているかどうか
        private bool m_isLongString;

        // 文言格納用辞書
        private System.Collections.Generic.Dictionary<string, object> m_ResourceDic = new System.Collections.Generic.Dictionary<string, object>();

        #endregion

        /// <summary>
        /// バージョン情報を表示するダイアログのコンストラクタ
        /// </summary>
        /// <param name="isLongString">文字列の長さを、デバッグで調整するかどうか</param>
        /// <remarks>バージョン情報ダイアログの初期化を行います。</remarks>
        public VersionDialog(bool isLongString)
        {
            // Must be set before SetString runs in this constructor, because GetString reads it.
            m_isLongString = isLongString;

            InitializeComponent();

            // 画面表示文字列の作成
            try
            {
                // Any exception is swallowed; the steps already done stay applied, and the rest
                // keep their designer placeholder text, such as label_Version.
                SetString();
            }
            catch { }

            // Takes effect when the dialog is shown with ShowDialog.
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// 画面項目値の設定を行います。
        /// </summary>
        private void SetString()
        {
            // リソースファイル指定
            ResourceManager rm;
            Assembly _asm = Assembly.GetEntryAssembly();
            rm = new ResourceManager("MovieUploaderForYouTube.Resource.Localization", _asm);

            // リソースファイルから取得し、ディクショナリに格納（VersionDialog サブルーチン id情報）
            m_ResourceDic.Add("COMMON_VERSION", GetString((string)rm.GetObject("COMMON_VERSION")));                   // ダイアログ名
            // These Add calls throw on an existing key, so a second run of SetString on the same
            // dialog would fail at the first Add.
            m_ResourceDic.Add("VERSION_LABEL_VERSION", GetString((string)rm.GetObject("VERSION_LABEL_VERSION")));     // バージョン表記用
            m_ResourceDic.Add("COMMON_OK", GetString((string)rm.GetObject("COMMON_OK")));                             // OKボタン表示用


            // バージョン情報表記                     
            this.Text                   = (string)m_ResourceDic["COMMON_VERSION"];

            FileVersionInfo vi          = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            label_Version.Text          = (string)m_ResourceDic["VERSION_LABEL_VERSION"] + SPACE + vi.ProductVersion;

            AssemblyTitleAttribute ata  = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            label_AppliName.Text        = GetString(ata.Title);

            AssemblyCopyrightAttribute aca  = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
            label_Copyright.Text        = GetString(aca.Copyright);

            // ボタンの表示文言を設定する
            button_OK.Text              = (string)m_ResourceDic["COMMON_OK"];

            // ダイアログのアイコン画像設定
            Bitmap bmp = new Bitmap(_asm.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.Icon_VersionInfo.png"));
            bmp.MakeTransparent();  // 透過色設定
            pictureBox_icon.Image = bmp;
        }

        /// <summary>
        /// 指定された文字列が長い場合にデバッグによる調整をかけて長くした文字列を返します。
        /// </summary>
        /// <param name="tmp">対象文字列</param>
        /// <returns></returns>
        private string GetString(string tmp)
        {
            // When the flag is off, the input comes back unchanged, so a null from a missing
            // resource stays null.
            if (m_isLongString)
            {
                return DebugModeClass.SetDebugMode4LongString(tmp);
            }

            return tmp;
        }

        #region バージョン表示用 グラデーション設定

        /// <summary>グラデーション背景と枠線を描画する</summary>
        /// <param name="e">ペイントイベントに関連するデータ</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Base painting runs first, then the gradient and frame are drawn over the form
            // background; the child panel and the button are separate controls and cover them.
            base.OnPaint(e);

            Rectangle rect = new Rectangle(0, 0, ClientSize.Width, GRADATION_HEIGHT);
            
            // The fade runs from 180 gray (0xB4) at the top to 120 gray (0x78), which equals the
            // form BackColor of (120,120,120), so the lower edge of the 151-pixel band blends into
            // the 233-pixel-high client area.
            using (LinearGradientBrush brush = new LinearGradientBrush(
                rect, Color.FromArgb(0xB4, 0xB4, 0xB4), Color.FromArgb(0x78, 0x78, 0x78), 
                LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rect);
            }

            // With a 598x233 client area the rectangle becomes 597x232, and DrawRectangle with a
            // one-pixel pen covers x 0 to 597 and y 0 to 232, which are the last visible column
            // and row.
            rect = this.ClientRectangle;
            rect.Width = rect.Width - FRAME_WIDTH;
            rect.Height = rect.Height - FRAME_WIDTH;
            using (Pen pen = new Pen(Color.White))
            {
                pen.Width = 1.0f;
                e.Graphics.DrawRectangle(pen, rect);
            }
        }
        #endregion
    }
}
