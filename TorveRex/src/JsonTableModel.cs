namespace TorveRex
{
    /// <summary>
    /// Properties wrap private fields with plain get and set and add no checks. Per the
    /// IsWhiteOnBlack note, null counts as "true", and a new instance holds null there, so an unset
    /// cell reads as white on black.
    /// </summary>
    public class JsonTableModel
    {
        /// <summary>
        /// 行数
        /// </summary>
        private int row;
        /// <summary>
        /// 列数
        /// </summary>
        private int col;
        /// <summary>
        /// 高度
        /// </summary>
        private double height;
        /// <summary>
        /// 宽度
        /// </summary>
        private double width;
        /// <summary>
        /// 字体ID
        /// </summary>
        private string fontId;
        /// <summary>
        /// 字体URL
        /// </summary>
        private string fontUrl;
        /// <summary>
        /// 字体名称
        /// </summary>
        private string fontName;
        /// <summary>
        /// 字体大小
        /// </summary>
        private double fontSize;
        /// <summary>
        /// 字体对齐方式 对齐方式，0: 靠左/1: 居中/2: 靠右/3: 上对齐(V)/4: 居中(V)/5: 下对齐(V)
        /// </summary>
        private string fontAlign;
        /// <summary>
        /// 字体间距
        /// </summary>
        private double fontSpacing;
        /// <summary>
        /// 行间距
        /// </summary>
        private double lineSpacing;
        /// <summary>
        /// 字体样式
        /// </summary>
        private string fontStyle;
        /// <summary>
        /// 自动换行
        /// </summary>
        private string autoWrap;
        /// <summary>
        /// 文本内容
        /// </summary>
        private string textContent;

        /// <summary>
        /// No note documents this field. Its property simply passes the value through.
        /// </summary>
        private string tableId;
        /// <summary>
        /// 合并列
        /// </summary>
        private int colSpan;
        /// <summary>
        /// 合并行
        /// </summary>
        private int rowSpan;
        /// <summary>
        /// 粗体
        /// </summary>
        private string isBold;
        /// <summary>
        /// 斜体
        /// </summary>
        private string isItalic;
        /// <summary>
        /// 下划线
        /// </summary>
        private string isUnderLine;


        /// <summary>
        /// 行数
        /// </summary>
        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        /// <summary>
        /// 列数
        /// </summary>
        public int Col
        {
            get { return col; }
            set { col = value; }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get { return width; }
            set { width = value; }

        }

        /// <summary>
        /// 字体ID
        /// </summary>
        public string FontId
        {
            get { return fontId; }
            set { fontId = value; }
        }

        /// <summary>
        /// 字体URL
        /// </summary>
        public string FontUrl
        {
            get { return fontUrl; }
            set { fontUrl = value; }
        }

        /// <summary>
        /// 字体名称
        /// </summary>
        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public double FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        /// <summary>
        /// 字体对齐方式 对齐方式，0: 靠左/1: 居中/2: 靠右/3: 上对齐(V)/4: 居中(V)/5: 下对齐(V)
        /// </summary>
        public string FontAlign
        {
            // A string holding codes 0 to 5. Compare it as text or parse it, since "1" and 1 are
            // different types.
            get { return fontAlign; }
            set { fontAlign = value; }
        }

        /// <summary>
        /// 文字间距，只有文本控件和智能文本控件需要
        /// </summary>
        public double FontSpacing
        {
            get { return fontSpacing; }
            set { fontSpacing = value; }
        }

        /// <summary>
        /// 字体行间距，只有文本控件需要
        /// </summary>
        public double LineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = value; }
        }

        /// <summary>
        /// 字体样式
        /// </summary>
        public string FontStyle
        {
            get { return fontStyle; }
            set { fontStyle = value; }
        }


        /// <summary>
        /// 是否自动换行。false为不自动换行
        /// </summary>
        public string AutoWrap
        {
            get { return autoWrap; }
            set { autoWrap = value; }
        }


        /// <summary>
        /// 文本内容
        /// </summary>
        public string TextContent
        {
            get { return textContent; }
            set { textContent = value; }
        }

        public string TableId
        {
            get { return tableId; }
            set { tableId = value; }
        }

        /// <summary>
        /// 合并列
        /// </summary>
        public int ColSpan
        {
            // Defaults to 0 when unset, not 1.
            get { return colSpan; }
            set { colSpan = value; }
        }

        /// <summary>
        /// 合并行
        /// </summary>
        public int RowSpan
        {
            // Defaults to 0 when unset, not 1.
            get { return rowSpan; }
            set { rowSpan = value; }
        }

        /// <summary>
        /// 文本加粗样式,true为加粗
        /// </summary>
        public string IsBold
        {
            get { return isBold; }
            set { isBold = value; }
        }

        /// <summary>
        /// 文本斜体样式，true为斜体
        /// </summary>
        public string IsItalic
        {
            get { return isItalic; }
            set { isItalic = value; }
        }

        /// <summary>
        /// 文本下划线样式，true为下划线
        /// </summary>
        public string IsUnderLine
        {
            get { return isUnderLine; }
            set { isUnderLine = value; }
        }
        /// <summary>
        /// 黑底白字，true为绘制黑底白字，false为绘制黑字白底
        ///时验证：该字段是否存在，该字段为null的场景与该字段为”true”的场景一致
        /// </summary>
        public string IsWhiteOnBlack { get; set; }

        /// <summary>
        /// A string size, separate from the double FontSize. Nothing keeps the two in step.
        /// </summary>
        public string FontSizeZH { get; set; }
    }
}
