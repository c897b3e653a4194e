/*
 * Reads the screen DPI from a desktop graphics context and converts between millimetres and pixels
 * using only the horizontal value. DpiScale.Default computes DPI ÷ 96 once per process. For
 * example, at 144 DPI, 25.4 mm is 144 px and the scale is 1.5.
 */
using System;
using System.Windows;

namespace RenviRo
{
    /// <summary>
    /// 屏幕 DPI：毫米与屏幕像素换算
    /// </summary>
    public class DPI
    {
        public float Dpi_x { get; private set; }
        public float Dpi_y { get; private set; }

        public DPI()
        {
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                Dpi_x = g.DpiX;
                Dpi_y = g.DpiY;
            }
        }

        public double GetMmToPx(double mm)
        {
            return mm * Dpi_x / 25.4;
        }

        public double GetPxToMm(double px)
        {
            return px * 25.4 / Dpi_x;
        }

        /// <summary>
        /// 桌面工作区（设备像素）
        /// </summary>
        public static Size WorkingArea
        {
            get
            {
                var area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                // The primary screen's working area excludes the taskbar and is measured in device
                // pixels, not WPF units.
                return new Size(area.Width, area.Height);
            }
        }
    }

    /// <summary>
    /// 系统缩放比例（系统 DPI / 96）
    /// </summary>
    public class DpiScale
    {
        public static DpiScale Default { get; } = new DpiScale();

        public float Scale { get; private set; }

        private DpiScale()
        {
            Scale = new DPI().Dpi_x / 96f;
        }
    }
}
