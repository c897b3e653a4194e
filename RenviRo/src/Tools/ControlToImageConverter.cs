/*
 * Renders a WPF element, even one never shown on screen, into a scaled System.Drawing.Bitmap, and
 * converts bitmaps to bytes through ImageHelper.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenviRo.Tools
{
    /// <summary>
    /// 控件截图
    /// </summary>
    public static class ControlToImageConverter
    {
        /// <summary>
        /// 控件（也可未显示在界面上）按倍数生成图片
        /// </summary>
        /// <param name="element">控件</param>
        /// <param name="isPrint">打印用：底色填白</param>
        /// <param name="scale">缩放倍数</param>
        public static System.Drawing.Bitmap CreateNotRanderElementScreenshot(FrameworkElement element, bool isPrint, double scale)
        {
            // Zero size means layout has not run. Measuring with unlimited space and arranging at
            // the desired size gives the element a real ActualWidth and ActualHeight.
            if (element.ActualWidth == 0 || element.ActualHeight == 0)
            {
                //未渲染的控件先测量排列
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                element.Arrange(new Rect(element.DesiredSize));
                element.UpdateLayout();
            }
            Rect rect = new Rect(0, 0, element.ActualWidth, element.ActualHeight);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.PushTransform(new ScaleTransform(scale, scale));
                if (isPrint)
                {
                    dc.DrawRectangle(Brushes.White, null, rect);
                }
                // The absolute viewbox maps the element one-to-one onto rect, so the scale
                // transform alone sets the output size. Without isPrint, unpainted areas stay
                // transparent.
                dc.DrawRectangle(new VisualBrush(element) { Viewbox = rect, ViewboxUnits = BrushMappingMode.Absolute }, null, rect);
            }
            // At 96 DPI one unit is one pixel, so a 100.2 × 50 element at scale 2 becomes 201 ×
            // 100 pixels.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)Math.Ceiling(rect.Width * scale), (int)Math.Ceiling(rect.Height * scale), 96, 96, PixelFormats.Pbgra32);
            rtb.Render(visual);
            return ImageHelper.ImageSourceToBitmap(rtb);
        }

        /// <summary>
        /// Bitmap 转 PNG 字节
        /// </summary>
        public static byte[] Bitmap2Byte(System.Drawing.Bitmap bitmap)
        {
            return ImageHelper.BitmapToBytes(bitmap);
        }
    }
}
