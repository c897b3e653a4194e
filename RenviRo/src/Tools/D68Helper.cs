/*
 * Checks whether the local print queue matched by "D68" is online, and prints a Grid to that
 * queue; each call creates a new LabelPrinterHelper to do the work.
 */
using System.Windows.Controls;

namespace RenviRo.Tools
{
    /// <summary>
    /// D68/D80/M8打印机（Windows驱动）
    /// </summary>
    public class D68Helper
    {
        private const string PrinterName = "D68";

        /// <summary>
        /// 打印机是否在线
        /// </summary>
        public bool GetCheckOnline()
        {
            return new LabelPrinterHelper().GetCheckOnline(PrinterName);
        }

        public void PrintByD68(Grid grid, TorveRex.PrinterModel printerModel, double MatrixTransform)
        {
            new LabelPrinterHelper().PrintVisual(grid, PrinterName, printerModel, MatrixTransform);
        }
    }
}
