namespace TorveRex
{
    /// <summary>
    /// M200打印机特殊参数设置
    /// </summary>
    public class PrinterM200
    {
        /// <summary>
        /// 打印机一行最大宽度576点（72mm）
        /// </summary>
        public int maxWidth = 576;
    }
}
