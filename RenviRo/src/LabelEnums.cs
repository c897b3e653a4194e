/*
 * Numeric enums for barcode kinds, print-table layouts and text alignment; BarCodeType uses 1–6
 * and PrintTable uses 7–9, so their values never collide when both key one dictionary.
 */
namespace RenviRo
{
    /// <summary>
    /// 条码类型（与 PrintTable 同作默认字号字典的键，值不能重复）
    /// </summary>
    public enum BarCodeType
    {
        TTF_128 = 1,
        TTF_128_H = 2,
        QRCODE = 3,
        PDF417 = 4,
        DATAMATRIX = 5,
        MAXICODE = 6
    }

    /// <summary>
    /// 打印表格类型
    /// </summary>
    public enum PrintTable
    {
        PrintTableSingleColumn = 7,
        PrintTableDoubleColumn = 8,
        PrintTableMultipleColumn = 9
    }

    /// <summary>
    /// 文字对齐方式（TextInfoModel.aligment）
    /// </summary>
    public enum TextAlignEnum
    {
        文字左对齐 = 1,
        文字居中 = 2,
        文字右对齐 = 3
    }
}
