/*
 * Converts a millimetre size to 1/100-inch print units through Resolution.Default, so 25.4 mm
 * becomes 100 units.
 */
namespace Cyveza.Common
{
    public static class CommonFunc
    {
        /// <summary>
        /// 毫米尺寸换算为打印尺寸（1/100英寸）
        /// </summary>
        public static CyvezaSize GetPrintingSize(CyvezaSize mmSize)
        {
            return new CyvezaSize(mmSize.Width / 25.4f * Resolution.Default.DpiX, mmSize.Height / 25.4f * Resolution.Default.DpiY);
        }
    }
}
