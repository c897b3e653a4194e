/*
 * Wraps a PrinterDataModel with a status, timestamp, message and log id.
 */
namespace TorveRex
{
    /// <summary>
    /// 扫描打印机列表根数据
    /// </summary>
    public class PrinterDataRootModel
    {
        public int status { get; set; }
        public string timestamp { get; set; }
        public PrinterDataModel data { get; set; }
        public string message { get; set; }
        public string logId { get; set; }
    }
}
