namespace TorveRex
{
    /// <summary>
    /// Same 576-dot line width as PrinterM200.
    /// </summary>
    public class PrinterM210
    {
        /// <summary>
        /// M210一行最大576 72mm
        /// </summary>
        public int maxWidth = 576;
    }
}
