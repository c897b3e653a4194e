namespace TorveRex
{
    /// <summary>
    /// 新建标签模型
    /// </summary>
    public class NewLableModel
    {
        /// <summary>
        /// 新建类别
        /// </summary>
        public string CreateType { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double WHeight { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 是否为网络标签
        /// </summary>
        public bool isWebLable { get; set; }

        /// <summary>
        /// 标签名称
        /// </summary>
        public string lableName { get; set; }

        /// <summary>
        /// 是否支持热敏标签
        /// </summary>
        public bool SupportHeatSensitive { get; set; }

        /// <summary>
        /// 标签宽度
        /// </summary>
        public double LableWidth { get; set; }

        /// <summary>
        /// 标签高度
        /// </summary>
        public double LableHeigth { get; set; }

        /// <summary>
        /// 打印方向
        /// </summary>
        public string PrintDirection { get; set; }

        /// <summary>
        /// 打印密度
        /// </summary>
        public string PrintDensity { get; set; }

        /// <summary>
        /// 打印速度
        /// </summary>
        public string PrintSpeed { get; set; }

        /// <summary>
        /// 间距
        /// </summary>
        public string PaperSpacing { get; set; }

        /// <summary>
        /// 路径列表
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImageBase { get; set; }

        /// <summary>
        /// 是否已经创建
        /// </summary>
        public bool bCreate { get; set; }
    }
}
