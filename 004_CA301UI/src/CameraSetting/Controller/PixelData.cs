/*
 * Gives byte-array access to a bitmap's pixels through a GDI+ lock. LockBits locks the whole
 * bitmap in the requested pixel format and records the buffer address, row stride and total byte
 * size. GetPixelData copies that buffer into a new array, SetPixelData copies an array back, and
 * UnlockBits must then be called with the same bitmap. The address is valid only while the lock is
 * held, and Dispose does not unlock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// ピクセルデータ
    /// </summary>
    public class PixelData : IDisposable
    {
        // ReSharper disable InconsistentNaming
        /// <summary>
        /// 解放フラグ
        /// </summary>
        private bool m_isDispose;

        /// <summary>
        /// ビットマップデータオブジェクト
        /// </summary>
        private BitmapData m_bitmapData;

        /// <summary>
        /// ポインタハンドル
        /// </summary>
        private IntPtr m_handle;

        /// <summary>
        /// ストライド
        /// </summary>
        private int m_stride;

        /// <summary>
        /// 幅
        /// </summary>
        private int m_width;

        /// <summary>
        /// 高さ
        /// </summary>
        private int m_height;

        /// <summary>
        /// サイズ
        /// </summary>
        private int m_size;
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PixelData()
        {
            this.Dispose();
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        public void Dispose()
        {
            if (this.m_isDispose)
            {
                return;
            }
            this.m_isDispose = true;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ビットマップのロック
        /// </summary>
        /// <param name="bmp">ビットマップオブジェクト</param>
        /// <param name="lockMode">ロックモード</param>
        /// <param name="pixelFormat">ピクセルフォーマット</param>
        public void LockBits(Bitmap bmp, ImageLockMode lockMode, PixelFormat pixelFormat)
        {
            this.m_width = bmp.Width;
            this.m_height = bmp.Height;

            var rect = new Rectangle(0, 0, this.m_width, this.m_height);
            this.m_bitmapData = bmp.LockBits(rect, lockMode, pixelFormat);

            this.m_handle = this.m_bitmapData.Scan0;
            this.m_stride = this.m_bitmapData.Stride;
            // The stride includes each row's padding to a multiple of 4 bytes. A 101-pixel-wide
            // 24-bit bitmap has 304-byte rows, and pixel (x, y) starts at y times stride plus x
            // times 3.
            this.m_size = this.m_stride * this.m_height;
        }

        /// <summary>
        /// ビットマップのロック解除
        /// </summary>
        /// <param name="bmp">ビットマップオブジェクト</param>
        public void UnlockBits(Bitmap bmp)
        {
            // Returns without action if LockBits was never called.
            if (this.m_bitmapData == null)
            {
                return;
            }

            bmp.UnlockBits(this.m_bitmapData);
        }

        /// <summary>
        /// ピクセルデータ取得
        /// </summary>
        /// <param name="stride">ストライド</param>
        /// <param name="pixelArray">ピクセルデータ</param>
        public void GetPixelData(out int stride, out byte[] pixelArray)
        {
            pixelArray = null;
            stride = 0;

            // A fresh array is made on each call, so changes to it reach the bitmap only through
            // SetPixelData.
            pixelArray = new byte[this.m_size];
            Marshal.Copy(this.m_handle, pixelArray, 0, this.m_size);
            stride = this.m_stride;
        }

        /// <summary>
        /// ピクセルデータセット
        /// </summary>
        /// <param name="pixelArray">ピクセルデータ</param>
        public void SetPixelData(byte[] pixelArray)
        {
            // The array must hold at least the locked size. The copy lasts in the bitmap only if
            // the lock mode allowed writing.
            Marshal.Copy(pixelArray, 0, this.m_handle, this.m_size);
        }
    }
}
