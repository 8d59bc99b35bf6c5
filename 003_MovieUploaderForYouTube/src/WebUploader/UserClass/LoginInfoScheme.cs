/*
 * Defines the XML shape of saved sign-in details for XmlSerializer: a root element named Selnevel
 * holds one LoginInfo child. The user ID and password are written as attributes of that child, and
 * the current sign-in state stays in memory only. Both classes keep public parameterless
 * constructors, which XmlSerializer needs in order to read the file back.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace WebUploader.UserClass
{
    /// <summary>
    /// ログイン情報スキーマクラス
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Selnevel")]
    public class LoginInfoScheme
    {
        #region Private Properties

        /// <summary>ログイン情報</summary>
        private LoginInfo _LoginInfo;
        #endregion

        /// <summary>
        /// ログイン情報スキーマ
        /// </summary>
        public LoginInfoScheme()
		{
		}

        /// <summary>
        /// ログイン情報スキーマ
        /// </summary>
        public LoginInfoScheme(LoginInfo info)
        {
            // Keeps the given reference; null is accepted and leaves the LoginInfo element out of
            // the written XML.
            _LoginInfo = info;
        }

        #region Public Properties

        /// <summary>
        /// ログイン情報プロパティ
        /// </summary>
        [XmlElement(ElementName = "LoginInfo")]
        public LoginInfo LoginInfoElement
        {
            get { return _LoginInfo; }
            set { _LoginInfo = value; }
        }
        #endregion
    }

    /// <summary>
    /// ログイン情報クラス
    /// </summary>
    /// <remarks>ログイン情報を記録保持</remarks>
    [Serializable]
    public class LoginInfo
    {
        /// <summary>ユーザID属性</summary>
        private string _userID;

        /// <summary>ユーザPass属性</summary>
        private string _pass;

        /// <summary>現在のログイン状況</summary>
        private bool _isLogin;

        /// <summary>ユーザID プロパティ</summary>
        [XmlAttribute(AttributeName = "UserID")]
        public string UserID
        {
            // A null UserID is written as no UserID attribute at all and reads back as null.
            get { return _userID; }
            set { _userID = value; }
        }

        /// <summary>ユーザPass プロパティ</summary>
        [XmlAttribute(AttributeName = "Pass")]
        public string Pass
        {
            get { return _pass; }
            set { _pass = value; }

        }

        /// <summary>
        /// 現在のログイン状況
        /// </summary>
        [XmlIgnore()]
        public bool IsLogin
        {
            // XmlIgnore keeps this value out of the file, so after loading it is false until
            // something sets it.
            get { return _isLogin; }
            set { _isLogin = value; }

        }
    }
}
