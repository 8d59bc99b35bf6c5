/*
 * Shrinks a 24-bit image to fit inside a thumbnail box while keeping its aspect ratio, averaging
 * each block of source pixels into one output pixel. Init picks one scale for both axes, sizes the
 * output and builds two column tables. AccumalateLine must then be called once per source row, top
 * to bottom; it adds each row into per-column colour sums and writes their averages once an output
 * row's block is complete. GetResizeBitmap returns that bitmap, which Dispose releases.
 */
using System;
using System.Drawing;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// ビットマップの縮小処理
    /// </summary>
    public class ResizeBitmap : IDisposable
    {
        /// <summary>
        /// １ピクセル当たりのビット数
        /// </summary>
        private const uint PIXEL_BITS = 24;

        /// <summary>
        /// 解放フラグ
        /// </summary>
        private bool m_isDispose;

        /// <summary>
        /// 元画像構造体
        /// </summary>
        // ReSharper disable InconsistentNaming
        private ImageSize m_srcInfo;

        /// <summary>
        /// 元画像のピクセル（byte）
        /// </summary>
        private uint m_srcNbpl;

        /// <summary>
        /// 元画像のピクセル（uint）
        /// </summary>
        private uint m_srcNbplPd;

        /// <summary>
        /// リサイズ後画像構造体
        /// </summary>
        private ImageSize m_thmInfo;

        /// <summary>
        /// リサイズ後画像のピクセル（バイト数）
        /// </summary>
        private uint m_thmNbpl;

        /// <summary>
        /// リサイズ後画像のピクセル（uint）
        /// </summary>
        private uint m_thmNbplPd;

        /// <summary>
        /// X方向倍率
        /// </summary>
        private double m_xratio;

        /// <summary>
        /// Y方向倍率
        /// </summary>
        private double m_yratio;

        /// <summary>
        /// X方向実数倍率
        /// </summary>
        private int m_actualWidth;

        /// <summary>
        /// Y方向実数倍率
        /// </summary>
        private int m_actualHeight;

        /// <summary>
        /// 赤色
        /// </summary>
        private uint[] m_red;

        /// <summary>
        /// 緑色
        /// </summary>
        private uint[] m_grn;

        /// <summary>
        /// 青色
        /// </summary>
        private uint[] m_blu;

        /// <summary>
        /// 各行毎、リサイズイメージにおける、ビットマップの列を示す配列
        /// </summary>
        private uint[] m_thmCol;

        /// <summary>
        /// リサイズ後画像の、列方向にまとめられるピクセル数配列
        /// </summary>
        private uint[] m_nCol;

        /// <summary>
        /// 現在のサムネイル行に加算済みの行数
        /// </summary>
        private uint m_nLine;

        /// <summary>
        /// リサイズ後画像の、行方向にまとめられるピクセル数
        /// </summary>
        private uint m_nline;

        /// <summary>
        /// ソース画像行変数
        /// </summary>
        private uint m_srcLine;

        /// <summary>
        /// シンク画像行変数
        /// </summary>
        private uint m_thmLine;

        /// <summary>
        /// サムネイルビットマップオブジェクト
        /// </summary>
        private Bitmap m_thmBmp;
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// イメージサイズ構造体
        /// </summary>
        private struct ImageSize
        {
            /// <summary>
            /// 幅
            /// </summary>
            public int width;

            /// <summary>
            /// 高さ
            /// </summary>
            public int height;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ResizeBitmap()
        {
            this.Dispose();
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        public void Dispose()
        {
            // Only the first call disposes the thumbnail bitmap.
            if (this.m_isDispose)
            {
                return;
            }
            this.m_isDispose = true;

            // サムネイルビットマップオブジェクト
            if (this.m_thmBmp != null)
            {
                this.m_thmBmp.Dispose();
                this.m_thmBmp = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="fullWidth">フル幅</param>
        /// <param name="fullHeight">フル高さ</param>
        /// <param name="thumbWidth">サムネイル幅</param>
        /// <param name="thumbHeight">サムネイル高さ</param>
        /// <param name="resizeWidth">リサイズ幅</param>
        /// <param name="resizeHeight">リサイズ高さ</param>
        public void Init(int fullWidth, int fullHeight, int thumbWidth, int thumbHeight, out int resizeWidth, out int resizeHeight)
        {
            // 変数初期化
            resizeWidth = 0;
            resizeHeight = 0;
            // Counters are reset so that a second Init starts a new image at row zero.
            this.m_nLine = 0;
            this.m_srcLine = 0;
            this.m_thmLine = 0;

            // フル、サムネイル画像情報取得
            this.m_srcInfo.width = fullWidth;
            this.m_srcInfo.height = fullHeight;
            this.m_thmInfo.width = thumbWidth;
            this.m_thmInfo.height = thumbHeight;

            // 倍率算出
            this.m_yratio = (double)this.m_srcInfo.height / this.m_thmInfo.height;
            this.m_xratio = (double)this.m_srcInfo.width / this.m_thmInfo.width;
            // The larger of the two ratios is used for both axes so the whole image fits the box.
            // For a 640x480 source and a 160x160 box the ratios are 4 and 3, so both become 4.
            if (this.m_yratio < this.m_xratio)
            {
                this.m_yratio = this.m_xratio;
            }
            else
            {
                this.m_xratio = this.m_yratio;
            }
            // The image is never enlarged, so every output pixel covers at least one source pixel.
            if (this.m_xratio < 1)
            {
                this.m_xratio = 1;
                this.m_yratio = 1;
            }

            // サムネイル画像実サイズ算出
            resizeWidth = (int)(this.m_srcInfo.width / this.m_xratio + 0.5);
            // Rounded to the nearest pixel; with ratio 4 the example gives 160 by 120.
            resizeHeight = (int)(this.m_srcInfo.height / this.m_yratio + 0.5);
            this.m_actualWidth = resizeWidth;
            this.m_actualHeight = resizeHeight;

            // The ratios are recomputed from the rounded size so the row and column tables below
            // map the source exactly onto the actual output.
            this.m_yratio = (double)this.m_srcInfo.height / this.m_actualHeight;
            this.m_xratio = (double)this.m_srcInfo.width / this.m_actualWidth;

            // ビットマップNバイト数算出
            this.m_srcNbpl = (uint)(PIXEL_BITS * this.m_srcInfo.width + 7) / 8;
            // Each row holds 3 bytes per pixel, padded up to a multiple of 4; a width of 161 gives
            // 483 bytes, padded to 484.
            this.m_srcNbplPd = (this.m_srcNbpl + 3) & 0xFFFFFFFC;

            // サムネイル画像のビットマップNバイト数算出
            this.m_thmNbpl = (uint)(PIXEL_BITS * this.m_actualWidth + 7) / 8;
            this.m_thmNbplPd = (this.m_thmNbpl + 3) & 0xFFFFFFFC;

            // バッファ領域確保
            this.m_red = new uint[this.m_thmNbplPd];
            this.m_grn = new uint[this.m_thmNbplPd];
            this.m_blu = new uint[this.m_thmNbplPd];

            this.m_thmCol = new uint[this.m_srcInfo.width];
            this.m_nCol = new uint[this.m_actualWidth];

            // ビットマップオブジェクト生成
            if (this.m_thmBmp != null)
            {
                this.m_thmBmp.Dispose();
            }
            this.m_thmBmp = new Bitmap(this.m_actualWidth, this.m_actualHeight);

            // サムネイル列毎にまとめるピクセル数算出
            uint total = 0;
            // Each output column takes the rounded cumulative boundary minus the columns already
            // used, so a fractional ratio spreads evenly and the counts add up to the source
            // width. With a source width of 5 and an output width of 2 (ratio 2.5), column 0 takes
            // 3 source columns and column 1 takes 2.
            for (uint ix = 0; ix < this.m_actualWidth; ix++)
            {
                this.m_nCol[ix] = (uint)((ix + 1) * this.m_xratio + 0.5) - total;
                total += this.m_nCol[ix];
            }

            // ソース列毎のサムネイル列算出
            total = 0;
            // Turns m_nCol into a lookup with one entry per source column. For the 5-to-2 example
            // it becomes 0,0,0,1,1, which AccumalateLine uses to find each pixel's output column.
            for (uint ix = 0; ix < this.m_actualWidth; ix++)
            {
                for (uint n = 0; n < this.m_nCol[ix]; n++)
                {
                    this.m_thmCol[total] = ix;
                    total++;
                }
            }
        }

        /// <summary>
        /// 列を集計
        /// </summary>
        /// <param name="byteArray">リサイズBitMapビットマップ配列</param>
        public void AccumalateLine(byte[] byteArray)
        {
            uint ix;

            // 新たなサムネイル行を開始したなら、このサムネイル行の処理に固有の変数を初期化
            if (this.m_nLine == 0)
            {
                for (ix = 0; ix < this.m_actualWidth; ix++)
                {
                    this.m_red[ix] = 0;
                    this.m_grn[ix] = 0;
                    this.m_blu[ix] = 0;
                }
                // Rows for this output row are chosen by the same cumulative rounding as the
                // columns. With a ratio of 2.5, output row 0 takes source rows 0 to 2 and output
                // row 1 takes rows 3 and 4.
                this.m_nline = (uint)((this.m_thmLine + 1) * this.m_yratio + 0.5) - this.m_srcLine;
            }

            // 現在のソース行をサムネイル行に加える
            var ib = 0;
            // Each source pixel is three consecutive bytes: the first is summed into m_red, the
            // second into m_grn and the third into m_blu. Bytes past width times 3 are never read.
            for (uint ia = 0; ia < this.m_srcInfo.width; ia++)
            {
                ix = this.m_thmCol[ia];
                this.m_red[ix] += byteArray[ib++];
                this.m_grn[ix] += byteArray[ib++];
                this.m_blu[ix] += byteArray[ib++];
            }

            this.m_nLine++;
            this.m_srcLine++;

            // サムネイル行を出力
            if (this.m_nLine == this.m_nline)
            {
                for (ix = 0; ix < this.m_actualWidth; ix++)
                {
                    // Each output pixel is the rounded mean over its block of m_nline rows by
                    // m_nCol columns. For a 3 by 2 block whose red bytes sum to 600, red becomes
                    // 100.
                    var nItems = (uint)(this.m_nline * this.m_nCol[ix]);
                    var blu = (int)((double)this.m_blu[ix] / nItems + 0.5);
                    var grn = (int)((double)this.m_grn[ix] / nItems + 0.5);
                    var red = (int)((double)this.m_red[ix] / nItems + 0.5);
                    this.m_thmBmp.SetPixel((int)ix, (int)this.m_thmLine, System.Drawing.Color.FromArgb(red, grn, blu));
                }
                this.m_thmLine++;
                // Back at zero, the next call clears the sums and computes the next block height.
                this.m_nLine = 0;
            }
        }

        /// <summary>
        /// リサイズビットマップ画像取得
        /// </summary>
        /// <returns>リサイズビットマップ画像</returns>
        public Bitmap GetResizeBitmap()
        {
            // The bitmap is complete only after every source row has been passed in, and it stays
            // owned by this object.
            return this.m_thmBmp;
        }
    }
}
