using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CA301UI;
using Xunit;

namespace CA301UI.Tests
{
    /// <summary>
    /// The preview's picture decode (PreviewDataWk in the browse views).
    /// </summary>
    public class DecodeByIELTests
    {
        private static MemoryStream Jpeg(int width, int height)
        {
            MemoryStream ms = new MemoryStream();
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.SteelBlue);
                }
                bmp.Save(ms, ImageFormat.Jpeg);
            }
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void JpegIsDecodedReducedToTheScreenAndACorruptFileGivesNull()
        {
            // 800x600 for a 200x150 screen: 1/8 is too small, so 1/4
            MemoryStream decoded = DecodeByIEL.GetDecodeStream(Jpeg(800, 600),
                new System.Windows.Size(800, 600), new System.Windows.Size(200, 150));
            Assert.NotNull(decoded);
            using (Bitmap bmp = new Bitmap(decoded))
            {
                Assert.Equal(new Size(200, 150), bmp.Size);
            }

            // a wider screen than the picture: the height decides, 1/2
            decoded = DecodeByIEL.GetDecodeStream(Jpeg(800, 600),
                new System.Windows.Size(800, 600), new System.Windows.Size(1000, 300));
            using (Bitmap bmp = new Bitmap(decoded))
            {
                Assert.Equal(new Size(400, 300), bmp.Size);
            }

            // corrupt data: null, and the caller falls back to the original stream, left at its start
            MemoryStream corrupt = new MemoryStream(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 5 });
            corrupt.Position = 3;
            Assert.Null(DecodeByIEL.GetDecodeStream(corrupt,
                new System.Windows.Size(800, 600), new System.Windows.Size(200, 150)));
            Assert.Equal(0, corrupt.Position);
        }
    }
}
