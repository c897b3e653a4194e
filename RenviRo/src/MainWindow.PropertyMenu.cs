/*
 * Opens a modal property editor for whatever label element was right-clicked, and writes an edited
 * inserted image back onto the canvas. cm_Property_Click reads the context menu's placement target
 * and picks a branch from substrings of its name, then from its type. It walks between the
 * element, its parent Grid and the ContentControl wrapper whose Tag holds the element's model. It
 * then builds a new model with IsAgain set, the wrapper's position relative to the print grid,
 * size, rotation and page settings, and opens the matching dialog with its TransfEvent hooked.
 * InsertImageWindow_TransfEvent applies an image result and records an undo entry; the rotate menu
 * handlers pass fixed angles to SetRotate.
 */
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;


namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        #region 编辑
        private void cm_Property_Click(object sender, RoutedEventArgs e)
        {
            // Clears the drag-and-drop flag before any dialog below opens.
            isDragDropInEffect = false;

            // Stays 0 when the element found in a branch has no RotateTransform as its
            // LayoutTransform.
            double angle = 0;
            // The clicked MenuItem must sit directly in a ContextMenu; its PlacementTarget is the
            // element that was right-clicked, and it must be a FrameworkElement with a Name.
            FrameworkElement item = (((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget as FrameworkElement);
            // Every position sent to a dialog is the wrapper's top-left corner translated into
            // this grid's coordinates.
            Grid mainGrid = GetPrintGrid();

            // Branches are tried in order, matching substrings of the element name, so a name
            // containing several keys takes the first matching branch; the Image and Grid branches
            // are reached only when no name key matched.
            if (item.Name.Contains(ControlNameEnum.text.ToString()))//文字
            {
                ContentControl ccTag = null;
                Grid grid = null;
                QuinTextBox txt = null;
                CyvezaLabel lbl = null;

                // The right-click may land on the wrapping Grid, the QuinTextBox or the
                // CyvezaLabel; only one of the three locals is set here.
                if (item is Grid)
                {
                    grid = item as Grid;
                }
                else if (item is QuinTextBox)
                {
                    txt = item as QuinTextBox;
                }
                else if (item is CyvezaLabel)
                {
                    lbl = item as CyvezaLabel;
                }

                if (txt != null)
                {
                    // From a textbox hit, the Grid is its parent; rotation is read from the
                    // textbox itself, not from the Grid.
                    grid = txt.Parent as Grid;
                    var transform = txt.LayoutTransform as RotateTransform;
                    if (transform != null)
                    {
                        angle = transform.Angle;
                    }
                }

                // From a Grid hit, its first child is taken as the text control; whichever of the
                // two casts succeeds fills txt or lbl, and the Grid's parent is the wrapper
                // holding the model.
                if (grid != null)
                {
                    if (txt == null)
                        txt = grid.Children[0] as QuinTextBox;
                    if (lbl == null)
                        lbl = grid.Children[0] as CyvezaLabel;
                    ccTag = grid.Parent as ContentControl;
                }

                // A label path re-derives the Grid and wrapper from the label's parents and reads
                // the label's own rotation, overriding any angle found earlier.
                if (lbl != null)
                {
                    grid = lbl.Parent as Grid;
                    if (grid != null)
                        ccTag = grid.Parent as ContentControl;

                    var transform = lbl.LayoutTransform as RotateTransform;
                    if (transform != null)
                    {
                        angle = transform.Angle;
                    }
                }
                // ccTag must have been found by one of the paths above. For example, a wrapper
                // whose top-left corner is at (30, 40) in the print grid gives Hlength 30 and
                // Vlength 40.
                var point = ccTag.TranslatePoint(new Point(0, 0), mainGrid);
                var textModel = ccTag.Tag as TextPropertyModel;
                // IsAgain marks an edit of an existing element; ControlName is the wrapper's name,
                // which the result handler can use to find the element again.
                var textInfo = new TextModel()
                {
                    TextType = "文本",
                    ControlName = ccTag.Name,
                    IsAgain = true,
                    Hlength = point.X,
                    Vlength = point.Y,
                    
                    IsSaveSize = true,
                    Rotate = angle,
                    dBlank = dBlankPX,
                    paperMargin = PaperMargin,
                    isHorizontal = isHorizontal,
                };
                // Unlike the other branches, width and height come from the rendered size of the
                // inner text control rather than the wrapper.
                if (txt != null)
                {
                    textInfo.Wlength = txt.ActualWidth;
                    textInfo.Elength = txt.ActualHeight;

                }
                else if (lbl != null)
                {
                    textInfo.Wlength = lbl.ActualWidth;
                    textInfo.Elength = lbl.ActualHeight;
                }


                // ShowDialog blocks until the dialog closes, so TransfEvent must be subscribed
                // first; edited values arrive through TextWindow_TransfEvent.
                var textWindow = new TextWindow(textInfo);
                textWindow.Owner = this;
                textWindow.ShowInTaskbar = false;
                textWindow.TransfEvent += TextWindow_TransfEvent;
                textWindow.ShowDialog();
            }
            else if (item.Name.Contains(ControlNameEnum.timeStamp.ToString()))//时间戳
            {
                ContentControl ccTag = null;
                Grid grid = null;
                TextBlock textBlock = null;

                // A time stamp hit may be its Grid or the TextBlock inside it.
                if (item is Grid)
                {
                    grid = item as Grid;
                }
                else if (item is TextBlock)
                {
                    textBlock = item as TextBlock;
                }

                if (textBlock != null)
                {
                    grid = textBlock.Parent as Grid;
                }

                if (grid != null)
                {
                    if (textBlock == null)
                        textBlock = grid.Children[0] as TextBlock;
                    ccTag = grid.Parent as ContentControl;
                }

                var point = ccTag.TranslatePoint(new Point(0, 0), mainGrid);
                var textModel = textBlock.Tag as TextPropertyModel;

                // Rotation is read from the TextBlock, so textBlock must be non-null here.
                var transform = textBlock.LayoutTransform as RotateTransform;
                if (transform != null)
                {
                    angle = transform.Angle;
                }

                // The wrapper's Tag must hold a TimeStampModel; its format, selection and stamp
                // settings are copied into the new model.
                var timeModel = ccTag.Tag as TimeStampModel;
                // Formatting to "yyyyMMddHHmmss" and parsing back drops fractions of a second:
                // 12:30:45.678 becomes 12:30:45.000, and the result's Kind is Unspecified.
                DateTime dt = DateTime.ParseExact(timeModel.DtDateTime.ToString("yyyyMMddHHmmss"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                // ControlName here is the TextBlock's name, while the text branch uses the
                // wrapper's name; size comes from the wrapper.
                var infoEntity = new TimeStampModel()
                {
                    ControlName = textBlock.Name,
                    DtDateTime = dt,
                    SelectIndex = timeModel.SelectIndex,
                    IsAgain = true,
                    Hlength = point.X,
                    Vlength = point.Y,
                    Wlength = ccTag.ActualWidth,
                    Elength = ccTag.ActualHeight,
                    Rotate = angle,
                    dBlank = dBlankPX,
                    paperMargin = PaperMargin,
                    isHorizontal = isHorizontal,
                    TimeStamp = timeModel.TimeStamp,
                    TimeStampFormat = timeModel.TimeStampFormat
                };

                // Edited values return through TimeWindow_TransfEvent; the subscription precedes
                // the blocking ShowDialog.
                var timeStampWindow = new TimeStampWindow(infoEntity);
                timeStampWindow.Owner = this;
                timeStampWindow.ShowInTaskbar = false;
                timeStampWindow.TransfEvent += TimeWindow_TransfEvent;
                timeStampWindow.ShowDialog();
            }
            else if (item.Name.Contains(ControlNameEnum.barCode.ToString()))//条形码
            {
                ContentControl ccTag = null;
                Grid grid = null;
                Image image = null;
                TextBlock textBlock = null;

                // A barcode hit may be its Grid, the caption TextBlock or the barcode Image.
                if (item is Grid)
                {
                    grid = item as Grid;
                }
                else if (item is TextBlock)
                {
                    textBlock = item as TextBlock;
                }
                else if (item is Image)
                {
                    image = item as Image;
                }

                // A TextBlock or Image hit leads up to the same parent Grid.
                if (textBlock != null)
                {
                    grid = textBlock.Parent as Grid;
                }
                if (image != null)
                {
                    grid = image.Parent as Grid;
                }
                if (grid != null)
                {
                    // When either part is still missing, all children are scanned; if several
                    // children share a type, the last one wins.
                    if (textBlock == null || image == null)
                    {
                        foreach (var child in grid.Children)
                        {
                            if (child is TextBlock) textBlock = child as TextBlock;
                            if (child is Image) image = child as Image;
                        }
                    }
                    ccTag = grid.Parent as ContentControl;
                }


                // For barcodes the rotation sits on the Grid, not on the inner controls, and grid
                // must be non-null here.
                var transform = grid.LayoutTransform as RotateTransform;
                if (transform != null)
                {
                    angle = transform.Angle;
                }

                var point = ccTag.TranslatePoint(new Point(0, 0), mainGrid);
                var barcodemodel = ccTag.Tag as BarCodeModel;
                // The barcode image's current name goes to the dialog as PreImageName, so an Image
                // child must have been found.
                var preImageName = image.Name;

                // The Grid's Tag, when set, holds the bound field name; with no Tag, colName is an
                // empty string.
                string field = "";
                if (grid.Tag != null)
                {
                    field = grid.Tag.ToString();
                }


                // A new BarCodeModel is filled field by field from the one on the wrapper's Tag,
                // so the dialog receives a separate object; position and size come from the
                // wrapper and the field name from the Grid.
                var barCodeEntity = new BarCodeModel()
                {
                    BarType = barcodemodel.BarType,
                    BarWidth = barcodemodel.BarWidth,
                    DisplayText = barcodemodel.DisplayText,
                    textAlign = barcodemodel.textAlign,
                    StarCode = barcodemodel.StarCode,
                    Content = barcodemodel.Content,
                    IsAgain = true,
                    PreImageName = preImageName,
                    Hlength = point.X,
                    Vlength = point.Y,
                    Wlength = ccTag.ActualWidth,
                    Elength = ccTag.ActualHeight,
                    IsSaveSize = true,
                    Rotate = angle,
                    colName = field,//字段名
                    dBlank = dBlankPX,
                    paperMargin = PaperMargin,
                    isHorizontal = isHorizontal,
                    PointWidth = barcodemodel.PointWidth,//线宽
                    Multiple = barcodemodel.Multiple,//宽度放大倍数
                    ControlName = ccTag.Name,
                    showArrow = barcodemodel.showArrow,//添加箭头
                    showAsterisk = barcodemodel.showAsterisk,//条码上下添加星号
                    showLongline = barcodemodel.showLongline,
                    showStarEndCode = barcodemodel.showStarEndCode,
                    bBlod = barcodemodel.bBlod,// 加粗
                    bItalic = barcodemodel.bItalic,// 斜体
                    bUnderline = barcodemodel.bUnderline,// 横线
                    fontSize = barcodemodel.fontSize,// 字号
                    fontFamily = barcodemodel.fontFamily,// 字体
                    fontSizeZH = barcodemodel.fontSizeZH
                };

                // Edited values return through BarCodeWindow_TransfEvent.
                var barCodeWindow = new BarCodeWindow2(barCodeEntity);
                barCodeWindow.Owner = this;
                barCodeWindow.ShowInTaskbar = false;
                barCodeWindow.TransfEvent += BarCodeWindow_TransfEvent;
                barCodeWindow.ShowDialog();
            }
            else if (item.Name.Contains(ControlNameEnum.shape.ToString()))//形状
            {
                Grid grid = null;

                // A shape hit is accepted only as its Grid or an Ellipse inside it; any other hit
                // leaves grid null and no dialog opens.
                if (item is Grid)
                {
                    grid = item as Grid;
                }
                else if (item is Ellipse)//椭圆
                {
                    grid = item.Parent as Grid;
                }

                if (grid != null)
                {
                    // The dialog opens only when the Grid sits directly in a ContentControl; shape
                    // type, fill and line width come from its ShapeModel Tag.
                    var ccTag = grid.Parent as ContentControl;
                    if (ccTag != null)
                    {
                        var shapeModel = ccTag.Tag as ShapeModel;
                        // Shape rotation, like barcode rotation, is read from the Grid.
                        var transform = grid.LayoutTransform as RotateTransform;
                        if (transform != null)
                        {
                            angle = transform.Angle;
                        }
                        var point = ccTag.TranslatePoint(new Point(0, 0), mainGrid);
                        var shapeInfo = new ShapeModel()
                        {
                            StrControlName = ccTag.Name,
                            IsAgain = true,
                            ShapeType = shapeModel.ShapeType,
                            IsFill = shapeModel.IsFill,
                            LineWidth = shapeModel.LineWidth,
                            Hlength = point.X,
                            Vlength = point.Y,
                            Wlength = ccTag.ActualWidth,
                            Elength = ccTag.ActualHeight,
                            IsSaveSize = true,
                            Rotate = angle,
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal= isHorizontal,
                        };
                        // Edited values return through ShapeWindow_TransfEvent.
                        var shapeWindow = new ShapeWindow(shapeInfo);
                        shapeWindow.Owner = this;
                        shapeWindow.ShowInTaskbar = false;
                        shapeWindow.TransfEvent += ShapeWindow_TransfEvent;
                        shapeWindow.ShowDialog();
                    }
                }
            }
            else if (item.Name.Contains(ControlNameEnum.line.ToString()))//线条
            {
                // A line opens its dialog only when the right-click target is the Grid itself.
                Grid grid = item as Grid;
                if (grid != null)
                {
                    var ccTag = grid.Parent as ContentControl;
                    if (ccTag != null)
                    {
                        // The LineModel on the wrapper's Tag supplies line type and dot spacing
                        // for the copy.
                        LineModel lineModel = ccTag.Tag as LineModel;
                        var transform = grid.LayoutTransform as RotateTransform;
                        if (transform != null)
                        {
                            angle = transform.Angle;
                        }

                        var point = ccTag.TranslatePoint(new Point(0, 0), mainGrid);
                        var lineInfo = new LineModel()
                        {
                            StrControlName = ccTag.Name,
                            IsAgain = true,
                            LineType = lineModel.LineType,
                            DotLineInterval = lineModel.DotLineInterval,
                            Hlength = point.X,
                            Vlength = point.Y,
                            Wlength = ccTag.ActualWidth,
                            Elength = ccTag.ActualHeight,
                            IsSaveSize = true,
                            Rotate = angle,
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal = isHorizontal,
                        };
                        // Edited values return through LineWindow_TransfEvent.
                        var lineWindow = new LineWindow(lineInfo);
                        lineWindow.Owner = this;
                        lineWindow.ShowInTaskbar = false;
                        lineWindow.TransfEvent += LineWindow_TransfEvent;
                        lineWindow.ShowDialog();
                    }
                }
            }
            else if (item is Image)//图片，二维码载入图片，背景图片
            {
                // Image elements sit directly in their ContentControl without a Grid; the kind is
                // chosen by name among QRCode, facial, photo and frame, and any other image name
                // opens nothing.
                Image image = item as Image;
                if (image != null)
                {
                    string controlimagename = image.Name;
                    ContentControl cc = image.Parent as ContentControl;
                    // Rotation for all image kinds is read from the Image itself.
                    var transform = image.LayoutTransform as RotateTransform;
                    if (transform != null)
                    {
                        angle = transform.Angle;
                    }
                    // cc must be the Image's parent ContentControl for this to succeed.
                    var point = cc.TranslatePoint(new Point(0, 0), mainGrid);
                    if (item.Name.Contains(ControlNameEnum.QRCode.ToString()))
                    {
                        // The QR dialog opens only when the wrapper's Tag is a QRCodeModel; its
                        // FilePath comes from the Image's Tag, which must be set.
                        var QRmodel = cc.Tag as QRCodeModel;
                        if (QRmodel != null)
                        {
                            var infoEntity = new QRCodeModel()
                            {
                                IsAgain = true,
                                PreImageName = controlimagename,
                                ControlName = cc.Name,
                                Content = QRmodel.Content,
                                FilePath = image.Tag.ToString(),
                                Hlength = point.X,
                                Vlength = point.Y,
                                Wlength = cc.ActualWidth,
                                Elength = cc.ActualHeight,
                                IsSaveSize = true,
                                Rotate = angle,
                                dBlank = dBlankPX,
                                paperMargin = PaperMargin,
                                isHorizontal = isHorizontal,

                                BarType = QRmodel.BarType,
                                CheckType = QRmodel.CheckType,
                                colName = QRmodel.colName
                            };
                            QRCodeWindow qrCodeWindow = new QRCodeWindow(infoEntity);
                            qrCodeWindow.Owner = this;
                            qrCodeWindow.ShowInTaskbar = false;
                            qrCodeWindow.TransfEvent += QRCodeWindow_TransfEvent;
                            qrCodeWindow.ShowDialog();
                        }
                    }
                    else if (item.Name.Contains(ControlNameEnum.facial.ToString()))
                    {
                        // Icon categories default to empty strings when the wrapper's Tag is not
                        // an InsertIconModel.
                        string classA = "";
                        string classB = "";
                        var iconModel = cc.Tag as InsertIconModel;
                        if (iconModel != null)
                        {
                            classA = iconModel.ClassA;
                            classB = iconModel.ClassB;
                        }
                        // Without a stored model, Scale falls back to the wrapper's aspect ratio:
                        // 200 wide by 100 high gives 2.
                        var insertImageModel = new InsertIconModel()
                        {
                            ControlName = cc.Name,
                            ImageName = image.Name,
                            ImageBase = image,
                            ClassA = classA,
                            ClassB = classB,
                            isAgin = true,
                            Hlength = point.X,
                            Vlength = point.Y,
                            Wlength = cc.ActualWidth,
                            Elength = cc.ActualHeight,
                            IsSaveSize = true,
                            Rotate = angle,
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal = isHorizontal,
                            Scale = iconModel != null ? iconModel.Scale : cc.ActualWidth / cc.ActualHeight
                        };
                        // Edited values return through insertIconWindow_TransfEvent.
                        var insertIconWindow = new InsertIconWindow(insertImageModel);
                        insertIconWindow.Owner = this;
                        insertIconWindow.ShowInTaskbar = false;
                        insertIconWindow.TransfEvent += insertIconWindow_TransfEvent;
                        insertIconWindow.ShowDialog();

                    }
                    else if (item.Name.Contains(ControlNameEnum.photo.ToString()))//插入图片
                    {
                        // Defaults of 100 light, 100 contrast and scale 1 are used when the
                        // wrapper's Tag holds no InsertImageModel.
                        double light = 100;
                        double Contrast = 100;
                        BitmapSource source = null;
                        // The direct cast needs the Image's Source to be a BitmapSource or null;
                        // any other ImageSource throws InvalidCastException.
                        source = (BitmapSource)image.Source;
                        double Scale = 1;
                        var photoModel = cc.Tag as InsertImageModel;
                        if (photoModel != null)
                        {
                            Scale = photoModel.Scale;
                            light = photoModel.Light;
                            Contrast = photoModel.Contrast;
                        }
                        // ImageBase and base64Bt come through null-conditional reads and are null
                        // when no stored model exists; ImagePath is the Image's Tag text.
                        var infoEntity = new InsertImageModel()
                        {
                            ControlCName = cc.Name,
                            ControlImageName = image.Name,
                            ImagePath = image.Tag.ToString(),
                            Light = light,
                            ImageBase = photoModel?.ImageBase,
                            ImageSource = source,
                            Contrast = Contrast,
                            Hlength = point.X,
                            Vlength = point.Y,
                            Wlength = cc.ActualWidth,
                            Elength = cc.ActualHeight,

                            IsSaveSize = true,
                            Rotate = angle,
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal = isHorizontal,
                            Scale = Scale,
                            base64Bt = photoModel?.base64Bt
                        };
                        // Edited values return through InsertImageWindow_TransfEvent in this file.
                        InsertImageWindow insertImageWindow = new InsertImageWindow(infoEntity);
                        insertImageWindow.Owner = this;
                        insertImageWindow.ShowInTaskbar = false;
                        insertImageWindow.TransfEvent += InsertImageWindow_TransfEvent;
                        insertImageWindow.ShowDialog();
                    }
                    else if (item.Name.Contains(ControlNameEnum.frame.ToString()))
                    {
                        // The frame's file path is the Image's Tag text, which must be set.
                        var infoEntity = new OuterModel()
                        {
                            IsAgain = true,
                            PreImageName = controlimagename,
                            Hlength = point.X,
                            Vlength = point.Y,
                            Wlength = cc.ActualWidth,
                            Elength = cc.ActualHeight,

                            IsSaveSize = true,
                            Rotate = angle,
                            FilePath = image.Tag.ToString(),
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal = isHorizontal,
                        };
                        // For a path containing "Office", IconFilePath gets the directory part of
                        // the path with every "file:\" occurrence removed; other paths leave
                        // IconFilePath unset.
                        if (image.Tag.ToString().Contains("Office"))
                        {
                            var outterDirPath = System.IO.Path.GetDirectoryName(image.Tag.ToString());
                            if (outterDirPath.Contains("file:\\"))
                            {
                                outterDirPath = outterDirPath.Replace("file:\\", "");
                            }
                            infoEntity.IconFilePath = outterDirPath;
                        }
                        // Edited values return through OuterWindow_TransfEvent.
                        OuterWindow outerWindow = new OuterWindow(infoEntity);
                        outerWindow.Owner = this;
                        outerWindow.ShowInTaskbar = false;
                        outerWindow.TransfEvent += OuterWindow_TransfEvent;
                        outerWindow.ShowDialog();
                    }
                }
            }
            else if (item is Grid)//标签属性
            {
                // A Grid with no matching name key opens label-wide properties instead of element
                // properties.
                var grid = item as Grid;
                // Paper size is taken as stored in the global printer settings, while direction,
                // density, speed and spacing are converted to strings.
                var lableTag = new NewLableModel
                {
                    SupportHeatSensitive = true,
                    LableWidth = Global.printerInfoModel.PaperWidth,
                    LableHeigth = Global.printerInfoModel.PaperHeight,
                    PrintDirection = Global.printerInfoModel.PrintDirection.ToString(),
                    PrintDensity = Global.printerInfoModel.PrintDensity.ToString(),
                    PrintSpeed = Global.printerInfoModel.PrintSpeed.ToString(),
                    PaperSpacing = Global.printerInfoModel.PaperSpacing.ToString()
                };
                if (mainGrid != null)
                {
                    string imgBase64 = "";
                    byte[] imgByte = null;
                    // Only the first Image child of the print grid is encoded, because the loop
                    // breaks after it; with none, ImageBase stays an empty string.
                    foreach (var obj in mainGrid.Children)
                    {
                        if (obj is Image)
                        {
                            Image img = (obj as Image);
                            BitmapImage currentImage = img.Source as System.Windows.Media.Imaging.BitmapImage;
                            if (currentImage != null)
                            {
                                // BitmapImage sources go through the helper's JPG conversion; any
                                // other source is handled in the else branch.
                                imgByte = RenviRo.Tools.ImageHelper.GetJPGFromImageControl(img.Source as System.Windows.Media.Imaging.BitmapImage);
                                imgBase64 = Convert.ToBase64String(imgByte);
                            }
                            else
                            {
                                // Other BitmapSources are encoded as PNG into memory; ToArray
                                // copies the bytes out before the stream is closed.
                                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                                PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                                pngBitmapEncoder.Frames.Add(BitmapFrame.Create((BitmapSource)img.Source));
                                pngBitmapEncoder.Save(ms);
                                imgByte = ms.ToArray();
                                imgBase64 = Convert.ToBase64String(imgByte);
                                ms.Close();
                            }

                            // The same data-URI prefix is added on both encoding paths.
                            imgBase64 = "data:image/png;base64," + imgBase64;
                            break;
                        }
                    }
                    lableTag.ImageBase = imgBase64;
                }
                // Edited values return through LablePropertyWindow_TransfEvent.
                var lablePropertyWindow = new LablePropertyWindow(lableTag);
                lablePropertyWindow.Owner = this;
                lablePropertyWindow.ShowInTaskbar = false;
                lablePropertyWindow.TransfEvent += LablePropertyWindow_TransfEvent;
                lablePropertyWindow.ShowDialog();
            }
        }
        #endregion

        #region 插入图片
        /// <summary>
        /// Applies the edited image model from InsertImageWindow; a null model or an unmatched
        /// image name makes it do nothing.
        /// </summary>
        private void InsertImageWindow_TransfEvent(InsertImageModel insertImageModel)
        {
            if (insertImageModel != null)
            {

                var mainGrid = GetPrintGrid();
                //查找控件
                var img = mainGrid.FindName(insertImageModel.ControlImageName) as Image;
                if (img != null)
                {
                    double oldMarginH = 0;
                    double oldMarginV = 0;
                    double oldWidth = 0;
                    double oldHeight = 0;
                    double oldAngle = 0;

                    // The new source is applied even when the Image is not inside a
                    // ContentControl.
                    img.Source = insertImageModel.ImageSource;
                    var cc = img.Parent as ContentControl;
                    if (cc != null)
                    {
                        // These four values are differences, new minus current: a wrapper whose
                        // left margin is 30 moved to Hlength 45 records 15. They stay 0 when the
                        // parent is not a ContentControl.
                        oldMarginH = insertImageModel.Hlength - cc.Margin.Left;
                        oldMarginV = insertImageModel.Vlength - cc.Margin.Top;
                        oldWidth = insertImageModel.Wlength - cc.Width;
                        oldHeight = insertImageModel.Elength - cc.Height;

                        // The Tag is replaced with the edited model so the next property dialog
                        // reads these values; right and bottom margins are kept.
                        cc.Tag = insertImageModel;
                        cc.Margin = new Thickness(insertImageModel.Hlength, insertImageModel.Vlength, cc.Margin.Right, cc.Margin.Bottom);
                        cc.Height = insertImageModel.Elength;
                        cc.Width = insertImageModel.Wlength;
                    }

                    // Unlike the other four values, this holds the actual previous angle, or 0
                    // when the Image had no RotateTransform.
                    var transform = img.LayoutTransform as RotateTransform;
                    if (transform != null)
                    {
                        oldAngle = transform.Angle;
                    }


                    // The edited angle replaces the layout transform with a new RotateTransform
                    // instead of changing the old one.
                    var rt = new RotateTransform(insertImageModel.Rotate);
                    img.LayoutTransform = rt;
                    // The undo entry gets the four differences plus the previous and new angles,
                    // in that order.
                    CommandStack.AddUndo(img, CommandTypes.EditImageProperty, new object[] { oldMarginH, oldMarginV, oldWidth, oldHeight, oldAngle, insertImageModel.Rotate });
                }
            }
        }
        #endregion

        #region 右键菜单旋转
        /// <summary>
        /// 右键菜单旋转0度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_rotate0_Click(object sender, RoutedEventArgs e)
        {
            // This handler and the three below pass a fixed angle to SetRotate without reading the
            // element's current rotation.
            SetRotate(0);
        }
        /// <summary>
        /// 右键菜单旋转90度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_rotate90_Click(object sender, RoutedEventArgs e)
        {
            // The value 90 is passed as given, whatever angle the element has now.
            SetRotate(90);
        }
        /// <summary>
        /// 右键菜单旋转180度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_rotate180_Click(object sender, RoutedEventArgs e)
        {
            // The value 180 is passed as given.
            SetRotate(180);
        }
        /// <summary>
        /// 右键菜单旋转270度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_rotate270_Click(object sender, RoutedEventArgs e)
        {
            // The value 270 is passed as given, the last of the four fixed angles.
            SetRotate(270);
        }
        #endregion
    }
}
