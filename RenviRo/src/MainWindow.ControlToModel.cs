/*
 * Turns one element placed on the print canvas into the data models used for saving, uploading and
 * printing. The element's position comes from its offset within printGrid plus a paper offset that
 * depends on isHorizontal. The method then branches on whether the content is an Image or a Grid,
 * and on which kind keyword the control's Name contains, to build one type-specific info object
 * such as a QR code, icon, photo, barcode, text, timestamp, line, shape or table. A
 * ControlInfosModel is appended to controlInfosList for every non-null control unless the method
 * returns early. A parallel ControlsModel is appended only while btn_FlowerUpload has focus, so
 * button focus decides which fields are written. The method reads window state (dsSource,
 * dtSource, importDic, tobaccoDic and the paper offsets) but writes only to the two lists, to the
 * returned models, and to a table control's Tag when that Tag is null.
 */
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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
        /// <summary>
        /// Builds the models for one control and appends them to the given lists. A null
        /// contentControl adds nothing. A null controlsList only suppresses the flower-upload
        /// entry. Kinds are chosen with Name.Contains, so the order of the checks matters: a name
        /// containing several kind keywords takes the first branch that matches. For example, a
        /// barcode name is tested before text in the content step, but the geometry step tests text
        /// first.
        /// </summary>
        private void GetControl2Model(ContentControl contentControl, Grid printGrid, List<ControlInfosModel> controlInfosList, List<ControlsModel> controlsList)
        {
            // Both models are created before any branch runs. controlModel is always the one that
            // gets appended. controlsModel is filled only in the branches that check
            // btn_FlowerUpload.IsFocused, except for the timestamp branch, which fills it
            // unconditionally.
            ControlInfosModel controlModel = new ControlInfosModel();
            ControlsModel controlsModel = new ControlsModel();
            // A null control skips everything, so neither list grows.
            if (contentControl != null)
            {
                //标签层级
                int index = Panel.GetZIndex(contentControl);
                //控件所在printGrid中的位置
                Point pos = contentControl.TranslatePoint(new Point(), printGrid);
                //旋转角度
                RotateTransform trTag = contentControl.LayoutTransform as RotateTransform;
                // Defaults to 0 when the container has no RotateTransform. Later, the transform of
                // an inner Image, Grid, text box, label or TextBlock overwrites it, so the
                // innermost transform found decides the exported angle.
                double rotateAngle = 0;
                if (trTag != null)
                {
                    rotateAngle = trTag.Angle;
                }
                // The page offset is applied per axis according to orientation. With isHorizontal
                // true, pos.X = 100 and dBlankPX = 20 give realLeft = 120, and PaperMargin is
                // added to Y instead. With isHorizontal false, the two offsets swap axes.
                double realLeft = isHorizontal ? pos.X + dBlankPX : pos.X + PaperMargin;
                double realTop = isHorizontal ? pos.Y + PaperMargin : pos.Y + dBlankPX;
                // Width and height are rounded up so that fractional layout sizes never shrink the
                // printed box, for example 50.3 becomes 51. Tables later overwrite these values
                // with unrounded sizes.
                double realWidth = Math.Ceiling(contentControl.ActualWidth);
                double realHeight = Math.Ceiling(contentControl.ActualHeight);
                //图片类型控件 --------------------
                if (contentControl.Content is Image)
                {
                    Image image = (Image)contentControl.Content;
                    if (image != null)
                    {
                        // The Image's own rotation replaces the container's angle when the Image
                        // carries one.
                        trTag = image.LayoutTransform as RotateTransform;
                        if (trTag != null) rotateAngle = trTag.Angle;

                        // A BitmapImage source is re-encoded to JPEG bytes through ImageHelper.
                        // Any other source goes through the PNG branch, where the cast to
                        // BitmapSource throws for sources that are not bitmaps, such as a
                        // DrawingImage.
                        BitmapImage bitImg = image.Source as BitmapImage;
                        string base64Str = "";
                        byte[] imgByte = null;
                        string base64Str2 = "";
                        if (bitImg != null)
                        {
                            imgByte = ImageHelper.GetJPGFromImageControl(image.Source as BitmapImage);
                            base64Str = Convert.ToBase64String(imgByte);
                        }
                        else
                        {
                            //创建一个内存流
                            MemoryStream ms = new MemoryStream();
                            // The PNG encoder writes a single frame built from the current Source
                            // into the memory stream. ToArray then copies the encoded bytes out
                            // before the stream is closed.
                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)image.Source));
                            encoder.Save(ms);
                            imgByte = ms.ToArray();
                            base64Str = Convert.ToBase64String(imgByte);
                            ms.Close();
                        }

                        //图片类型控件 ---》二维码\表情\照片
                        if (contentControl.Name.Contains(ControlNameEnum.QRCode.ToString()))
                        {
                            controlModel.type = ControlNameEnum.QRCode.ToString();
                            // The Tag is expected to hold a QRCodeModel. The following lines read
                            // its properties without a null check, so a control with any other Tag
                            // throws here.
                            QRCodeModel qrcodeModel = contentControl.Tag as QRCodeModel;
                            QRCodeInfoModel qRCodeInfo = new QRCodeInfoModel();
                            qRCodeInfo.text = qrcodeModel.Content;
                            qRCodeInfo.QRCodeType = qrcodeModel.BarType;
                            // Maps CheckType "0".."3" to the QR error-correction levels L, M, Q
                            // and H. For example, "2" gives "Q". Any other value, including null,
                            // keeps the default "L".
                            string errorCorrectionLevelStr = "L";
                            if (qrcodeModel.CheckType == "0") errorCorrectionLevelStr = "L";
                            else if (qrcodeModel.CheckType == "1") errorCorrectionLevelStr = "M";
                            else if (qrcodeModel.CheckType == "2") errorCorrectionLevelStr = "Q";
                            else if (qrcodeModel.CheckType == "3") errorCorrectionLevelStr = "H";
                            qRCodeInfo.errorCorrectionLevel = errorCorrectionLevelStr;
                            // When imported data is loaded and this control is bound to a column,
                            // the column's index is stored as a string. For example, with columns
                            // Name, Code and Price and a binding to "Code", excelColumn becomes
                            // "1". If no column name matches, excelColumn is left unset.
                            if (dsSource != null && dtSource != null && importDic != null)
                            {
                                if (importDic.ContainsKey(contentControl.Name))
                                {
                                    for (int i = 0; i < dtSource.Columns.Count; i++)
                                    {
                                        if (dtSource.Columns[i].ColumnName.Equals(importDic[contentControl.Name]))
                                        {
                                            qRCodeInfo.excelColumn = i.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                            controlModel.QRCodeInfo = qRCodeInfo;
                            // The flower-upload model receives the same QRCodeInfo instance, not a
                            // copy.
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.QRCode.ToString();
                                controlsModel.QRCodeInfo = qRCodeInfo;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.facial.ToString()))
                        {
                            // Falls back to an empty InsertIconModel so that a missing or foreign
                            // Tag yields empty icon fields instead of an exception.
                            InsertIconModel bitmapImage = contentControl.Tag as InsertIconModel ?? new InsertIconModel();
                            controlModel.type = ControlNameEnum.facial.ToString();
                            FacialInfoModel facialInfoModel = new FacialInfoModel();
                            facialInfoModel.iconID = bitmapImage.FacialId;

                            // The icon's base64 image and its ids are included only when none of
                            // the three upload and save buttons has focus. The group id, icon name
                            // and URL are written in every case.
                            if (!btn_Upload.IsFocused && !btn_SaveJson.IsFocused && !btn_FlowerUpload.IsFocused)
                            {
                                facialInfoModel.iconBase64 = base64Str;
                                facialInfoModel.FacialId = bitmapImage.FacialId;
                                facialInfoModel.classA = bitmapImage.ClassA;
                                facialInfoModel.classB = bitmapImage.ClassB;
                            }
                            // groupID is taken from ClassB, the same value that classB receives in
                            // the branch above.
                            facialInfoModel.groupID = bitmapImage.ClassB;
                            facialInfoModel.iconName = bitmapImage.IconName;
                            facialInfoModel.iconUrl = bitmapImage.ImageUrl;
                            controlModel.facialInfo = facialInfoModel;
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.facial.ToString();
                                controlsModel.facialInfo = facialInfoModel;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.photo.ToString()) ||
                            contentControl.Name.Contains(ControlNameEnum.frame.ToString()))
                        {
                            // Brightness and contrast stay 0 when the Tag is not an
                            // InsertImageModel. The image bytes are still exported.
                            double bright = 0;
                            double contrast = 0;
                            InsertImageModel insertImageModel = contentControl.Tag as InsertImageModel;
                            if (insertImageModel != null)
                            {
                                bright = insertImageModel.Light;
                                contrast = insertImageModel.Contrast;
                            }
                            // Photo and frame controls are both exported with the photo type.
                            controlModel.type = ControlNameEnum.photo.ToString();
                            PhotoInfoModel photoInfoModel = new PhotoInfoModel();
                            // Convert.ToInt32 on a double rounds half to even, so a brightness of
                            // 2.5 becomes 2 and 3.5 becomes 4.
                            photoInfoModel.brightness = Convert.ToInt32(bright);
                            photoInfoModel.contrast = Convert.ToInt32(contrast);
                            // Prefixes the base64 text so that the field is a complete data URI.
                            photoInfoModel.base64String = "data:image/png;base64," + base64Str;

                            controlModel.photoInfo = photoInfoModel;
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.photo.ToString();
                                controlsModel.photoInfo = photoInfoModel;
                            }
                        }

                    }
                }
                //文字类控件 --------------------
                else if (contentControl.Content is Grid)
                {
                    // Grid content covers the text, timestamp, table, barcode, line and shape
                    // controls. Geometry is fixed first, then a second chain of name checks fills
                    // in the content.
                    Grid grid = (Grid)contentControl.Content;
                    if (grid != null)
                    {
                        // Becomes true only in the text branch, when the dimension the text runs
                        // along was set explicitly rather than left as Auto (NaN). It is copied to
                        // TextInfoModel.bFixedText.
                        bool text_bfixedtext = false;
                        //1、位置
                        //获取旋转角度
                        trTag = grid.LayoutTransform as RotateTransform;
                        // The Grid's rotation overrides the container's, and may itself be
                        // overridden by the first child below.
                        if (trTag != null) rotateAngle = trTag.Angle;

                        if (contentControl.Name.Contains(ControlNameEnum.text.ToString()))//记得修改宽高x，y会根据颠倒角度而变化的
                        {
                            // Both adjustments are 0, so every formula in the rotation cases below
                            // reduces to the default offset and the rounded-up size, apart from
                            // which axis is checked for a fixed size.
                            int text_paddingW = 0;//padding属性
                            int text_kuandu = 0;//2023-06-05因为控件周围有些padding有些margin进去很麻烦，所以，直接根据控件宽度内定为大了，最终根据它在减掉而已

                            //2023-07-27logo控件，文本控件是textbox，选项是textbox，有标签和数据两种
                            QuinTextBox quinTextBox = grid.Children[0] as QuinTextBox;//最好先后榨成textbox再找customtextbox，因为integercontrol也是customtextbox
                            // Children[0] throws when the grid is empty. Only the first child is
                            // inspected, and its rotation wins over the Grid's.
                            if (quinTextBox != null)
                            {
                                trTag = quinTextBox.LayoutTransform as RotateTransform;
                                if (trTag != null)
                                {
                                    rotateAngle = trTag.Angle;
                                }
                            }
                            // A CyvezaLabel as first child supplies the angle in the same way as a
                            // QuinTextBox.
                            CyvezaLabel cyvezaLabel = grid.Children[0] as CyvezaLabel;
                            if (cyvezaLabel != null)
                            {
                                trTag = cyvezaLabel.LayoutTransform as RotateTransform;
                                if (trTag != null)
                                {
                                    rotateAngle = trTag.Angle;
                                }
                            }

                            //重新计算位置和大小，如果文字靠某一方向离另一方向的距离为零的话，因为文字没铺满空间，所以为了靠严格的话，把距离算上
                            //textbox控件周围有padding，其中数据有margin，标签有padding
                            if (rotateAngle == 0)
                            {
                                //自动代表不是固定数值，那就获取父控件padding，变量要左+，然后因为下个文字控件要靠我又加了变量padding距离，上下也有padding距离对齐才下方控件能靠上
                                realLeft = isHorizontal ? pos.X + dBlankPX + text_paddingW : pos.X + PaperMargin + text_paddingW;
                                // For 0° the size is read straight from the control, and an
                                // explicit Height marks the text as fixed.
                                realTop = isHorizontal ? pos.Y + PaperMargin + text_paddingW : pos.Y + dBlankPX + text_paddingW;
                                realWidth = Math.Ceiling(contentControl.ActualWidth) - 2 * text_paddingW + text_kuandu;
                                realHeight = Math.Ceiling(contentControl.ActualHeight) - 2 * text_paddingW;
                                // Height is NaN when the layout is Auto, so any explicit value,
                                // including 0, counts as fixed.
                                if (!double.IsNaN(contentControl.Height))
                                {
                                    text_bfixedtext = true;
                                }
                            }
                            else if (rotateAngle == 90)
                            {
                                // For 90° the extra width goes to the height, and an explicit
                                // Width marks the text as fixed.
                                realLeft = isHorizontal ? pos.X + dBlankPX + text_paddingW : pos.X + PaperMargin + text_paddingW;
                                realTop = isHorizontal ? pos.Y + PaperMargin + text_paddingW : pos.Y + dBlankPX + text_paddingW;
                                realWidth = Math.Ceiling(contentControl.ActualWidth) - 2 * text_paddingW;//自动就等于控件宽高
                                realHeight = Math.Ceiling(contentControl.ActualHeight) - 2 * text_paddingW + text_kuandu;
                                if (!double.IsNaN(contentControl.Width))
                                {
                                    text_bfixedtext = true;
                                }
                            }
                            else if (rotateAngle == 180)
                            {
                                // For 180° the extra width is also subtracted from the left edge,
                                // so the box grows toward the left instead of the right.
                                realLeft = isHorizontal ? pos.X + dBlankPX + text_paddingW - text_kuandu : pos.X + PaperMargin + text_paddingW - text_kuandu;
                                realTop = isHorizontal ? pos.Y + PaperMargin + text_paddingW : pos.Y + dBlankPX + text_paddingW;
                                realWidth = Math.Ceiling(contentControl.ActualWidth) - 2 * text_paddingW + text_kuandu;//由于颠倒了，所以原来在取余弦上减我要在x减，而宽度照旧
                                realHeight = Math.Ceiling(contentControl.ActualHeight) - 2 * text_paddingW;
                                if (!double.IsNaN(contentControl.Height))
                                {
                                    text_bfixedtext = true;
                                }
                            }
                            else if (rotateAngle == 270)
                            {
                                realLeft = isHorizontal ? pos.X + dBlankPX + text_paddingW : pos.X + PaperMargin + text_paddingW;
                                // For 270° the extra width is subtracted from the top edge, and
                                // the height grows by the same amount.
                                realTop = isHorizontal ? pos.Y + PaperMargin + text_paddingW - text_kuandu : pos.Y + dBlankPX + text_paddingW - text_kuandu;
                                realWidth = Math.Ceiling(contentControl.ActualWidth) - 2 * text_paddingW;
                                realHeight = Math.Ceiling(contentControl.ActualHeight) - 2 * text_paddingW + text_kuandu;
                                // Angles are compared exactly. Something like 45 or 89.9 matches
                                // none of these cases, and the defaults computed at the start are
                                // kept.
                                if (!double.IsNaN(contentControl.Width))
                                {
                                    text_bfixedtext = true;
                                }
                            }

                            index = Panel.GetZIndex(contentControl);
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                        {
                            // Timestamps take their angle from the first child TextBlock when it
                            // has a RotateTransform.
                            TextBlock textBlock = grid.Children[0] as TextBlock;
                            if (textBlock != null)
                            {
                                trTag = textBlock.LayoutTransform as RotateTransform;
                                if (trTag != null) rotateAngle = trTag.Angle;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.table.ToString()))
                        {
                            // Both orientation cases give the same position as the default
                            // computation.
                            if (rotateAngle == 0 || rotateAngle == 180)
                            {
                                realLeft = isHorizontal ? pos.X + dBlankPX : pos.X + PaperMargin;
                                realTop = isHorizontal ? pos.Y + PaperMargin : pos.Y + dBlankPX;
                            }
                            else if (rotateAngle == 90 || rotateAngle == 270)
                            {
                                realLeft = isHorizontal ? pos.X + dBlankPX : pos.X + PaperMargin;
                                realTop = isHorizontal ? pos.Y + PaperMargin : pos.Y + dBlankPX;
                            }
                            // Tables keep the unrounded ActualWidth and ActualHeight, so the final
                            // conversion rounds to nearest. For example, 120.4 becomes 120, while
                            // other controls would give 121.
                            realWidth = contentControl.ActualWidth;
                            realHeight = contentControl.ActualHeight;
                        }

                        //2、控件内容及属性

                        //需要进入2层獲取image
                        Image image = null;
                        // Second pass: fills the type-specific content. Barcode is tested before
                        // text here.
                        if (contentControl.Name.Contains(ControlNameEnum.barCode.ToString()))
                        {
                            //条形码要组合算那个多个pic

                            BarCodeModel barCodeModel = contentControl.Tag as BarCodeModel;

                            // Keeps the last Image child of the grid.
                            foreach (var child_grid in grid.Children)
                            {
                                if (child_grid is Image)
                                {
                                    image = child_grid as Image;
                                }
                            }

                            // Maps the model's textAlign "0".."3" to 1..4. For example, "2" gives
                            // 3. Anything else keeps 1.
                            int barCodeTextAlign = 1;
                            if (barCodeModel != null)
                            {
                                //以伊莫为准
                                if (barCodeModel.textAlign == "0")
                                {
                                    barCodeTextAlign = 1;
                                }
                                else if (barCodeModel.textAlign == "1")
                                {
                                    barCodeTextAlign = 2;
                                }
                                else if (barCodeModel.textAlign == "2")
                                {
                                    barCodeTextAlign = 3;
                                }
                                else if (barCodeModel.textAlign == "3")
                                {
                                    barCodeTextAlign = 4;
                                }
                            }

                            // Without a BarCodeModel the method returns. Nothing is appended for
                            // this control, not even its location.
                            if (barCodeModel == null)
                            {
                                return;
                            }
                            // Throws KeyNotFoundException when the model's BarType is not in
                            // Global.barCodeTypeDic.
                            string barCodeType = Global.barCodeTypeDic[barCodeModel.BarType];
                            controlModel.type = ControlNameEnum.barCode.ToString();
                            BarCodeInfoModel barCodeInfo = new BarCodeInfoModel();
                            barCodeInfo.barcodeType = barCodeType;
                            // textPosition is 1 when the human-readable text is shown and 0 when
                            // it is hidden.
                            if (barCodeModel.DisplayText)
                            {
                                barCodeInfo.textPosition = 1;
                            }
                            else
                            {
                                barCodeInfo.textPosition = 0;
                            }
                            barCodeInfo.multiple = barCodeModel.Multiple;
                            barCodeInfo.starOrEndCode = barCodeModel.StarCode;
                            // The barcode's margin is always exported as 0.
                            barCodeInfo.margin = 0;
                            barCodeInfo.showArrow = barCodeModel.showArrow;
                            barCodeInfo.showAsterisk = barCodeModel.showAsterisk;
                            barCodeInfo.showLongline = barCodeModel.showLongline;
                            controlModel.barCodeInfo = barCodeInfo;
                            // The barcode's caption is described with the same TextInfoModel used
                            // by text controls. Strikethrough, leading and kerning are fixed
                            // values here.
                            TextInfoModel textInfo = new TextInfoModel();
                            textInfo.text = barCodeModel.Content;
                            textInfo.fontID = "";
                            textInfo.fontName = barCodeModel.fontFamily;
                            textInfo.fontSize = barCodeModel.fontSizeZH;
                            textInfo.fontIntSize = barCodeModel.fontSize;
                            textInfo.aligment = barCodeTextAlign;
                            textInfo.bold = barCodeModel.bBlod;
                            textInfo.italic = barCodeModel.bItalic;
                            textInfo.underline = barCodeModel.bUnderline;
                            textInfo.strikethrough = false;
                            textInfo.leading = 0;
                            textInfo.kerning = 0;
                            textInfo.lineSpace = 1;
                            // Without a data source, self-increment settings are exported only
                            // when SelfGrowth is positive. With imported data, the bound column
                            // index is exported instead.
                            if (dsSource == null)
                            {
                                if (barCodeModel != null)
                                {
                                    if (barCodeModel.SelfGrowth > 0)
                                    {
                                        textInfo.number = barCodeModel.GoalText;
                                        textInfo.autoAddCount = barCodeModel.SelfGrowthCount;
                                        textInfo.autoAddNumber = barCodeModel.SelfGrowth;
                                    }
                                }
                            }
                            else if (dsSource != null && dtSource != null && importDic != null)
                            {
                                if (importDic.ContainsKey(contentControl.Name))
                                {
                                    for (int i = 0; i < dtSource.Columns.Count; i++)
                                    {
                                        if (dtSource.Columns[i].ColumnName.Equals(importDic[contentControl.Name]))
                                        {
                                            textInfo.excelColumn = i.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                            // Controls listed in tobaccoDic also carry goods information from
                            // SetGoodsInfo.
                            if (tobaccoDic != null && tobaccoDic.ContainsKey(contentControl.Name))
                            {
                                GoodsInfoModel goodsInfo = SetGoodsInfo(contentControl.Name);
                                textInfo.goodsInfoModel = goodsInfo;
                            }
                            controlModel.textInfo = textInfo;
                            // The flower-upload model shares the same barcode and text instances.
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.barCode.ToString();
                                controlsModel.barCodeInfo = barCodeInfo;
                                controlsModel.textInfo = textInfo;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.text.ToString()))
                        {
                            TextBox textBox = null;
                            TextPropertyModel model = contentControl.Tag as TextPropertyModel;
                            // The inner TextBox is found by name in the custom control's name
                            // scope. A QuinTextBox is tried first and a CyvezaLabel second, and
                            // the text stays null if neither is the first child.
                            QuinTextBox quinTextBox = grid.Children[0] as QuinTextBox;
                            CyvezaLabel cyvezaLabel = grid.Children[0] as CyvezaLabel;
                            if (quinTextBox != null)
                            {
                                textBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                            }
                            else if (cyvezaLabel != null)
                            {
                                textBox = cyvezaLabel.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                            }

                            bool text_bBlod = false;
                            bool text_bItalic = false;
                            bool text_bUnderline = false;
                            bool text_BlackBackground = false;

                            if (textBox != null)
                            {
                                // Bold is set only when the weight equals FontWeights.Bold
                                // exactly. SemiBold or ExtraBold count as not bold.
                                object fontWeightValue = textBox.GetValue(TextBox.FontWeightProperty);//加下划线能取到fontsize，但是最后打印后拉变细了
                                if (fontWeightValue == DependencyProperty.UnsetValue) text_bBlod = false;//（这保证属性一定能拿到，不然就报错）
                                else
                                {
                                    if (FontWeights.Bold == (FontWeight)fontWeightValue) text_bBlod = true;//如果这么长时间拿到的为真，那么就真，不然就假
                                    else text_bBlod = false;
                                }
                                object fontStyleValue = textBox.GetValue(TextBox.FontStyleProperty);
                                if (fontStyleValue == DependencyProperty.UnsetValue) text_bBlod = false;
                                else
                                {
                                    // Only FontStyles.Italic counts as italic. Oblique and Normal
                                    // give false.
                                    if (FontStyles.Italic == (FontStyle)fontStyleValue) text_bItalic = true;
                                    else text_bItalic = false;
                                }
                                // Both operands are object, so == is reference equality. Underline
                                // is detected only when the property holds the shared
                                // TextDecorations.Underline instance, not an equal collection
                                // built elsewhere.
                                if (textBox.GetValue(Inline.TextDecorationsProperty) == TextDecorations.Underline) text_bUnderline = true;
                                else text_bUnderline = false;

                                // Brushes are compared by their string form. A different
                                // SolidColorBrush instance with the same black color still
                                // matches, and a null Background throws here.
                                if (textBox.Background.ToString() == System.Windows.Media.Brushes.Black.ToString())
                                {
                                    text_BlackBackground = true;
                                }
                                else
                                {
                                    text_BlackBackground = false;
                                }
                            }

                            string text_FieldName = "";
                            if (tobaccoDic != null)
                            {
                                if (tobaccoDic.ContainsKey(contentControl.Name))
                                {
                                    TobaccoModel TobaccoModel = tobaccoDic[contentControl.Name];
                                    text_FieldName = TobaccoModel.FieldName;
                                }
                            }

                            // Without an inner TextBox the method returns before anything is
                            // appended for this control.
                            if (textBox == null)
                            {
                                return;
                            }
                            controlModel.type = ControlNameEnum.text.ToString();
                            TextInfoModel textInfo = new TextInfoModel();
                            textInfo.bFixedText = text_bfixedtext;
                            textInfo.text = textBox.Text;
                            textInfo.fontID = "";
                            textInfo.fontName = textBox.FontFamily.ToString();
                            // fontSize is the double converted with the current culture, while
                            // fontIntSize keeps the raw number.
                            textInfo.fontSize = textBox.FontSize.ToString();
                            textInfo.fontIntSize = textBox.FontSize;
                            // Left, Center and Right map to the matching TextAlignEnum values.
                            // Justify and any other alignment fall back to left.
                            if (textBox.TextAlignment.ToString().ToLower() == "left")
                            {
                                textInfo.aligment = (int)TextAlignEnum.文字左对齐;
                            }
                            else if (textBox.TextAlignment.ToString().ToLower() == "center")
                            {
                                textInfo.aligment = (int)TextAlignEnum.文字居中;
                            }
                            else if (textBox.TextAlignment.ToString().ToLower() == "right")
                            {
                                textInfo.aligment = (int)TextAlignEnum.文字右对齐;
                            }
                            else
                            {
                                textInfo.aligment = (int)TextAlignEnum.文字左对齐;
                            }
                            // Gray foreground marks placeholder text. Its content moves to
                            // placeholderText and the exported text is emptied.
                            if (textBox.Foreground.ToString() == System.Windows.Media.Brushes.Gray.ToString())
                            {
                                textInfo.placeholderText = textBox.Text;
                                textInfo.text = "";
                            }
                            textInfo.bold = text_bBlod;
                            textInfo.italic = text_bItalic;
                            textInfo.underline = text_bUnderline;
                            textInfo.strikethrough = false;
                            textInfo.leading = 0.0;
                            textInfo.kerning = 0.0;
                            textInfo.lineSpace = 1.0;
                            // Same rule as for barcodes: self-increment numbering applies only
                            // without a data source and only when SelfGrowth is positive.
                            if (dsSource == null)
                            {
                                if (model != null)
                                {
                                    if (model.SelfGrowth > 0)
                                    {
                                        textInfo.number = model.GoalText;
                                        textInfo.autoAddCount = model.SelfGrowthCount;
                                        textInfo.autoAddNumber = model.SelfGrowth;
                                    }
                                }
                            }
                            else if (dsSource != null && dtSource != null && importDic != null)
                            {
                                if (importDic.ContainsKey(contentControl.Name))
                                {
                                    for (int i = 0; i < dtSource.Columns.Count; i++)
                                    {
                                        if (dtSource.Columns[i].ColumnName.Equals(importDic[contentControl.Name]))
                                        {
                                            textInfo.excelColumn = i.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                            textInfo.blackBackground = text_BlackBackground;
                            if (tobaccoDic != null && tobaccoDic.ContainsKey(contentControl.Name))
                            {
                                GoodsInfoModel goodsInfo = SetGoodsInfo(contentControl.Name);
                                textInfo.goodsInfoModel = goodsInfo;
                                // The product-name control absorbs its sub-name control. The sub
                                // text is appended, its font size is recorded, and the width is
                                // stretched to the sub-control's right edge. For example, with
                                // realLeft 100 and the sub-control at X 180 with width 40.2, the
                                // new width is 180 + 41 - 100 = 121.
                                if (contentControl.Name.Equals(tobacc_name_controlname) && !string.IsNullOrWhiteSpace(tobacc_subName_controlname))
                                {
                                    ContentControl subControl = printGrid.FindName(tobacc_subName_controlname) as ContentControl;
                                    if (subControl != null)
                                    {
                                        // The direct cast throws when the sub-control's content is
                                        // not a Grid.
                                        Grid ngrid = (Grid)subControl.Content;
                                        if (ngrid != null)
                                        {
                                            QuinTextBox ntextBox = ngrid.Children[0] as QuinTextBox;
                                            if (ntextBox != null)
                                            {
                                                TextBox sbTextBox = ntextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                if (sbTextBox != null)
                                                {
                                                    // goodsInfo is the same instance already attached to
                                                    // textInfo, so the sub font size is visible through
                                                    // textInfo too.
                                                    textInfo.text += sbTextBox.Text;
                                                    goodsInfo.subFontSize = sbTextBox.FontSize.ToString();
                                                    realWidth = subControl.TranslatePoint(new Point(), printGrid).X + Math.Ceiling(subControl.ActualWidth) - realLeft;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            controlModel.textInfo = textInfo;
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.text.ToString();
                                controlsModel.textInfo = textInfo;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                        {
                            // The TimeStampModel is read from the Tag without a check and
                            // dereferenced further down.
                            TimeStampModel model = contentControl.Tag as TimeStampModel;
                            TextPropertyModel propModel = null;
                            TextBlock textBlock = grid.Children[0] as TextBlock;
                            if (textBlock != null)
                            {
                                // propModel is read from the TextBlock's Tag.
                                propModel = textBlock.Tag as TextPropertyModel;
                                bool text_bBlod = false;
                                bool text_bItalic = false;
                                bool text_bUnderline = false;
                                bool text_BlackBackground = false;

                                object fontWeightValue = textBlock.GetValue(TextBox.FontWeightProperty);//加下划线能取到fontsize，但是最后打印后拉变细了
                                if (fontWeightValue == DependencyProperty.UnsetValue) text_bBlod = false;//（这保证属性一定能拿到，不然就报错）
                                else
                                {
                                    if (FontWeights.Bold == (FontWeight)fontWeightValue) text_bBlod = true;//如果这么长时间拿到的为真，那么就真，不然就假
                                    else text_bBlod = false;
                                }
                                object fontStyleValue = textBlock.GetValue(TextBox.FontStyleProperty);
                                if (fontStyleValue == DependencyProperty.UnsetValue) text_bBlod = false;
                                else
                                {
                                    if (FontStyles.Italic == (FontStyle)fontStyleValue) text_bItalic = true;
                                    else text_bItalic = false;
                                }
                                if (textBlock.GetValue(Inline.TextDecorationsProperty) == TextDecorations.Underline) text_bUnderline = true;
                                else text_bUnderline = false;

                                if (textBlock.Background.ToString() == System.Windows.Media.Brushes.Black.ToString())
                                {
                                    text_BlackBackground = true;
                                }
                                else
                                {
                                    text_BlackBackground = false;
                                }

                                // Unlike the other kinds, the timestamp fills controlsModel
                                // whether or not flower upload has focus. It is only appended, at
                                // the end, when it does.
                                controlModel.type = ControlNameEnum.timeStamp.ToString();
                                controlsModel.type = ControlNameEnum.timeStamp.ToString();
                                TextInfoModel textInfo = new TextInfoModel();
                                textInfo.text = textBlock.Text;
                                textInfo.fontID = "";
                                textInfo.fontName = textBlock.FontFamily.ToString();
                                // Timestamps export fontIntSize but leave the string fontSize
                                // unset.
                                textInfo.fontIntSize = textBlock.FontSize;
                                if (textBlock.TextAlignment.ToString().ToLower() == "left")
                                {
                                    textInfo.aligment = (int)TextAlignEnum.文字左对齐;
                                }
                                else if (textBlock.TextAlignment.ToString().ToLower() == "center")
                                {
                                    textInfo.aligment = (int)TextAlignEnum.文字居中;
                                }
                                else if (textBlock.TextAlignment.ToString().ToLower() == "right")
                                {
                                    textInfo.aligment = (int)TextAlignEnum.文字右对齐;
                                }
                                else
                                {
                                    textInfo.aligment = (int)TextAlignEnum.文字左对齐;
                                }
                                textInfo.bold = text_bBlod;
                                textInfo.italic = text_bItalic;
                                textInfo.underline = text_bUnderline;
                                textInfo.strikethrough = false;
                                textInfo.leading = 0.0;
                                textInfo.kerning = 0.0;
                                textInfo.lineSpace = 1.0;
                                textInfo.blackBackground = text_BlackBackground;
                                controlModel.textInfo = textInfo;
                                controlsModel.textInfo = textInfo;
                                TimeStampInfoModel timeStampModel = new TimeStampInfoModel();
                                // Convert.ToInt32 throws when TimeStamp cannot be converted to an
                                // integer.
                                timeStampModel.timestamp = Convert.ToInt32(model.TimeStamp);
                                timeStampModel.dateFormat = model.TimeStampFormat;
                                // The condition is false only when btn_Upload, btn_SaveJson and
                                // btn_FlowerUpload all report focus at once. In every other case
                                // the selected format index is written.
                                if (!(btn_Upload.IsFocused && btn_SaveJson.IsFocused) || !btn_FlowerUpload.IsFocused)
                                {
                                    timeStampModel.timestampSelectIndex = model.SelectIndex.ToString();
                                }
                                controlModel.timeStampInfo = timeStampModel;
                                controlsModel.timeStampInfo = timeStampModel;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.line.ToString()))
                        {
                            // The Tag must be a LineModel because it is dereferenced directly. The
                            // dash interval is scaled by Global.dpiPara into output units.
                            LineModel model = contentControl.Tag as LineModel;
                            controlModel.type = ControlNameEnum.line.ToString();
                            LineInfoModel lineInfo = new LineInfoModel();
                            lineInfo.lineType = Convert.ToInt32(model.LineType);
                            lineInfo.interval = model.DotLineInterval * Global.dpiPara;
                            controlModel.lineInfo = lineInfo;
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.line.ToString();
                                controlsModel.lineInfo = lineInfo;
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.shape.ToString()))
                        {
                            // The shape's stroke width is scaled by Global.dpiPara and rounded up.
                            // For example, a scaled width of 2.1 becomes 3.
                            ShapeModel model = contentControl.Tag as ShapeModel;
                            controlModel.type = ControlNameEnum.shape.ToString();
                            ShapeInfoModel shapeInfo = new ShapeInfoModel();
                            shapeInfo.shapeType = Convert.ToInt32(model.ShapeType);
                            shapeInfo.lineWidth = Math.Ceiling(model.LineWidth * Global.dpiPara);
                            shapeInfo.fill = model.IsFill;
                            controlModel.shapeInfo = shapeInfo;
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.shape.ToString();
                                controlsModel.shapeInfo = shapeInfo;
                            }
                        }
                        else if (grid.Name.Contains("gridBorder"))
                        {
                            // Tables are recognised by the Grid's own name rather than the
                            // control's name, and only after every control-name check has failed.
                            controlModel.type = ControlNameEnum.table.ToString();
                            if (btn_FlowerUpload.IsFocused)
                            {
                                controlsModel.type = ControlNameEnum.table.ToString();
                            }

                            TableInfoModel tableInfo = null;
                            // The border thickness defaults to 3. The loop takes it from the first
                            // Rectangle child and stops there.
                            double StrokeThickness = 3;
                            foreach (var itemGrid in grid.Children)
                            {
                                if (itemGrid is Rectangle)
                                {
                                    Rectangle rect = (Rectangle)itemGrid;
                                    if (rect != null)
                                    {
                                        StrokeThickness = rect.StrokeThickness;
                                    }
                                    break;
                                }
                            }
                            // A fresh TableInfoModel is created for each child, but only the first
                            // Grid child is processed, because the loop breaks after it.
                            foreach (var itemGrid in grid.Children)
                            {
                                tableInfo = new TableInfoModel();          //处理单元格信息
                                if (itemGrid is Grid)
                                {
                                    Grid tabGrid = (Grid)itemGrid;
                                    tableInfo.lineWidth = Convert.ToInt32(StrokeThickness);
                                    // Convert.ToInt32 on a null Tag returns 0. Because a null Tag
                                    // is then set to "1", the first export of a new table reports
                                    // style 0 and later exports report 1.
                                    tableInfo.lineStyle = Convert.ToInt32(contentControl.Tag);
                                    if (tabGrid != null)
                                    {
                                        List<double> rowHeightList = new List<double>();
                                        List<RowDefinition> rowItemList = tabGrid.RowDefinitions.ToList();
                                        for (int row = 0; row < rowItemList.Count; row++)
                                        {
                                            // Only even-indexed row definitions are exported as
                                            // cell heights. For example, five row definitions
                                            // yield the heights at indices 0, 2 and 4.
                                            if (row % 2 == 0)
                                            {
                                                rowHeightList.Add(rowItemList[row].ActualHeight);
                                            }
                                        }
                                        tableInfo.rowHeight = rowHeightList.ToArray();
                                        List<double> colWidthList = new List<double>();
                                        List<ColumnDefinition> colItemList = tabGrid.ColumnDefinitions.ToList();
                                        for (int col = 0; col < colItemList.Count; col++)
                                        {
                                            // Columns follow the same even-index rule as rows, so
                                            // colSpan and rowSpan below are halved to match.
                                            if (col % 2 == 0)
                                            {
                                                colWidthList.Add(colItemList[col].ActualWidth);
                                            }
                                        }
                                        tableInfo.columnWidth = colWidthList.ToArray();

                                        //处理网格合并
                                        List<int[]> mergeList = new List<int[]>();
                                        List<TextInfosModel> textInfosModelList = new List<TextInfosModel>();
                                        TextInfosModel textInfoModel = null;
                                        // Only QuinTextBox children become cells. Other elements
                                        // in the table grid are ignored.
                                        foreach (var itemGridItem in tabGrid.Children)
                                        {
                                            if (itemGridItem is QuinTextBox)
                                            {
                                                QuinTextBox tbItemItem = itemGridItem as QuinTextBox;
                                                //网格内容对齐情况
                                                bool text_bBlod = false;
                                                bool text_bItalic = false;
                                                bool text_bUnderline = false;
                                                bool text_BlackBackground = false;
                                                if (tbItemItem != null)
                                                {
                                                    TextBox textBox = tbItemItem.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                    if (textBox != null)
                                                    {
                                                        TextAlignment ha = textBox.TextAlignment;
                                                        object fontWeightValue = textBox.GetValue(TextBox.FontWeightProperty);//加下划线能取到fontsize，但是最后打印后拉变细了
                                                        if (fontWeightValue == DependencyProperty.UnsetValue) text_bBlod = false;//（这保证属性一定能拿到，不然就报错）
                                                        else
                                                        {
                                                            if (FontWeights.Bold == (FontWeight)fontWeightValue) text_bBlod = true;//如果这么长时间拿到的为真，那么就真，不然就假
                                                            else text_bBlod = false;
                                                        }
                                                        object fontStyleValue = textBox.GetValue(TextBox.FontStyleProperty);
                                                        if (fontStyleValue == DependencyProperty.UnsetValue) text_bBlod = false;
                                                        else
                                                        {
                                                            if (FontStyles.Italic == (FontStyle)fontStyleValue) text_bItalic = true;
                                                            else text_bItalic = false;
                                                        }
                                                        if (textBox.GetValue(Inline.TextDecorationsProperty) == TextDecorations.Underline) text_bUnderline = true;
                                                        else text_bUnderline = false;

                                                        if (textBox.Background.ToString() == System.Windows.Media.Brushes.Black.ToString())
                                                        {
                                                            text_BlackBackground = true;
                                                        }
                                                        else
                                                        {
                                                            text_BlackBackground = false;
                                                        }

                                                        // Grid coordinates are halved to cell coordinates.
                                                        // For example, Grid.Row 4 gives row 2, and a span of
                                                        // 3 gives (3 + 1) / 2 = 2 cells, while a span of 1
                                                        // gives 1.
                                                        int row = Convert.ToInt32(tbItemItem.GetValue(Grid.RowProperty)) / 2;
                                                        int col = Convert.ToInt32(tbItemItem.GetValue(Grid.ColumnProperty)) / 2;
                                                        int colSpan = (Grid.GetColumnSpan(tbItemItem) + 1) / 2;
                                                        int rowSpan = (Grid.GetRowSpan(tbItemItem) + 1) / 2;

                                                        double fontSize = 1;
                                                        TextPropertyModel model = tbItemItem.Tag as TextPropertyModel;
                                                        if (model != null)
                                                        {
                                                            // double.Parse throws FormatException when the
                                                            // model's FontSize is not numeric in the current
                                                            // culture.
                                                            fontSize = double.Parse(model.FontSize);
                                                        }
                                                        else
                                                        {
                                                            fontSize = textBox.FontSize;
                                                        }

                                                        // A cell that spans more than one row or column is
                                                        // recorded as a merge in the form [row, col,
                                                        // rowSpan, colSpan], whether or not it contains
                                                        // text.
                                                        if (colSpan > 1 || rowSpan > 1)
                                                        {
                                                            int[] mergeItem = new int[] { row, col, rowSpan, colSpan };
                                                            mergeList.Add(mergeItem);
                                                        }
                                                        // Blank or whitespace cells produce no text entry,
                                                        // so textInfos lists only cells that contain text.
                                                        if (!string.IsNullOrWhiteSpace(textBox.Text))
                                                        {
                                                            textInfoModel = new TextInfosModel();
                                                            textInfoModel.row = row;
                                                            textInfoModel.column = col;
                                                            TextInfoModel textInfo = new TextInfoModel();
                                                            textInfo.text = textBox.Text;
                                                            textInfo.fontID = "";
                                                            textInfo.fontName = textBox.FontFamily.ToString();
                                                            textInfo.fontSize = model != null ? model.FontSizeZH : "";
                                                            textInfo.fontIntSize = textBox.FontSize;
                                                            if (model != null)
                                                            {
                                                                // Point-style size names are translated through
                                                                // Global.fontSizeDic, which throws when the name is
                                                                // missing from the dictionary.
                                                                if (model.FontSizeZH.Contains("pt"))
                                                                {
                                                                    textInfo.fontSize = Global.fontSizeDic[model.FontSizeZH];
                                                                }
                                                            }
                                                            if (textBox.TextAlignment.ToString().ToLower() == "left")
                                                            {
                                                                textInfo.aligment = (int)TextAlignEnum.文字左对齐;
                                                            }
                                                            else if (textBox.TextAlignment.ToString().ToLower() == "center")
                                                            {
                                                                textInfo.aligment = (int)TextAlignEnum.文字居中;
                                                            }
                                                            else if (textBox.TextAlignment.ToString().ToLower() == "right")
                                                            {
                                                                textInfo.aligment = (int)TextAlignEnum.文字右对齐;
                                                            }
                                                            else
                                                            {
                                                                textInfo.aligment = (int)TextAlignEnum.文字左对齐;
                                                            }
                                                            textInfo.bold = text_bBlod;
                                                            textInfo.italic = text_bItalic;
                                                            textInfo.underline = text_bUnderline;
                                                            textInfo.strikethrough = false;
                                                            textInfo.leading = 0.0;
                                                            textInfo.kerning = 0.0;
                                                            textInfo.lineSpace = 1.0;
                                                            if (dsSource == null)
                                                            {
                                                                if (model != null)
                                                                {
                                                                    if (model.SelfGrowth > 0)
                                                                    {
                                                                        textInfo.number = model.GoalText;
                                                                        textInfo.autoAddCount = model.SelfGrowthCount;
                                                                        textInfo.autoAddNumber = model.SelfGrowth;
                                                                    }
                                                                }
                                                            }
                                                            else if (dsSource != null && dtSource != null && importDic != null)
                                                            {
                                                                // The column lookup uses the table control's name,
                                                                // so every text cell of a bound table receives the
                                                                // same column index.
                                                                if (importDic.ContainsKey(contentControl.Name))
                                                                {
                                                                    for (int i = 0; i < dtSource.Columns.Count; i++)
                                                                    {
                                                                        if (dtSource.Columns[i].ColumnName.Equals(importDic[contentControl.Name]))
                                                                        {
                                                                            textInfo.excelColumn = i.ToString();
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            textInfo.blackBackground = text_BlackBackground;
                                                            textInfoModel.cellText = textInfo;
                                                            textInfosModelList.Add(textInfoModel);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // merges and textInfos stay unset when there is nothing to
                                        // report, rather than being set to empty arrays.
                                        if (mergeList.Count > 0)
                                        {
                                            tableInfo.merges = mergeList.ToArray();
                                        }
                                        //组合多行文本的信息
                                        if (textInfosModelList.Count > 0)
                                        {
                                            tableInfo.textInfos = textInfosModelList.ToArray();
                                        }

                                        controlModel.tableInfo = tableInfo;
                                        if (btn_FlowerUpload.IsFocused)
                                        {
                                            controlsModel.tableInfo = tableInfo;
                                        }
                                    }
                                    // The Tag is written back to "1" only after the line style has
                                    // been read from it.
                                    if (contentControl.Tag == null)
                                    {
                                        contentControl.Tag = "1";
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                // Each coordinate is rounded to nearest with ties to even. For example, 120.5
                // becomes 120 and 121.5 becomes 122. The angle is rounded the same way.
                LocationModel location = new LocationModel();
                location.x = Convert.ToInt32(realLeft);
                location.y = Convert.ToInt32(realTop);
                location.width = Convert.ToInt32(realWidth);
                location.height = Convert.ToInt32(realHeight);
                location.rotateAngle = Convert.ToInt32(rotateAngle);
                controlModel.location = location;

                // The info entry is appended for every control that reaches this point, regardless
                // of whether its kind was recognised.
                controlInfosList.Add(controlModel);
                // The flower-upload entry shares the same LocationModel and is added only while
                // that button has focus and a list was supplied.
                if (btn_FlowerUpload.IsFocused && controlsList != null)
                {
                    controlsModel.location = location;
                    controlsList.Add(controlsModel);
                }
            }
        }
    }
}
