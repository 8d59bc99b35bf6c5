/*
 * Decides whether a MOV or similar movie can be uploaded by asking the camera image library.
 * GetLiplParseInfo first has the library check the movie itself. If the library recognises it, the
 * movie is parsed directly; otherwise a same-named .thm thumbnail is looked for and parsed
 * instead. In both cases IsJudgeSupportedMov then asks the library for the movie's category and
 * edit type and maps them to a yes or no.
 */
using LIPLNameSpace;//IParse用
using System.IO;

namespace MovieUploaderForYouTube
{
    //----------------------------------------
    // 接続対象検査を行うMovFile判定クラス
    //----------------------------------------

    public class MovFile : IMovieUploaderSupportFile
    {
        private string _path;
        public MovFile(string path)
        {
            _path = path;
        }

        #region IMovieUploaderSupportFile メンバ

        public virtual IParseInfoFlag GetLiplParseInfo()
        {
            // Filled in by LIPL.GetIParse; the same parser instance is reused later by
            // IsJudgeSupportedMov.
            ILIPLParser iliplParser = null;
            liplError retError;
            retError = new liplError();
            bool isExecLipl = false;
            ParseInfo retParseInfo = new ParseInfo();

            // Any exception from getting the parser or checking the file is turned into an error,
            // so the file is reported as unsupported instead of the call throwing.
            try
            {
                //LIPLドライバのIParseを取得
                retError = LIPL.GetIParse(ref iliplParser);

                //MOVファイルのチェック
                retError = iliplParser.CheckNonTHMMov(_path, ref isExecLipl);
            }
            catch
            {
                retError.SetError(liplErrorComponentID.MEAB, liplErrorID.NOT_INIT);
            }

            if (retError.IsError)
            {//liplのエラーだった場合(MOV以外＆利用不可)
                retParseInfo.IsThumb = false;
                retParseInfo.IsNeedIplParse = false;
                retParseInfo.ParseFilePath = "";
                retParseInfo.IsSupportFormat = false;
            }
            else if (isExecLipl)
            {//MOVの場合
                // The library can read this movie directly, so the movie itself is parsed and no
                // thumbnail is used.
                retParseInfo.IsThumb = false;
                retParseInfo.IsNeedIplParse = true;
                retParseInfo.ParseFilePath = _path;
                //MovTypeチェックを行う
                retParseInfo.IsSupportFormat = IsJudgeSupportedMov(iliplParser, retParseInfo.ParseFilePath, new FileInfo(_path).Length);
            }
            else if (retParseInfo.IsExistThmFile(_path) == false)//ファイルが存在しない場合
            {
                retParseInfo.IsThumb = false;
                retParseInfo.IsNeedIplParse = false;
                retParseInfo.ParseFilePath = "";
                retParseInfo.IsSupportFormat = false;
            }
            else//MP4等でサムネイルがある場合
            {
                retParseInfo.IsThumb = true;
                retParseInfo.IsNeedIplParse = true;
                retParseInfo.ParseFilePath = Path.Combine(Path.GetDirectoryName(_path), Path.GetFileNameWithoutExtension(_path) + ".thm");
                // The size passed is always the movie's own, even though the thumbnail is what
                // gets parsed.
                retParseInfo.IsSupportFormat = IsJudgeSupportedMov(iliplParser, retParseInfo.ParseFilePath, new FileInfo(_path).Length);
            }

            
            
            return retParseInfo;
        }

        #endregion

        public bool IsJudgeSupportedMov(ILIPLParser iliplParser, string FilePath, long MovSize)
        {
            liplError retError;
            retError = new liplError();
            FileCategory movCategory=new FileCategory();
            MovieEditType movEditType=new MovieEditType();
            
            //動画種別の取得
            try
            {
                // The size is cast to ulong; an exception here is treated like a library error and
                // yields false.
                retError = iliplParser.GetMovType(FilePath, (ulong)MovSize, ref movCategory, ref movEditType);
            }
            catch
            {
                retError.SetError(liplErrorComponentID.MEAB, liplErrorID.NOT_INIT);
            }

            //エラー系
            if (retError.IsError)
            {
                return false;
            }

            // Ordinary or protected MP4/MOV is supported unless its edit type is
            // MovieEditTypeType1; AVC never is; an undefined category is accepted only when the
            // edit type is MovieEditTypeNotSupport; any other category is rejected.
            switch (movCategory)
            {
                case FileCategory.FILE_CATEGORY_COMMON_MP4MOV:
                case FileCategory.FILE_CATEGORY_PROT_MP4MOV:
                    if (movEditType != MovieEditType.MovieEditTypeType1)
                    {
                        return true;
                    }
                    return false;
                case FileCategory.FILE_CATEGORY_COMMON_AVC:                   
                    //AVCの場合はネットサービスでサポートしない
                    return false;
                case FileCategory.FILE_CATEGORY_UNDEFINED://不明フォーマットだったとき
                    if (movEditType != MovieEditType.MovieEditTypeNotSupport)
                    {
                        return false;
                    }
                    return true;
                default:
                    return false;
            }
        }

    }
}
