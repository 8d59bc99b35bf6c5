/*
 * Reports a CRW file as never uploadable, while still noting whether a same-named .thm thumbnail
 * sits beside it so that the thumbnail can be parsed.
 */
using System.IO;

namespace MovieUploaderForYouTube
{
    //----------------------------------------
    // 接続対象検査を行うCrw判定クラス
    //----------------------------------------
    public class CrwFile : IMovieUploaderSupportFile
    {
        private string _path;

        public CrwFile(string path)
        {
            _path = path;
        }

        #region IMovieUploaderSupportFile メンバ

        public IParseInfoFlag GetLiplParseInfo()
        {
            ParseInfo info = new ParseInfo();
            //常にサポート外
            info.IsSupportFormat = false;
            // Only the thumbnail flags depend on this check; IsSupportFormat stays false in both
            // branches.
            if (info.IsExistThmFile(_path) == false)//thmファイルが存在しないとき
            {
                info.IsThumb = false;
                info.ParseFilePath = "";
                info.IsNeedIplParse = false;                
            }
            else
            {
                info.IsThumb = true;
                // Same folder and base name as the CRW file, with the extension replaced by .thm.
                info.ParseFilePath = Path.Combine(Path.GetDirectoryName(_path), Path.GetFileNameWithoutExtension(_path) + ".thm");
                info.IsNeedIplParse = true;
                
            }

            return info;
        }

        #endregion

    }
}
