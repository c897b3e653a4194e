namespace TorveRex
{
    /// <summary>
    /// RichTextBox二次打造-自动缩小字号
    /// </summary>
    public class TextModel
    {
        /// <summary>
        /// 元素类型
        /// </summary>
        public string TextType { get; set; }

        /// <summary>
        /// 控件名称
        /// </summary>
        public string ControlName { get; set; }

        /// <summary>
        /// 是否重写名称
        /// </summary>
        public bool IsAgain { get; set; }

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
        /// dBlank, paperMargin and isHorizontal match the same fields in the other element models,
        /// so code that handles those fields can treat all of them alike.
        /// </summary>
        public double dBlank { get; set; }
        public double paperMargin { get; set; }
        public bool isHorizontal { get; set; }

        /// <summary>
        /// 文本内容
        /// </summary>
        public string ColText { get; set; }

        /// <summary>
        /// 绑定列名称
        /// </summary>
        public string ColName { get; set; }

        /// <summary>
        /// 是否设置自动换行
        /// </summary>
        public bool bLongText { get; set; }

        /// <summary>
        /// 是否自动缩小字号
        /// </summary>
        public bool bAotuText { get; set; }
        /// <summary>
        /// 是否固定字体
        /// </summary>
        public bool bFixedText { get; set; }

        /// <summary>
        /// 字号
        /// </summary>
        public double fontSize { get; set; }

        /// <summary>
        /// 判断导入标签时，是否是占位符
        /// </summary>
        public bool bPlaceholder { get; set; }
    }

    /// <summary>
    /// Text properties stored as strings, including FontSize, so parse FontSize before using it as
    /// a number. The int members SelfGrowth, SelfGrowthCount and GoalTextLocation default to 0 when
    /// unset.
    /// </summary>
    public class TextPropertyModel
    {
        /// <summary>
        /// 获取或设置大小
        /// </summary>
        public string FontSize { get; set; }
        /// <summary>
        /// Kept apart from FontSize, in line with the separate old and new FontSizeZH fields in
        /// RedoCommandInfoModel.
        /// </summary>
        public string FontSizeZH { get; set; }
        /// <summary>
        /// 获取或设置字体
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// 获取或设置文字
        /// </summary>
        public string SourceText { get; set; }

        /// <summary>
        /// 获取或是否设置自动递增
        /// </summary>
        public int SelfGrowth { get; set; }

        /// <summary>
        /// 自增递进数
        /// </summary>
        public int SelfGrowthCount { get; set; }

        /// <summary>
        /// 自动增长终点
        /// </summary>
        public string GoalText { get; set; }
        /// <summary>
        /// 获取或设置时间类型
        /// </summary>
        public string TimeStampFormat { get; set; }
        /// <summary>
        /// 保存二维码的文本
        /// </summary>
        public string barCodeText { get; set; }

        /// <summary>
        /// 起点终点文本位置
        /// </summary>
        public int GoalTextLocation { get; set; }
    }
}
