/*
 * Converts pixels to millimetres through the horizontal DPI: 200 px at 100 DPI gives 50.8 mm.
 */
namespace Cyveza.Common.Extention
{
    public static class FloatExtention
    {
        /// <summary>
        /// 按分辨率把单位（像素）换算为毫米
        /// </summary>
        public static float MMFromPixcel(this float value, Resolution resolution)
        {
            return value / resolution.DpiX * 25.4f;
        }
    }
}
