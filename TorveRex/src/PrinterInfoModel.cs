namespace TorveRex
{
    /// <summary>
    /// 扫描打印机返回列表
    /// </summary>
    public class PrinterInfoModel
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string checkPrinterName { get; set; }

        /// <summary>
        /// 打印机序列号编号
        /// </summary>
        public string checkPrinterNum { get; set; }

        /// <summary>
        /// 打印机索引
        /// </summary>
        public int checkPrinterIndex { get; set; }

        /// <summary>
        /// 打印机端口号
        /// </summary>
        public string comNumber { get; set; }

        /// <summary>
        /// 打印机SN码
        /// </summary>
        public string checkPrinterSN { get; set; }

        /// <summary>
        /// 打印机MAC码
        /// </summary>
        public string printerMac { get; set; }

        /// <summary>
        /// 是否支持热敏标签
        /// </summary>
        public bool supportHeatSensitive { get; set; }

        /// <summary>
        /// 打印方向
        /// </summary>
        public int PrintDirection { get; set; }

        /// <summary>
        /// 打印浓度
        /// </summary>
        public int PrintDensity { get; set; }

        /// <summary>
        /// 打印速度
        /// </summary>
        public int PrintSpeed { get; set; }

        /// <summary>
        /// 纸张间距间隔
        /// </summary>
        public int PaperSpacing { get; set; }

        /// <summary>
        /// 打印机纸张宽度
        /// </summary>
        public double PaperWidth { get; set; }

        /// <summary>
        /// 纸张高度
        /// </summary>
        public double PaperHeight { get; set; }

        /// <summary>
        /// 是否取消当前对话框
        /// </summary>
        public bool isCancel { get; set; }
        /// <summary>
        /// 是否是试用（连接之后恢复初始值）
        /// </summary>
        public bool bTemp { get; set; }

        /// <summary>
        /// USB路径
        /// </summary>
        public string usbPath { get; set; }

        /// <summary>
        /// 是否调用USB模式打印
        /// </summary>
        public bool bUSB { get; set; }

    }
}
