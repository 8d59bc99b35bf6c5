/*
 * Handles any file type without a dedicated class. Such a file is never supported for upload, yet
 * the file itself is marked for parsing by the camera image library, with no thumbnail lookup.
 */
namespace MovieUploaderForYouTube
{
    //----------------------------------------
    // 接続対象検査を行うOther判定クラス
    //----------------------------------------
    public class OtherFile:IMovieUploaderSupportFile
    {
        private string _path;
        public OtherFile(string path)
        {
            _path = path;
        }
        #region IMovieUploaderSupportFile メンバ

        public IParseInfoFlag GetLiplParseInfo()
        {
            ParseInfo info = new ParseInfo();
            info.IsNeedIplParse = true;
            info.IsSupportFormat = false;
            info.IsThumb = false;
            info.ParseFilePath = _path;
            return info;
        }

        #endregion

    }

   
}
