/*
 * Checks whether the local print queue matched by "M3" is online, and prints a Grid to it; each
 * call uses a new LabelPrinterHelper.
 */
using System.Windows.Controls;

namespace RenviRo.Tools
{
    /// <summary>
    /// M3打印机（Windows驱动）
    /// </summary>
    public class M3Helper
    {
        private const string PrinterName = "M3";

        /// <summary>
        /// 打印机是否在线
        /// </summary>
        public bool GetCheckOnline()
        {
            return new LabelPrinterHelper().GetCheckOnline(PrinterName);
        }

        public void PrintByM3(Grid grid, TorveRex.PrinterModel printerModel, double MatrixTransform)
        {
            new LabelPrinterHelper().PrintVisual(grid, PrinterName, printerModel, MatrixTransform);
        }
    }
}
