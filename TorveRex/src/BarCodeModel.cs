using System;

namespace TorveRex
{
    /// <summary>
    /// Plain settable bag with no validation. Margin is documented as 0 to 10 but is not clamped,
    /// and nothing keeps Multiple and MinMultiple in any order. bBlod, bItalic and bUnderline start
    /// false, the same as the bool default.
    /// </summary>
    public class BarCodeModel
    {
        public int BarType { get; set; }
        public string FilePath { get; set; }
        public int BarWidth { get; set; }
        public string Content { get; set; }
        public Boolean IsAgain { get; set; }

        public string ControlName { get; set; }

        public string PreImageName { get; set; }

        public double Hlength { get; set; }
        public double Vlength { get; set; }
        public double Wlength { get; set; }
        public double Elength { get; set; }
        public Boolean IsSaveSize { get; set; }
        /// <summary>
        /// A double with no range limit here. A value above 360 or below 0 is stored as given.
        /// </summary>
        public double Rotate { get; set; }

        /// <summary>
        /// isColName and colName are set independently. Neither setter touches the other.
        /// </summary>
        public bool isColName { get; set; }

        public string colName { get; set; }

        public double left { get; set; }

        public double top { get; set; }

        /// <summary>
        /// 边距(0-10)
        /// </summary>
        public int Margin { get; set; }
        /// <summary>
        /// 是否显示文字栏
        /// </summary>
        public Boolean DisplayText { get; set; }
        /// <summary>
        /// 文本的位置,默认左
        /// </summary>
        public string textAlign { get; set; }
        /// <summary>
        /// 是否可点击产生动作
        /// </summary>
        public string StarCode { get; set; }
        /// <summary>
        /// 左边的空余
        /// </summary>
        public double dBlank { get; set; }
        /// <summary>
        /// 纸张距离打印头下方的空隙
        /// </summary>
        public double paperMargin { get; set; }
        /// <summary>
        /// 条码的方向true为横排，false为竖排
        /// </summary>
        public bool isHorizontal { get; set; }
        /// <summary>
        /// 条码的底板宽度
        /// </summary>
        public int CreaterWidth { get; set; }

        /// <summary>
        /// 每个点的宽度
        /// </summary>
        public double PointWidth { get; set; }
        /// <summary>
        /// 条码的高度倍数
        /// </summary>
        public Int32 Multiple { get; set; }
        /// <summary>
        /// 条码的高度倍数
        /// </summary>
        public Int32 MinMultiple { get; set; }

        /// <summary>
        /// showAsterisk, showArrow and showLongline share names with BarCodeInfoModel, so
        /// name-based copying pairs them. JsonDemoModel uses showLoneline, which will not pair by
        /// name.
        /// </summary>
        public bool showAsterisk { get; set; }

        public bool showArrow { get; set; }
        /// <summary>
        /// A bool flag, while the related StarCode is a string. Nothing converts between them.
        /// </summary>
        public bool showStarEndCode { get; set; }
        public bool showLongline { get; set; }
        /// <summary>
        /// 是否设置了自动增长
        /// </summary>
        public Int32 SelfGrowth { get; set; }
        /// <summary>
        /// 条码自动增长次数
        /// </summary>
        public Int32 SelfGrowthCount { get; set; }
        /// <summary>
        /// 开始文字
        /// </summary>
        public string SourceText { get; set; }
        /// <summary>
        /// 结束文字
        /// </summary>
        public string GoalText { get; set; }

        /// <summary>
        /// QrCoder二维码的容错级别
        /// </summary>
        public Int32 ERROR_CORRECTION_LEVEL { get; set; }

        /// <summary>
        /// 文字的字体大小
        /// </summary>
        public float fontSize { get; set; }
        /// <summary>
        /// 文字的中文字体大小
        /// </summary>
        public string fontSizeZH { get; set; }
        /// <summary>
        /// 文字的字体
        /// </summary>
        public string fontFamily { get; set; }
        /// <summary>
        /// 是否加粗
        /// </summary>
        public Boolean bBlod { get; set; } = false;
        /// <summary>
        /// 是否斜体
        /// </summary>
        public Boolean bItalic { get; set; } = false;
        /// <summary>
        /// 是否下划线
        /// </summary>
        public Boolean bUnderline { get; set; } = false;
        /// <summary>
        /// 文字的位置 在上方/下方，0: 上方/ 1: 下方
        /// </summary>
        public int textPosition { get; set; }
    }
}
