namespace TorveRex
{
    /// <summary>
    /// Page-level fields. Numeric settings such as FontSpacing are not clamped, so values outside
    /// the documented -31 to 32767 are stored as given.
    /// </summary>
    public class JsonPageModel
    {
        /// <summary>
        /// 获取当前时间戳
        /// </summary>
        public string Timestamp { get; set; }
        /// <summary>
        /// Screenshot and ScreenshotUrl are independent strings, and either may be null.
        /// </summary>
        public string Screenshot { get; set; }
        public string ScreenshotUrl { get; set; }
        /// <summary>
        /// 预览文件的文字信息，用于判断1D的条码的文字内容
        /// </summary>
        public string TextContent { get; set; }
        /// <summary>
        /// 预览文件的文字控件类型
        /// </summary>
        public string TextControl { get; set; }
        /// <summary>
        /// 预览文件的文字信息，字体大小
        /// </summary>
        public double FontSize { get; set; }
        /// <summary>
        /// 预览文本框字体大小  中文
        /// </summary>
        public string FontSizeZH { get; set; }
        /// <summary>
        /// 预览文件的文字信息，字体对齐方式；
        /// </summary>
        public string FontAlign { get; set; }
        /// <summary>
        /// 预览文件的文字信息，字体样式，斜体，下划线，加粗；
        /// </summary>
        public string FontStyle { get; set; }
        public string ImgUrl { get; set; }
        /// <summary>
        /// 预览文件的图片信息
        /// </summary>
        public string ImageCoding { get; set; }
        /// <summary>
        /// 预览文件的文字信息，ID；
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 预览文件的高度
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 预览文件的宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// Four separate paddings default to 0. Nothing ties them to Width or Height.
        /// </summary>
        public double Padding_bottom { get; set; }
        public double Padding_top { get; set; }
        public double Padding_left { get; set; }
        public double Padding_right { get; set; }
        /// <summary>
        /// 预览文件的方向，排版方向：横排和竖排
        /// </summary>
        public string PrintDirection { get; set; }
        /// <summary>
        /// 预览文件的字体，字体Id
        /// </summary>
        public string FontId { get; set; }
        /// <summary>
        /// 预览文件的字体，字体名称
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// 预览文件的字体，字体样式
        /// </summary>
        public string FontUrl { get; set; }
        /// <summary>
        /// 预览文件的文字信息，文本加粗样式, true为加粗
        /// </summary>
        public string IsBold { get; set; }
        /// <summary>
        /// 预览文件的文字信息，文本斜体样式, true为斜体
        /// </summary>
        public string IsItalic { get; set; }
        /// <summary>
        /// 预览文件的文字信息，文本下划线样式, true为下划线
        /// </summary>
        public string IsUnderLine { get; set; }
        /// <summary>
        /// 预览文件的文字信息，字体间距， 进度级别负31至32767
        /// </summary>
        public double FontSpacing { get; set; }
        /// <summary>
        /// 预览文件的文字信息，文本的行间距，只有文本控件和智能文本栏有值，其他的为空
        /// </summary>
        public double LineSpacing { get; set; }
        /// <summary>
        /// 预览文件的文字信息，文本自动换行标志， true为自动换行
        /// </summary>
        public string AutoWrap { get; set; }
        /// <summary>
        /// 预览文件的文字信息，文字中间删除线标志, true为中间删除线
        /// </summary>
        public string DeleteLine { get; set; }
        /// <summary>
        /// 预览文件的文本控件信息，是否支持调式热敏条码打印，true为支持热敏调节
        /// </summary>
        public string SupportHeatSensitive { get; set; }
        /// <summary>
        /// 预览文件的打印信息，预览图方向，为true为横排打印，false为竖排，固件应该考虑使用那个软件的旋转度为准，预览图的调整功能应该是影响预览图的生成，槽宽，跳码位置调整，而真正的打印变换应该是在打印到设备的多个地方。
        /// </summary>
        public string LableDirection { get; set; }
        /// <summary>
        /// 预览文件的打印信息，纸张类型，1为间隙纸，2为黑标，3为运送请求单，4为定长打印，5为无标识，6热敏纸，7为卡标纸
        /// </summary>
        public string PaperType { get; set; }
        /// <summary>
        /// 预览文件的打印信息，背景图标志，为空则没有使用背景图
        /// </summary>
        public string BackgroundImage { get; set; }

        /// <summary>
        /// A string here, while TemplateModel.version is an int, so comparing the two needs a
        /// conversion.
        /// </summary>
        public string version { get; set; }
    }
}
