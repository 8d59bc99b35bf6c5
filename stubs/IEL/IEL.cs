// Stand-in for the IEL image library (IELNameSpace): the JPEG decoder the preview uses
// to decode a picture reduced to 1, 1/2, 1/4 or 1/8 of its size. System.Drawing does
// the decoding; the result is handed back as a BMP stream.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace IELNameSpace
{
    /// <summary>
    /// Reduction applied while decoding, as the callers use it:
    /// kNone = 1, kR28 = 1/2, kR48 = 1/4, kR78 = 1/8 of the original size.
    /// </summary>
    public enum ReduceType
    {
        kNone,
        kR28,
        kR48,
        kR78,
    }

    /// <summary>
    /// Result of an IEL call.
    /// </summary>
    public struct ielError
    {
        private readonly int m_code;

        public ielError(int code)
        {
            m_code = code;
        }

        public int Code { get { return m_code; } }

        public bool IsError { get { return m_code != 0; } }
    }

    /// <summary>
    /// The library's editing interface.
    /// </summary>
    public interface IIELEdit
    {
        ielError Decode(MemoryStream src, ReduceType reduce, out MemoryStream dst, out ushort width, out ushort height);
    }

    /// <summary>
    /// Entry points of the library.
    /// </summary>
    public static class IEL
    {
        public const int IEL_ERR_NONE = 0;
        public const int IEL_ERR_DECODE = 1;

        public static void Initialize()
        {
        }

        public static ielError GetIEdit(out IIELEdit edit)
        {
            edit = new IELEdit();
            return new ielError(IEL_ERR_NONE);
        }

        private class IELEdit : IIELEdit
        {
            public ielError Decode(MemoryStream src, ReduceType reduce, out MemoryStream dst, out ushort width, out ushort height)
            {
                dst = null;
                width = 0;
                height = 0;
                int scale = 1 << (int)reduce;
                try
                {
                    src.Position = 0;
                    using (Bitmap original = new Bitmap(src))
                    {
                        int w = Math.Max(1, original.Width / scale);
                        int h = Math.Max(1, original.Height / scale);
                        using (Bitmap reduced = new Bitmap(w, h, PixelFormat.Format24bppRgb))
                        {
                            using (Graphics g = Graphics.FromImage(reduced))
                            {
                                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                                g.DrawImage(original, 0, 0, w, h);
                            }
                            dst = new MemoryStream();
                            reduced.Save(dst, ImageFormat.Bmp);
                            dst.Position = 0;
                        }
                        width = (ushort)w;
                        height = (ushort)h;
                    }
                }
                catch (Exception)
                {
                    return new ielError(IEL_ERR_DECODE);
                }
                finally
                {
                    src.Position = 0;
                }
                return new ielError(IEL_ERR_NONE);
            }
        }
    }
}
