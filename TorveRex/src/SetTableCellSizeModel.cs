namespace TorveRex
{
    /// <summary>
    /// 表格相关数据模型
    /// </summary>
    public class SetTableCellSizeModel
    {
        /// <summary>
        /// 设置行还是列
        /// </summary>
        public string SetCellType { get; set; }

        /// <summary>
        /// 行高或列宽
        /// </summary>
        public double CellSize { get; set; }

        /// <summary>
        /// 控件名称
        /// </summary>
        public string RichTextBoxName { get; set; }
    }
}
