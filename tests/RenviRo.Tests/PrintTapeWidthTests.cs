/*
 * Checks that GetByteLength turns a tape width into the number of print dots per row for the
 * selected printer. The method reads the printer name, the heat-sensitive flag and the paper width
 * from the shared Global.printerInfoModel. Each case sets those values first and resets them
 * afterwards.
 */
using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>串口打印（P3000Helper/P3100Helper.ComPrinter）：纸宽 → 一行的打印点数，P1000 用 P3100 的规格表，热敏标签取标签宽度</summary>
    public class PrintTapeWidthTests
    {
        [Theory]
        [InlineData("P3000", "3.5mm", 24)]
        [InlineData("P1000", "3.5mm", 16)]
        [InlineData("M110", "12mm", 320, 40)]
        public void DotsPerRowFollowTheChosenPrinter(string printer, string width, int dots, double labelWidth = 0)
        {
            string old = Global.printerInfoModel.checkPrinterName;
            Global.printerInfoModel.checkPrinterName = printer;
            // A non-zero label width marks the printer as heat-sensitive, so the M110 row is
            // measured from the 40 mm label width rather than from the tape table.
            Global.printerInfoModel.supportHeatSensitive = labelWidth > 0;
            Global.printerInfoModel.PaperWidth = labelWidth;
            try
            {
                Assert.Equal(dots, new PaperMarginsHelper().GetByteLength(width));
            }
            finally
            {
                // Global.printerInfoModel is static and shared by every test, so the values are
                // reset in finally even when the assertion fails; the flag and width go back to
                // false and 0 rather than to their earlier values.
                Global.printerInfoModel.checkPrinterName = old;
                Global.printerInfoModel.supportHeatSensitive = false;
                Global.printerInfoModel.PaperWidth = 0;
            }
        }
    }
}
