/*
 * Prints label content in two ways, both driven by settings in Global.printerInfoModel.
 * PrintVisual sends a WPF FrameworkElement through a PrintDialog: SetPrintAera builds the print
 * ticket and scales and lays out the element, then a local print queue matched to a connected
 * device receives the FixedDocument built from it. PrintElement sends a GDI+ Bitmap through a
 * System.Drawing PrintDocument instead. BeginPrint must run before Print, because it stores the
 * per-job state in _printPageInfo, which OnPrintPage reads when the document raises PrintPage.
 * Both paths register a custom paper size named "CyvezaPaper" through
 * CustomPrintForm.AddCustomPaperSize.
 */
using Cyveza.Common;
using Cyveza.Common.Extention;
using Cyveza.Printer.Enum;
using Cyveza.Printer.TicketHelper;
using USB;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace RenviRo.Tools
{
    public class XbPrinterHelper
    {
        /// <summary>
        /// 普通打印
        /// </summary>
        public void PrintVisual(FrameworkElement element, TorveRex.PrinterModel printerModel = null, double MatrixTransform = 1)
        {

            // Uses the model's printer name, or the globally checked printer when no model is
            // passed or its name is null.
            string printerName = printerModel?.PrinterName ?? Global.printerInfoModel.checkPrinterName;



            PrintDialog pDialog = new PrintDialog();

            // Both branches below overwrite these 48 and 80 defaults, so they never reach
            // AddCustomPaperSize.
            float height = 48;
            float width = 80;
            PageOrientation pageOrientation = PageOrientation.Portrait;
            // PrintDirection 1 gives Landscape and 2 gives ReverseLandscape; 3 gives
            // ReversePortrait; any other value keeps Portrait. In portrait, "height" holds the
            // element's width. The paper call below passes (height, width) in that case and
            // (width, height) in landscape, so it always receives element width and then element
            // height, each divided by dpiPara.
            if (Global.printerInfoModel.PrintDirection == 1 || Global.printerInfoModel.PrintDirection == 2)
            {
                pageOrientation = PageOrientation.Landscape;
                height = float.Parse((element.ActualHeight / Global.dpiPara).ToString());
                width = float.Parse((element.ActualWidth / Global.dpiPara).ToString());
                if (Global.printerInfoModel.PrintDirection == 1)
                {
                    pageOrientation = PageOrientation.Landscape;
                }
                else
                {
                    pageOrientation = PageOrientation.ReverseLandscape;
                }
            }
            else
            {
                height = float.Parse((element.ActualWidth / Global.dpiPara).ToString());
                width = float.Parse((element.ActualHeight / Global.dpiPara).ToString());
                if (Global.printerInfoModel.PrintDirection == 3)
                {
                    pageOrientation = PageOrientation.ReversePortrait;
                }
            }

            // Runs before pDialog.PrintQueue is assigned below, so the capabilities query inside
            // it uses whatever queue the dialog holds at this point. It also leaves the element
            // scaled, measured and arranged for GetFixedDocument.
            SetPrintAera(pDialog, element, printerName, printerModel, pageOrientation);

            string machineName = System.Environment.MachineName;
            IPrinterDeviceInfo printDevices = new IPrinterDeviceInfo();

            List<PrinterDeviceInfo> rs = printDevices.GetConnectedPrinters();


            foreach (PrinterDeviceInfo device in rs)
            {
                // Matches by substring, so a printerName of "M200" matches any device whose name
                // contains it. Only the first matching device is tried: a missing queue shows a
                // message and returns, and a found queue prints once and breaks.
                if (device.Name.Contains(printerName))
                {
                    PrintQueue printQueue = GetPrintQueue(device);


                    if (printQueue != null)
                    {
                        pDialog.PrintQueue = printQueue;
                        string _customPageSizeName = "CyvezaPaper";
                        int marginLeft = 0;
                        int marginTop = 0;
                        if (Global.printerInfoModel.PrintDirection == 1 || Global.printerInfoModel.PrintDirection == 2)
                        {
                            // The form name, zero margins and copy count match those
                            // GetPrintDocument registers for the bitmap path.
                            CustomPrintForm.AddCustomPaperSize(printQueue.FullName, _customPageSizeName, width, height, marginLeft, marginTop, printerModel?.CopyNumber ?? 1);

                        }
                        else
                        {
                            CustomPrintForm.AddCustomPaperSize(printQueue.FullName, _customPageSizeName, height, width, marginLeft, marginTop, printerModel?.CopyNumber ?? 1);

                        }

                        // Builds the document from the element after SetPrintAera has applied the
                        // print scale and layout.
                        FixedDocument psDocument = PrintHelper.GetFixedDocument(element, pDialog, printerName);

                        pDialog.PrintDocument(psDocument.DocumentPaginator, "");


                        break;
                    }
                    else
                    {
                        // Restores the identity scale in place of the MatrixTransform scale set by
                        // SetPrintAera, so the element is not left at print scale.
                        element.LayoutTransform = new ScaleTransform(1, 1);
                        GC.Collect();
                        // Only "zh-cn" gets the built-in Chinese text; every other language reads
                        // the "str_Tip2" application resource.
                        if (Global.QuinLanguage == "zh-cn")
                        {
                            System.Windows.MessageBox.Show("没有找到打印机，请确认是否正常安装打印机驱动程序！");
                            return;

                        }
                        else
                        {
                            System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip2").ToString());

                            return;

                        }


                    }

                }
            }


            // Reached after a successful print, or when no connected device name contains
            // printerName; in that case nothing prints and no message is shown.
            element.LayoutTransform = new ScaleTransform(1, 1);
            GC.Collect();
        }

        /// <summary>
        /// 获取打印机端口
        /// </summary>
        public PrintQueue GetPrintQueue(PrinterDeviceInfo info)
        {
            // Only local queues are searched, so a shared queue from another machine cannot match
            // here.
            LocalPrintServer printServer = new LocalPrintServer();
            PrintQueueCollection printQueues = printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local });
            if (printQueues == null)
                return null;

            // A queue matches if the device uses an auto USB port and has the same driver name, or
            // if the queue's port equals the device's UsbPort and the device name contains the
            // queue's driver name. It returns the first match, or null.
            return printQueues.FirstOrDefault(x => (info.IsAutoUSBPort && info.DriverName == x.QueueDriver.Name) || (x.QueuePort.Name == info.UsbPort && info.Name.Contains(x.QueueDriver.Name)));
        }



        /// <summary>
        /// 获取打印服务器
        /// </summary>
        /// <param name="printerServerName">打印服务端机器名</param>
        /// <param name="printerName">打印机名</param>
        /// <returns></returns>
        public PrintQueue SelectedPrintServer(string printerServerName, string printerName)
        {
            try
            {
                PrinterSettings.StringCollection pCollection = PrinterSettings.InstalledPrinters;
                PrintServer selectPrintServer = null;

                // Takes the first installed printer whose name contains printerName and asks the
                // server "\\printerServerName" for a queue of that exact name. Any failure, such
                // as an unreachable server, ends in the catch and returns null.
                foreach (string pts in pCollection)
                {
                    if (pts.Contains(printerName))
                    {
                        selectPrintServer = new PrintServer(@"\\" + printerServerName);
                        if (selectPrintServer != null)
                        {
                            PrintQueue selectPrintQueue = selectPrintServer.GetPrintQueue(pts);
                            return selectPrintQueue;
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }



        public void SetPrintProperty(PrintDialog printDialog, FrameworkElement visual, double MatrixTransform = 1, PageMediaSizeName pageSize = PageMediaSizeName.Unknown, PageOrientation pageOrientation = PageOrientation.Portrait)
        {
            PrintTicket printTicket = printDialog.PrintTicket;
            // Uses the element's Height and Width properties, not its Actual sizes, each
            // multiplied by MatrixTransform; Height is passed as the first argument.
            printTicket.PageMediaSize = new PageMediaSize(visual.Height * MatrixTransform, visual.Width * MatrixTransform);
            printTicket.PageOrientation = pageOrientation;
        }

        public void SetPrintAera(PrintDialog printDialog, FrameworkElement visual, string printerName, TorveRex.PrinterModel printerModel = null, PageOrientation pageOrientation = PageOrientation.Portrait)
        {
            // On any exception the method returns with whatever ticket and layout settings were
            // applied up to that point.
            try
            {
                // The code treats maxWidth as millimetres: it is 48, or 72 for exactly the four
                // model names below. The comparison is exact and case-sensitive, so "M200-A" keeps
                // 48.
                int maxWidth = 48;
                if (printerName.Equals("M200") || printerName.Equals("M206") || printerName.Equals("M220") || printerName.Equals("M209"))
                {
                    maxWidth = 72;
                }

                DPI DPI = new DPI();
                double width = (visual.ActualWidth / Global.dpiPara);
                // Gives the leftover horizontal room in pixels, used as the arrange offset. For
                // example, a 40 mm element with maxWidth 48 gives Ceiling(GetMmToPx(8)); an
                // element wider than maxWidth gives a negative offset. In landscape the element's
                // height is used instead.
                double left = Math.Ceiling(DPI.GetMmToPx(maxWidth - width));
                if (pageOrientation == PageOrientation.Landscape || pageOrientation == PageOrientation.ReverseLandscape)
                {
                    width = (visual.ActualHeight / Global.dpiPara);
                    left = Math.Ceiling(DPI.GetMmToPx(maxWidth - width));
                }


                // Converts the element's millimetre width to pixels, then divides by the system
                // DPI scale. The ratio to ActualWidth below makes the scaled element exactly that
                // wide, in both orientations.
                double mmWidth = DPI.GetMmToPx(visual.ActualWidth / Global.dpiPara) / DpiScale.Default.Scale;

                double MatrixTransform = mmWidth / visual.ActualWidth;


                // PaperSpacing 0 means die-cut, 1 continuous and 2 black mark; any other value
                // keeps ContinueLabel.
                PaperType paperType = PaperType.ContinueLabel;

                // Global.printerInfoModel.PaperSpacing 0 定位纸 1连续纸
                if (Global.printerInfoModel.PaperSpacing == 0)
                {
                    paperType = PaperType.DieCutLabel;
                }
                else if (Global.printerInfoModel.PaperSpacing == 1)
                {
                    paperType = PaperType.ContinueLabel;
                }
                else if (Global.printerInfoModel.PaperSpacing == 2)
                {
                    paperType = PaperType.BlackMarkLabel;
                }
                // CyvezaTicket supplies a base ticket carrying speed, density and paper type. The
                // lines below then overwrite its orientation, media size, media type, input bin
                // and copy count.
                printDialog.PrintTicket = new CyvezaTicket(printerName, pageOrientation, Global.printerInfoModel.PrintSpeed, Global.printerInfoModel.PrintDensity, paperType).Ticket;



                printDialog.PrintTicket.PageOrientation = pageOrientation;
                // In landscape the media size swaps the element's dimensions. In portrait the
                // width is capped at maxWidth * dpiPara layout units: for example, if dpiPara were
                // 8 and maxWidth 48, a 500-wide element gets floor(384 * MatrixTransform).
                if (pageOrientation == PageOrientation.ReverseLandscape || pageOrientation == PageOrientation.Landscape)
                {
                    printDialog.PrintTicket.PageMediaSize = new PageMediaSize(Math.Floor(visual.ActualHeight * MatrixTransform), Math.Floor(visual.ActualWidth * MatrixTransform));
                }
                else
                {
                    if (visual.ActualWidth > maxWidth * Global.dpiPara)
                    {
                        
                        printDialog.PrintTicket.PageMediaSize = new PageMediaSize(Math.Floor(maxWidth * Global.dpiPara * MatrixTransform), Math.Floor(visual.ActualHeight * MatrixTransform));
                    }
                    else
                    {
                        printDialog.PrintTicket.PageMediaSize = new PageMediaSize(Math.Floor(visual.ActualWidth * MatrixTransform), Math.Floor(visual.ActualHeight * MatrixTransform));

                    }
                }

                

                printDialog.PrintTicket.PageMediaType = PageMediaType.Label;

                // Global.printerInfoModel.PaperSpacing 0 定位纸 1连续纸
                if (Global.printerInfoModel.PaperSpacing == 0)
                {
                    printDialog.PrintTicket.InputBin = InputBin.Tractor;
                }
                else if (Global.printerInfoModel.PaperSpacing == 1)
                {
                    printDialog.PrintTicket.InputBin = InputBin.Manual;
                }
                else if (Global.printerInfoModel.PaperSpacing == 2)
                {
                    printDialog.PrintTicket.InputBin = InputBin.Cassette;
                }

                // With AutoPage the ticket prints one copy; otherwise it prints CopyNumber.
                // Without a model, the CyvezaTicket copy count stays.
                if (printerModel != null)
                {
                    printDialog.PrintTicket.CopyCount = printerModel.CopyNumber;
                    if (printerModel.AutoPage)
                    {
                        printDialog.PrintTicket.CopyCount = 1;
                    }
                }

                // The imageable area for the finished ticket becomes the measure and arrange size
                // for the element.
                PrintCapabilities printCapabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                // Set before Measure so that layout uses the scaled size; PrintVisual resets it to
                // identity afterwards.
                visual.LayoutTransform = new ScaleTransform(MatrixTransform, MatrixTransform);

                System.Windows.Size sc = new System.Windows.Size(Math.Floor(printCapabilities.PageImageableArea.ExtentWidth), Math.Floor(printCapabilities.PageImageableArea.ExtentHeight));

                visual.Measure(sc);
                // Shifts the content right by the leftover width computed above.
                visual.Arrange(new Rect(new System.Windows.Point(left, 0), sc));
                Bitmap img = ControlToImageConverter.CreateNotRanderElementScreenshot(visual, true, MatrixTransform);



            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// 标签打印图片
        /// </summary>
        public void PrintElement(Bitmap bitmap, float mmHeight, float mmWidth, string printerName, TorveRex.PrinterModel printerModel = null)
        {
            // Copies default to 1 and mirroring to off when no model is given. BeginPrint sits
            // outside the try, so its exceptions reach the caller while those from Print are
            // dropped.
            BeginPrint(printerModel?.CopyNumber ?? 1, printerModel?.isMirrir ?? false, mmHeight, mmWidth, printerName, "Cyveza Label Editor");
            try
            {
                Print(bitmap);
            }
            catch (Exception ex)
            {
                return;
            }

        }


        /// <summary>
        /// Per-job state shared by BeginPrint, Print and OnPrintPage. Each BeginPrint replaces it,
        /// so one instance handles one job at a time.
        /// </summary>
        PrintPageInfo _printPageInfo = null;

        public void BeginPrint(int copies, bool isMirror, float _mmHeight, float _mmWidth,string PrinterName, string description = "Cyveza Label Editor")
        {

            _printPageInfo = new PrintPageInfo()
            {
                PrintDocument = GetPrintDocument((short)copies, description, _mmWidth, _mmHeight, PrinterName),
                Copies = copies,
                Description = description,
                IsMirror = isMirror,
                PrintingBitmap = null,
                mmHeight = _mmHeight,
                mmWidth = _mmWidth,
                

            };
            // PrintDirection 1 or 2 selects Horizontal, which makes OnPrintPage rotate the bitmap;
            // the page itself always stays portrait.
            _printPageInfo.pageOrientation = Orientation.Vertical;
            if(Global.printerInfoModel.PrintDirection == 1|| Global.printerInfoModel.PrintDirection == 2)
            {
                _printPageInfo.pageOrientation = Orientation.Horizontal;
            }
           



        }

        public void Print(Bitmap bitmap)
        {
            // Print depends on the PrintDocument and sizes that BeginPrint stores.
            if (_printPageInfo == null)
            {
                throw new Exception("请先执行 BeginPrint");
            }

            try
            {
                // An invalid printer name silently prints nothing.
                if (_printPageInfo.PrintDocument.PrinterSettings.IsValid)
                {
                    //标签
                    _printPageInfo.PrintingBitmap = bitmap;
                    // The bitmap is stored first because Print raises PrintPage, and OnPrintPage
                    // draws from PrintingBitmap.
                    _printPageInfo.PrintDocument.Print();
                }
            }
            catch (Exception ex)
            {
                return;
            }
        }



        #region 私有方法...
      
        private PrintDocument GetPrintDocument(short copies, string description, float mmWidth, float mmHeight, string printerName)
        {
            // Landscape is always false; horizontal output comes from the rotation in OnPrintPage.
            PrintDocument documentPrint = new PrintDocument
            {
                DocumentName = description,// 文档名称
                PrinterSettings =
                {
                    PrinterName = printerName,// 名字
                    Copies = copies // 打印份数
                },
                DefaultPageSettings =
                {
                    Landscape = false,  // 纵向或横向打印
                    PrinterResolution =
                    {
                        Kind = PrinterResolutionKind.High // 打印清晰度
                    }
                }
            };

            documentPrint.PrintPage += OnPrintPage;

            string customPageSizeName = "CyvezaPaper";

            var paperWidth = mmWidth;
            var paperHeight = mmHeight;

            // Margins are the printable-area offsets converted by MMFromPixcel at
            // Resolution.Default, then doubled.
            var marginLeft = documentPrint.DefaultPageSettings.PrintableArea.X.MMFromPixcel(Resolution.Default) * 2;
            var marginTop = documentPrint.DefaultPageSettings.PrintableArea.Y.MMFromPixcel(Resolution.Default) * 2;

            CustomPrintForm.AddCustomPaperSize(printerName, customPageSizeName, paperWidth, paperHeight, marginLeft, marginTop, copies);

            return documentPrint;
        }

        private void OnPrintPage(object sender, PrintPageEventArgs args)
        {

            // With no bitmap the handler draws nothing, and the page ends as the only page.
            if (_printPageInfo.PrintingBitmap == null)
            {
                return;
            }


            args.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            // SourceCopy replaces page pixels instead of blending. Transparency is already
            // flattened onto white by GetCompositingImage.
            args.Graphics.CompositingMode = CompositingMode.SourceCopy;
            args.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            args.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            args.Graphics.SmoothingMode = SmoothingMode.HighQuality;


            System.Drawing.Color background = System.Drawing.Color.White;

            // Builds an opaque white from White's own channels.
            System.Drawing.Color clearColor = System.Drawing.Color.FromArgb(background.A, background.R, background.G, background.B);

            CyvezaSize printingSize = CommonFunc.GetPrintingSize(new CyvezaSize(_printPageInfo.mmWidth, _printPageInfo.mmHeight));

            

            var g = args.Graphics;
            var printableArea = args.PageSettings.PrintableArea;

            int degree = 270;

            // With Horizontal orientation, GDI+ prepends each transform. Without mirroring, the
            // rotate then translate maps a drawing point (x, y) to page (y, H - x), where H is the
            // printable height. With mirroring, the flip then rotate maps (x, y) to (y, x), which
            // stays on the page with no translation.
            if (_printPageInfo.pageOrientation == Orientation.Horizontal)
            {
                /// Save current graphics state
                var gs = g.Save();
                if (_printPageInfo.IsMirror)
                {
                    g.RotateTransform(degree);
                    g.ScaleTransform(-1, 1);
                }
                else
                {
                    g.TranslateTransform(0, printableArea.Height);

                    g.RotateTransform(degree);
                }
                


                // In rotated space the axes swap, so horizontal centring uses the printable
                // height. For example, a height of 300 and a printing width of 200 give left 50.
                var left = (printableArea.Height - printingSize.Width) / 2;
                var top = (printableArea.Width - printingSize.Height) / 2;



                using (var bitmap = GetCompositingImage(_printPageInfo.PrintingBitmap, clearColor))
                {


                    g.DrawImage(bitmap, new RectangleF(left, top, printingSize.Width, printingSize.Height));
                }

                // Undoes the rotation and flip saved at gs.
                g.Restore(gs);
            }
            else
            {
                // Vertical mirroring maps x to printableArea.Width - x, a horizontal flip that
                // keeps the image on the page.
                if (_printPageInfo.IsMirror)
                {
                    g.TranslateTransform(printableArea.Width, 0);
                    g.ScaleTransform(-1, 1);
                }


                // Centres the printing size within the printable area.
                var left = (printableArea.Width - printingSize.Width) / 2;
                var top = (printableArea.Height - printingSize.Height) / 2;

                using (var bitmap = GetCompositingImage(_printPageInfo.PrintingBitmap, clearColor))
                {


                    g.DrawImage(bitmap, new RectangleF(left, top, printingSize.Width, printingSize.Height));
                }

            }



            args.Graphics.Flush();

            // Each Print call yields one page; copies come from PrinterSettings.Copies.
            args.HasMorePages = false;
        }

        private Bitmap GetCompositingImage(Bitmap image, System.Drawing.Color background)
        {

            // A new bitmap of the same pixel size; the caller disposes it, while the source image
            // stays the caller's.
            var bitmap = new Bitmap(image.Width, image.Height);

            using (var graphic = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphic.CompositingQuality = CompositingQuality.HighQuality;
                graphic.CompositingMode = CompositingMode.SourceOver; //合并模式？
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphic.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphic.SmoothingMode = SmoothingMode.HighQuality;

                // 背景透明、用背景色填充其他颜色(如换色？)
                graphic.Clear(background);

                // SourceOver blends the image onto the cleared background, so transparent pixels
                // become the background colour.
                graphic.DrawImage(image, new System.Drawing.Point());
            }

            return bitmap;
        }
  
        #endregion
    }
}
