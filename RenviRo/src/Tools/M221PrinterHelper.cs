namespace RenviRo.Tools
{
    /// <summary>
    /// M221打印机（小标驱动，与XbPrinterHelper相同）
    /// </summary>
    public class M221PrinterHelper : XbPrinterHelper
    {
    }
}
