/*
 * Builds designer elements on the print grid from a JSON model: timestamp text, an image (QR code,
 * photo or facial icon), a barcode or a table. It also decodes a data URL into a GDI+ bitmap. Each
 * builder gets the grid from GetPrintGrid and names its controls with a timestamp so they can be
 * found later with FindName. It wraps the content in a ContentControl that uses the
 * "DesignerItemStyle" resource and the shared mouse handlers. It then positions the element
 * through its Margin, using dBlankPX, PaperMargin or pageMargins depending on isHorizontal. The
 * element's Tag holds that type's settings object. When isParse is set, the element is offset by 5
 * * PasteNum and made the current selection. Each builder that adds an element finishes with
 * CommandStack.AddUndo and then SetDrag.
 */
using Cyveza.Printer;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using RenviRo.Tools;
using TorveRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RenviRo
{
    public partial class MainWindow : Window
    {
        #region 通过JSON数据设置文字

        /// <summary>
        /// 第三方传值小标打印时间戳文字
        /// </summary>
        /// <param name="model">JSON数据模型</param>
        private void SetDateTime(JsonDemoModel model, string textTpe, bool isParse = false, double pageMargins = 0d)
        {
            isNewWord = false;
            Grid canvas = GetPrintGrid();
            // The 1 ms pause makes the timestamp, which includes ten-thousandths of a second,
            // differ from that of an element built just before. WPF's RegisterName throws when a
            // name is already registered in the same namescope.
            Thread.Sleep(1);
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            #region 使用模板
            // The grid_ and tx_ children reuse the same timestamp suffix, so all three names of
            // one element can be matched to each other.
            ContentControl item = new ContentControl()
            {
                Name = $"cc_{ControlNameEnum.timeStamp.ToString()}_{timeStamp}",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Padding = new Thickness(0),
                Width = model.Width,
            };
            Style style = (Style)this.FindResource("DesignerItemStyle");
            item.Style = style;
            item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            // A right-button press runs the same handler as a left press.
            item.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            canvas.Children.Add(item);
            // Registering the name in the canvas namescope lets canvas.FindName locate this item
            // later by its generated name.
            canvas.RegisterName(item.Name, item);

            #region 设置位置
            // The item is not laid out yet, so ActualWidth and ActualHeight are 0 and the margin
            // starts at 0. The result is (0, 0, -maxContrSize, -maxContrSize). A negative right or
            // bottom margin enlarges the layout slot, so a left- and top-aligned element is not
            // squeezed by the grid's edge.
            item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, -(maxContrSize - item.Margin.Left - item.ActualWidth), -(maxContrSize - item.Margin.Top - item.ActualHeight));
            Grid grid = new Grid()
            {
                Name = $"grid_{ControlNameEnum.timeStamp.ToString()}_{timeStamp}",
                Margin = new Thickness(0),
                Background = Brushes.Transparent
            };
            item.Content = grid;
            item.RegisterName(grid.Name, grid);
            double marginLeft = 0d;
            double marginTop = 0d;
            // Rotations of 0, 90 and 180 all give Left - dBlankPX and Top - pageMargins. 270 also
            // subtracts 5 from the left. Any other angle leaves both at 0, which puts the element
            // at the grid's top-left corner. Example: Left 100, dBlankPX 8, Top 50, pageMargins 0
            // and 270 degrees give (87, 50).
            if (model.Rotate == 0d)
            {
                marginLeft = model.Left - dBlankPX;
                marginTop = model.Top - pageMargins;
            }
            else if (model.Rotate == 90d)
            {
                marginLeft = model.Left - dBlankPX;
                marginTop = model.Top - pageMargins;
            }
            else if (model.Rotate == 180d)
            {
                // Both branches give the same value.
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    marginLeft = model.Left - dBlankPX;
                }
                else
                {
                    marginLeft = model.Left - dBlankPX;
                }
                marginTop = model.Top - pageMargins;
            }
            else if (model.Rotate == 270d)
            {
                marginLeft = model.Left - dBlankPX - 5;
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    marginTop = model.Top - pageMargins;
                }
                else
                {
                    marginTop = model.Top - pageMargins;
                }
            }
            // The negative maxContrSize margin goes on the bottom in horizontal mode and on the
            // right otherwise, so the item is unconstrained in that one direction.
            if (isHorizontal)
            {
                item.Margin = new Thickness(marginLeft, marginTop, 0, -maxContrSize);
            }
            else
            {
                item.Margin = new Thickness(marginLeft, marginTop, -maxContrSize, 0);
            }
            #endregion
            item.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            // The font size is kept as a string for the properties panel. FontSizeZH comes from
            // the model when it is given; otherwise GetFontSizeZH derives it from the numeric
            // size.
            TextPropertyModel tpm = new TextPropertyModel();
            tpm.FontSize = model.FontSize.ToString();
            if(!string.IsNullOrWhiteSpace(model.FontSizeZH))
            {
                tpm.FontSizeZH = model.FontSizeZH;
            }
            else
            {
                tpm.FontSizeZH = GetFontSizeZH(model.FontSize.ToString());
            }
            // BlockLineHeight with LineHeight equal to FontSize makes every wrapped line exactly
            // one font size tall. The wrap width comes from the item's Width of model.Width.
            TextBlock text = new TextBlock()
            {
                Name = $"tx_{ControlNameEnum.timeStamp.ToString()}_{timeStamp}",
                FontSize = model.FontSize,
                Margin = new Thickness(0, 0, 0, 0),
                Text = model.TextContent,
                Foreground = Brushes.Black,
                FontFamily = new FontFamily(model.FontName),
                LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                LineHeight = model.FontSize,
                TextWrapping = TextWrapping.Wrap,
                Background = Brushes.Transparent,
            };
            text.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            text.Tag = tpm;
            TimeStampModel timeModel = new TimeStampModel()
            {
                TimeStamp = model.TimestampText,
                TimeStampFormat = model.TimestampFormat,
                SelectIndex = Convert.ToInt32(model.TimestampSelectIndex),
            };
            // The item's Tag carries the timestamp text, format and selected index; the
            // TextBlock's Tag carries the font settings.
            item.Tag = timeModel;
            grid.Children.Add(text);
            grid.RegisterName(text.Name, text);

            RotateTransform rt = new RotateTransform(model.Rotate);
            // A LayoutTransform is part of layout, so the rotated text's bounds, not the unrotated
            // ones, size the surrounding grid and item.
            text.LayoutTransform = rt;
            // The flags match only the exact lowercase "true"; "True" leaves the style unchanged.
            // The barcode builder instead compares IsShowCharacter without regard to case.
            if (model.IsBold == "true")
            {
                text.FontWeight = FontWeights.Bold;
            }
            if (model.IsUnderLine == "true")
            {
                text.TextDecorations = TextDecorations.Underline;
            }
            if (model.IsItalic == "true")
            {
                text.FontStyle = FontStyles.Italic;
            }
            // An unmatched or empty FontAlign keeps the TextBlock default of left alignment.
            if (model.FontAlign == "Left")
            {
                text.TextAlignment = TextAlignment.Left;
            }
            else if (model.FontAlign == "Center")
            {
                text.TextAlignment = TextAlignment.Center;
            }
            else if (model.FontAlign == "Right")
            {
                text.TextAlignment = TextAlignment.Right;
            }
            else if (model.FontAlign == "Justify")
            {
                text.TextAlignment = TextAlignment.Justify;
            }
            // White-on-black swaps both brushes, so the transparent background set above is
            // replaced.
            if (model.IsWhiteOnBlack == "true")
            {
                text.Background = Brushes.Black;
                text.Foreground = Brushes.White;
            }
            #endregion
            if (isParse)
            {
                //模板界面需要的调整
                item.Width = model.Width;
                if (!Global.printerInfoModel.supportHeatSensitive)
                {
                    // Without heat-sensitive support the box is made 10 px wider than the model
                    // width.
                    item.Width = model.Width + 10;
                }
                // Offset example: Left 30, PasteNum 2, Width 100, maxContrSize 1000 gives left 40
                // and right 100 + 40 + 20 - 1000 = -840. Top and bottom follow the same pattern
                // without the width. This uses model.Left directly, not the dBlankPX-adjusted
                // value.
                item.Margin = new Thickness((model.Left + 5 * PasteNum), (model.Top + 5 * PasteNum), item.Width + (model.Left + 5 * PasteNum) + 20 - maxContrSize, (model.Top + 5 * PasteNum) + 20 - maxContrSize);
                GetClearSelect(canvas, false);
                // Horizontal text (0 or 180) keeps a fixed width and an automatic height. Vertical
                // text (90 or 270) keeps a fixed height and an automatic width. A NaN size means
                // "size to content".
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    if (model.Rotate == 0d || model.Rotate == 180d)
                    {
                        if (!double.IsNaN(item.Height))
                        {
                            item.Width = model.Width;
                            item.Height = double.NaN;
                        }
                    }
                    else if (model.Rotate == 90d || model.Rotate == 270d)
                    {
                        if (!double.IsNaN(item.Width))
                        {
                            item.Height = model.Height;
                            item.Width = double.NaN;
                        }
                    }
                }
                // The new item becomes the only entry in checkAllList, so any earlier
                // multi-selection is replaced.
                checkControlName = item.Name;
                if (checkAllList != null)
                {
                    checkAllList.Clear();
                    checkAllList.Add(item.Name);
                }
            }
            // The undo entry is recorded only after the item is fully built, so undoing removes
            // the finished element.
            CommandStack.AddUndo(item, CommandTypes.Add);
            SetDrag();
        }
        #endregion

        #region 通过JSON数据设置图片
        /// <summary>
        /// 第三方传值小标打印图片
        /// </summary>
        /// <param name="model">JSON数据模型</param>
        private void SetAllImage(JsonDemoModel model, bool isParse = false, double pageMargins = 0d)
        {
            Grid canvas = GetPrintGrid();
            Thread.Sleep(1);// 当模板上有二维码是可能由于名称相同会报错，睡眠1毫秒解决该bug
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            #region 使用模板
            string cName = "";
            string imgName = "";
            // model.Type must be the QRCode, photo or facial enum name. Any other value leaves
            // cName and imgName empty, and a null Type throws on Equals.
            if (model.Type.Equals(ControlNameEnum.QRCode.ToString()))
            {
                cName = $"cc_{ControlNameEnum.QRCode.ToString()}_{timeStamp}";
                imgName = $"image_{ControlNameEnum.QRCode.ToString()}_{timeStamp}";
            }
            else if (model.Type.Equals(ControlNameEnum.photo.ToString()))
            {
                cName = $"cc_{ControlNameEnum.photo.ToString()}_{timeStamp}";
                imgName = $"image_{ControlNameEnum.photo.ToString()}_{timeStamp}";
            }
            else if (model.Type.Equals(ControlNameEnum.facial.ToString()))
            {
                cName = $"cc_{ControlNameEnum.facial.ToString()}_{timeStamp}";
                imgName = $"image_{ControlNameEnum.facial.ToString()}_{timeStamp}";
            }
            ContentControl item = new ContentControl()
            {
                Width = model.Width,
                Height = model.Height,
                Name = cName,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(model.Left, model.Top, 0, 0)
            };
            //解决纸张最外面一圈不能裁剪
            if (isHorizontal)
            {
                // Horizontal mode takes dBlankPX from the left and PaperMargin from the top;
                // vertical mode swaps them. Example: Left 20, Top 30, dBlankPX 5, PaperMargin 3 in
                // horizontal mode gives a margin of (15, 27).
                item.Margin = new Thickness(model.Left - dBlankPX, model.Top - PaperMargin, 0, 0);
            }
            else
            {
                item.Margin = new Thickness(model.Left - PaperMargin, model.Top - dBlankPX, 0, 0);
            }
            Style style = (Style)this.FindResource("DesignerItemStyle");
            item.Style = style;
            item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            item.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            if (model.Type.Equals(ControlNameEnum.QRCode.ToString()))
            {
                // The verbatim @"\r" is a literal backslash followed by r. Each such pair becomes
                // a real CRLF in the stored model before the content is used for the QR code.
                if (model.QrcodeInfo.Contains(@"\r"))
                {
                    model.QrcodeInfo = model.QrcodeInfo.Replace(@"\r", "\r\n");
                }
                QRCodeModel qModel = new QRCodeModel()
                {
                    CheckType = model.CheckType,
                    BarType = model.QCodeType,
                    Content = model.QrcodeInfo
                };
                item.Tag = qModel;
            }
            else if (model.Type.Equals(ControlNameEnum.facial.ToString()))
            {
                InsertIconModel iModel = new InsertIconModel()
                {
                    ImageUrl = model.FacialUrl,
                    FacialId = model.FacialId,
                    ClassA = model.ClassA,
                    ClassB = model.ClassB,
                };
                item.Tag = iModel;
            }
            else if (model.Type.Equals(ControlNameEnum.photo.ToString()))
            {
                // A photo's Tag is its lightness and contrast joined by an underscore; for example
                // 10 and 20 give "10_20".
                item.Tag = model.PhotoStyleLightness + "_" + model.PhotoStyleContrast;
                item.Background = Brushes.White;
            }
            Panel.SetZIndex(item, model.Index);
            #region 逻辑层的参数绑定
            Image image = new Image();
            image.Name = imgName;
            image.Stretch = Stretch.Fill;
            if (!string.IsNullOrEmpty(model.ImgCoding))
            {
                // Only the part after the first comma of the data URL is decoded. With no comma
                // IndexOf returns -1, so the whole string is decoded. A decode or image failure is
                // ignored and leaves the image without a source.
                string base64 = model.ImgCoding.Substring(model.ImgCoding.IndexOf(",") + 1);
                try
                {
                    byte[] bytes = Convert.FromBase64String(base64);
                    image.Source = ImageHelper.BytesToBitmapImage(bytes);
                }
                catch (Exception)
                {
                }
            }
            else if (model.ImgCodingUrl != null && model.Type.Equals(ControlNameEnum.photo.ToString()))
            {
                // The URL is used only for photos. DownloadData blocks the calling thread until it
                // finishes, and a failure is logged rather than thrown.
                try
                {
                    WebClient webClient = new WebClient();
                    byte[] bytes = webClient.DownloadData(new Uri(model.ImgCodingUrl));
                    image.Source = ImageHelper.BytesToBitmapImage(bytes);
                }
                catch (Exception e)
                {
                    string msg = ExceptionClass.GetExceptionMsg(e, "数据异常\r\n");
                    ExceptionClass.WriteException(msg);
                }
            }
            // OriginImg is applied after ImgCoding, so when both are present the original image's
            // source is the one that remains.
            if (!string.IsNullOrEmpty(model.OriginImg))
            {
                string base64 = model.OriginImg.Substring(model.OriginImg.IndexOf(",") + 1);
                try
                {
                    byte[] bytes = Convert.FromBase64String(base64);
                    image.Source = ImageHelper.BytesToBitmapImage(bytes);
                }
                catch (Exception)
                {

                }
            }
            else if (model.OriginImgUrl != null && model.Type.Equals(ControlNameEnum.photo.ToString()))
            {
                try
                {
                    WebClient webClient = new WebClient();
                    byte[] bytes = webClient.DownloadData(new Uri(model.OriginImgUrl));
                    image.Source = ImageHelper.BytesToBitmapImage(bytes);
                }
                catch (Exception e)
                {
                    string msg = ExceptionClass.GetExceptionMsg(e, "数据异常\r\n");
                    ExceptionClass.WriteException(msg);
                }
            }
            image.Tag = "";
            //二维码重新创建为新的图片作为图片更改基础
            if (string.IsNullOrEmpty(model.ImgCoding) && model.Type.Equals(ControlNameEnum.QRCode.ToString()))
            {
                CreateQRCodeHelper createQRCodeHelper = new CreateQRCodeHelper();
                ImageSource imgSource = createQRCodeHelper.Create2DCode(model.QrcodeInfo, model.QCodeType, model.CheckType, 120, 120);
                if (imgSource == null)
                {
                    Uri uri = new Uri("pack://application:,,,/Image/invalid.png");
                    BitmapImage image1 = new BitmapImage();
                    image1.BeginInit();
                    image1.UriSource = uri;
                    image1.EndInit();
                    imgSource = image1;
                }
                image.Source = imgSource;
            }
            image.MouseLeftButtonDown += new MouseButtonEventHandler(Image_MouseLeftButtonDown);
            image.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            RotateTransform rt = new RotateTransform(model.Rotate);
            image.LayoutTransform = rt;
            item.Content = image;
            canvas.Children.Add(item);
            canvas.RegisterName(cName, item);
            // The image gets its name only after the item is in the canvas, so the lookup can
            // resolve through the item's place in the tree.
            item.RegisterName(imgName, image);

            if (model.Type.Equals(ControlNameEnum.facial.ToString()))
            {
                if (image != null)
                {

                    InsertIconModel iimodel = item.Tag as InsertIconModel;
                    if (iimodel != null)
                    {
                        // The facial icon's aspect ratio is stored for later resizing. Example: 80
                        // x 40 gives 2. A Height of 0 gives double infinity rather than an
                        // exception.
                        double scale = item.Width / item.Height;
                        iimodel.Scale = scale;
                    }
                }
            }
            #endregion
            #endregion
            if (isParse)
            {
                //模板界面需要的调整
                item.Margin = new Thickness((model.Left + 5 * PasteNum), (model.Top + 5 * PasteNum), -(item.Width + model.Left + 5 * PasteNum), -(item.Height + model.Top + 5 * PasteNum));
                GetClearSelect(canvas, false);
                // Marking the item selected after GetClearSelect makes it the only selected
                // element.
                Selector.SetIsSelected(item, true);
                checkControlName = item.Name;
            }
            CommandStack.AddUndo(item, CommandTypes.Add);
            SetDrag();
        }
        #endregion

        #region 通过JSON数据设置条形码
        /// <summary>
        /// 使用新版的
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isParse"></param>
        /// <param name="pageMargins"></param>
        private void SetNewBarCode(JsonDemoModel model, bool isParse = false, double pageMargins = 0d)
        {
            Grid canvas = GetPrintGrid();
            Thread.Sleep(1);// 当模板上有二维码是可能由于名称相同会报错，睡眠1毫秒解决该bug
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            #region 使用模板
            ContentControl item = new ContentControl()
            {
                Width = model.Width,
                Height = model.Height,
                Name = $"cc_{ControlNameEnum.barCode.ToString()}_{timeStamp}",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(model.Left, model.Top, 0, 0)
            };
            Style style = (Style)this.FindResource("DesignerItemStyle");
            item.Style = style;
            item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            item.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);

            #region 设置条形码属性
            #region 修改组件大小
            string showText = GetBarShowText(model.QCodeType, model.QrcodeInfo, model.BarCodeStarOrEndCode);//根据条形码，获取条形码文本
            // A missing FontName falls back to "黑体". The same family is used for the measurement
            // and for the drawn barcode.
            string fontFamily = "黑体";
            if (!string.IsNullOrEmpty(model.FontName))
            {
                fontFamily = model.FontName;
            }
            Size size = GetFontSizeWidth(showText, new FontFamily(fontFamily), FontStyles.Normal, FontWeights.Normal,
                FontStretches.Normal, 18 * FontSizeScale);
            double textWidth = size.Width;

            double heightScale = 10d;
            heightScale = model.FontSize * FontSizeScale;
            double pointWidth = 1;
            int iBarMultiple = 1;
            int iMinMultiple = 1;
            // The type and bar size go through Convert.ToInt32 and throw when not numeric.
            // DisplayText is true only for "true" in any letter case, and a null IsShowCharacter
            // throws on ToUpper.
            BarCodeModel bm = new BarCodeModel()
            {
                BarType = Convert.ToInt32(model.QCodeType),
                Content = model.QrcodeInfo,
                BarWidth = Convert.ToInt32(model.BarSize),
                DisplayText = model.IsShowCharacter.ToUpper() == "TRUE" ? true : false,
                textAlign = model.QCodeTextAlign,
                StarCode = model.BarCodeStarOrEndCode,
                PointWidth = pointWidth,
                Multiple = 0,
                MinMultiple = 0,
                showArrow = model.showArrow,
                showLongline = model.showLoneline,
                showAsterisk = model.showAsterisk
            };
            bm.fontFamily = fontFamily;
            bm.fontSize = float.Parse(model.FontSize.ToString());
            if (!string.IsNullOrWhiteSpace(model.FontSizeZH))
            {
                bm.fontSizeZH = model.FontSizeZH;
            }
            else
            {
                bm.fontSizeZH = GetFontSizeZH(model.FontSize.ToString());
            }
            bm.bBlod = model.IsBold == "true" ? true : false;
            bm.bItalic = model.IsItalic == "true" ? true : false;
            bm.bUnderline = model.IsUnderLine == "true" ? true : false;
            // Elength receives the model height.
            bm.Elength = model.Height;
            BarCodeHelper bHelper = new BarCodeHelper();
            DrawingImage dImage = bHelper.CreaterBarCode(bm);
            // The barcode is drawn once, and PointWidth is then overwritten with the drawing's
            // actual width, so the Tag records the rendered width.
            bm.PointWidth = dImage.Width;
            item.Tag = bm;
            Panel.SetZIndex(item, model.Index);
            // Only horizontal mode shifts the barcode by dBlankPX and PaperMargin; in vertical
            // mode it stays at (Left, Top).
            if (isHorizontal)
            {
                item.Margin = new Thickness(model.Left - dBlankPX, model.Top - PaperMargin, 0, 0);
            }
            #endregion
            Grid grid = new Grid()
            {
                Name = $"gridBar_{ControlNameEnum.barCode.ToString()}_{timeStamp}",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            item.Content = grid;
            canvas.RegisterName(grid.Name, grid);
            //条形码图片
            Image image = new Image();
            image.Name = $"image_{ControlNameEnum.barCode.ToString()}_{timeStamp}";
            image.Stretch = Stretch.Fill;
            image.Source = dImage;
            image.Tag = "";
            image.MouseLeftButtonDown += new MouseButtonEventHandler(Image_MouseLeftButtonDown);
            image.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            RotateTransform rt = new RotateTransform(model.Rotate);
            // The rotation is set on the grid, not the image, so the whole content of the item
            // rotates together.
            grid.LayoutTransform = rt;
            grid.Children.Add(image);
            canvas.RegisterName(image.Name, image);
            // The item is added to the canvas after its inner grid and image are registered on the
            // canvas namescope.
            canvas.Children.Add(item);
            canvas.RegisterName(item.Name, item);
            #endregion

            #endregion

            if (isParse)
            {
                //模板界面需要的调整
                item.Margin = new Thickness((model.Left + 5 * PasteNum), (model.Top + 5 * PasteNum), -(item.Width + model.Left + 5 * PasteNum), -(item.Height + model.Top + 5 * PasteNum));
                GetClearSelect(canvas, false);
                Selector.SetIsSelected(item, true);
                checkControlName = item.Name;
            }
            CommandStack.AddUndo(item, CommandTypes.Add);
            SetDrag();
        }
        #endregion

        #region JSON二进制转图片
        /// <summary>
        /// 二进制转图片
        /// </summary>
        /// <param name="dataURL"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap base64ToImage(string dataURL) // 输入参数为完整的Data URL，自动判断图片格式
        {
            // As in the image builder, only the text after the first comma is decoded, and with no
            // comma the whole string is used.
            string base64 = dataURL.Substring(dataURL.IndexOf(",") + 1); // 抽取图片数据

            System.Drawing.Bitmap img = null;
            try
            {
                byte[] bytes = Convert.FromBase64String(base64);
                MemoryStream ms = new MemoryStream(bytes);
                // Copying into a new Bitmap detaches the result from the MemoryStream. GDI+ needs
                // the source stream to stay open for the lifetime of a Bitmap made from it, so the
                // stream can then be closed. The caller owns the returned bitmap and gets null
                // after a logged failure.
                using (System.Drawing.Bitmap tmp = new System.Drawing.Bitmap(ms))
                {
                    img = new System.Drawing.Bitmap(tmp);
                }
                ms.Close();
                return img;
            }
            catch (Exception ex)
            {
                string msg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(msg);
                return null;
            }
        }
        #endregion

        #region 通过Json数据创建表格
        /// <summary>
        /// 根据JSON数据绘制表格
        /// </summary>
        /// <param name="model"></param>
        /// <param name="jtList"></param>
        /// <param name="isParse">是否给模板使用</param>
        /// <param name="pageMargins">边框距离，当是模板存在边距时候，该参数有值</param>
        private void SetTableByJson(JsonDemoModel model, List<JsonTableModel> jtList, bool isParse = false, double pageMargins = 0d, string demoVersion = "")
        {
            Grid canvas = GetPrintGrid();
            // Without a print grid nothing is built and no undo entry is recorded.
            if (canvas != null)
            {
                double txtBlank = (double)num_Blank.Value;
                DPI dPI = new DPI();
                double dBlank = dPI.GetMmToPx(txtBlank);//得到的是PX
                Thread.Sleep(1);
                // The table name has no underscore between "cc_table" and the timestamp.
                string cName = "cc_table" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                ContentControl item = new ContentControl()
                {
                    Width = model.Width,
                    Height = model.Height,
                    Name = cName,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = Brushes.AliceBlue,
                    Margin = new Thickness(model.Left, model.Top, 0, 0)
                };
                Style style = (Style)this.FindResource("DesignerItemStyle");
                item.Style = style;
                item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
                item.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
                // The label width text is cut at its first 'm', so "50mm" becomes 50. Text that
                // does not start with a number throws FormatException.
                double mWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                double mWidthPx = dPI.GetMmToPx(mWidth);
                if (isHorizontal)
                {
                    // Example: a tab control 800 px tall with a 400 px label gives halfSpace 200,
                    // so the bottom margin is -200. pageMargins goes on the right in horizontal
                    // mode and on the bottom otherwise.
                    double halfSpace = (tabControl_1.ActualHeight - mWidthPx) / 2;
                    double bottomMargin = -halfSpace;
                    item.Margin = new Thickness(model.Left - dBlankPX, model.Top - PaperMargin, pageMargins, bottomMargin);
                }
                else
                {
                    double halfSpace = (tabControl_1.ActualWidth - mWidthPx) / 2;
                    double rightMargin = -halfSpace;
                    item.Margin = new Thickness(model.Left - PaperMargin, model.Top - dBlankPX, rightMargin, pageMargins);
                }

                // The inner parts share a second timestamp, so their names can be built from
                // cStamp when looked up.
                string cStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                Grid female = new Grid()
                {
                    Name = $"gridBorder{cStamp}",
                    Margin = new Thickness(0),
                    Background = Brushes.Transparent,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                female.ContextMenu = (ContextMenu)FindResource("TabMenu2");
                Rectangle rect = new Rectangle()
                {
                    Name = $"tabBorder{cStamp}",
                    Stroke = Brushes.Black,
                    StrokeThickness = 3,
                    Margin = new Thickness(1)
                };
                Grid male = new Grid()
                {
                    Name = $"tabMainGrid{cStamp}",
                    Background = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Margin = new Thickness(1)
                };
                // The border grid holds the white cell grid and, added after it, the 3 px
                // rectangle. Later Grid children draw on top, so the outline stays visible over
                // the cells.
                female.Children.Add(male);
                item.Content = female;
                canvas.Children.Add(item);
                canvas.RegisterName(cName, item);
                item.RegisterName($"gridBorder{cStamp}", female);
                female.RegisterName($"tabMainGrid{cStamp}", male);
                female.Children.Add(rect);
                female.RegisterName($"tabBorder{cStamp}", rect);
                if (jtList != null && jtList.Count > 0)
                {
                    // The last entry is taken as holding the largest zero-based Row and Col, so
                    // the list must be ordered. Example: a last entry of Row 2, Col 3 builds 3
                    // rows by 4 columns.
                    JsonTableModel maxTableModel = jtList[jtList.Count - 1];
                    getCerateTableByJson(male, jtList, maxTableModel.Row + 1, maxTableModel.Col + 1, demoVersion);
                }
                SetTableLineStyle(male, Convert.ToInt32(model.WireStyle));
                // The item's Tag keeps the wire style, so the line style can be read back from the
                // element.
                item.Tag = model.WireStyle;
                if (isParse)
                {
                    double mtLeft = 0;
                    double mtRight = 0;
                    if (isHorizontal)
                    {
                        mtLeft = pageMargins;
                        mtRight = -((tabControl_1.ActualHeight - mWidthPx) / 2);
                    }
                    else
                    {
                        mtLeft = -((tabControl_1.ActualWidth - mWidthPx) / 2);
                        mtRight = pageMargins;
                    }
                    // Unlike the other builders, this shift starts from the already-adjusted
                    // margin. Example: a margin left of 15, PasteNum 1 and Width 200 give a left
                    // of 20 and a right of -220.
                    item.Margin = new Thickness(item.Margin.Left + 5 * PasteNum, item.Margin.Top + 5 * PasteNum, -(item.Margin.Left + 5 * PasteNum + item.Width), -(item.Margin.Top + 5 * PasteNum + item.Height));
                    GetClearSelect(canvas, false);
                    Selector.SetIsSelected(item, true);
                    checkControlName = item.Name;
                }
                RotateTransform rt = new RotateTransform(model.Rotate);
                // Rotating the border grid turns the outline and the cells together.
                female.LayoutTransform = rt;
                CommandStack.AddUndo(item, CommandTypes.Add);
                SetDrag();
            }
        }
        #endregion
    }
}
