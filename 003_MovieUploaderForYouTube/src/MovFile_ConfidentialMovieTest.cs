/*
 * Decides how a .mov file should be parsed before upload and packs that decision into a ParseInfo.
 * GetLiplParseInfo asks a parser obtained from LIPL whether the movie can be read without a .thm
 * companion. If it can, the movie itself is parsed; otherwise a same-named .thm file beside it is
 * used. When that first check fails, a privacy-mode check decides instead. The privacy result is
 * kept in a field, so IsPrivate stays false until GetLiplParseInfo has run that fallback.
 */
using LIPLNameSpace;
using System.IO;

namespace MovieUploaderForYouTube
{
	/// <summary>
	/// ParseInfo
	/// </summary>
	public class ParseInfo : IParseInfoFlag
	{
		/// <summary>
		/// _isThumb
		/// </summary>
		private bool _isThumb = false;

		/// <summary>
		/// _parseFilePath
		/// </summary>
		private string _parseFilePath = "";

		/// <summary>
		/// _isSupportFormat
		/// </summary>
		private bool _isSupportFormat = false;

		/// <summary>
		/// _isNeedIplParse
		/// </summary>
		private bool _isNeedIplParse = false;
		
		#region IParseInfoFlag メンバ

		/// <summary>
		/// IsThumb
		/// </summary>
		public bool IsThumb
		{
			get
			{
				return _isThumb;
			}
			set
			{
				_isThumb = value;
			}
		}

		/// <summary>
		/// ParseFilePath
		/// </summary>
		public string ParseFilePath
		{
			get
			{
				return _parseFilePath;
			}
			set
			{
				_parseFilePath = value;
			}
		}

		/// <summary>
		/// IsSupportFormat
		/// </summary>
		public bool IsSupportFormat
		{
			get
			{
				return _isSupportFormat;
			}
			set
			{
				_isSupportFormat = value;
			}
		}

		/// <summary>
		/// IsNeedIplParse
		/// </summary>
		public bool IsNeedIplParse
		{
			get
			{
				return _isNeedIplParse;
			}
			set
			{
				_isNeedIplParse = value;
			}
		}

		#endregion
		/// <summary>
		/// IsExistThmFile
		/// </summary>
		/// <param name="parentFilePath"></param>
		/// <returns></returns>
		public bool IsExistThmFile( string parentFilePath )
		{
			bool isExistThm = false;
			// Swaps the extension for .thm in the same folder, e.g. C:\v\clip.mov gives
			// C:\v\clip.thm; only existence is checked, not content.
			string thmFileName = Path.Combine( Path.GetDirectoryName( parentFilePath ),
									Path.GetFileNameWithoutExtension( parentFilePath ) + ".thm" );
			if( !File.Exists( thmFileName ) ) {
				isExistThm = false;																		
			} else {
				isExistThm = true;
			}
			return isExistThm;
		}

	}
	
	/// <summary>
	/// MovFile_ConfidentialMovieTest
	/// </summary>
	public class MovFile_ConfidentialMovieTest : MovFile, IMovieUploaderSupportFile
	{
		/// <summary>
		/// _path
		/// </summary>
		private string _path = "";
		
		/// <summary>
		/// _isPrivateMov
		/// </summary>
		private bool _isPrivateMov = false;

		#region IConfidentialMovieTest

		/// <summary>
		/// MovFile_ConfidentialMovieTest
		/// </summary>
		/// <param name="path"></param>
		public MovFile_ConfidentialMovieTest( string path ) :
			base( path )
		{
			_path = path;
		}

		#endregion
		
		/// <summary>
		/// パース結果情報を取得する
		/// </summary>
		/// <returns>結果情報</returns>
		public override IParseInfoFlag GetLiplParseInfo()
		{
			ILIPLParser liplParser = null;
			liplError Err                  = new liplError();
			bool isKnowCodec               = false;
			ParseInfo pInfo                = new ParseInfo();
			
			// Any exception from getting the parser or from the check, including a call on a
			// parser left null, becomes a DLL internal error so the fallback branch below handles
			// it.
			try {
				Err = LIPL.GetIParse( ref liplParser );
				Err = liplParser.CheckNonTHMMov( this._path, ref isKnowCodec );
			} 
			catch {
				Err.SetError( liplErrorComponentID.DLL, liplErrorID.INTERNAL_ERROR );
			}
			
			// On error the movie can still be accepted if the parser reports it as a privacy-mode
			// movie: it is then marked supported with its own path and no IPL parse, while a
			// missing parser, a failed privacy check or a non-private movie leave every flag
			// cleared.
			if( Err.IsError ) {
				/// プライバシーモードであるか判定する
				if( liplParser == null || liplParser.CheckPrivateMov( _path, ref _isPrivateMov ).IsError ) {
					/// IPLが直接例外とかを投げた場合。	
					pInfo.IsThumb          = false;
					pInfo.IsNeedIplParse   = false;
					pInfo.ParseFilePath    = "";
					pInfo.IsSupportFormat  = false;
				}
				else {
					if( !_isPrivateMov ) {
						/// プライバシーモードではない場合
						pInfo.IsThumb          = false;
						pInfo.IsNeedIplParse   = false;
						pInfo.ParseFilePath    = "";
						pInfo.IsSupportFormat  = false;
					}
					else {
						/// プライバシーモードの場合
						pInfo.IsThumb          = false;
						pInfo.ParseFilePath    = _path;
						pInfo.IsNeedIplParse   = false;
						pInfo.IsSupportFormat  = true;
					}
				}
			} // liplError Err.IsError
			else {
				// isKnowCodec was set by CheckNonTHMMov; when true the movie is parsed directly,
				// and IsJudgeSupportedMov decides support from the parser, the path and the file
				// length.
				if( isKnowCodec ) {
					/// THMファイルを使わないURIである。
					pInfo.IsThumb        = false;
					pInfo.IsNeedIplParse = true;
					pInfo.ParseFilePath  = _path;
					pInfo.IsSupportFormat = IsJudgeSupportedMov( liplParser, pInfo.ParseFilePath, new System.IO.FileInfo(_path).Length );
				}
				else {
					// Without a known codec a .thm file is required; if none exists the file is
					// rejected with every flag cleared.
					if( !pInfo.IsExistThmFile( _path ) ) {
						pInfo.IsThumb          = false;
						pInfo.IsNeedIplParse   = false;
						pInfo.ParseFilePath    = "";
						pInfo.IsSupportFormat  = false;
					}
					else {
						/// THMファイルを使う。
						pInfo.IsThumb        = true;
						pInfo.IsNeedIplParse = true;
						pInfo.ParseFilePath  = Path.Combine( Path.GetDirectoryName( _path ),
												Path.GetFileNameWithoutExtension( _path ) + ".thm" );
						// The parse path is the .thm file, but the length passed is still the
						// movie's, read from _path.
						pInfo.IsSupportFormat = IsJudgeSupportedMov( liplParser, pInfo.ParseFilePath, new System.IO.FileInfo(_path).Length );
					}
				}
			}
			return pInfo;
		} // GetLiplParseInfo

		/// <summary>
		/// _isPrivateMov
		/// </summary>
		public bool IsPrivate
		{
			get
			{
				return _isPrivateMov;
			}
		}
	}	// class MovFile_ConfidentialMovieTest
}
