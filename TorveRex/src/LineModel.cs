namespace TorveRex
{
    /// <summary>
    /// Line element settings. Hlength and Vlength are position and Wlength and Elength are size,
    /// per the property comments. The same field set recurs in the shape, text and time-stamp
    /// models.
    /// </summary>
    public class LineModel
    {
        /// <summary>
        /// 获取或设置虚线类型
        /// </summary>
        public string LineType { get; set; }

        /// <summary>
        /// 获取或设置虚线间隔
        /// </summary>
        public int DotLineInterval { get; set; }

        /// <summary>
        /// 是否重写名称
        /// </summary>
        public bool IsAgain { get; set; }

        /// <summary>
        /// 获取或设置控件名称
        /// </summary>
        public string StrControlName { get; set; }

        /// <summary>
        /// 水平位置
        /// </summary>
        public double Hlength { get; set; }

        /// <summary>
        /// 垂直位置
        /// </summary>
        public double Vlength { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Wlength { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double Elength { get; set; }

        /// <summary>
        /// 是否保存尺寸
        /// </summary>
        public bool IsSaveSize { get; set; }

        /// <summary>
        /// 旋转角度
        /// </summary>
        public double Rotate { get; set; }

        /// <summary>
        /// 预留空白数
        /// </summary>
        public double dBlank { get; set; }
        /// <summary>
        /// 页边距
        /// </summary>
        public double paperMargin { get; set; }
        /// <summary>
        /// 是否为横向，物理方向
        /// </summary>
        public bool isHorizontal { get; set; }
    }
}
