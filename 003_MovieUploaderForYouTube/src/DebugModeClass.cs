/*
 * Decodes an integer of bit flags into four debug switches. In show-all mode it adds a button that
 * opens the program's dialogs one after another with dummy data, so their layout can be checked.
 * The constructor reads the flags once, and the read-only properties expose them. The button
 * handler passes the long-string switch into every dialog it builds. SetShowAllDialogsMode must be
 * called after construction to place that button on the parent control given to the constructor.
 * Dialogs call the static tripling helper to lengthen their texts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using MovieUploaderForYouTube.UserClass;

namespace MovieUploaderForYouTube
{
    #region 共有するクラス
    class DebugModeClass
    {
        #region 内部設定用のパラメータ
        /// <summary>
        /// Each mode is a single bit, so modes combine with bitwise OR. NO_DEBUG is zero and sets
        /// no switch.
        /// </summary>
        public enum DebugMode
        {
            NO_DEBUG = (0 << 0),    // debug mode では無い
            LONG_STRING_MODE = (1 << 0),    // 日本語を長くして、点検
            SHOW_ALL_DIALOGS_MODE = (1 << 1),    // すべてのダイアログを表示
            DUMMY_UPLOADE_MODE = (1 << 2),    // アップロードした体で、ネットに繋がず、点検を行う
            CONFIDENTIAL_MOV_MODE = (1 << 3),    // 疎通確認の為、各種データを出力する
        }

        /// <summary>
        /// Kept from the constructor because SetShowAllDialogsMode adds the debug button to this
        /// control later.
        /// </summary>
        private Control m_ParentControl;
        private Button m_DebugButton;

        private bool m_isLongStringMode;
        private bool m_isShowAllDialogsMode;
        private bool m_isDummyUploadMode;
        private bool m_isConfidentialMovMode;

        /// <summary>
        /// Tests each bit of op separately. For example, op 5 (binary 101) sets long-string and
        /// dummy-upload mode, op 0 sets none, and -1 sets all four. Bits above the four defined
        /// ones are ignored.
        /// </summary>
        public DebugModeClass(Control ParentControl, int op)
        {
            m_ParentControl = ParentControl;

            // The masked value is either 0 or the bit itself and never negative, so the
            // greater-than-zero test is a plain is-set check.
            if (0 < (op & (int)DebugMode.LONG_STRING_MODE))
            {
                m_isLongStringMode = true;
            }

            if (0 < (op & (int)DebugMode.SHOW_ALL_DIALOGS_MODE))
            {
                m_isShowAllDialogsMode = true;
            }

            if (0 < (op & (int)DebugMode.DUMMY_UPLOADE_MODE))
            {
                m_isDummyUploadMode = true;
            }

            if (0 < (op & (int)DebugMode.CONFIDENTIAL_MOV_MODE))
            {
                m_isConfidentialMovMode = true;
            }
        }
        #endregion

        #region 内部の処理用
        public bool isLONG_STRING_MODE
        {
            get
            {
                return m_isLongStringMode;
            }
        }

        public bool isSHOW_ALL_DIALOG_MODE
        {
            get
            {
                return m_isShowAllDialogsMode;
            }
        }

        public bool isDUMMY_UPLOAD_MODE
        {
            get
            {
                return m_isDummyUploadMode;
            }
        }

        public bool isCONFIDENTIAL_MOV_MODE
        {
            get
            {
                return m_isConfidentialMovMode;
            }
        }
        #endregion

        #region ボタンを発生させる
        /// <summary>
        /// Each call creates and adds another button and overwrites the stored reference, so two
        /// calls leave two buttons in the same place. The button sits at 300,500 in the parent's
        /// client coordinates and shows only if the parent is large enough.
        /// </summary>
        public void SetShowAllDialogsMode()
        {
            m_DebugButton = new Button();
            m_DebugButton.Size = new Size(200, 40);
            m_DebugButton.Location = new Point(300, 500);
            m_DebugButton.Click += new EventHandler(m_DebugButton_Click);

            m_ParentControl.Controls.Add(m_DebugButton);
        }
        #endregion

        #region ダイアログを全部表示する
        /// <summary>
        /// Shows each dialog modally in a fixed order, so the next one appears only after the
        /// previous one is closed. The order is login, consent, progress, eight completion
        /// variants, version, then the error dialogs. Each dialog is closed and disposed before the
        /// next is built.
        /// </summary>
        private void m_DebugButton_Click(object sender, EventArgs e)
        {
            // テストするダイアログのクラス
            LoginDialog _LoginDialog;
            CompletionDialog _CompletionDialog;
            ConsentDialog _ConsentDialog;
            ProgressDialog _ProgressDialog;
            VersionDialog _VersionDialog;
            UIErrorDialog _errorDialog;

            // LoginDialog
            _LoginDialog = new LoginDialog(this.isLONG_STRING_MODE);
            // Shown with no login callback, so pressing Login here closes and disposes the dialog
            // from inside its own click handler.
            _LoginDialog.ShowDialog();
            if (_LoginDialog != null)
            {
                _LoginDialog.Close();
                _LoginDialog.Dispose();
                _LoginDialog = null;
            }
                
            // ConsentDialog
            _ConsentDialog = new ConsentDialog(this.isLONG_STRING_MODE, "dummy");
            _ConsentDialog.ShowDialog();

            if (_ConsentDialog != null)
            {
                _ConsentDialog.Close();
                _ConsentDialog.Dispose();
                _ConsentDialog = null;
            }
            
            // プログレスダイアログ
            _ProgressDialog = new ProgressDialog(this.isLONG_STRING_MODE);
            // ControlBox is switched on so this preview can be closed from the title bar; the
            // progress values set next are dummy inputs.
            _ProgressDialog.ControlBox = true;
            _ProgressDialog.Reset();
            _ProgressDialog.SetProgressInfo(10000L, 100);
            _ProgressDialog.ShowDialog();

            if (_ProgressDialog != null)
            {
                _ProgressDialog.Close();
                _ProgressDialog.Dispose();
                _ProgressDialog = null;
            }

            // CompletionDialog
            #region CompletionDialog
            _CompletionDialog = new CompletionDialog(this.isLONG_STRING_MODE);

            // The same five dummy names feed every completion variant below.
            List<string> _movieNameAry = new List<string>();
            string[] tmp = {
                            "dummy01",
                            "dummy02",
                            "dummy03",
                            "dummy04",
                            "dummy05"
                           };
            _movieNameAry.AddRange(tmp);

            // One instance is reconfigured before each ShowDialog. This works because a form
            // closed after ShowDialog is hidden, not disposed. The eight views cover success, fail
            // and warning with both boot types, plus fail and warning again with
            // DialogResult.Cancel.
            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.SUCCESS,
                BootManager.BootTypes.NORMAL,
                false,
                _movieNameAry, DialogResult.OK);
            _CompletionDialog.ShowDialog();
            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.SUCCESS,
                BootManager.BootTypes.OTHER,
                false,
                _movieNameAry, DialogResult.OK);
            _CompletionDialog.ShowDialog();
            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.FAIL,
                BootManager.BootTypes.NORMAL,
                false,
                _movieNameAry, DialogResult.OK);
            _CompletionDialog.ShowDialog();
            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.FAIL,
                BootManager.BootTypes.OTHER,
                false,
                _movieNameAry, DialogResult.OK);
            _CompletionDialog.ShowDialog();
            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.FAIL,
                BootManager.BootTypes.OTHER,
                false,
                _movieNameAry, DialogResult.Cancel);
            _CompletionDialog.ShowDialog();

            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.WARNING,
                BootManager.BootTypes.NORMAL,
                false,
                _movieNameAry, DialogResult.OK);
            _CompletionDialog.ShowDialog();
            _CompletionDialog.SetCompletionDialog(
                CompletionDialog.CompletionType.WARNING,
                BootManager.BootTypes.OTHER,
                false,
                _movieNameAry, DialogResult.OK);
            _CompletionDialog.ShowDialog();
            _CompletionDialog.SetCompletionDialog(
                 CompletionDialog.CompletionType.WARNING,
                 BootManager.BootTypes.OTHER,
                 false,
                 _movieNameAry, DialogResult.Cancel);
            _CompletionDialog.ShowDialog();
            if (_CompletionDialog != null)
            {
                _CompletionDialog.Close();
                _CompletionDialog.Dispose();
                _CompletionDialog = null;
            }
            #endregion

            _VersionDialog = new VersionDialog(this.isLONG_STRING_MODE);
            _VersionDialog.ShowDialog();

            if (_VersionDialog != null)
            {
                _VersionDialog.Close();
                _VersionDialog.Dispose();
                _VersionDialog = null;
            }

           // 1.00.00以降のエラーダイアログの新ルール
            // Login_Fault
            _errorDialog = new UIErrorDialog(this.isLONG_STRING_MODE, true);
            UIError _userInfo = new UIError();
            _userInfo.SetError(ErrorComponentID.UI,
                UIErrorID.ERROR_LOGIN_IS_FAULT);
            _errorDialog.SetDialog(_userInfo);
            _errorDialog.ShowDialog_custom();

            if (_errorDialog != null)
            {
                _errorDialog.Close();
                _errorDialog.Dispose();
                _errorDialog = null;
            }

            // 他のやつ
            _errorDialog = new UIErrorDialog(this.isLONG_STRING_MODE);
            UIError _userInfo2 = new UIError();
            // One dialog and one UIError are reused. Each pass overwrites the error id and sets
            // the dialog again, so the twelve messages appear one at a time in array order.
            UIErrorID[] _errAry_2 = {
                                     UIErrorID.ERROR_ADD_OVER_MAX_FILE_NUM,
                                     UIErrorID.ERROR_ADD_NOT_UPLOADABLE_LIMIT,
                                     UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE,
                                     UIErrorID.ERROR_LOGIN_CANNOT_GET_INFO,
                                     UIErrorID.ERROR_NOT_CONNECT_NETWORK,
                                     UIErrorID.ERROR_STARTING_VIA_CW,
                                     UIErrorID.ERROR_STARTING_OTHER_EXE_GET_READY,
                                     UIErrorID.ERR_WRONG_BROWSER_SETTING,
                                     UIErrorID.ERR_PROHIBIT_TEXT_INPUT,
                                     UIErrorID.ERR_SHORT_TEXT_INPUT,
                                     UIErrorID.ERR_ONLY_SPACE_TAB_TEXT_INPUT,
                                     UIErrorID.ERR_NOT_UPLOADABLE_TEXT_INPUT,
                                    };

            foreach (UIErrorID _id in _errAry_2)
            {
                _userInfo2.SetError(ErrorComponentID.UI, _id);
                _errorDialog.SetDialog(_userInfo2);
                _errorDialog.ShowDialog_custom();
            }

            if (_errorDialog != null)
            {
                _errorDialog.Close();
                _errorDialog.Dispose();
                _errorDialog = null;
            }
        }
        #endregion

        #region 長い文字列の生成
        /// <summary>
        /// Returns the text three times over; for example, "Cancel" gives "CancelCancelCancel". A
        /// null input yields an empty string, because C# string concatenation treats null as empty.
        /// </summary>
        public static string SetDebugMode4LongString(string temp)
        {
            return (temp + temp + temp);
        }
        #endregion
    }
    #endregion
}
