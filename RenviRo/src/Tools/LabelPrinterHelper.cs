/*
 * Prints a WPF element as a label to a locally installed printer that is found by a partial name
 * match. PrintVisual looks up the queue and registers a custom paper size from the element's size.
 * It then scales the element into 1/96-inch print units, prints it as a fixed document and resets
 * its scale afterwards. GetCheckOnline uses the same lookup to report whether that printer exists
 * and is not offline.
 */
using Cyveza.Common;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RenviRo.Tools
{
    /// <summary>
    /// 通过Windows驱动打印到指定名称的打印机
    /// </summary>
    public class LabelPrinterHelper
    {
        /// <summary>
        /// 普通打印
        /// </summary>
        public void PrintVisual(FrameworkElement element, string printerName, TorveRex.PrinterModel printerModel = null, double MatrixTransform = 1)
        {
            PrintQueue printQueue = GetPrintQueue(printerName);
            // Without a matching queue the user sees a localized tip and nothing is printed.
            if (printQueue == null)
            {
                MessageBox.Show(Application.Current.FindResource("str_Tip2").ToString());
                return;
            }
            PrintDialog pDialog = new PrintDialog();
            pDialog.PrintQueue = printQueue;

            //标签尺寸（毫米）
            float width = (float)(element.ActualWidth / Global.dpiPara);
            float height = (float)(element.ActualHeight / Global.dpiPara);
            CustomPrintForm.AddCustomPaperSize(printQueue.FullName, "CyvezaPaper", width, height, 0, 0, printerModel?.CopyNumber ?? 1);

            //像素换算为1/96英寸
            double scale = 96 / 25.4 / Global.dpiPara;
            Size size = new Size(element.ActualWidth * scale, element.ActualHeight * scale);
            pDialog.PrintTicket.PageMediaSize = new PageMediaSize(size.Width, size.Height);
            // Copies go into the print ticket only when a model is given and AutoPage is off;
            // otherwise one copy is printed.
            pDialog.PrintTicket.CopyCount = printerModel != null && !printerModel.AutoPage ? printerModel.CopyNumber : 1;

            // The element is laid out at the scaled size before the document is built, and the
            // reset below restores its on-screen scale afterwards.
            element.LayoutTransform = new ScaleTransform(scale, scale);
            element.Measure(size);
            element.Arrange(new Rect(size));
            FixedDocument psDocument = PrintHelper.GetFixedDocument(element, pDialog, printerName);
            pDialog.PrintDocument(psDocument.DocumentPaginator, "");

            element.LayoutTransform = new ScaleTransform(1, 1);
        }

        /// <summary>
        /// 打印机是否在线（已安装且未脱机）
        /// </summary>
        public bool GetCheckOnline(string printerName)
        {
            PrintQueue printQueue = GetPrintQueue(printerName);
            return printQueue != null && !printQueue.IsOffline;
        }

        /// <summary>
        /// 按打印机名或驱动名查找本机打印机
        /// </summary>
        public PrintQueue GetPrintQueue(string printerName)
        {
            LocalPrintServer printServer = new LocalPrintServer();
            PrintQueueCollection printQueues = printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local });
            // The first local queue whose name or driver name contains the text is chosen, and an
            // empty name matches the first queue listed.
            return printQueues.FirstOrDefault(x => x.Name.Contains(printerName) || x.QueueDriver.Name.Contains(printerName));
        }
    }
}
