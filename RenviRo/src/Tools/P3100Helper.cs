/*
 * Prints a WPF label control the same way as P3000Helper, capturing, mirroring, rotating and
 * padding it into a bitmap and sending it through the write delegate, but with a different copy
 * strategy and timing. When AutoPage is off, it sends the image once and then a repeat command
 * carrying the remaining copy count; otherwise it resends the image for each copy. After each
 * image send it blocks the calling thread for a time proportional to the padded bitmap height. It
 * ends with a feed command under the same range rule. No auto-cut, density or spacing settings are
 * sent here.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace RenviRo.Tools
{
    public class P3100Helper
    {

        /// <summary>
        /// 打印小标
        /// </summary>
        /// <param name="framework">小标控件</param>
        /// <param name="write">写入打印机端口（串口或USB）</param>
        /// <param name="lableWidth">标签宽度</param>
        /// <param name="isHorizontal">是否横打</param>
        /// <param name="printerModel">打印模型</param>
        /// <param name="MatrixTransform">缩放倍数</param>
        public void ComPrinter(FrameworkElement framework, Action<byte[]> write, string lableWidth, bool isHorizontal, PrinterModel printerModel = null, double MatrixTransform = 1, int printRows = 0)
        {
            DPI dpi = new DPI();
            double wMMValue = dpi.GetPxToMm(framework.ActualWidth);
            double hMMValue = dpi.GetPxToMm(framework.ActualHeight);
            PaperMarginsHelper paperMarginsHelper = new PaperMarginsHelper();
            int m_bitmapLength = paperMarginsHelper.GetByteLength(lableWidth);
            int m_space = 64;
            if (isHorizontal)
            {
                // Horizontal prints are rotated 90 degrees afterwards, so the height is scaled to
                // the target length. The MatrixTransform passed in is replaced either way.
                MatrixTransform = m_bitmapLength / framework.ActualHeight;
            }
            else
            {
                MatrixTransform = m_bitmapLength / framework.ActualWidth;
            }
            System.Drawing.Bitmap t_bitmap = Tools.ControlToImageConverter.CreateNotRanderElementScreenshot(framework, true, MatrixTransform);
            if (printerModel.isMirrir)
            {
                ImageHelper.BitmapMirror(t_bitmap, t_bitmap.Width, t_bitmap.Height, 1);
            }
            if (isHorizontal)
            {
                t_bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
            }

            // The bitmap length cancels out here, leaving PageMargins / 0.141, rounded. A
            // PageMargins of 2 gives 14 rows, added both above and below the image.
            int pageMargins = Convert.ToInt32(printerModel.PageMargins * m_bitmapLength / (m_bitmapLength * 0.141));
            // DeepCopyBitmap2 disposes t_bitmap and returns the padded copy.
            System.Drawing.Bitmap decopyBitmap = DeepCopyBitmap2(t_bitmap, t_bitmap.Width, t_bitmap.Height + pageMargins * 2, pageMargins);
            //设置打印内容大小
            byte[] setPrintConfig = HexStringToByteArray("1D763000");
            //图片数据编码
            byte[] imageByte = ImageHelper.transferToNvH(decopyBitmap);

            List<byte> sendByte = new List<byte>();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            sendByte.AddRange(setPrintConfig);
            sendByte.AddRange(imageByte);
            // data is the header followed by the encoded image, sent unchanged on every write.
            byte[] data = sendByte.ToArray();
            sw.Stop();

            byte[] setClear = new byte[] { 0x1B, 0x40 };//设置清除
            byte[] changeLine = new byte[] { 0x1B, 0x64, 0xA4 };//打印换页号

            // With AutoPage off, the image is sent once and the printer is asked to repeat it.
            if (printerModel != null && !printerModel.AutoPage)
            {
                write(setClear);
                write(data);
                if (printerModel.CopyNumber > 1)
                {
                    // The repeat count leaves out the copy already sent and is written as two
                    // uppercase hex digits. CopyNumber 3 gives "02", so the command bytes are 1F
                    // 11 21 02. A single copy sends no repeat command.
                    string newChangeHexCode = (printerModel.CopyNumber - 1).ToString("X2");
                    byte[] changeHexCode = HexStringToByteArray("1F1121" + newChangeHexCode);
                    write(changeHexCode);

                }
                //长时间打印可能需要休眠
                System.Threading.Thread.Sleep(6 * decopyBitmap.Height);
            }
            else
            {

                // With AutoPage on, each copy resends the clear command and the full image and
                // waits its own delay, so the total wait grows with CopyNumber.
                for (int i = 0; i < printerModel.CopyNumber; i++)
                {
                    write(setClear);
                    write(data);

                    //长时间打印可能需要休眠
                    System.Threading.Thread.Sleep(6 * decopyBitmap.Height);
                }
            }
            ////换页命令
            if (printerModel.PrinterRange.Equals("current"))
            {
                write(changeLine);
            }
            else
            {
                // The feed follows only when printRows is at least PrinterEndRow - 1.
                if (printerModel.PrinterEndRow - 1 <= printRows)
                {
                    write(changeLine);
                }
            }

        }

        /// <summary>
        /// 复制图片并在上下添加白色边距
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="bW"></param>
        /// <param name="bH"></param>
        /// <param name="yP"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap DeepCopyBitmap2(System.Drawing.Bitmap bitmap, int bW, int bH, int yP)
        {
            try
            {
                System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(bW, bH, bitmap.PixelFormat);
                System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(newBitmap);
                // A white fill followed by drawing at row yP leaves yP blank rows on top and the
                // remaining rows blank below. The source is disposed on success, and any exception
                // returns null.
                graph.FillRectangle(System.Drawing.Brushes.White, 0, 0, bW, bH);
                graph.DrawImage(bitmap, 0, yP);
                graph.Dispose();
                bitmap.Dispose();
                return newBitmap;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {

            }
        }

        /// <summary>
        /// 16进制字节转数组
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public byte[] HexStringToByteArray(String s)
        {
            s = s.Replace("\u00A0\u00A0\u00A0", "\u00A0");

            byte[] buffer = new byte[s.Length / 2];

            // Two hex characters make one byte, so "1F1121" plus "02" gives four bytes. A string
            // of odd length makes the last Substring throw.
            for (int i = 0; i < s.Length; i += 2)

                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);

            return buffer;

        }

        /// <summary>
        /// 测试方法查看打印命令
        /// </summary>
        /// <param name="resArr"></param>
        private void StreamWriterFile(byte[] resArr)
        {
            // Writes the bytes as space-separated two-digit uppercase hex to temp\test3.txt under
            // the base directory, replacing any earlier file.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"temp\test3.txt";
            FileInfo myFile = new FileInfo(filePath);
            StreamWriter sw = myFile.CreateText();
            foreach (var item in resArr)
            {
                string hex = item.ToString("X");
                if (hex.Length < 2)
                {
                    hex = "0" + hex;
                }
                sw.Write(hex + " ");
            }
            sw.Close();//释放资源       
        }

    }
}
