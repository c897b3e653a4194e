namespace TorveRex
{
    /// <summary>
    /// 单个控件属性修改记录
    /// </summary>
    public class RedoCommandInfoModel
    {
        /// <summary>
        /// 标记GroupMove,ZOder,移动
        /// </summary>
        public string strType { get; set; }
        /// <summary>
        /// 控件名称
        /// </summary>
        public string ControlName { get; set; }
        /// <summary>
        /// 移动x
        /// </summary>
        public double BeforeMoveX { get; set; }
        /// <summary>
        /// 移动y
        /// </summary>
        public double BeforeMoveY { get; set; }
        /// <summary>
        /// 新角度
        /// </summary>
        public double NewRotate { get; set; }
        /// <summary>
        /// 旧角度
        /// </summary>
        public double OldRotate { get; set; }
        /// <summary>
        /// 旧字体
        /// </summary>
        public string OldFontFamily { get; set; }
        /// <summary>
        /// 新字体
        /// </summary>
        public string NewFontFamily { get; set; }
        /// <summary>
        /// 旧字号
        /// </summary>
        public double OldFontSize { get; set; }
        /// <summary>
        /// 新字号
        /// </summary>
        public double NewFontSize { get; set; }
        /// <summary>
        /// 旧中文字号
        /// </summary>
        public string OldFontSizeZH { get; set; }
        /// <summary>
        /// 新中文字号
        /// </summary>
        public string NewFontSizeZH { get; set; }
        /// <summary>
        /// 粗体
        /// </summary>
        public bool OldBold { get; set; }
        /// <summary>
        /// 新粗体
        /// </summary>
        public bool NewBold { get; set; }
        /// <summary>
        /// 斜体
        /// </summary>
        public bool OldItalic { get; set; }
        /// <summary>
        /// 新斜体
        /// </summary>
        public bool NewItalic { get; set; }
        /// <summary>
        /// 旧下划线
        /// </summary>
        public bool OldUnderline { get; set; }
        /// <summary>
        /// 新下划线
        /// </summary>
        public bool NewUnderline { get; set; }
        /// <summary>
        /// 旧反白黑底
        /// </summary>
        public string OldWhiteOnBlack { get; set; }
        /// <summary>
        /// 新反白黑底
        /// </summary>
        public string NewWhiteOnBlack { get; set; }
        /// <summary>
        /// 旧对齐方式
        /// </summary>
        public string OldTextAlignment { get; set; }
        /// <summary>
        /// 新对齐方式
        /// </summary>
        public string NewTextAlignment { get; set; }
        /// <summary>
        /// 旧控件宽度
        /// </summary>
        public double OldControlWidth { get; set; }
        /// <summary>
        /// 旧控件高度
        /// </summary>
        public double OldControlHeight { get; set; }
        /// <summary>
        /// 旧控件X
        /// </summary>
        public double OldPointX { get; set; }
        /// <summary>
        /// 旧控件y
        /// </summary>
        public double OldPointY { get; set; }
        /// <summary>
        /// 表格旧行数
        /// </summary>
        public int OldTableRows { get; set; }
        /// <summary>
        /// 表格新行数
        /// </summary>
        public int NewTableRows { get; set; }
        /// <summary>
        /// 表格更换旧列数
        /// </summary>
        public int OldTabelCol { get; set; }
        /// <summary>
        /// 表格更换新列数
        /// </summary>
        public int NewTableCol { get; set; }
        /// <summary>
        /// 修改的cell名称
        /// </summary>
        public string CheckCellName { get; set; }
        /// <summary>
        /// 旧单元格所包含的行数
        /// </summary>
        public int OldCellAccountRows { get; set; }
        /// <summary>
        /// 新单元格所包含的行数
        /// </summary>
        public int NewCellAccountRows { get; set; }
        /// <summary>
        /// 旧单元格所包含的列数
        /// </summary>
        public int OldCellAccountColumns { get; set; }
        /// <summary>
        /// 新单元格所包含的列数
        /// </summary>
        public int NewCellAccountColumns { get; set; }
        /// <summary>
        /// 旧单元格高度
        /// </summary>
        public double OldCellHeight { get; set; }
        /// <summary>
        /// 新单元格高度
        /// </summary>
        public double NewCellHeight { get; set; }
        /// <summary>
        /// 旧单元格宽度
        /// </summary>
        public double OldCellWidth { get; set; }
        /// <summary>
        /// 新单元格宽度
        /// </summary>
        public double NewCellWidth { get; set; }
        /// <summary>
        /// 表格旧样式
        /// </summary>
        public int OldTableStyle { get; set; }
        /// <summary>
        /// 表格新样式
        /// </summary>
        public int NewTableStyle { get; set; }
        /// <summary>
        /// 表格旧边框线宽度
        /// </summary>
        public double tableOldLineWidth { get; set; }

        /// <summary>
        /// 表格新边框线宽度
        /// </summary>
        public double tableNewLineWidth { get; set; }
        /// <summary>
        /// 图形旧形状类型
        /// </summary>
        public string OldShapeType { get; set; }
        /// <summary>
        /// 图形新形状类型
        /// </summary>
        public string NewShapeType { get; set; }
        /// <summary>
        /// 图形旧线宽、边界线宽度
        /// </summary>
        public double OldLineWidth { get; set; }
        /// <summary>
        /// 图形新线宽、边界宽度
        /// </summary>
        public double NewLineWidth { get; set; }
        /// <summary>
        /// 图形是否填充旧值
        /// </summary>
        public bool OldIsFill { get; set; }
        /// <summary>
        /// 图形是否填充
        /// </summary>
        public bool NewIsFill { get; set; }
        /// <summary>
        /// 线段旧类型(直线，虚线，点线)
        /// </summary>
        public string OldLineType { get; set; }
        /// <summary>
        /// 线段新类型
        /// </summary>
        public string NewLineType { get; set; }
        /// <summary>
        /// 虚线点线间隔旧值
        /// </summary>
        public int OldDotLineInterval { get; set; }
        /// <summary>
        /// 虚线点线间隔新值
        /// </summary>
        public int NewDotLineInterval { get; set; }
        /// <summary>
        /// 文本旧值
        /// </summary>
        public string OldText { get; set; }
        /// <summary>
        /// 文本新值
        /// </summary>
        public string NewText { get; set; }
    }
}
