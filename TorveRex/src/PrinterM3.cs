namespace TorveRex
{
    /// <summary>
    /// M3打印机属性封装
    /// </summary>
    public class PrinterM3
    {
        /// <summary>
        /// 一行最大宽度384（48mm)
        /// </summary>
        public int maxWidth = 384;

    }
}
