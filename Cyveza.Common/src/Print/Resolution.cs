/*
 * Holds horizontal and vertical units per inch, fixed after construction. Default is 100 by 100,
 * matching System.Drawing's 1/100-inch print units as used by CommonFunc.
 */
namespace Cyveza.Common
{
    /// <summary>
    /// 分辨率（每英寸单位数）
    /// </summary>
    public class Resolution
    {
        /// <summary>
        /// System.Drawing 打印单位：1/100英寸
        /// </summary>
        public static Resolution Default { get; } = new Resolution(100, 100);

        public Resolution(float dpiX, float dpiY)
        {
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public float DpiX { get; private set; }

        public float DpiY { get; private set; }
    }
}
