/*
 * Reads and writes the uploader's stored settings. Login details and the send-complete option
 * round-trip as XML through configration.xml in the per-user application data folder. Boot
 * information passed in from outside is deserialized from a caller-given path and checked by
 * IsValidBootInfo before use. A pair of DES helpers turns account strings into Base64 ciphertext
 * and back using one fixed key. The two serializers are created in the constructor and dropped by
 * Dispose, so the load and save methods rely on an instance that has not been disposed.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using MovieUploaderForYouTube;
using System.Windows.Forms;

namespace MovieUploaderForYouTube.UserClass
{
	/// <summary>
	/// 設定ファイルを管理する
	/// </summary>
	internal class Setting
	{
		/// <summary>
		/// 機能の設定ファイル名
		/// </summary>
		private const string settinglFileName = "MovieUploaderForYouTube.xml";

		/// <summary>
		/// ログイン条件などの設定ファイル名
		/// </summary>
		private const string configFileName = "configration.xml";

		/// <summary>
		/// ファイルのエンコード
		/// </summary>
		private const string fileEncoding = "utf-8";

		/// <summary>
		/// 暗号化キー
		/// </summary>
		private const string ENCRYPT_KEY = "KEY_HERE";

		/// <summary>
		/// XMLシリアライザ
		/// </summary>
		private XmlSerializer m_configSerializer;
		
		/// <summary>
		/// XMLシリアライザ
		/// </summary>
		private XmlSerializer m_settingSerializer;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Setting()
		{
			m_configSerializer = new XmlSerializer( typeof( ConfigrationScheme ) );
			m_settingSerializer = new XmlSerializer( typeof( MovieUploaderBootInfo ) );
		}

		/// <summary>
		/// インスタンスを破棄する
		/// </summary>
		public void Dispose()
		{
			if( m_configSerializer != null ) {	
				m_configSerializer = null;
			}
			if( m_settingSerializer != null ) {	
				m_settingSerializer = null;
			}
		}
		
		/// <summary>
		/// ログイン条件とSendComplete時の条件を保存する
		/// </summary>
		/// <param name="info">ログイン情報</param>
		/// <param name="sendInfo">送信完了後の条件</param>
		public void SaveConfigrationXML( LoginInfo info, SendCompleteInfo sendInfo )
		{
			ConfigrationScheme conf = new ConfigrationScheme();
			// The folder is created first since FileStream does not create directories;
			// FileMode.Create truncates an existing file, and serialization errors are swallowed.
			string path = Path.Combine( GetFolderName(), configFileName );
			FileStream stream = null;
			conf.LoginInfoElement = info;
			conf.SendCompleteElement = sendInfo;
			Directory.CreateDirectory( GetFolderName() );
			using( stream = new FileStream( path, FileMode.Create ) ) {
				try {
					m_configSerializer.Serialize( stream, conf );
				}
				catch {
					// nop
				}
			}
		}
		/// <summary>
		/// ログイン条件とSendComplete時の条件を読み込む。
		/// </summary>
		/// <param name="loginInfo">ログイン情報</param>
		/// <param name="sendInfo">送信完了後の条件</param>
		public void LoadConfigrationXML( ref LoginInfo loginInfo, ref SendCompleteInfo sendInfo )
		{
			// Defaults are written before reading so the caller gets them when the file is
			// missing, and the catch restores them when the file is unreadable, of the wrong type
			// or lacks an element.
			loginInfo.Pass = "";
			loginInfo.UserID = "";
			loginInfo.SaveFlag = "false";
			sendInfo.WebOpenFlag = "true";
			
			string path = Path.Combine( GetFolderName(), configFileName );
			if( File.Exists( path ) ) {
				try {
					ConfigrationScheme conf;
					using( XmlTextReader reader = new XmlTextReader( path ) ) {
						// Clearing the resolver stops the reader from fetching external DTDs or
						// entities named in the file.
						reader.XmlResolver = null;
						conf = new ConfigrationScheme();
						conf = m_configSerializer.Deserialize( reader ) as ConfigrationScheme;
						loginInfo.Pass      = conf.LoginInfoElement.Pass;
						loginInfo.UserID    = conf.LoginInfoElement.UserID;
						loginInfo.SaveFlag  = conf.LoginInfoElement.SaveFlag;
						sendInfo.WebOpenFlag = conf.SendCompleteElement.WebOpenFlag;
					}
				}
				catch {
					// 読み込みミス上書き
					loginInfo.Pass = "";
					loginInfo.UserID = "";
					loginInfo.SaveFlag = "false";
					sendInfo.WebOpenFlag = "true";
				}
			}
		}
		
		/// <summary>
		/// 設定ファイルの削除
		/// </summary>
		public void DeleteSettingFile()
		{
			string path = Path.Combine( GetFolderName(), settinglFileName );
			File.Delete( path );
		}

		/// <summary>
		/// CWから渡されたXMLファイルから必要な情報を取得する。
		/// </summary>
		/// <param name="path">XMLのパス</param>
		/// <param name="tmpFeed">XMLの内容</param>
		/// <returns>UIError</returns>
		public UIError LoadSettingFile( string path, ref MovieUploaderBootInfo tmpFeed )
		{
			UIError err = new UIError();
			
			// A missing file and a failed deserialize both yield ERROR_STARTING_VIA_CW; on every
			// error tmpFeed is disposed and set to null, so callers must check IsError before
			// touching it.
			if( File.Exists( path ) ) {
				XmlTextReader reader = null;
				try {
					reader = new XmlTextReader( path );
					reader.XmlResolver = null;
					tmpFeed = m_settingSerializer.Deserialize( reader ) as MovieUploaderBootInfo;
					if( reader != null ) {
						reader.Close();
						reader = null;
					}
				}
				catch {
					if( reader != null ) {
						reader.Close();
						reader = null;
					}
					err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW );
					if( tmpFeed != null ) {
						tmpFeed.Dispose();
						tmpFeed = null;
					}
					return err;
				}
			}
			else {
				err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW );
			}
			if( !err.IsError ) {
				err = IsValidBootInfo( tmpFeed );
			}
		
			if( err.IsError ) {
				if( tmpFeed != null ) {
					tmpFeed.Dispose();
					tmpFeed = null;
				}
			}
			return err;
		}

		/// <summary>
		/// 渡された情報が正しいものか
		/// </summary>
		/// <param name="info">チェック対象</param>
		/// <returns>エラー結果</returns>
		private UIError IsValidBootInfo( MovieUploaderBootInfo info )
		{
			// Checks stop at the first failure. A null cache folder or path, a null coordinate
			// element, a zero height or width, or a null group list all give
			// ERROR_STARTING_VIA_CW. So does any group lacking a main name or having a null or
			// empty file list.
			UIError err = new UIError();

			// 作業用フォルダ
			if( info.StdCacheFolderElement == null || info.StdCacheFolderElement.Path == null ) {
				err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW );
				return err;
			}

			// 座標
			if( info.CoordinateElement == null
					|| info.CoordinateElement.Height == 0 || info.CoordinateElement.Width == 0 ) {
				err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW );
				return err;
			}

			// ファイル
			if( info.GroupListElement == null ) {
				err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW );
				return err;
			}
			foreach( GroupListElement Element in info.GroupListElement ) {
				if( Element.MainName == null || Element.FileListElement == null 
				|| Element.FileListElement.Count == 0 ) {
					err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW );
					return err;
				}
			}
			
			return err;
		}
		
		/// <summary>
		/// アカウント情報の暗号化
		/// </summary>
		/// <param name="str">アカウント情報の文字列</param>
		/// <returns>暗号化した文字列</returns>
		public string GetEncryptorString( string str )
		{
			byte[] bytSource   = null;
			byte[] bytKey      = null;
			byte[] encrypted   = null;
			string result      = null;
			
			try {
				// A null str makes GetBytes throw, which returns an empty string instead of
				// ciphertext.
				bytSource = Encoding.UTF8.GetBytes( str );
				bytKey    = Encoding.UTF8.GetBytes( ENCRYPT_KEY );
			}
			catch {
				result = "";
				return result;
			}

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			// The key bytes come from the UTF-8 of ENCRYPT_KEY and serve as both key and IV, so
			// GetDecryptString must use the same pair to read the output.
			des.Key = bytKey;
			des.IV  = bytKey;

			MemoryStream msEncrypt     = null;
			CryptoStream csEncrypt     = null;
			ICryptoTransform ctEncrypt = null;
			
			try {
				ctEncrypt = des.CreateEncryptor();
				msEncrypt = new MemoryStream();
				csEncrypt = new CryptoStream( msEncrypt, ctEncrypt, CryptoStreamMode.Write );
				csEncrypt.Write( bytSource, 0, bytSource.Length );
				// FlushFinalBlock writes the last padded block; with the default padding, 5 input
				// bytes become 8 ciphertext bytes and 12 Base64 characters, while exactly 8 bytes
				// grow to 16 bytes and 24 characters.
				csEncrypt.FlushFinalBlock();
				
				encrypted = msEncrypt.ToArray();
				result = Convert.ToBase64String( encrypted );
			}
			catch {
				msEncrypt = null;
				csEncrypt = null;
				result = "";
			}
			if( csEncrypt != null ) {
				csEncrypt.Dispose();
				csEncrypt = null;
			}
			if( msEncrypt != null ) {
				msEncrypt.Dispose();
				msEncrypt = null;
			}
			return result;
		}	// GetEncryptorString

		/// <summary>
		/// 暗号化されたアカウント情報の複合化
		/// </summary>
		/// <param name="str">暗号化された文字列(BASE64エンコードされている想定)</param>
		/// <returns>複合化した文字列</returns>
		public string GetDecryptString( string str )
		{
			byte[] bytSource = null;
			byte[] bytKey    = null;
			string Value     = null;

			try {
				// Input that is not valid Base64 throws here and yields an empty string.
				bytSource = Convert.FromBase64String( str );
				bytKey    = Encoding.UTF8.GetBytes( ENCRYPT_KEY );
			}
			catch {
				Value = "";
				return Value;
			}

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Key = bytKey;
			des.IV  = bytKey;

			MemoryStream msEncrypt       = null;
			CryptoStream csEncrypt       = null;
			StreamReader srEncrypt       = null;
			ICryptoTransform ctEncrypt   = null;
			
			try {
				ctEncrypt = des.CreateDecryptor();
				msEncrypt = new MemoryStream( bytSource );
				csEncrypt = new CryptoStream( msEncrypt, ctEncrypt, CryptoStreamMode.Read );
				srEncrypt = new StreamReader( csEncrypt, Encoding.UTF8 );
				// A wrong key or damaged ciphertext usually fails the padding check while reading,
				// which the catch turns into an empty string.
				Value = srEncrypt.ReadToEnd();
			}
			catch {
				Value     = "";
				msEncrypt = null;
				csEncrypt = null;
				srEncrypt = null;
			}
			// Disposal runs reader, crypto stream, then memory stream, outermost wrapper first.
			if( srEncrypt != null ) {
				srEncrypt.Dispose();
				srEncrypt = null;
			}
			if( csEncrypt != null ) {
				csEncrypt.Dispose();
				csEncrypt = null;
			}
			if( msEncrypt != null ) {
				msEncrypt.Dispose();
				msEncrypt = null;
			}
			return Value;
		}
		/// <summary>
		/// GetFolderName
		/// </summary>
		/// <returns></returns>
		private string GetFolderName()
		{
			// UserAppDataPath is a per-user folder built from the application's company, product
			// and version, so a different version reads and writes a different configration.xml.
			return Application.UserAppDataPath;
		}
	}
}
