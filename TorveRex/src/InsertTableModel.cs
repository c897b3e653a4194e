using System;

namespace TorveRex
{
    /// <summary>
    /// Carries both the new table shape and the earlier one. OldRows, OldCol and OldLineWidth are
    /// separate values, and nothing here updates them when Rows, Col or LineWidth change. Rows and
    /// Col are not checked, so zero or negative counts pass through unchanged.
    /// </summary>
    public class InsertTableModel
    {
        /// <summary>
        /// 表格的行数
        /// </summary>
        public Int32 Rows { get; set; }
        /// <summary>
        /// 表格的列数
        /// </summary>
        public Int32 Col { get; set; }
        /// <summary>
        /// 表格的线条类型
        /// </summary>
        public int LineStyle { get; set; }
        /// <summary>
        /// 点线条的值
        /// </summary>
        public double LineSize { get; set; }
        /// <summary>
        /// 表格的线条粗细
        /// </summary>
        public double LineWidth { get; set; }

        public double Hlength { get; set; }
        public double Vlength { get; set; }
        public double Wlength { get; set; }
        public double Elength { get; set; }
        /// <summary>
        /// 是否保存尺寸
        /// </summary>
        public Boolean IsSaveSize { get; set; }
        /// <summary>
        /// A double with no range limit. LocationModel stores rotation as an int, so a value such
        /// as 12.7 becomes 12 when cast.
        /// </summary>
        public double Rotate { get; set; }
        /// <summary>
        /// 是否修改
        /// </summary>
        public Boolean isAgin { get; set; }
        /// <summary>
        /// 需要获取数量的TabControl名称
        /// </summary>
        public string tabControlName { get; set; }
        /// <summary>
        /// 需要获取控件名称
        /// </summary>
        public string ContentControlName { get; set; }
        /// <summary>
        /// 旧的列数量
        /// </summary>
        public int OldRows { get; set; }
        /// <summary>
        /// 旧的行数量
        /// </summary>
        public int OldCol { get; set; }
        /// <summary>
        /// 需要绑定的结果集文本框
        /// </summary>
        public string RichTextBoxName { get; set; }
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
        /// 旧的线条粗细
        /// </summary>
        public double OldLineWidth { get; set; }
    }
}
