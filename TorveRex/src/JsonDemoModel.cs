using System;

namespace TorveRex
{
    /// <summary>
    /// Most flags here, such as IsBold, IsItalic, AutoWrap and DeleteLine, are strings, not bools.
    /// They can hold null, "true", "True" or anything else, and ordinal comparison treats "True"
    /// and "true" as different. ShapeType, IsFull and LineWidth are numbers stored as text and must
    /// be parsed. Under a culture whose decimal separator is a comma, double.Parse("2.0") can yield
    /// 20 rather than 2, so use the invariant culture. Position, Count, Index and margin are ints
    /// that read 0 when unset. showLoneline will not pair by name with showLongline on the barcode
    /// models.
    /// </summary>
    public class JsonDemoModel
    {
        /// <summary>
        /// 从左边到控件左边缘的距离
        /// </summary>
        public double Left { get; set; }
        /// <summary>
        /// 从上边到控件上边缘的距离
        /// </summary>
        public double Top { get; set; }
        /// <summary>
        /// 控件的高度
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 控件的宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 到控件中心Y轴的距离
        /// </summary>
        public double CenterY { get; set; }
        /// <summary>
        /// 到控件中心X轴的距离
        /// </summary>
        public double CenterX { get; set; }
        /// <summary>
        /// 控件的透明度
        /// </summary>
        public double Alpha { get; set; }
        /// <summary>
        /// 控件中心Y轴的缩放比例
        /// </summary>
        public double Scale { get; set; }
        /// <summary>
        /// 控件的旋转度
        /// </summary>
        public double Rotate { get; set; }
        /// <summary>
        /// 控件在画布的位置
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 控件的字体ID
        /// </summary>
        public string FontId { get; set; }
        /// <summary>
        /// 控件的字体Url地址
        /// </summary>
        public string FontUrl { get; set; }
        /// <summary>
        /// 控件的字体名称
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// 控件的字体大小，大小不固定的是百分比值，大小绝对 的为pt值
        /// </summary>
        public double FontSize { get; set; }
        /// <summary>
        /// 控件的间距
        /// </summary>
        public string FontSpacing { get; set; }
        /// <summary>
        /// 控件文字的行间距，只有文本字体和barTender条码字体有，字体的其他代码为空
        /// </summary>
        public string LineSpacing { get; set; }
        /// <summary>
        /// 控件文本的文字内容
        /// </summary>
        public string TextContent { get; set; }
        /// <summary>
        /// 控件的对齐方式
        /// </summary>
        public string FontAlign { get; set; }
        /// <summary>
        /// 文本加粗样式,true为加粗
        /// </summary>
        public string IsBold { get; set; }
        /// <summary>
        /// 文本斜体样式，true为斜体
        /// </summary>
        public string IsItalic { get; set; }
        /// <summary>
        /// 文本下划线样式，true为下划线
        /// </summary>
        public string IsUnderLine { get; set; }
        /// <summary>
        /// 文本自动换行标志，true为自动换行
        /// </summary>
        public string AutoWrap { get; set; }
        /// <summary>
        /// 文本中间删除线标志，true为中间删除线
        /// </summary>
        public string DeleteLine { get; set; }
        /// <summary>
        /// 文本的控件类型，默认为文本控件，参数：文本，智能文本，字体，客流号，3条
        /// </summary>
        public string TextControl { get; set; }

        /// <summary>
        /// A string like the other flags here. An unset instance holds null, not "false".
        /// </summary>
        public string IsWhiteOnBlack { get; set; }
        /// <summary>
        /// 中文字体大小
        /// </summary>
        public string FontSizeZH { get; set; }
        /// <summary>
        /// 控件的打印机插入类型：时间戳，旋转二维码
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 控件的位置类型：前置，后置，智能，默认
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// 控件的初始值
        /// </summary>
        public string InitValue { get; set; }
        /// <summary>
        /// 控件的步长
        /// </summary>
        public string Step { get; set; }
        /// <summary>
        /// 控件的方向：正向、反向
        /// </summary>
        public string Direction { get; set; }
        /// <summary>
        /// 控件重复打印的次数
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 图片ID
        /// </summary>
        public string ImgId { get; set; }
        /// <summary>
        /// 图片的Url地址
        /// </summary>
        public string ImgUrl { get; set; }
        /// <summary>
        /// 原图图片ID
        /// </summary>
        public string OriginImg { get; set; }
        /// <summary>
        /// 原图图片地址
        /// </summary>
        public string OriginImgUrl { get; set; }
        /// <summary>
        /// 图片流
        /// </summary>
        public string ImgCoding { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImgCodingUrl { get; set; }
        /// <summary>
        /// 图片的样式
        /// </summary>
        public string PhotoStyleType { get; set; }
        /// <summary>
        /// 图片的亮度
        /// </summary>
        public string PhotoStyleLightness { get; set; }
        /// <summary>
        /// 图片的对比度
        /// </summary>
        public string PhotoStyleContrast { get; set; }
        /// <summary>
        /// 图片的框架ID
        /// </summary>
        public string FrameId { get; set; }
        /// <summary>
        /// 图片的框架地址Url
        /// </summary>
        public string FrameUrl { get; set; }
        /// <summary>
        /// 二维码的图片地址
        /// </summary>
        public string QCodeUrl { get; set; }
        /// <summary>
        /// 二维码的类型：二维码，1条码，PDF417,39码，128码
        /// </summary>
        public string QCodeType { get; set; }
        /// <summary>
        /// 是否显示字符
        /// </summary>
        public string IsShowCharacter { get; set; }
        /// <summary>
        /// 二维码的字体对齐方式
        /// </summary>
        public string QCodeTextAlign { get; set; }
        /// <summary>
        /// 二维码的错误校验级别
        /// </summary>
        public string CheckType { get; set; }
        /// <summary>
        /// 条码的尺寸，默认为大尺寸；
        /// </summary>
        public string BarSize { get; set; }
        /// <summary>
        /// 它表示条码的倍数，默认为1；
        /// </summary>
        public string QrcodeInfo { get; set; }
        /// <summary>
        /// 终止开始符类型，是否可点击产生动作
        /// </summary>
        public string BarCodeStarOrEndCode { get; set; }
        /// <summary>
        /// 条形码周边边距
        /// </summary>
        public int margin { get; set; }
        //0不显示 1显示
        public bool showAsterisk { get; set; }
        //0不显示 1显示
        public bool showArrow { get; set; }

        //0不显示 1显示
        public bool showLoneline { get; set; }
        /// <summary>
        /// 控件的ID
        /// </summary>
        public string FacialId { get; set; }
        /// <summary>
        /// 矢量地址
        /// </summary>
        public string FacialUrl { get; set; }
        /// <summary>
        /// 矢量图大类
        /// </summary>
        public string ClassA { get; set; }
        /// <summary>
        /// 矢量图小类
        /// </summary>
        public string ClassB { get; set; }
        /// <summary>
        /// 表格ID
        /// </summary>
        public string TableId { get; set; }
        /// <summary>
        /// 表格对象名称
        /// </summary>
        public string controlName { get; set; }
        /// <summary>
        /// 表格内框线样式
        /// </summary>
        public string WireStyle { get; set; }
        /// <summary>
        /// 表格内框粗细
        /// </summary>
        public string WireThickness { get; set; }
        /// <summary>
        /// 表格外框线样式
        /// </summary>
        public string FormFrameStyle { get; set; }
        /// <summary>
        /// 表格外框粗细
        /// </summary>
        public string FormFrameThickness { get; set; }
        /// <summary>
        /// 表格行数量
        /// </summary>
        public int RowCount { get; set; }
        /// <summary>
        /// 表格列数量
        /// </summary>
        public int ColCount { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string TimestampFormat { get; set; }
        /// <summary>
        /// 时间戳格式
        /// </summary>
        public string TimestampSelectIndex { get; set; }
        /// <summary>
        /// 时间戳内容
        /// </summary>
        public string TimestampText { get; set; }

        /// <summary>
        /// 线条样式
        /// </summary>
        public string LineStyle { get; set; }
        /// <summary>
        /// 虚线间距 默认4
        /// </summary>
        public string DotLineInterval { get; set; }

        /// <summary>
        /// 这个图形的类型是个整数，0表示直线，1表示矩形，2表示椭圆，3表示菱形
        /// </summary>
        public string ShapeType { get; set; }
        /// <summary>
        /// 是否填充，0不填充，1填充，只针对图型类型
        /// </summary>
        public string IsFull { get; set; }
        /// <summary>
        /// 线条的宽度，建议默认为2.0，用双精度的值
        /// </summary>
        public string LineWidth { get; set; }
    }
}
