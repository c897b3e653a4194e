/*
 * Wraps an already laid-out WPF element as a one-page FixedDocument sized to the print dialog's
 * printable area. The element is painted through a VisualBrush onto a Canvas, which is placed at
 * the printer's imageable-area origin plus the element's layout slot position. Its layout slot and
 * DesiredSize are read directly, so the element must have been measured and arranged first.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace Cyveza.Common
{
    public static class PrintHelper
    {
        /// <summary>
        /// 把已按打印区域排列好的控件放入一页固定文档
        /// </summary>
        public static FixedDocument GetFixedDocument(FrameworkElement toPrint, PrintDialog printDialog, string printerName)
        {
            // The capabilities for the dialog's current ticket supply the imageable-area origin
            // used to offset the canvas.
            PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
            Size pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

            FixedDocument fixedDoc = new FixedDocument();
            fixedDoc.DocumentPaginator.PageSize = pageSize;
            FixedPage page = new FixedPage();
            page.Width = pageSize.Width;
            page.Height = pageSize.Height;

            //控件的位置和缩放后的大小
            Rect slot = LayoutInformation.GetLayoutSlot(toPrint);
            Canvas canvas = new Canvas();
            canvas.Width = toPrint.DesiredSize.Width;
            canvas.Height = toPrint.DesiredSize.Height;
            // The Viewbox covers the element's rendered size in absolute units and stretches it to
            // the canvas's desired size, so any difference between the two is scaled away.
            canvas.Background = new VisualBrush(toPrint)
            {
                Stretch = Stretch.Fill,
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(0, 0, toPrint.ActualWidth, toPrint.ActualHeight)
            };
            // For example, an imageable origin of 12 plus a slot X of 30 places the canvas 42
            // units from the left edge.
            FixedPage.SetLeft(canvas, capabilities.PageImageableArea.OriginWidth + slot.X);
            FixedPage.SetTop(canvas, capabilities.PageImageableArea.OriginHeight + slot.Y);
            page.Children.Add(canvas);

            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            fixedDoc.Pages.Add(pageContent);
            return fixedDoc;
        }
    }
}
