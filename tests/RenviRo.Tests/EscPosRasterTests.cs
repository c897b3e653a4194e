/*
 * Converts small bitmaps with transferToNvH and checks the bytes: a header of bytes per row and
 * row count, each low byte first, then rows packed with the leftmost pixel in the high bit.
 */
using System.Drawing;
using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>P3000/P3100 串口打印：位图 → GS v 0 光栅数据（ImageHelper.transferToNvH）与镜像</summary>
    public class EscPosRasterTests
    {
        // 10×2 白底：第 0 行 x=0 与 x=9 黑，第 1 行 x=1 灰(100) 、x=2 浅灰(200)、x=3 透明黑
        private static Bitmap Sample()
        {
            var b = new Bitmap(10, 2);
            using (var g = Graphics.FromImage(b)) g.Clear(Color.White);
            b.SetPixel(0, 0, Color.Black);
            b.SetPixel(9, 0, Color.Black);
            b.SetPixel(1, 1, Color.FromArgb(100, 100, 100));
            b.SetPixel(2, 1, Color.FromArgb(200, 200, 200));
            b.SetPixel(3, 1, Color.FromArgb(0, 0, 0, 0));
            return b;
        }

        [Fact]
        public void RasterHasHeaderAndPackedRowsMsbFirst()
        {
            // In row 0, x=0 sets 0x80 in byte 0 and x=9 sets 0x40 in byte 1. In row 1 only the
            // grey 100 at x=1 counts as black (0x40); grey 200 and the transparent pixel stay
            // white.
            byte[] data = ImageHelper.transferToNvH(Sample());

            // xL xH = 2 字节/行（10 点向上取整），yL yH = 2 行
            Assert.Equal(new byte[] { 2, 0, 2, 0, 0x80, 0x40, 0x40, 0x00 }, data);
        }

        [Fact]
        public void HeaderCarriesRowCountAbove255()
        {
            byte[] data = ImageHelper.transferToNvH(new Bitmap(384, 300));

            // 384 dots give 48 bytes per row, and 300 rows = 1 × 256 + 44, so the header is 44, 1.
            Assert.Equal(new byte[] { 48, 0, 44, 1 }, new[] { data[0], data[1], data[2], data[3] });
            Assert.Equal(4 + 48 * 300, data.Length);
        }

        [Fact]
        public void MirrorFlipsInPlace()
        {
            Bitmap b = Sample();
            ImageHelper.BitmapMirror(b, b.Width, b.Height, 1);
            // Mode 1 flips left to right: row 0 is symmetric, and row 1's dark pixel moves from
            // x=1 to x=8 (0x80 in byte 1).
            Assert.Equal(new byte[] { 2, 0, 2, 0, 0x80, 0x40, 0x00, 0x80 }, ImageHelper.transferToNvH(b));

            b = Sample();
            ImageHelper.BitmapMirror(b, b.Width, b.Height, 0);
            // Mode 0 flips top to bottom, so the two rows swap places.
            Assert.Equal(new byte[] { 2, 0, 2, 0, 0x40, 0x00, 0x80, 0x40 }, ImageHelper.transferToNvH(b));
        }
    }
}
