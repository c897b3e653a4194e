namespace TorveRex
{
    /// <summary>
    /// RFID模型
    /// </summary>
    public class RFIDModel
    {
        /// <summary>
        /// 打印机状态
        /// </summary>
        public int PrinterType { get; set; }

        /// <summary>
        /// 标签宽度
        /// </summary>
        public int ProduceWidth { get; set; }

        /// <summary>
        /// 用于生产的标签颜色
        /// </summary>
        public int ProduceColor { get; set; }

        /// <summary>
        /// 用于生产做字体的颜色
        /// </summary>
        public int FontColor { get; set; }

        /// <summary>
        /// 用于生产的标签类别
        /// </summary>
        public int ProduceType { get; set; }

        /// <summary>
        /// RFID的黑标
        /// </summary>
        public int BlackLabelType { get; set; }

        /// <summary>
        /// 黑标尺寸
        /// </summary>
        public int BlackLabelSize { get; set; }

        /// <summary>
        /// 黑标偏移量
        /// </summary>
        public int BlackLabelSpacing { get; set; }

        /// <summary>
        /// 最后一个测试标记的长度，以点为单位
        /// </summary>
        public int TestMark { get; set; }

        /// <summary>
        /// 容差
        /// </summary>
        public double Allowance { get; set; }

        /// <summary>
        /// 每次制作时RFID模块离打印机开口的距离
        /// </summary>
        public double Total { get; set; }
    }
}
