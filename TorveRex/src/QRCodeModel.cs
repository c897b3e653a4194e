/*
 * Holds the settings for one barcode or QR element: bar type and width, content, control and image
 * names, position, size and rotation, an optional bound column name, blank, margin and
 * orientation. Every member is a plain settable property, so any checking happens in the code that
 * fills it.
 */
namespace TorveRex
{
    /// <summary>
    /// 二维码模型
    /// </summary>
    public class QRCodeModel
    {
        public string BarType { get; set; }
        public int BarWidth { get; set; }
        public string Content { get; set; }
        public bool IsAgain { get; set; }
        public string ControlName { get; set; }
        public string PreImageName { get; set; }
        public string FilePath { get; set; }
        public double Hlength { get; set; }
        public double Vlength { get; set; }
        public double Wlength { get; set; }
        public double Elength { get; set; }
        public bool IsSaveSize { get; set; }
        public double Rotate { get; set; }
        public bool isColName { get; set; }
        public string colName { get; set; }
        public double left { get; set; }
        public double top { get; set; }
        public double dBlank { get; set; }
        public double paperMargin { get; set; }
        public bool isHorizontal { get; set; }
        public string CheckType { get; set; }
    }
}
