namespace TorveRex
{
    /// <summary>
    /// Settings for one TextBox, identified by ControlName, with FieldName as its column name and
    /// flags for editing, stretching and printing.
    /// </summary>
    public class TobaccoModel
    {
        /// <summary>
        /// TextBox控件名称
        /// </summary>
        public string ControlName { get; set; }

        /// <summary>
        /// 列名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool bCanEdit { get; set; }

        /// <summary>
        /// 是否为整数类型
        /// </summary>
        public bool bIntType { get; set; }

        /// <summary>
        /// 是否可以拉伸
        /// </summary>
        public bool bExpansion { get; set; }

        /// <summary>
        /// 打印时，是否强制设置成相同字体大小
        /// </summary>
        public bool equalFontSize { get; set; }
    }
}
