/*
 * A modal login dialog that collects a user ID and password, enables Login only when both are
 * non-empty, and passes them to a callback set through LoginDel. The Login button carries
 * DialogResult.OK, so a click both runs the callback and starts closing the form. FormClosing then
 * cancels that close when the callback returned false, which keeps the dialog open for another
 * try. Cancel resets the flag so that its own close goes through. Texts come from a resource table
 * and are tripled in long-string mode. The top gradient band and the white border are painted by
 * hand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using MovieUploaderForYouTube.Resource;
using MovieUploaderForYouTube.UserClass;

namespace MovieUploaderForYouTube
{
    public partial class LoginDialog : Form
    {
        private const string CREATE_ACCOUNT_URL = "http://www.YouTube.com/create_account";
        /// <summary>
        /// Height in pixels of the gradient band that OnPaint fills, measured from the top of the
        /// client area.
        /// </summary>
        private const int GRADATION_HEIGHT = 151;
        private const int FRAME_WIDTH = 1;
        private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";

        public delegate bool loginDelegate(object sender, string loginID, string pass);

        private Dictionary<string, object> m_ResourceDic = new Dictionary<string, object>();
        private loginDelegate m_loginDelegate;
        private bool m_isLongString;
        /// <summary>
        /// FormClosing reads this flag, and false blocks the next close. It starts true so the
        /// dialog can close before any login attempt. Every Login click rewrites it, and Cancel
        /// resets it.
        /// </summary>
        private bool m_isClose = true;

        public LoginDialog(bool isLongString)
        {
            m_isLongString = isLongString;
            InitializeComponent();

            // Any exception while loading texts is swallowed. Controls assigned before the failure
            // show localized text, and the rest keep their designer placeholder texts.
            try
            {
                SetString();
            }
            catch
            {
            }

            StartPosition = FormStartPosition.CenterParent;

            this.linkLabel.TabStop = false;

            this.textBox_ID.Focus();

            ImeMode = ImeMode.Disable;

            // This runs once here because the TextChanged handlers fire only on later edits. With
            // both boxes empty, it leaves Login disabled.
            UpdateLogin();
        }

        #region 文字列の取得
        private void SetString()
        {
            const string RESOURCES = "MovieUploaderForYouTube.Resource.Localization";
            ResourceManager localize;
            Assembly myAssembly;

            myAssembly = Assembly.GetEntryAssembly();
            // The table is looked up under this base name in the entry assembly. A missing table
            // throws, and the constructor's catch absorbs it.
            localize = new ResourceManager(RESOURCES, myAssembly);
            this.Text = GetString((string)localize.GetObject("LOGIN_TITLE"));
            button_Login.Text = GetString((string)localize.GetObject("COMMON_LOGIN"));
            button_Cancel.Text = GetString((string)localize.GetObject("COMMON_CANCEL"));
            label_PleaseInput.Text = GetString((string)localize.GetObject("LOGIN_LABEL_INPUT"));
            label_Guidance.Text = GetString((string)localize.GetObject("LOGIN_LABEL_REGIST"));
            linkLabel.Text = GetString((string)localize.GetObject("LOGIN_LINKLABEL_REGIST"));
            label_ID.Text = GetString((string)localize.GetObject("LOGIN_LABEL_USERID"));
            label_Pass.Text = GetString((string)localize.GetObject("LOGIN_LABEL_PASSWORD"));
            checkBox_Save.Text = GetString((string)localize.GetObject("LOGIN_CHECKBOX_SAVE"));
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // 上部に帯を描く
            Rectangle _gradiationRect = new Rectangle(
                0,
                0,
                ClientSize.Width,
                GRADATION_HEIGHT);
            // グラデーションのクラス
            LinearGradientBrush _backBrush = new LinearGradientBrush(
                _gradiationRect, Color.FromArgb(180, 180, 180),
                Color.FromArgb(120, 120, 120),
                LinearGradientMode.Vertical);
            try
            {
                // ↑で定義した領域(_gradiationRect)を↑で定義したグラデーション(_backBrush)を使って塗りつぶしちゃえ
                e.Graphics.FillRectangle(_backBrush, _gradiationRect);
            }
            finally
            {
                // sanity check
                if (_backBrush != null)
                {
                    _backBrush.Dispose();
                }
            }

            // 白い枠
            Rectangle _defBackRect = this.ClientRectangle;
            // 幅を変える
            _defBackRect.Width = _defBackRect.Width - FRAME_WIDTH;
            // 高さを変える
            _defBackRect.Height = _defBackRect.Height - FRAME_WIDTH;
            // The rectangle was shrunk by the pen width because DrawRectangle draws the right and
            // bottom edges at X+Width and Y+Height. For a 552 by 367 client area the border spans
            // 0..551 and 0..366, so all four sides stay visible.
            Pen _framePen = new Pen(Color.White);
            try
            {
                _framePen.Width = FRAME_WIDTH;
                e.Graphics.DrawRectangle(_framePen,
                    _defBackRect);
            }
            finally
            {
                if (_framePen != null)
                {
                    _framePen.Dispose();
                }
            }
        }

        #region プロパティ
        public string ID
        {
            get
            {
                return this.textBox_ID.Text;
            }
            set
            {
                this.textBox_ID.Text = value;
            }
        }

        public string Pass
        {
            get
            {
                return this.textBox_Pass.Text;
            }
            set
            {
                this.textBox_Pass.Text = value;
            }
        }

        public bool CheckBox
        {
            get
            {
                return this.checkBox_Save.Checked;
            }
            set
            {
                this.checkBox_Save.Checked = value;
            }
        }

        /// <summary>
        /// This property is write-only. When it is left unset, a Login click closes and disposes
        /// the dialog without checking anything.
        /// </summary>
        public loginDelegate LoginDel
        {
            set
            {
                m_loginDelegate = value;
            }
        }
        #endregion

        #region テキストの中身が変わったら呼ばれる
        private void textBox_ID_TextChanged(object sender, EventArgs e)
        {
            UpdateLogin();
        }

        private void textBox_Pass_TextChanged(object sender, EventArgs e)
        {
            UpdateLogin();
        }

        /// <summary>
        /// Login is enabled only when both boxes hold at least one character. Whitespace counts, so
        /// a single space in each box is enough.
        /// </summary>
        private void UpdateLogin()
        {
            if ((0 != this.textBox_ID.Text.Length)
                && (0 != this.textBox_Pass.Text.Length))
            {
                this.button_Login.Enabled = true;
            }
            else
            {
                this.button_Login.Enabled = false;
            }
        }
        #endregion

        #region アカウント作成のリンク
        /// <summary>
        /// A right click returns without action. Otherwise the account page is opened through the
        /// shell's default handler, and any failure to start it shows a browser-setting error
        /// dialog instead of throwing.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UIError _error = new UIError();
            UIErrorDialog _errorDialog = new UIErrorDialog(m_isLongString);
            if (e.Button == MouseButtons.Right)
            {
                return;
            }


            try
            {
                Process.Start(CREATE_ACCOUNT_URL);
            }
            catch
            {
                _error.SetError(ErrorComponentID.UI,
                    UIErrorID.ERR_WRONG_BROWSER_SETTING);
                _errorDialog.SetDialog(_error);
                _errorDialog.ShowDialog_custom();
                _errorDialog.Dispose();
            }
        }
        #endregion

        #region ログインしたい
        private void button_Login_Click(object sender, EventArgs e)
        {
            if (m_loginDelegate == null)
            {
                Close();
                Dispose();

                return;
            }

            // The callback's result decides whether the OK-driven close that follows this click is
            // allowed. True lets the dialog close with DialogResult.OK; false keeps it open.
            m_isClose = m_loginDelegate(this, this.textBox_ID.Text,
                this.textBox_Pass.Text);
        }
        #endregion

        #region ログイン画面を閉じる
        private void LoginDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the last attempt failed, any close request is vetoed, and focus returns to the
            // ID box for re-entry.
            if (!m_isClose)
            {
                this.textBox_ID.Focus();
                e.Cancel = true;
            }
        }
        #endregion

        #region ログイン画面を閉じる
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Clears a failed-login block so that FormClosing does not veto the close set off by
            // the Cancel button's DialogResult.Cancel.
            m_isClose = true;
        }
        #endregion

        #region 長い文字列
        private string GetString(string tmp)
        {
            // In long-string mode each text is tripled, for example "Login" becomes
            // "LoginLoginLogin", to show how the AutoEllipsis labels handle overflow.
            if (m_isLongString)
            {
                return DebugModeClass.SetDebugMode4LongString(tmp);
            }

            return tmp;
        }
        #endregion
    }
}
