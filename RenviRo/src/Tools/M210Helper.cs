/*
 * Prints a Grid through the local print queue whose name or driver name contains "TSC TTP-245",
 * using LabelPrinterHelper.
 */
using System.Windows.Controls;

namespace RenviRo.Tools
{
    /// <summary>
    /// M210打印机（TSC TTP-245驱动）
    /// </summary>
    public class M210Helper
    {
        private const string PrinterName = "TSC TTP-245";

        public void PrintByM210(Grid grid, TorveRex.PrinterModel printerModel, double MatrixTransform)
        {
            new LabelPrinterHelper().PrintVisual(grid, PrinterName, printerModel, MatrixTransform);
        }
    }
}
