/*
 * Decides whether an AVI movie can be uploaded. It is accepted only when a same-named .thm
 * thumbnail sits beside it, and then that thumbnail, not the movie, is the file handed to the
 * camera image library to parse.
 */
namespace MovieUploaderForYouTube
{
    //----------------------------------------
    // 接続対象検査を行うAviFile判定クラス
    //----------------------------------------


    public class AviFile : IMovieUploaderSupportFile
    {
        private string _path;

        public AviFile(string path)
        {
            _path = path;            
        }

        #region IMovieUploaderSupportFile メンバ

        public IParseInfoFlag GetLiplParseInfo()
        {
            ParseInfo info = new ParseInfo();

            //同名サムネイルファイルがあればサムネイルあり
            if (info.IsExistThmFile(_path) == false)//thmファイルが存在しないとき
            {
                info.IsSupportFormat = false;
                info.IsThumb = false;
                info.ParseFilePath = "";
                info.IsNeedIplParse = false;
            }
            else//thmファイルが存在したときはliplでチェック
            {
                info.IsSupportFormat = true;
                info.IsThumb = true;
                // Builds the thumbnail path from the movie's folder and base name, so D:\clip.avi
                // gives D:\clip.thm.
                info.ParseFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_path), System.IO.Path.GetFileNameWithoutExtension(_path) + ".thm");
                info.IsNeedIplParse =true;
            }
            return info;

        }

        #endregion
    }
}
