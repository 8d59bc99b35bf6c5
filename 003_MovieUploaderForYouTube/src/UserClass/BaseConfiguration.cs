/*
 * Defines the XML shape of the settings file for XmlSerializer: a Selnevel root holding a
 * LoginInfo element and a SendCompleteDialog element, each storing its values as attributes. The
 * flags are kept as the strings "true" or "false" rather than as bools, so code that reads them
 * must compare text. Both element properties start null, and XmlSerializer leaves a null element
 * out when writing.
 */
using System;
using System.Xml.Serialization;

namespace MovieUploaderForYouTube.UserClass
{
    /// <summary>
    /// Configスキーマ
    /// </summary>
	[Serializable]
    [XmlRoot("Selnevel")]
    public class ConfigrationScheme
    {
        #region メンバ
        /// <summary>
        /// Stays null until assigned, or after loading a file that lacks the LoginInfo element.
        /// </summary>
        private LoginInfo _LoginInfo;
        private SendCompleteInfo _sendComplete;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigrationScheme()
        {
        }

        #region プロパティ

        /// <summary>
        /// ログイン情報
        /// </summary>
        [XmlElement(ElementName = "LoginInfo")]
        public LoginInfo LoginInfoElement
        {
            get { return this._LoginInfo; }
            set { this._LoginInfo = value; }
        }

        /// <summary>
        /// 送信完了ダイアログ情報
        /// </summary>
        [XmlElement(ElementName = "SendCompleteDialog")]
        public SendCompleteInfo SendCompleteElement
        {
            get { return this._sendComplete; }
            set { this._sendComplete = value; }
        }
        #endregion

    }

    /// <summary>
    /// 送信完了ダイアログ情報
    /// </summary>
    [Serializable]
    public class SendCompleteInfo
    {
        /// <summary>
        /// Written as the attribute saveFlag, the same attribute name LoginInfo uses, but on the
        /// SendCompleteDialog element.
        /// </summary>
        private string _webopenFlag;

        /// <summary>
        /// 構築
        /// </summary>
        public SendCompleteInfo()
        {
            // A new instance, or one loaded from a file without the attribute, holds the text
            // "false".
            this._webopenFlag = "false";
        }

        /// <summary>
        /// 動画一覧を開くか
        /// </summary>
        [XmlAttribute(AttributeName = "saveFlag")]
        public string WebOpenFlag
        {
            get
            {
                return this._webopenFlag;
            }
            set
            {
                this._webopenFlag = value;
            }
        }
    }

    /// <summary>
    /// ログイン情報
    /// </summary>
    [Serializable]
    public class LoginInfo
    {
        private string _saveFlag;
        private string _userID;
        private string _pass;
        /// <summary>
        /// Marked XmlIgnore, so it is never written; after loading it is always false, the value
        /// set by the constructor.
        /// </summary>
        private bool _isLogin;

        /// <summary>
        /// 構築
        /// </summary>
        public LoginInfo()
        {
            this._saveFlag = "false";
            this._userID = "";
            this._pass = "";
            this._isLogin = false;
        }

        /// <summary>
        /// ユーザーＩＤの保存
        /// </summary>
        [XmlAttribute(AttributeName = "saveFlag")]
        public string SaveFlag
        {
            get
            {
                return this._saveFlag;
            }
            set
            {
                this._saveFlag = value;
            }
        }
        /// <summary>
        /// ユーザーＩＤ
        /// </summary>
        [XmlAttribute(AttributeName = "UserID")]
        public string UserID
        {
            get
            {
                return this._userID;
            }
            set
            {
                this._userID = value;
            }
        }
        /// <summary>
        /// パスワード
        /// </summary>
        [XmlAttribute(AttributeName = "Pass")]
        public string Pass
        {
            // Written as the Pass attribute with the same text this property holds.
            get
            {
                return this._pass;
            }
            set
            {
                this._pass = value;
            }
        }

        /// <summary>
        /// ログイン状態
        /// </summary>
        [XmlIgnore]
        public bool IsLogin
        {
            get
            {
                return this._isLogin;
            }
            set
            {
                this._isLogin = value;
            }
        }
    }
}
