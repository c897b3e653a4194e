using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>串口打印（P3000Helper/P3100Helper.ComPrinter）：纸宽 → 一行的打印点数，P1000 用 P3100 的规格表</summary>
    public class PrintTapeWidthTests
    {
        [Theory]
        [InlineData("P3000", "3.5mm", 24)]
        [InlineData("P1000", "3.5mm", 16)]
        public void DotsPerRowFollowTheChosenPrinter(string printer, string width, int dots)
        {
            string old = Global.printerInfoModel.checkPrinterName;
            Global.printerInfoModel.checkPrinterName = printer;
            try
            {
                Assert.Equal(dots, new PaperMarginsHelper().GetByteLength(width));
            }
            finally
            {
                Global.printerInfoModel.checkPrinterName = old;
            }
        }
    }
}
