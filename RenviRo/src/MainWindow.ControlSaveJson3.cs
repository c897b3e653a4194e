/*
 * Builds a TemplateModel that describes the label in the selected tab so it can be saved, uploaded
 * or printed. Paper type, size, DPI and print direction come from Global.printerInfoModel and
 * several window controls. Each image, Excel and per-control field is read from the live print
 * grid, so that grid must already be laid out for ActualWidth, ActualHeight and TranslatePoint to
 * be meaningful. Keyboard focus on btn_Upload or btn_SaveJson decides which image data is
 * attached: raw bytes when either is focused, base64 text and the device list when neither is. The
 * result is null when GetPrintGrid finds no grid.
 */
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TabControlWithClose;
using System.Xml.Linq;


namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        


        #region 调用打印机打印

        /// <summary>
        /// settings.json 格式转换问题 打印测试使用
        /// </summary>
        /// <returns></returns>
        private TemplateModel SetControlSaveJson3()
        {
            // Everything below depends on this grid. When GetPrintGrid returns null, the whole
            // block is skipped and the method returns null instead of an empty template.
            Grid printGrid = GetPrintGrid();
            StringBuilder sb = new StringBuilder();
            // Stays null unless a print grid exists, so callers must handle a null template.
            TemplateModel templateModel = null;
            if (printGrid != null)
            {
                // The selected tab must be a UCTabItemWithClose. Any other item type makes the
                // cast throw InvalidCastException. With nothing selected the cast yields null, and
                // reading Header on the next lines throws.
                UCTabItemWithClose currenttabitem = (UCTabItemWithClose)tabControl_1.SelectedItem;
                templateModel = new TemplateModel();

                // Version and newVersion are fixed values. Only the label name changes from call
                // to call, and it is taken from the tab header text.
                templateModel.version = 1;
                templateModel.newVersion = true;
                templateModel.labelName = currenttabitem.Header.ToString();

                // Maps PaperSpacing onto the template's paper type codes: 1 (gap) becomes 2, 2
                // (black mark) becomes 3, and 3 (continuous) becomes 1. Any other value leaves
                // paperType at whatever TemplateModel starts with.
                if (Global.printerInfoModel.PaperSpacing == 1) //间隙
                {
                    templateModel.paperType = 2;
                }
                else if (Global.printerInfoModel.PaperSpacing == 2)//黑标
                {
                    templateModel.paperType = 3;
                }
                else if (Global.printerInfoModel.PaperSpacing == 3)//连续纸
                {
                    templateModel.paperType = 1;
                }

                // The DPI is looked up by the checked printer's name, so that name must already be
                // a key in Global.dpiDic.
                templateModel.dpi = Global.dpiDic[Global.printerInfoModel.checkPrinterName];

                // These printer-reported sizes are the defaults. They are kept only for thermal
                // printers, because the block below replaces both for any other printer.
                templateModel.labelWidth = Global.printerInfoModel.PaperWidth;
                templateModel.labelHeight = Global.printerInfoModel.PaperHeight;
                //非热敏额外处理，打印模板的高度和标签类型选择框设置的高度一样
                if (Global.printerInfoModel.supportHeatSensitive == false)
                {
                    // For non-thermal printers the width comes from the label-size combo box text.
                    // Everything before the first 'm' is parsed as a number, so a value such as
                    // "50mm" gives 50. A value with no numeric prefix makes double.Parse throw
                    // FormatException.
                    string lableInfo = cb_lableWidth.SelectedValue.ToString();
                    double newWidth = double.Parse(lableInfo.Split('m')[0]);
                    templateModel.labelWidth = newWidth;
                    // Height comes from the LableLenth control's Value, round-tripped through its
                    // string form. double.Parse uses the current culture, so that text must match
                    // the culture's decimal separator.
                    templateModel.labelHeight = double.Parse(LableLenth.Value.ToString());
                }


                // Stays 0 unless PrintDirection matches one of the four known codes.
                int printDirection = 0;
                // Converts the direction code to a rotation in degrees: 0 becomes 0, 1 becomes
                // 270, 2 becomes 90 and 3 becomes 180. An unknown code keeps the 0 set above.
                if (Global.printerInfoModel.PrintDirection == 0)//正向
                {
                    printDirection = 0;
                }
                else if (Global.printerInfoModel.PrintDirection == 1)//逆向
                {
                    printDirection = 270;
                }
                else if (Global.printerInfoModel.PrintDirection == 2)//旋转
                {
                    printDirection = 90;
                }
                else if (Global.printerInfoModel.PrintDirection == 3)//旋转
                {
                    printDirection = 180;
                }
                templateModel.printDirection = printDirection;

                DPI dpiinfo = new DPI();
                RenviRo.Tools.QuinBackstageSelectHelper helper = new RenviRo.Tools.QuinBackstageSelectHelper();
                // Renders the whole print grid to a System.Drawing.Bitmap at scale 1. This image
                // is used only as the preview thumbnail below.
                System.Drawing.Bitmap screenBitmap = ControlToImageConverter.CreateNotRanderElementScreenshot(printGrid, false, 1);

                //缩略图
                string previewUrl = "";

                // A null screenshot means no preview bytes are attached, and the method carries on
                // normally.
                if (screenBitmap != null)
                {
                    // Keyboard focus on the upload or save-JSON button is what tells this method
                    // which action is running. Preview bytes are attached only for those two
                    // actions.
                    if (btn_Upload.IsFocused || btn_SaveJson.IsFocused)
                    {
                        // Bitmap2Byte turns the screenshot into a byte array that is stored on the
                        // template as-is.
                        byte[] thumbnailBytes = ControlToImageConverter.Bitmap2Byte(screenBitmap);
                        templateModel.previewImageBT = thumbnailBytes;

                    }
                }

                //背景图
                string backIconHttpUrl = "";

                // Stays null when the grid has no direct Image child. In that case no background
                // bytes are attached below.
                byte[] imageBytes = null;
                // Scans only the grid's direct children. The first Image found is treated as the
                // background, and the break further down stops the scan there.
                foreach (UIElement ctrl in printGrid.Children)
                {
                    if (ctrl is System.Windows.Controls.Image)
                    {
                        System.Windows.Controls.Image imgCtrl = ctrl as System.Windows.Controls.Image;
                        // An "as" cast is used so that sources which are not BitmapImage, such as
                        // rendered or generated bitmaps, fall through to the PNG branch instead of
                        // throwing.
                        BitmapImage busBitmapImage = imgCtrl.Source as BitmapImage;
                        if (busBitmapImage != null)
                        {
                            // BitmapImage sources go through ImageHelper, which produces
                            // JPG-encoded bytes.
                            imageBytes = ImageHelper.GetJPGFromImageControl(imgCtrl.Source as BitmapImage);

                            backIconHttpUrl = Convert.ToBase64String(imageBytes);

                        }
                        else
                        {
                            //非请求图片的图片
                            MemoryStream memoryStream = new MemoryStream();

                            // Any other source is encoded here as a single-frame PNG. Source must
                            // be a BitmapSource for the cast to succeed.
                            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                            pngBitmapEncoder.Frames.Add(BitmapFrame.Create((BitmapSource)imgCtrl.Source));
                            pngBitmapEncoder.Save(memoryStream);
                            // ToArray copies the encoded bytes out of the stream, so closing the
                            // stream afterwards does not affect imageBytes or the base64 text.
                            imageBytes = memoryStream.ToArray();
                            backIconHttpUrl = Convert.ToBase64String(imageBytes);
                            memoryStream.Close();
                        }
                        // Turns the base64 text into a data URI, so the value can be used directly
                        // as an image source by whatever reads the template.
                        backIconHttpUrl = "data:image/png;base64," + backIconHttpUrl;
                        // Stops after the first Image child, so any later Image children are never
                        // used as a background.
                        break;
                    }
                }

                // Stays empty. The template always gets an empty backgroundImageUrl, and the image
                // itself travels as bytes or as base64 text.
                string backgroundImageUrl = "";
                if (imageBytes != null)
                {
                    // Uses the same focus rule as the preview: raw background bytes are attached
                    // only for the upload and save-JSON actions.
                    if (btn_Upload.IsFocused || btn_SaveJson.IsFocused)
                    {
                        templateModel.backgroundImageBT = imageBytes;
                    }
                }

                templateModel.backgroundImageUrl = backgroundImageUrl;


                templateModel.previewImageUrl = previewUrl;
                // The thermal flag is the same supportHeatSensitive value that decided above
                // whether the label size came from the printer or from the window controls.
                templateModel.thermalPrinter = Global.printerInfoModel.supportHeatSensitive;  //TSPL
                // isHorizontal also decides below which layout offset is added to each control's X
                // and which to its Y.
                templateModel.labelDirection = isHorizontal;


                // The first margin is the num_Blank value scaled by Global.dpiPara, and the second
                // is PaperMargin; both are converted to whole numbers. Convert.ToInt32 rounds
                // halves to the nearest even number, so 2.5 × 3 = 7.5 becomes 8, while 6.5 would
                // become 6. A null num_Blank.Value makes .Value throw InvalidOperationException.
                templateModel.pageMargins = new int[] { Convert.ToInt32((double)num_Blank.Value.Value * Global.dpiPara), Convert.ToInt32(PaperMargin) };

                // When neither save button is focused, the background travels inline as a data-URI
                // string. The template is also tied to the currently checked printer through
                // adaptDevices.
                if (!btn_SaveJson.IsFocused && !btn_Upload.IsFocused )
                {
                    templateModel.backgroundImageBase64 = backIconHttpUrl;

                    templateModel.adaptDevices = new string[]{
                     Global.printerInfoModel.checkPrinterName
                    };
                }

                // Excel data is attached only when a DataSet with at least one table is loaded.
                // Otherwise excelData stays unset.
                if (dsSource != null && dsSource.Tables.Count > 0)
                {
                    ExcelDataModel excelDataModel = new ExcelDataModel();
                    // The file at the path in the text box is read in full and embedded as bytes,
                    // so the template does not depend on that file still existing later.
                    byte[] excelBytes = File2Bytes(txt_ExcelFilePath.Text);
                    string excelNameStr = Path.GetFileName(txt_ExcelFilePath.Text);

                    excelDataModel.excelName = excelNameStr;
                    excelDataModel.excelBT = excelBytes;
                    // The sheet is the combo box's selected index and the row is the data grid's
                    // selected index. Either is -1 when nothing is selected.
                    excelDataModel.sheet = cb_CheckSheet.SelectedIndex;
                    excelDataModel.selectRow = dataGrid1.SelectedIndex;

                    templateModel.excelData = excelDataModel;
                }

                // Collects one ControlInfosModel per ContentControl child of the print grid.
                List<ControlInfosModel> controlInfosModels = new List<ControlInfosModel>();
                ControlInfosModel controlInfosModel = null;

                // Children that are not ContentControls, such as the background Image handled
                // above, are skipped here.
                foreach (object ctrl in printGrid.Children)
                {
                    if (ctrl is System.Windows.Controls.ContentControl)
                    {

                        // A new model is created for every ContentControl. It is added to the list
                        // after its location is set, even when no type branch below recognises the
                        // control and its type stays unset.
                        controlInfosModel = new ControlInfosModel();

                        System.Windows.Controls.ContentControl contentCtrl = (System.Windows.Controls.ContentControl)ctrl;

                        if (contentCtrl != null)
                        {

                            int zIndex = System.Windows.Controls.Panel.GetZIndex(contentCtrl);
                            // Gives the control's top-left corner in print-grid coordinates. This
                            // needs both elements in the same visual tree and an up-to-date
                            // layout.
                            Point basePoint = contentCtrl.TranslatePoint(new Point(0, 0), printGrid);

                            // This rotation is only the starting value. Inner images, grids, text
                            // boxes and text blocks that carry their own RotateTransform replace
                            // it below, so the innermost transform found wins.
                            RotateTransform rotateTransform = contentCtrl.LayoutTransform as RotateTransform;
                            double rotateangle = 0;
                            if (rotateTransform != null)
                            {
                                rotateangle = rotateTransform.Angle;
                            }
                            // Adds the layout offsets to the on-screen position. With isHorizontal
                            // true, X gets dBlankPX and Y gets PaperMargin; otherwise the two are
                            // swapped. Example: basePoint (10, 20) with dBlankPX 16 and
                            // PaperMargin 4 gives (26, 24) when horizontal and (14, 36) when
                            // vertical.
                            double x = isHorizontal ? basePoint.X + dBlankPX : basePoint.X + PaperMargin;
                            double y = isHorizontal ? basePoint.Y + PaperMargin : basePoint.Y + dBlankPX;

                            // Sizes are rounded up to whole units, for example 12.3 becomes 13.
                            // The location block at the end then converts them to integers.
                            double width = Math.Ceiling(contentCtrl.ActualWidth);
                            double height = Math.Ceiling(contentCtrl.ActualHeight);

                            // Content decides which branch runs. Image content is serialised as a
                            // QR code, facial icon or photo; Grid content as text, timestamp,
                            // barcode, line, shape or table. Any other content yields an entry
                            // with only a location.
                            if (contentCtrl.Content is System.Windows.Controls.Image)
                            {
                                #region Image处理逻辑
                                System.Windows.Controls.Image imgCtrl = (System.Windows.Controls.Image)contentCtrl.Content;
                                if (imgCtrl != null)
                                {
                                    // An Image with its own RotateTransform overrides the rotation
                                    // read from the ContentControl.
                                    rotateTransform = imgCtrl.LayoutTransform as RotateTransform;
                                    if (rotateTransform != null) rotateangle = rotateTransform.Angle;
                                    BitmapImage busBitmapImage = imgCtrl.Source as BitmapImage;
                                    string imgBaseString = "";
                                    byte[] imgBytes = null;
                                    string iconfileName = "";
                                    // The image is encoded exactly as the background was: JPG via
                                    // ImageHelper for BitmapImage sources, PNG for any other
                                    // BitmapSource.
                                    if (busBitmapImage != null)
                                    {
                                        imgBytes = ImageHelper.GetJPGFromImageControl(imgCtrl.Source as BitmapImage);
                                        imgBaseString = Convert.ToBase64String(imgBytes);
                                    }
                                    else
                                    {
                                        //非请求图片的图片
                                        MemoryStream memoryStream = new MemoryStream();
                                        // The PNG path needs Source to be a BitmapSource. The
                                        // stream is closed only after ToArray has copied the bytes
                                        // out.
                                        PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                                        pngBitmapEncoder.Frames.Add(BitmapFrame.Create((BitmapSource)imgCtrl.Source));
                                        pngBitmapEncoder.Save(memoryStream);
                                        imgBytes = memoryStream.ToArray();
                                        imgBaseString = Convert.ToBase64String(imgBytes);
                                        memoryStream.Close();
                                    }

                                    //二维码
                                    if (contentCtrl.Name.Contains(ControlNameEnum.QRCode.ToString()))
                                    {
                                        controlInfosModel.type = ControlNameEnum.QRCode.ToString();
                                        // The Tag must hold a QRCodeModel. If it holds anything
                                        // else, the "as" cast gives null and reading Content
                                        // throws.
                                        QRCodeModel qrCodeModel = contentCtrl.Tag as QRCodeModel;
                                        QRCodeInfoModel qRCodeInfoModel = new QRCodeInfoModel();
                                        qRCodeInfoModel.text = qrCodeModel.Content;
                                        qRCodeInfoModel.QRCodeType = qrCodeModel.BarType;
                                        // Maps CheckType "0" to "3" onto the QR error-correction
                                        // levels L, M, Q and H. Any other value keeps the default
                                        // "L".
                                        string errorCorrectionLevel = "L";
                                        if (qrCodeModel.CheckType == "0") errorCorrectionLevel = "L";
                                        else if (qrCodeModel.CheckType == "1") errorCorrectionLevel = "M";
                                        else if (qrCodeModel.CheckType == "2") errorCorrectionLevel = "Q";
                                        else if (qrCodeModel.CheckType == "3") errorCorrectionLevel = "H";
 
                                        qRCodeInfoModel.errorCorrectionLevel = errorCorrectionLevel;

                                        // Links the control to an Excel column when an import
                                        // mapping exists. importDic maps the control's Name to a
                                        // column name, and the index of the first column with
                                        // exactly that name is stored as a string. With columns
                                        // [Name, Code, Price] and a mapped name of "Code",
                                        // excelColumn becomes "1". When no column matches,
                                        // excelColumn stays unset.
                                        if (dsSource != null && dtSource != null && importDic != null)
                                        {
                                            if (importDic.ContainsKey(contentCtrl.Name))
                                            {
                                                for (int k = 0; k < dtSource.Columns.Count; k++)
                                                {
                                                    if (dtSource.Columns[k].ColumnName.Equals(importDic[contentCtrl.Name]))
                                                    {
                                                        qRCodeInfoModel.excelColumn = k.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        controlInfosModel.QRCodeInfo = qRCodeInfoModel;
                                    }
                                    //表情图
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.facial.ToString()))
                                    {
                                        // The Tag must be an InsertIconModel, because FacialId is
                                        // read from it without a null check.
                                        InsertIconModel insertIconModel = contentCtrl.Tag as InsertIconModel;
                                        controlInfosModel.type = ControlNameEnum.facial.ToString();
                                        FacialInfoModel facialInfoModel = new FacialInfoModel();
                                        // iconID is always written. The base64 image and the
                                        // classification fields are added only when neither save
                                        // button is focused, so saved and uploaded templates carry
                                        // the icon by ID alone.
                                        facialInfoModel.iconID = insertIconModel.FacialId;
                                        if (!btn_Upload.IsFocused && !btn_SaveJson.IsFocused )
                                        {
                                            facialInfoModel.iconBase64 = imgBaseString;
                                            facialInfoModel.FacialId = insertIconModel.FacialId;
                                            facialInfoModel.classA = insertIconModel.ClassA;
                                            facialInfoModel.classB = insertIconModel.ClassB;
                                        }

                                        controlInfosModel.facialInfo = facialInfoModel;
                                    }
                                    //图片
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.photo.ToString()) || contentCtrl.Name.Contains(ControlNameEnum.frame.ToString()))
                                    {
                                        // Both photo and frame controls are written with the photo
                                        // type. Brightness and contrast default to 0 when the Tag
                                        // is not an InsertImageModel.
                                        double brightValue = 0;
                                        double contrastValue = 0;
                                        InsertImageModel in_image = contentCtrl.Tag as InsertImageModel;
                                        if (in_image != null)
                                        {
                                            brightValue = in_image.Light;
                                            contrastValue = in_image.Contrast;
                                        }

                                        controlInfosModel.type = ControlNameEnum.photo.ToString();
                                        PhotoInfoModel photoInfoModel = new PhotoInfoModel();
                                        // Convert.ToInt32 rounds halves to even, so a brightness
                                        // of 2.5 is stored as 2 and 3.5 as 4.
                                        photoInfoModel.brightness = Convert.ToInt32(brightValue);
                                        photoInfoModel.contrast = Convert.ToInt32(contrastValue);
                                        // The photo is embedded inline as a data URI built from
                                        // the encoded bytes above.
                                        photoInfoModel.base64String = "data:image/png;base64," + imgBaseString;
                                        controlInfosModel.photoInfo = photoInfoModel;

                                    }
                                }
                                #endregion
                            }
                            else if (contentCtrl.Content is System.Windows.Controls.Grid)
                            {
                                #region 内容为Grid
                                // A Grid holds the rest of the control kinds. This first name
                                // check only fixes rotation and geometry; the second chain further
                                // down fills in the type-specific data.
                                System.Windows.Controls.Grid contentGrid = (System.Windows.Controls.Grid)contentCtrl.Content;
                                if (contentGrid != null)
                                {
                                    // The inner grid's own rotation, if present, replaces the one
                                    // taken from the ContentControl.
                                    rotateTransform = contentGrid.LayoutTransform as RotateTransform;
                                    if (rotateTransform != null) rotateangle = rotateTransform.Angle;

                                    if (contentCtrl.Name.Contains(ControlNameEnum.text.ToString()))
                                    {
                                        // Both adjustments are zero. Each rotation case below
                                        // therefore gives the same x, y, width and height as the
                                        // defaults computed above, for example width stays
                                        // Math.Ceiling(ActualWidth).
                                        int blank = 0;
                                        int width2 = 0;

                                        // Assumes the grid has at least one child; an empty
                                        // Children collection makes this index throw. When that
                                        // child is not a QuinTextBox, the geometry above is left
                                        // unchanged.
                                        QuinTextBox quinTextBox = contentGrid.Children[0] as QuinTextBox;
                                        if (quinTextBox != null)
                                        {
                                            rotateTransform = quinTextBox.LayoutTransform as RotateTransform;
                                            if (rotateTransform != null)
                                            {
                                                rotateangle = rotateTransform.Angle;
                                            }

                                            // The angle is compared exactly against 0, 90, 180 and
                                            // 270. Any other angle keeps the x, y, width and
                                            // height computed before this block.
                                            if (rotateangle == 0)
                                            {
                                                x = isHorizontal ? basePoint.X + dBlankPX + blank : basePoint.X + PaperMargin + blank;
                                                y = isHorizontal ? basePoint.Y + PaperMargin + blank : basePoint.Y + dBlankPX + blank;
                                                width = Math.Ceiling(contentCtrl.ActualWidth) - 2 * blank + width2;

                                                height = Math.Ceiling(contentCtrl.ActualHeight) - 2 * blank;
                                            }
                                            else if (rotateangle == 90)
                                            {
                                                x = isHorizontal ? basePoint.X + dBlankPX + blank : basePoint.X + PaperMargin + blank;
                                                y = isHorizontal ? basePoint.Y + PaperMargin + blank : basePoint.Y + dBlankPX + blank;
                                                width = Math.Ceiling(contentCtrl.ActualWidth) - 2 * blank;

                                                height = Math.Ceiling(contentCtrl.ActualHeight) - 2 * blank + width2;
                                            }
                                            else if (rotateangle == 180)
                                            {
                                                x = isHorizontal ? basePoint.X + dBlankPX + blank - width2 : basePoint.X + PaperMargin + blank - width2;
                                                y = isHorizontal ? basePoint.Y + PaperMargin + blank : basePoint.Y + dBlankPX + blank;
                                                width = Math.Ceiling(contentCtrl.ActualWidth) - 2 * blank + width2;

                                                height = Math.Ceiling(contentCtrl.ActualHeight) - 2 * blank;
                                            }
                                            else if (rotateangle == 270)
                                            {
                                                x = isHorizontal ? basePoint.X + dBlankPX + blank : basePoint.X + PaperMargin + blank;
                                                y = isHorizontal ? basePoint.Y + PaperMargin + blank - width2 : basePoint.Y + dBlankPX + blank - width2;
                                                width = Math.Ceiling(contentCtrl.ActualWidth) - 2 * blank;

                                                height = Math.Ceiling(contentCtrl.ActualHeight) - 2 * blank + width2;
                                            }

                                            zIndex = System.Windows.Controls.Panel.GetZIndex(contentCtrl);
                                        }
                                    }
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                    {
                                        // For timestamps only the rotation is refreshed here, from
                                        // the first child TextBlock's own transform. The text
                                        // itself is read in the second chain.
                                        System.Windows.Controls.TextBlock textBlock = contentGrid.Children[0] as System.Windows.Controls.TextBlock;
                                        if (textBlock != null)
                                        {
                                            rotateTransform = textBlock.LayoutTransform as RotateTransform;
                                            if (rotateTransform != null) rotateangle = rotateTransform.Angle;
                                        }
                                    }
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.table.ToString()))
                                    {
                                        // Both rotation groups recompute the same base position.
                                        // The table then uses its unrounded ActualWidth and
                                        // ActualHeight, unlike other controls, whose sizes were
                                        // rounded up.
                                        if (rotateangle == 0 || rotateangle == 180)
                                        {
                                            x = isHorizontal ? basePoint.X + dBlankPX : basePoint.X + PaperMargin;
                                            y = isHorizontal ? basePoint.Y + PaperMargin : basePoint.Y + dBlankPX;

                                        }
                                        else if (rotateangle == 90 || rotateangle == 270)
                                        {
                                            x = isHorizontal ? basePoint.X + dBlankPX : basePoint.X + PaperMargin;
                                            y = isHorizontal ? basePoint.Y + PaperMargin : basePoint.Y + dBlankPX;

                                        }
                                        width = contentCtrl.ActualWidth;
                                        height = contentCtrl.ActualHeight;
                                    }


                                    // For barcodes the loop keeps the last Image child found in
                                    // the grid.
                                    System.Windows.Controls.Image img = null;

                                    // Second name-based chain. barCode is tested before text, so a
                                    // name containing both substrings is written as a barcode.
                                    if (contentCtrl.Name.Contains(ControlNameEnum.barCode.ToString()))
                                    {
                                        BarCodeModel barCodeModel = contentCtrl.Tag as BarCodeModel;

                                        foreach (UIElement grid1Element in contentGrid.Children)
                                        {
                                            if (grid1Element is System.Windows.Controls.Image)
                                            {
                                                img = grid1Element as System.Windows.Controls.Image;
                                            }
                                        }

                                        // Maps textAlign "0" to "3" onto alignment codes 1 to 4. A
                                        // missing model or an unknown value keeps 1.
                                        int aligment = 1;
                                        if (barCodeModel != null)
                                        {
                                            if (barCodeModel.textAlign == "0")
                                            {
                                                aligment = 1;
                                            }
                                            else if (barCodeModel.textAlign == "1")
                                            {
                                                aligment = 2;
                                            }
                                            else if (barCodeModel.textAlign == "2")
                                            {
                                                aligment = 3;
                                            }
                                            else if (barCodeModel.textAlign == "3")
                                            {
                                                aligment = 4;
                                            }

                                        }

                                        // The barcode type name comes from Global.barCodeTypeDic
                                        // by BarType. A null Tag on a barCode control makes this
                                        // line throw, so the earlier null check does not protect
                                        // the rest of the branch.
                                        string barcodeTypeStr = Global.barCodeTypeDic[barCodeModel.BarType];

                                        controlInfosModel.type = ControlNameEnum.barCode.ToString();
                                        BarCodeInfoModel barCodeInfoModel = new BarCodeInfoModel();
                                        barCodeInfoModel.barcodeType = barcodeTypeStr;


                                        // The printer-side text position is 1 when the
                                        // human-readable text is shown and 0 when it is hidden.
                                        if (barCodeModel.DisplayText)
                                        {
                                            barCodeInfoModel.textPosition = 1;
                                        }
                                        else
                                        {
                                            barCodeInfoModel.textPosition = 0;
                                        }

                                        barCodeInfoModel.multiple = barCodeModel.Multiple;
                                        barCodeInfoModel.starOrEndCode = barCodeModel.StarCode;
                                        // Margin is always written as 0, regardless of any value
                                        // the barcode model holds.
                                        barCodeInfoModel.margin = 0;


                                        barCodeInfoModel.showArrow = barCodeModel.showArrow;
                                        barCodeInfoModel.showAsterisk = barCodeModel.showAsterisk;
                                        barCodeInfoModel.showLongline = barCodeModel.showLongline;

                                        controlInfosModel.barCodeInfo = barCodeInfoModel;

                                        // The barcode's readable text is sent as a separate text
                                        // model. fontSize takes the string form from fontSizeZH,
                                        // while fontIntSize takes the numeric size.
                                        TextInfoModel barTextInfoModel = new TextInfoModel();
                                        barTextInfoModel.text = barCodeModel.Content;
                                        barTextInfoModel.fontID = "";
                                        barTextInfoModel.fontName = barCodeModel.fontFamily;
                                        barTextInfoModel.fontSize = barCodeModel.fontSizeZH;//使用合格证的字体
                                        barTextInfoModel.fontIntSize = barCodeModel.fontSize;
                                        barTextInfoModel.aligment = aligment;
                                        barTextInfoModel.bold = barCodeModel.bBlod;
                                        barTextInfoModel.italic = barCodeModel.bItalic;
                                        barTextInfoModel.underline = barCodeModel.bUnderline;
                                        barTextInfoModel.strikethrough = false;
                                        barTextInfoModel.leading = 0;
                                        barTextInfoModel.kerning = 0;
                                        barTextInfoModel.lineSpace = 1;

                                        //文本自增、Excel读取数据
                                        if (dsSource == null)
                                        {
                                            if (barCodeModel != null)
                                            {
                                                if (barCodeModel.SelfGrowth > 0)
                                                {
                                                    barTextInfoModel.number = barCodeModel.GoalText;
                                                    barTextInfoModel.autoAddCount = barCodeModel.SelfGrowthCount;
                                                    barTextInfoModel.autoAddNumber = barCodeModel.SelfGrowth;
                                                }
                                            }
                                        }
                                        else if (dsSource != null && dtSource != null && importDic != null)
                                        {
                                            if (importDic.ContainsKey(contentCtrl.Name))
                                            {
                                                for (int k = 0; k < dtSource.Columns.Count; k++)
                                                {
                                                    if (dtSource.Columns[k].ColumnName.Equals(importDic[contentCtrl.Name]))
                                                    {
                                                        barTextInfoModel.excelColumn = k.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        controlInfosModel.textInfo = barTextInfoModel;
                                    }
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.text.ToString()))
                                    {

                                        // The editable TextBox sits inside either a QuinTextBox or
                                        // a CyvezaLabel and is found by name within that control.
                                        // Which one applies depends on the grid's first child.
                                        TextBox textBox = null;
                                        TextPropertyModel textpropertymodel = contentCtrl.Tag as TextPropertyModel;
                                        QuinTextBox quinTextBox = contentGrid.Children[0] as QuinTextBox;
                                        CyvezaLabel cyvezaLabel = contentGrid.Children[0] as CyvezaLabel;
                                        #region 测试部分

                                        if (quinTextBox != null)
                                        {
                                            // FindName searches the QuinTextBox's name scope. A
                                            // null result leaves textBox null, in which case the
                                            // style flags stay false and reading Text further down
                                            // throws.
                                            textBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as System.Windows.Controls.TextBox;
                                        }
                                        else if (cyvezaLabel != null)
                                        {
                                            textBox = cyvezaLabel.FindName(CustomNameEnum.txt_temp.ToString()) as System.Windows.Controls.TextBox;
                                        }
                                        bool bold = false;
                                        bool italic = false;
                                        bool underline = false;
                                        bool isblackFBBackground = false;
                                        if (textBox != null)
                                        {
                                            // An unset FontWeight counts as not bold. Otherwise
                                            // only an exact FontWeights.Bold counts, so weights
                                            // such as SemiBold or Black are written as not bold.
                                            object fontweightvalue = textBox.GetValue(TextBox.FontWeightProperty);
                                            if (fontweightvalue == DependencyProperty.UnsetValue)
                                                bold = false;
                                            else
                                            {
                                                if (FontWeights.Bold == (FontWeight)fontweightvalue)
                                                    bold = true;
                                                else
                                                    bold = false;
                                            }
                                            // Italic is true only for FontStyles.Italic. Oblique
                                            // and Normal both give false.
                                            object fontstylevalue = textBox.GetValue(TextBox.FontStyleProperty);
                                            if (fontstylevalue == DependencyProperty.UnsetValue)
                                                bold = false;
                                            else
                                            {
                                                if ((FontStyle)fontstylevalue == FontStyles.Italic)
                                                    italic = true;
                                                else
                                                    italic = false;
                                            }

                                            // This == on object values compares references.
                                            // Underline is true only when the property holds the
                                            // shared TextDecorations.Underline collection itself,
                                            // not an equal collection built elsewhere.
                                            if (textBox.GetValue(Run.TextDecorationsProperty) == TextDecorations.Underline)
                                                underline = true;
                                            else
                                                underline = false;

                                            // Backgrounds are compared by their string form. Any
                                            // SolidColorBrush whose colour is opaque black
                                            // matches, not only the shared Brushes.Black instance.
                                            if (textBox.Background.ToString() == Brushes.Black.ToString())
                                            {
                                                isblackFBBackground = true;
                                            }
                                            else
                                            {
                                                isblackFBBackground = false;
                                            }
                                        }

                                        //设置特定名称的控件的Excel
                                        string fieldname = "";
                                        // When tobaccoDic has an entry for this control's Name,
                                        // the entry's FieldName is looked up. Controls without an
                                        // entry keep an empty field name.
                                        if (tobaccoDic != null)
                                        {
                                            if (tobaccoDic.ContainsKey(contentCtrl.Name))
                                            {
                                                TobaccoModel tobaccoModel = tobaccoDic[contentCtrl.Name];
                                                fieldname = tobaccoModel.FieldName;
                                            }
                                        }

                                        controlInfosModel.type = ControlNameEnum.text.ToString();
                                        TextInfoModel textInfoModel = new TextInfoModel();
                                        textInfoModel.text = textBox.Text;
                                        textInfoModel.fontID = "";
                                        textInfoModel.fontName = textBox.FontFamily.ToString();
                                        // The size is written twice: once as the double's string
                                        // form (12 becomes "12") and once as the number itself.
                                        textInfoModel.fontSize = textBox.FontSize.ToString();
                                        textInfoModel.fontIntSize = textBox.FontSize;
                                        // TextAlignment is matched through its lower-case name.
                                        // Justify and any other value fall back to left alignment.
                                        if (textBox.TextAlignment.ToString().ToLower() == "left")
                                        {
                                            textInfoModel.aligment = (int)TextAlignEnum.文字左对齐;
                                        }
                                        else if (textBox.TextAlignment.ToString().ToLower() == "center")
                                        {
                                            textInfoModel.aligment = (int)TextAlignEnum.文字居中;
                                        }
                                        else if (textBox.TextAlignment.ToString().ToLower() == "right")
                                        {
                                            textInfoModel.aligment = (int)TextAlignEnum.文字右对齐;
                                        }
                                        else
                                        {
                                            textInfoModel.aligment = (int)TextAlignEnum.文字左对齐;
                                        }
                                        textInfoModel.bold = bold;
                                        textInfoModel.italic = italic;
                                        textInfoModel.underline = underline;
                                        textInfoModel.strikethrough = false;
                                        textInfoModel.leading = 0;
                                        textInfoModel.kerning = 0;
                                        textInfoModel.lineSpace = 1;

                                        //文本自增、Excel读取数据
                                        if (dsSource == null)
                                        {
                                            if (textpropertymodel != null)
                                            {
                                                if (textpropertymodel.SelfGrowth > 0)
                                                {
                                                    textInfoModel.number = textpropertymodel.GoalText;
                                                    textInfoModel.autoAddCount = textpropertymodel.SelfGrowthCount;
                                                    textInfoModel.autoAddNumber = textpropertymodel.SelfGrowth;
                                                }
                                            }
                                        }
                                        else if (dsSource != null && dtSource != null && importDic != null)
                                        {
                                            if (importDic.ContainsKey(contentCtrl.Name))
                                            {
                                                for (int k = 0; k < dtSource.Columns.Count; k++)
                                                {
                                                    if (dtSource.Columns[k].ColumnName.Equals(importDic[contentCtrl.Name]))
                                                    {
                                                        textInfoModel.excelColumn = k.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // The black-background flag goes to the printer model,
                                        // which is told separately whether to print the text
                                        // inverted on black.
                                        textInfoModel.blackBackground = isblackFBBackground;
                                        controlInfosModel.textInfo = textInfoModel;
                                        #endregion
                                    }
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                    {
                                        // The timestamp's format and index come from the
                                        // ContentControl's Tag. The text and its style come from
                                        // the first child TextBlock, and nothing is written when
                                        // that child is not a TextBlock.
                                        TimeStampModel timeStampModel = contentCtrl.Tag as TimeStampModel;
                                        TextPropertyModel textpropertymodel = null;
                                        System.Windows.Controls.TextBlock textBlock = contentGrid.Children[0] as System.Windows.Controls.TextBlock;
                                        if (textBlock != null)
                                        {
                                            textpropertymodel = textBlock.Tag as TextPropertyModel;

                                            bool bold = false;
                                            bool italic = false;
                                            bool underline = false;
                                            bool isblackFBBackground = false;

                                            // The same style detection as for text boxes is
                                            // applied to the TextBlock: exact Bold, exact Italic,
                                            // the shared underline instance, and black compared by
                                            // string.
                                            object fontweightvalue = textBlock.GetValue(TextBox.FontWeightProperty);
                                            if (fontweightvalue == DependencyProperty.UnsetValue)
                                                bold = false;
                                            else
                                            {
                                                if (FontWeights.Bold == (FontWeight)fontweightvalue)
                                                    bold = true;
                                                else
                                                    bold = false;
                                            }
                                            object fontstylevalue = textBlock.GetValue(TextBox.FontStyleProperty);
                                            if (fontstylevalue == DependencyProperty.UnsetValue)
                                                bold = false;
                                            else
                                            {
                                                if ((FontStyle)fontstylevalue == FontStyles.Italic)
                                                    italic = true;
                                                else
                                                    italic = false;
                                            }

                                            if (textBlock.GetValue(Run.TextDecorationsProperty) == TextDecorations.Underline)
                                                underline = true;
                                            else
                                                underline = false;

                                            if (textBlock.Background.ToString() == Brushes.Black.ToString())
                                            {
                                                isblackFBBackground = true;
                                            }
                                            else
                                            {
                                                isblackFBBackground = false;
                                            }

                                            // The type and text model are set only when a
                                            // TextBlock is present. Otherwise the entry keeps just
                                            // its location.
                                            controlInfosModel.type = ControlNameEnum.timeStamp.ToString();
                                            TextInfoModel textInfoModel = new TextInfoModel();
                                            textInfoModel.text = textBlock.Text;
                                            textInfoModel.fontID = "";
                                            textInfoModel.fontName = textBlock.FontFamily.ToString();
                                            // Unlike the text branch, timestamps get only the
                                            // numeric font size. The string fontSize is not set
                                            // here.
                                            textInfoModel.fontIntSize = textBlock.FontSize;
                                            if (textBlock.TextAlignment.ToString().ToLower() == "left")
                                            {
                                                textInfoModel.aligment = (int)TextAlignEnum.文字左对齐;
                                            }
                                            else if (textBlock.TextAlignment.ToString().ToLower() == "center")
                                            {
                                                textInfoModel.aligment = (int)TextAlignEnum.文字居中;
                                            }
                                            else if (textBlock.TextAlignment.ToString().ToLower() == "right")
                                            {
                                                textInfoModel.aligment = (int)TextAlignEnum.文字右对齐;
                                            }
                                            else
                                            {
                                                textInfoModel.aligment = (int)TextAlignEnum.文字左对齐;
                                            }
                                            textInfoModel.bold = bold;
                                            textInfoModel.italic = italic;
                                            textInfoModel.underline = underline;
                                            textInfoModel.strikethrough = false;
                                            textInfoModel.leading = 0;
                                            textInfoModel.kerning = 0;
                                            textInfoModel.lineSpace = 1;

                                            textInfoModel.blackBackground = isblackFBBackground;
                                            controlInfosModel.textInfo = textInfoModel;

                                            TimeStampInfoModel timeStampInfoModel = new TimeStampInfoModel();
                                            // Convert.ToInt32 must be able to convert TimeStamp to
                                            // an int; a value outside the int range throws
                                            // OverflowException.
                                            timeStampInfoModel.timestamp = Convert.ToInt32(timeStampModel.TimeStamp);
                                            timeStampInfoModel.dateFormat = timeStampModel.TimeStampFormat;
                                            if (!btn_Upload.IsFocused || !btn_SaveJson.IsFocused)
                                            {
                                                timeStampInfoModel.timestampSelectIndex = timeStampModel.SelectIndex.ToString();
                                            }
                                            controlInfosModel.timeStampInfo = timeStampInfoModel;
                                        }
                                    }

                                    else if (contentCtrl.Name.Contains(ControlNameEnum.line.ToString()))
                                    {
                                        // The Tag must be a LineModel, because LineType is read
                                        // without a null check.
                                        LineModel lineModel = contentCtrl.Tag as LineModel;
                                        controlInfosModel.type = ControlNameEnum.line.ToString();
                                        LineInfoModel lineInfoModel = new LineInfoModel();
                                        lineInfoModel.lineType = Convert.ToInt32(lineModel.LineType);
                                        // The dotted-line interval is scaled by Global.dpiPara, so
                                        // an interval of 2 with a factor of 8 is written as 16.
                                        lineInfoModel.interval = lineModel.DotLineInterval * Global.dpiPara;

                                        controlInfosModel.lineInfo = lineInfoModel;
                                    }
                                    else if (contentCtrl.Name.Contains(ControlNameEnum.shape.ToString()))
                                    {
                                        ShapeModel shapeModel = contentCtrl.Tag as ShapeModel;
                                        controlInfosModel.type = ControlNameEnum.shape.ToString();
                                        ShapeInfoModel shapeInfoModel = new ShapeInfoModel();
                                        shapeInfoModel.shapeType = Convert.ToInt32(shapeModel.ShapeType);
                                        // The outline width is scaled by Global.dpiPara and
                                        // rounded up. With a factor of 8, a width of 0.3 gives
                                        // 2.4, which becomes 3, while 1.5 gives exactly 12.
                                        shapeInfoModel.lineWidth = Math.Ceiling(shapeModel.LineWidth * Global.dpiPara);
                                        shapeInfoModel.fill = shapeModel.IsFill;

                                        controlInfosModel.shapeInfo = shapeInfoModel;

                                    }
                                    else if (contentGrid.Name.Contains("gridBorder"))
                                    {
                                        controlInfosModel.type = ControlNameEnum.table.ToString();
                                        TableInfoModel tableInfoModel = null;
                                        // Only the first child Grid is serialised, because the
                                        // loop breaks after it. Non-Grid children just create a
                                        // TableInfoModel that is then replaced.
                                        foreach (object childCtrl in contentGrid.Children)
                                        {
                                            #region 测试部分
                                            tableInfoModel = new TableInfoModel();
                                            if (childCtrl is Grid)
                                            {
                                                Grid childGrid = (Grid)childCtrl;
                                                // Table line width is always written as 3, whatever
                                                // line style is chosen.
                                                tableInfoModel.lineWidth = 3;

                                                // The ContentControl's Tag holds the line style. A
                                                // string such as "1" converts to 1, and a null Tag
                                                // converts to 0; the Tag is then set to "1" further
                                                // down.
                                                tableInfoModel.lineStyle = Convert.ToInt32(contentCtrl.Tag);

                                                if (childGrid != null)
                                                {

                                                    List<double> rowheightlist = new List<double>();
                                                    List<RowDefinition> rowheights = childGrid.RowDefinitions.ToList();
                                                    // Only even-indexed rows and columns are kept,
                                                    // because the cell coordinates below are halved the
                                                    // same way and odd indices count as separators. For
                                                    // example, five RowDefinitions give the heights of
                                                    // rows 0, 2 and 4, so three rows.
                                                    for (int k = 0; k < rowheights.Count; k++)
                                                    {
                                                        if (k % 2 == 0)
                                                        {
                                                            rowheightlist.Add(rowheights[k].ActualHeight);
                                                        }

                                                    }
                                                    tableInfoModel.rowHeight = rowheightlist.ToArray();

                                                    List<double> columnwidthlist = new List<double>();
                                                    List<ColumnDefinition> columnWidths = childGrid.ColumnDefinitions.ToList();
                                                    for (int k = 0; k < columnWidths.Count; k++)
                                                    {
                                                        if (k % 2 == 0)
                                                        {
                                                            columnwidthlist.Add(columnWidths[k].ActualWidth);
                                                        }
                                                    }

                                                    tableInfoModel.columnWidth = columnwidthlist.ToArray();
                                                    List<int[]> mergesList = new List<int[]>();

                                                    List<TextInfosModel> textInfosList = new List<TextInfosModel>();
                                                    TextInfosModel textInfosInfo = null;
                                                    foreach (object mergesCtrl in childGrid.Children)
                                                    {
                                                        // Only QuinTextBox cells are read. Any other element
                                                        // in the table grid contributes neither a merge nor
                                                        // a text entry.
                                                        if (mergesCtrl is RenviRo.UserControlDemo.QuinTextBox)
                                                        {
                                                            RenviRo.UserControlDemo.QuinTextBox merges_QuinTextBox = mergesCtrl as RenviRo.UserControlDemo.QuinTextBox;
                                                            bool bold = false;
                                                            bool italic = false;
                                                            bool underline = false;
                                                            bool isblackFBBackground = false;
                                                            if (merges_QuinTextBox != null)
                                                            {
                                                                System.Windows.Controls.TextBox textBox = merges_QuinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as System.Windows.Controls.TextBox;
                                                                if (textBox != null)
                                                                {
                                                                    System.Windows.TextAlignment textAlignment = textBox.TextAlignment;
                                                                    object fontweightvalue = textBox.GetValue(TextBox.FontWeightProperty);
                                                                    if (fontweightvalue == DependencyProperty.UnsetValue)
                                                                        bold = false;
                                                                    else
                                                                    {
                                                                        if (FontWeights.Bold == (FontWeight)fontweightvalue)
                                                                            bold = true;
                                                                        else
                                                                            bold = false;
                                                                    }
                                                                    object fontstylevalue = textBox.GetValue(TextBox.FontStyleProperty);
                                                                    if (fontstylevalue == DependencyProperty.UnsetValue)
                                                                        bold = false;
                                                                    else
                                                                    {
                                                                        if ((FontStyle)fontstylevalue == FontStyles.Italic)
                                                                            italic = true;
                                                                        else
                                                                            italic = false;
                                                                    }

                                                                    if (textBox.GetValue(Run.TextDecorationsProperty) == TextDecorations.Underline)
                                                                        underline = true;
                                                                    else
                                                                        underline = false;

                                                                    if (textBox.Background.ToString() == Brushes.Black.ToString())
                                                                    {
                                                                        isblackFBBackground = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        isblackFBBackground = false;
                                                                    }

                                                                    // Grid coordinates are converted to table cells by
                                                                    // halving, and spans by (span + 1) / 2. Row 4,
                                                                    // column 2, RowSpan 1 and ColumnSpan 3 become row 2,
                                                                    // column 1, rowSpan 1 and columnSpan 2.
                                                                    int row = Convert.ToInt32(merges_QuinTextBox.GetValue(Grid.RowProperty)) / 2;
                                                                    int column = Convert.ToInt32(merges_QuinTextBox.GetValue(Grid.ColumnProperty)) / 2;
                                                                    int columnSpan = (Grid.GetColumnSpan(merges_QuinTextBox) + 1) / 2;
                                                                    int rowSpan = (Grid.GetRowSpan(merges_QuinTextBox) + 1) / 2;



                                                                    double fontsize = 1;

                                                                    TextPropertyModel textpropertymodel = merges_QuinTextBox.Tag as TextPropertyModel;
                                                                    if (textpropertymodel != null)
                                                                    {
                                                                        // The cell's stored FontSize string must parse as a
                                                                        // double. When there is no TextPropertyModel, the
                                                                        // TextBox's own size is used instead.
                                                                        fontsize = double.Parse(textpropertymodel.FontSize);
                                                                    }
                                                                    else
                                                                    {
                                                                        fontsize = textBox.FontSize;
                                                                    }

                                                                    // A merge is recorded only for cells spanning more
                                                                    // than one row or column, as [row, column, rowSpan,
                                                                    // columnSpan]. The earlier example gives [2, 1, 1,
                                                                    // 2].
                                                                    if (columnSpan > 1 || rowSpan > 1)
                                                                    {
                                                                        int[] mergesArray = new int[4] { row, column, rowSpan, columnSpan };
                                                                        mergesList.Add(mergesArray);
                                                                    }
                                                                    //只有有内容的时候才能添加，不然只是一个占位元素
                                                                    if (!string.IsNullOrWhiteSpace(textBox.Text))
                                                                    {
                                                                        // Cells with blank or whitespace-only text are
                                                                        // skipped. Their merges are still recorded above, so
                                                                        // merged empty areas keep their shape.
                                                                        textInfosInfo = new TextInfosModel();
                                                                        textInfosInfo.row = row;
                                                                        textInfosInfo.column = column;
                                                                        TextInfoModel cellTextModel = new TextInfoModel();
                                                                        cellTextModel.text = textBox.Text;
                                                                        cellTextModel.fontID = "";
                                                                        cellTextModel.fontName = textBox.FontFamily.ToString();

                                                                        // The cell's fontSize starts as the
                                                                        // TextPropertyModel's FontSizeZH, or empty without a
                                                                        // model. A value containing "pt" is then replaced
                                                                        // with its entry from Global.fontSizeDic, so that
                                                                        // dictionary must contain it.
                                                                        cellTextModel.fontSize = textpropertymodel != null ? textpropertymodel.FontSizeZH : "";
                                                                        cellTextModel.fontIntSize = textBox.FontSize;
                                                                        if (textpropertymodel != null)
                                                                        {
                                                                            if (textpropertymodel.FontSizeZH.Contains("pt"))
                                                                            {
                                                                                cellTextModel.fontSize = Global.fontSizeDic[textpropertymodel.FontSizeZH];
                                                                            }
                                                                        }

                                                                        // Same alignment rule as for standalone text: left,
                                                                        // center and right by name, with anything else
                                                                        // treated as left.
                                                                        if (textBox.TextAlignment.ToString().ToLower() == "left")
                                                                        {
                                                                            cellTextModel.aligment = (int)TextAlignEnum.文字左对齐;
                                                                        }
                                                                        else if (textBox.TextAlignment.ToString().ToLower() == "center")
                                                                        {
                                                                            cellTextModel.aligment = (int)TextAlignEnum.文字居中;
                                                                        }
                                                                        else if (textBox.TextAlignment.ToString().ToLower() == "right")
                                                                        {
                                                                            cellTextModel.aligment = (int)TextAlignEnum.文字右对齐;
                                                                        }
                                                                        else
                                                                        {
                                                                            cellTextModel.aligment = (int)TextAlignEnum.文字左对齐;
                                                                        }
                                                                        cellTextModel.bold = bold;
                                                                        cellTextModel.italic = italic;
                                                                        cellTextModel.underline = underline;
                                                                        cellTextModel.strikethrough = false;
                                                                        cellTextModel.leading = 0;
                                                                        cellTextModel.kerning = 0;
                                                                        cellTextModel.lineSpace = 1;

                                                                        //文本自增、Excel读取数据
                                                                        if (dsSource == null)
                                                                        {
                                                                            if (textpropertymodel != null)
                                                                            {
                                                                                if (textpropertymodel.SelfGrowth > 0)
                                                                                {
                                                                                    cellTextModel.number = textpropertymodel.GoalText;
                                                                                    cellTextModel.autoAddCount = textpropertymodel.SelfGrowthCount;
                                                                                    cellTextModel.autoAddNumber = textpropertymodel.SelfGrowth;
                                                                                }
                                                                            }
                                                                        }
                                                                        else if (dsSource != null && dtSource != null && importDic != null)
                                                                        {
                                                                            // The Excel lookup uses the table's own Name, not
                                                                            // the cell's. Every non-empty cell in a mapped table
                                                                            // therefore gets the same column index.
                                                                            if (importDic.ContainsKey(contentCtrl.Name))
                                                                            {
                                                                                for (int k = 0; k < dtSource.Columns.Count; k++)
                                                                                {
                                                                                    if (dtSource.Columns[k].ColumnName.Equals(importDic[contentCtrl.Name]))
                                                                                    {
                                                                                        cellTextModel.excelColumn = k.ToString();
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        cellTextModel.blackBackground = isblackFBBackground;
                                                                        textInfosInfo.cellText = cellTextModel;
                                                                        textInfosList.Add(textInfosInfo);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // merges and textInfos stay unset, rather than empty
                                                    // arrays, when the table has no merged cells or no
                                                    // non-empty cells.
                                                    if (mergesList.Count > 0)
                                                    {
                                                        tableInfoModel.merges = mergesList.ToArray();
                                                    }

                                                    if (textInfosList.Count > 0)
                                                    {
                                                        tableInfoModel.textInfos = textInfosList.ToArray();
                                                    }

                                                    controlInfosModel.tableInfo = tableInfoModel;

                                                }
                                                // A table without a Tag gets "1" after serialising,
                                                // so the next call reads line style 1 instead of 0.
                                                // This changes the control itself, not just the
                                                // template.
                                                if (contentCtrl.Tag == null)
                                                {
                                                    contentCtrl.Tag = "1";
                                                }
                                                // Stops after the first child Grid, so any later
                                                // grids in the table container are ignored.
                                                break;
                                            }
                                            #endregion
                                        }
                                    }


                                }
                                #endregion
                            }


                            // Every entry gets a location, whatever its type. Convert.ToInt32
                            // rounds halves to even: 26.5 becomes 26 and 27.5 becomes 28.
                            LocationModel locationModel = new LocationModel();
                            locationModel.x = Convert.ToInt32(x);
                            locationModel.y = Convert.ToInt32(y);
                            locationModel.width = Convert.ToInt32(width);
                            locationModel.height = Convert.ToInt32(height);
                            // The angle written is the innermost RotateTransform found for this
                            // control, or 0 when none of its elements has one.
                            locationModel.rotateAngle = Convert.ToInt32(rotateangle);

                            controlInfosModel.location = locationModel;

                            // Entries follow the grid's child order. That order, not the Z-index,
                            // decides the sequence of controls in the template.
                            controlInfosModels.Add(controlInfosModel);

                        }

                    }

                }
                // controlInfos stays unset, rather than an empty array, when the grid holds no
                // ContentControls.
                if (controlInfosModels.Count > 0)
                {
                    templateModel.controlInfos = controlInfosModels.ToArray();
                }



            }
            // Returns null when no print grid was found; otherwise returns the filled template,
            // whose image fields depend on which button had focus.
            return templateModel;

        }
        #endregion
    }

}
