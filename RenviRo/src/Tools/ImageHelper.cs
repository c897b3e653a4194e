/*
 * Prepares GDI+ bitmaps for printing: PNG encoding, in-place mirroring, and packing pixels into
 * 1-bit raster rows for a printer command. All pixel work goes one pixel at a time through
 * GetPixel and SetPixel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace RenviRo.Tools
{
    /// <summary>
    /// 图片转换（GDI 部分：打印用的位图处理）
    /// </summary>
    public static partial class ImageHelper
    {
        /// <summary>
        /// Bitmap 转 PNG 字节
        /// </summary>
        public static byte[] BitmapToBytes(Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 镜像图片（原图上修改）
        /// </summary>
        /// <param name="mode">1 左右镜像，其它 上下镜像</param>
        public static void BitmapMirror(Bitmap bitmap, int width, int height, int mode)
        {
            // Mode 1 swaps column x with column width-1-x; with width 5, columns 0 and 4 swap, 1
            // and 3 swap, and column 2 stays put. Any other mode swaps rows the same way.
            if (mode == 1)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width / 2; x++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        bitmap.SetPixel(x, y, bitmap.GetPixel(width - 1 - x, y));
                        bitmap.SetPixel(width - 1 - x, y, c);
                    }
                }
            }
            else
            {
                for (int y = 0; y < height / 2; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        bitmap.SetPixel(x, y, bitmap.GetPixel(x, height - 1 - y));
                        bitmap.SetPixel(x, height - 1 - y, c);
                    }
                }
            }
        }

        /// <summary>
        /// 图片转成光栅位图数据（接在 GS v 0 指令 1D 76 30 00 之后）：
        /// xL xH（每行字节数）yL yH（行数），然后逐行每 8 点一字节，高位在左，黑点为 1
        /// </summary>
        public static byte[] transferToNvH(Bitmap bitmap)
        {
            // Rounds up to whole bytes: a width of 100 gives (100+7)/8 = 13 bytes, and the last 4
            // bits of each row are padding.
            int rowBytes = (bitmap.Width + 7) / 8;
            int rows = bitmap.Height;
            byte[] data = new byte[4 + rowBytes * rows];
            data[0] = (byte)(rowBytes % 256);
            data[1] = (byte)(rowBytes / 256);
            // Counts are stored low byte first: 300 rows are written as 44 then 1 (44 + 1×256).
            data[2] = (byte)(rows % 256);
            data[3] = (byte)(rows / 256);
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    //透明当白色，灰度小于 128 打印
                    if (c.A >= 128 && (c.R * 299 + c.G * 587 + c.B * 114) / 1000 < 128)
                    {
                        // Pixel x lands in byte x/8 at bit 0x80>>(x%8), so x=10 sets 0x20 in byte
                        // 1 of its row. Gray (100,100,100) has luma 100, which is below 128, so it
                        // prints.
                        data[4 + y * rowBytes + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            return data;
        }
    }
}
