namespace TorveRex
{
    /// <summary>
    /// 连接打印机模型
    /// </summary>
    public class PrinterModel
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrinterName { get; set; }
        /// <summary>
        /// 打印输出类型 （打印预览，pdf，图片，打印机）
        /// </summary>
        public string OutputType { get; set; }
        /// <summary>
        /// 打印张数
        /// </summary>
        public string Option { get; set; }
        /// <summary>
        /// 打印份数
        /// </summary>
        public int CopyNumber { get; set; }
        /// <summary>
        /// 标签纸尺寸  50 * 30;30 * 30
        /// </summary>
        public string PageSize { get; set; }
        /// <summary>
        /// 标签长度mm
        /// </summary>
        public double LableLength { get; set; }
        /// <summary>
        /// 自动长度 是，否
        /// </summary>
        public bool IsAutoLenth { get; set; }
        /// <summary>
        /// 间隔
        /// </summary>
        public int PageMargins { get; set; }
        /// <summary>
        /// 标签方向 横向，竖向
        /// </summary>
        public bool LabelHorizontal { get; set; }
        /// <summary>
        /// 打印遍数？
        /// </summary>
        public string PrinterRange { get; set; }
        /// <summary>
        /// 打印明亮度
        /// </summary>
        public string ImageLight { get; set; }
        /// <summary>
        /// 打印对比度
        /// </summary>
        public string ImageTrans { get; set; }
        /// <summary>
        /// 批量打印？
        /// </summary>
        public bool IsBulkPrint { get; set; }
        /// <summary>
        /// 批量打印
        /// </summary>
        public int RowsCount { get; set; }

        /// <summary>
        /// Page flag kept next to the bulk-print fields. Like every bool here it defaults to false,
        /// so callers must set it explicitly.
        /// </summary>
        public bool AutoPage { get; set; }
        /// <summary>
        /// First and last data row of the range to print, next to RowsCount above. Both default to
        /// 0, so an unset range starts and ends at row 0.
        /// </summary>
        public int PrinterStarRow { get; set; }
        public int PrinterEndRow { get; set; }
        /// <summary>
        /// /左右翻转
        /// </summary>
        public bool isMirrir { get; set; }
        /// <summary>
        /// 半切刀
        /// </summary>
        public bool isHalfCut { get; set; }
        /// <summary>
        /// 连打
        /// </summary>
        public bool isChainPrint { get; set; }
        /// <summary>
        /// 开启自动切刀
        /// </summary>
        public bool isAutoCut { get; set; }
        /// <summary>
        /// 是否开启免切功能
        /// </summary>
        public bool isNonCutPrint { get; set; }
        /// <summary>
        /// 是否设置3000系列免切功能
        /// </summary>
        public bool isCanSet { get; set; }
        /// <summary>
        /// 打印数量
        /// </summary>
        public int printNumber { get; set; }
        /// <summary>
        /// 打印份数
        /// </summary>
        public int PrintCount { get; set; }
        /// <summary>
        /// 0 反切 1 正切 = 1
        /// </summary>
        public int isBlackLabel { get; set; }
    }
}
