/*
 * Supplies fixed names and values for the RenviRo namespace: enums for alignment modes, layer
 * commands, control kinds, custom control names, printer models and vendor codes, plus static
 * classes of string constants for culture tags and printer names. Nothing here holds state or runs
 * logic; other code compares against these values or switches on them. Every enum except
 * PrintDPIEnum numbers its members implicitly from zero in declaration order.
 */
namespace RenviRo
{
    /// <summary>
    /// 对齐方式枚举
    /// </summary>
    public enum AlignTypes
    {
        /// <summary>
        /// Members take 0 to 13 in order, so HorizontalLeftAlign is 0 and VerticalCenterAlign is
        /// 13; inserting a member anywhere but the end shifts every later number.
        /// </summary>
        HorizontalLeftAlign,
        HorizontalMiddle,
        HorizontalRightAlign,
        VerticalTopAlign,
        VerticalCenter,
        VerticalBottomAlign,

        LeftAlign,
        RightAlign,
        UpperAlign,
        BottomAlign,
        // 水平中心对齐
        HorizontalCenterAlign,
        // 垂直中线对齐
        VerticalCenterAlign

    }
    /// <summary>
    /// 图层命令
    /// </summary>
    public enum CommandTypes
    {
        /// <summary>
        /// Implicit numbering runs from Move at 0 to TextEdit at 25, so any command stored or
        /// passed as an integer depends on this exact order.
        /// </summary>
        Move,
        Zoom,
        Rotate,
        Transparency,
        Brightness,
        PanelIndex,
        Add,
        Delete,
        RichTextBoxEdit,
        EditRtbProperty,
        EditImageProperty,
        EditTableProperty,
        EditBarCodeProperty,
        TextFontFamily,
        TextFontSize,
        AddSerialize,
        DeleteSerialize,
        TextAntiWhiteProperty,
        ControlAlign,
        FontWeight,
        FontItalic,
        FontUnderline,
        TextAlignment,
        ShapeProperty,
        LineProperty,
        TextEdit
    }
    /// <summary>
    /// 控件名称枚举
    /// </summary>
    public enum ControlNameEnum
    {
        /// <summary>
        /// The lowercase names are what ToString returns, for example
        /// ControlNameEnum.shape.ToString() yields "shape", so renaming a member changes any text
        /// produced from it.
        /// </summary>
        shape,//形状
        line,//线条
        barCode,//文本条码、矩阵
        QRCode,//二维码
        text,//文本
        table,//表格
        photo,//图片
        facial,//动态图片
        timeStamp,//时间戳
        frame,
        mergeControls
    }
    /// <summary>
    /// 自定义控件名称枚举
    /// </summary>
    public enum CustomNameEnum
    {
        CustomTextBox,
        Caret,
        label,
        txt_temp,
        lbl_test,
        tb_test,
        XIAOBIAO,
        D30,
        LabelMaster
    }
    public static class LanguageTypeConst
    {
        /// <summary>
        /// The values differ in case and separator: en-us is all lowercase while ko-KR is mixed,
        /// and it_IT uses an underscore. An ordinal comparison therefore matches only the exact
        /// text written here.
        /// </summary>
        public const string en_us = "en-us";
        public const string zh_cn = "zh-cn";
        public const string ko_kr = "ko-KR";
        public const string ja_jp = "ja-JP";
        public const string zh_HK = "zh-HK";
        public const string fr_fr = "fr-FR";
        public const string de_de = "de-DE";
        public const string pt_pt = "pt-PT";
        public const string es_es = "es-ES";
        public const string pl_pl = "pl-PL";
        public const string ar_il = "ar-IL";
        public const string it_IT = "it_IT";
        public const string ru_RU = "ru_RU";
    }

    /// <summary>
    /// 打印机分辨率类型
    /// </summary>
    public enum PrintDPIEnum
    {
        /// <summary>
        /// All five members share the value 8, which makes them aliases: PrintDPIEnum.M3 ==
        /// PrintDPIEnum.D68 is true, and converting 8 back to a name may return any of the five.
        /// </summary>
        M110 = 8,
        M3 = 8,
        M210 = 8,
        D68 = 8,
        P3100 = 8
    }
    //打印机名字
    public static class PrinterConst
    {
        /// <summary>
        /// Several values repeat: QY_B246D and SN_B246D are both "B246D", and SN_M108 and SN_Q045
        /// are both "Q045". A lookup by value alone cannot tell those pairs apart.
        /// </summary>
        public const string QY_M110 = "M110";
        public const string QY_M200 = "M200";
        public const string QY_M120 = "M120";
        public const string QY_P1000 = "P1000";
        public const string QY_P3000 = "P3000";
        public const string QY_M110S = "M110S";//POSPRINTER
        public const string QY_M108 = "M108";
        public const string QY_M3 = "M3";
        public const string QY_M210 = "M210";
        public const string QY_D68 = "D68/D80/M8";
        public const string QY_LabelPrinter = "Label Printer";
        public const string QY_B246D = "B246D";
        public const string QY_M206 = "M206";
        public const string QY_E6000 = "E6000";
        public const string QY_D30 = "D30";
        public const string SN_M002 = "M002";
        public const string SN_Q002 = "Q002";
        public const string SN_Q006 = "Q006";
        public const string SN_Q009 = "Q009";
        public const string SN_Q004 = "Q004";
        public const string SN_Q007 = "Q007";
        public const string SN_YCN_M210 = "YCN-M210";
        public const string SN_YCN_M3 = "YCN-M3";
        public const string SN_YCN_D68 = "D68";
        public const string SN_LabelPrinter = "A066";//Label
        public const string SN_Q017 = "Q017";
        public const string SN_B246D = "B246D";
        public const string SN_M108 = "Q045";
        public const string SN_E6000 = "Q023";
        public const string SN_Q026 = "Q026";

        public const string SN_Q045 = "Q045";
        public const string SN_D30 = "MIHP";
        public const string SN_M219 = "Q057";
        public const string SN_Q062 = "Q062";
        public const string QY_M220 = "M220";
        public const string QY_M221 = "M221";
        public const string SN_Q218 = "Q218";
        public const string QY_M209 = "M209";
    }
    /// <summary>
    /// 打印机枚举
    /// </summary>
    public enum PrinterNameEnum
    {
        /// <summary>
        /// These members are numbered independently of PrintDPIEnum, so M110 here is 0, not 8.
        /// </summary>
        M110,
        M200,
        P1000,
        P3000,
        M210,
        M3,
        D68
    }
    /// <summary>
    /// 打印机厂商编码枚举
    /// </summary>
    public enum PrinterSNEnum
    {
        /// <summary>
        /// Declaration order fixes the values, so M001 is 0 and Q008 is 9.
        /// </summary>
        M001,
        M002,
        Q001,
        Q002,
        Q003,
        Q004,
        Q005,
        Q006,
        Q007,
        Q008
    }
}
