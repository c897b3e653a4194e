/*
 * Prints a WPF element through LabelPrinterHelper on the Windows printer named B246D, passing the
 * optional printer settings and scale unchanged.
 */
using System.Windows;

namespace RenviRo.Tools
{
    /// <summary>
    /// B246D打印机（Windows驱动）
    /// </summary>
    public class B246DHelper
    {
        private const string PrinterName = "B246D";

        public void PrintVisual(FrameworkElement element, TorveRex.PrinterModel printerModel = null, double MatrixTransform = 1)
        {
            new LabelPrinterHelper().PrintVisual(element, PrinterName, printerModel, MatrixTransform);
        }
    }
}
