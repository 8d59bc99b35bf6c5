/*
 * Decodes an image stream through the IEL library at a reduced scale chosen from the requested
 * size. On the first call it initializes the library and keeps the edit object in a static field
 * shared by all later calls. The requested size is first fitted to the original aspect ratio, and
 * then the coarsest ReduceType whose reduced image still covers the fitted size is passed to
 * Decode. Failure at either stage returns null.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

using IELNameSpace;

namespace CA301UI
{
    /// <summary>
    /// IELでのデコード処理
    /// </summary>
    class DecodeByIEL
    {
        /// <summary>
        /// IELエディットラッパクラスの実体
        /// </summary>
        private static IIELEdit m_ielEdit = null;

        /// <summary>
        /// ストリームからデコードしたストリームを取得する
        /// </summary>
        /// <param name="stream">元画像ストリーム</param>
        /// <param name="originalSize">元の画像サイズ</param>
        /// <param name="reqSize">要求サイズ</param>
        /// <returns>IELでデコードしたストリーム、失敗した場合はnull</returns>
        public static MemoryStream GetDecodeStream(MemoryStream stream, Size originalSize, Size reqSize)
        {
            ielError ret;
            MemoryStream dcdStream = null;

            // IELのLibフォルダのdllの初期化等
            if (m_ielEdit == null)
            {
                // While m_ielEdit is null, for example after GetIEdit failed, every call repeats
                // this initialization.
                IEL.Initialize();
                ret = IEL.GetIEdit(out m_ielEdit);
                if (ret.IsError)
                {
                    return null;
                }
            }

            // デコード
            ushort nWidth = 0;
            ushort nHeight = 0;
            // Example: original 4000x3000 with request 160x160 fits to 160x120, which
            // GetReduceType then compares against the original.
            Size aspectReqSize = GetAspectReqSize(originalSize, reqSize);
            ret = m_ielEdit.Decode(stream, GetReduceType(originalSize, aspectReqSize), out dcdStream, out nWidth, out nHeight);

            if (ret.IsError)
            {
                return null;
            }

            return dcdStream;
        }

        /// <summary>
        /// アスペクト比を考慮した要求サイズを取得する
        /// </summary>
        /// <param name="orgSize">元の画像サイズ</param>
        /// <param name="reqSize">要求サイズ</param>
        /// <returns>アスペクト比を考慮した要求サイズ</returns>
        private static Size GetAspectReqSize(Size orgSize, Size reqSize)
        {
            Size retSize = new Size();

            // An empty input yields 0x0, which is not Size.IsEmpty, so GetReduceType accepts it
            // and returns kR78 at once.
            if (orgSize.IsEmpty || reqSize.IsEmpty)
            {
                return retSize;
            }
            
            // Compares width/height ratios: a relatively narrower original keeps the requested
            // height and scales the width, otherwise it keeps the requested width. Example:
            // 4000/3000 = 1.33 is not less than 160/160 = 1, so the width stays 160 and the height
            // becomes 160*3000/4000 = 120.
            if (orgSize.Width/orgSize.Height < reqSize.Width/reqSize.Height)
            {
                retSize.Height = reqSize.Height;
                retSize.Width = reqSize.Height * orgSize.Width / orgSize.Height;
            }
            else
            {
                retSize.Width = reqSize.Width;
                retSize.Height = reqSize.Width * orgSize.Height / orgSize.Width;
            }

            return retSize;
        }

        /// <summary>
        /// 縮小率の取得
        /// </summary>
        /// <param name="originalSize">元の画像サイズ</param>
        /// <param name="reqSize">要求サイズ</param>
        /// <returns>縮小率</returns>
        private static ReduceType GetReduceType(Size originalSize, Size reqSize)
        {
            if (reqSize.IsEmpty || originalSize.IsEmpty)
            {
                return ReduceType.kNone;
            }

            // Tries original/8, then /4, then /2, then the full size, stopping at the first that
            // covers the request in both dimensions. Example: original 4000x3000 with request
            // 1000x750: /8 gives 500x375, too small, so it moves to kR48 with 1000x750, which
            // covers the request and ends the loop. The third iteration's switch to kNone is
            // returned without a check.
            ReduceType ret = ReduceType.kR78;
            Size reduceSize = new Size(originalSize.Width / 8.0, originalSize.Height / 8.0);
            for (int i = 0; i < 3; ++i)
            {
                // 要求サイズなら終了
                if (reduceSize.Width >= reqSize.Width && reduceSize.Height >= reqSize.Height)
                {
                    break;
                }

                switch (ret)
                {
                    case ReduceType.kR78:
                        ret = ReduceType.kR48;
                        reduceSize = new Size(originalSize.Width / 4.0, originalSize.Height / 4.0);
                        break;
                    case ReduceType.kR48:
                        ret = ReduceType.kR28;
                        reduceSize = new Size(originalSize.Width / 2.0, originalSize.Height / 2.0);
                        break;
                    case ReduceType.kR28:
                        ret = ReduceType.kNone;
                        reduceSize = new Size(originalSize.Width, originalSize.Height);
                        break;
                }


            }

            return ret;
        }
    }
}
