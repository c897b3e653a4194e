/*
 * Turns design-surface controls into hand-built JSON text and collects the data that binds those
 * controls to tobacco fields. GetControlToJson2 takes one control plus its placement values. It
 * picks a branch from the content type (Image or Grid) and from substrings of the control name,
 * and reads styling from the control's Tag models and child elements. The tobacco button scans the
 * print grid, builds name-to-label entries and opens a modal TobaccoWindow. Its TransfEvent
 * handler writes the returned dictionary into the shared tobaccoDic field, which the text branch
 * of GetControlToJson2 later reads to add a propertyKey. A menu handler shows the program name and
 * assembly version.
 */
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Json相关方法

        /// <summary>
        /// 获取控件的Json数据
        /// </summary>
        public string GetControlToJson2(FrameworkElement item, int zIndex, double rotate, double pointX, double pointY, double controlH, double controlW)
        {
            // The builder receives one JSON object fragment. If item is not a ContentControl,
            // including when it is null, nothing is appended and the method returns an empty
            // string.
            StringBuilder sb = new StringBuilder();
            if (item is ContentControl)
            {
                // One DPI instance serves every fontSizeMm value below through GetPxToMm.
                DPI dpi = new DPI();
                ContentControl cc = (ContentControl)item;
                if (cc != null)
                {
                    // The fragment opens with location, which holds the caller-supplied geometry,
                    // then metaData, whose keys depend on the branch taken. A control that matches
                    // no branch leaves metaData as an empty object.
                    sb.Append("{");
                    sb.Append("\"location\": {");
                    // InvariantCulture keeps decimals with a dot, so a pointX of 12.5 is written
                    // as 12.5 whatever the system culture. centerY, centerX and scale are fixed at
                    // 0 and alpha at 1; only x, y, width, height and rotate come from the
                    // arguments.
                    sb.AppendFormat(CultureInfo.InvariantCulture, "\"x\": {0},\"height\": {1},\"centerY\": {2},\"alpha\": {3},\"width\": {4},\"scale\": {5},\"centerX\": {6},\"rotate\": {7},\"y\": {8}",
                        pointX, controlH, 0, 1, controlW, 0, 0, rotate, pointY);
                    sb.Append("},");
                    sb.Append("\"metaData\": { ");
                    // Image content covers QR codes, facial icons, photos and frames. The name
                    // checks below use Contains in order, so the first enum name found inside
                    // cc.Name decides the branch, and a name matching none writes no metaData
                    // keys.
                    if (cc.Content is Image)
                    {
                        Image img = (Image)cc.Content;
                        if (img != null)
                        {
                            // The encoding path depends on the source's runtime type: a
                            // BitmapImage goes through ImageHelper.GetJPGFromImageControl, and any
                            // other BitmapSource is encoded to PNG in memory. Either way imageByte
                            // is kept for the photo upload and base64 for the data URI.
                            BitmapImage imageSource = img.Source as BitmapImage;
                            string base64 = "";
                            byte[] imageByte = null;
                            string imgSrc = "";
                            if (imageSource != null)
                            {
                                imageByte = ImageHelper.GetJPGFromImageControl(img.Source as BitmapImage);
                                base64 = Convert.ToBase64String(imageByte);
                            }
                            else
                            {
                                // PngBitmapEncoder needs a BitmapFrame, so the source is wrapped
                                // with BitmapFrame.Create before Save writes the encoded bytes
                                // into the stream; ToArray copies them out before the stream is
                                // closed.
                                MemoryStream ms = new MemoryStream();
                                PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(img.Source as BitmapSource));
                                pngBitmapEncoder.Save(ms);
                                imageByte = ms.ToArray();
                                base64 = Convert.ToBase64String(imageByte);
                                ms.Close();
                            }
                            // ControlNameEnum values become their member names through ToString,
                            // so every branch test is a plain substring match on the control name.
                            if (cc.Name.Contains(ControlNameEnum.QRCode.ToString()))
                            {

                                // The QR branch reads its Tag as a QRCodeModel. Of the three
                                // values copied into infoModel, only text reaches the JSON, as
                                // qrcodeInfo, next to the image data URI and the control name.
                                QRCodeModel qrCodeModel = cc.Tag as QRCodeModel;
                                QRCodeInfoModel infoModel = new QRCodeInfoModel();
                                infoModel.text = qrCodeModel.Content;
                                infoModel.QRCodeType = qrCodeModel.BarType;
                                infoModel.errorCorrectionLevel = qrCodeModel.CheckType;
                                sb.AppendFormat("\"type\":\"{0}\",\"imgCoding\":\"{1}\",\"qrcodeInfo\":\"{2}\",\"controlName\":\"{3}\"", ControlNameEnum.QRCode.ToString(), "data:image/png;base64," + base64, infoModel.text, cc.Name);
                            }
                            else if (cc.Name.Contains(ControlNameEnum.facial.ToString()))
                            {
                                //表情
                                InsertIconModel iconModel = cc.Tag as InsertIconModel;
                                // Facial icons write the encoded image under originImg and leave
                                // imgCoding empty. Null FacialId, ClassA and ClassB are replaced
                                // by empty strings before formatting, while ImageUrl is written as
                                // it is.
                                sb.AppendFormat("\"type\":\"{0}\",\"originImg\":\"{1}\",\"imgCoding\":\"{2}\",\"facialId\":\"{3}\",\"facialUrl\":\"{4}\",\"ClassA\":\"{5}\",\"ClassB\":\"{6}\"",
                            ControlNameEnum.facial.ToString(),
                            "data:image/png;base64," + base64,
                            ""
                            , iconModel.FacialId == null ? "" : iconModel.FacialId
                            , iconModel.ImageUrl
                            , iconModel.ClassA == null ? "" : iconModel.ClassA
                            , iconModel.ClassB == null ? "" : iconModel.ClassB
                            );
                            }
                            else if (cc.Name.Contains(ControlNameEnum.photo.ToString()) || cc.Name.Contains(ControlNameEnum.frame.ToString()))
                            {
                                //图片或者相框
                                QuinBackstageSelectHelper backstageSelectHelper = new QuinBackstageSelectHelper();
                                // The raw bytes are sent through
                                // QuinBackstageSelectHelper.UploadImage under a name built from
                                // the current local time down to ten-thousandths of a second plus
                                // .png. The returned string is written as both originImgUrl and
                                // imgCodingUrl, because format item {3} is used twice. Every
                                // serialization performs this call once per photo or frame.
                                imgSrc = backstageSelectHelper.UploadImage(imageByte, DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".png");//上传图片到服务器
                                double lightness = 0;
                                double contrast = 0;
                                if (cc.Tag != null)
                                {
                                    // Tag holds lightness and contrast joined by an underscore;
                                    // for example "20_-15" gives lightness 20 and contrast -15.
                                    // double.Parse follows the current culture, and a Tag without
                                    // an underscore makes arr[1] throw IndexOutOfRangeException.
                                    // Without a Tag both values stay 0.
                                    string[] arr = cc.Tag.ToString().Split('_');
                                    lightness = double.Parse(arr[0]);
                                    contrast = double.Parse(arr[1]);
                                }
                                // Frames are also written with type photo, because the type
                                // argument is always ControlNameEnum.photo. colorMode and isTiling
                                // are fixed strings, and the trailing comma joins the photoStyle
                                // object that follows.
                                sb.AppendFormat("\"type\":\"{0}\",\"originImg\":\"{1}\",\"imgCoding\":\"{2}\",\"colorMode\":\"1\",\"isTiling\":\"true\",\"originImgUrl\":\"{3}\",\"imgCodingUrl\":\"{3}\",",
                                ControlNameEnum.photo.ToString(),
                                "data:image/png;base64," + base64,
                                ""
                                , imgSrc
                                );
                                sb.Append("\"photoStyle\":{");
                                // The photoStyle type is a fixed label; lightness and contrast are
                                // written unquoted, as numbers.
                                sb.AppendFormat("\"type\":\"{0}\",\"lightness\":{1},\"contrast\":{2}",
                                    "素描",
                                    lightness,
                                    contrast
                                    );
                                sb.Append("}");
                            }
                        }
                    }
                    else if (cc.Content is Grid)
                    {
                        // Grid content covers bar codes, text, time stamps, lines, shapes and
                        // tables. The first five are chosen by cc.Name, the table by the inner
                        // grid's own name.
                        Grid g = (Grid)cc.Content;
                        Image image = null;
                        TextBlock tb = null;
                        if (g != null)
                        {
                            if (cc.Name.Contains(ControlNameEnum.barCode.ToString()))
                            {//条形码
                                BarCodeModel barCodeModel = cc.Tag as BarCodeModel;
                                // When the grid holds several images or text blocks, the last one
                                // of each kind is the one kept.
                                foreach (UIElement child in g.Children)
                                {
                                    if (child is Image)
                                    {
                                        image = child as Image;
                                    }
                                    else if (child is TextBlock)
                                    {
                                        tb = child as TextBlock;
                                    }
                                }
                                // These defaults come straight from the TextBlock. When its Tag
                                // holds a TextPropertyModel, the model overrides the text, the
                                // size (parsed from its string with double.Parse), the font and
                                // fontSizeZH.
                                string strText = tb.Text;
                                double fontSize = tb.FontSize;
                                string fontFamily = "黑体";
                                string fontSizeZH = "";
                                string imgBase64 = "";
                                // The image is encoded by the same rule as the image branch. With
                                // no image, imgBase64 stays empty and the data URI carries only
                                // its prefix.
                                if (image != null)
                                {
                                    BitmapImage imageSource = image.Source as BitmapImage;
                                    if (imageSource != null)
                                    {
                                        byte[] imageByte = ImageHelper.GetJPGFromImageControl(image.Source as BitmapImage);
                                        imgBase64 = Convert.ToBase64String(imageByte);
                                    }
                                    else
                                    {
                                        MemoryStream ms = new MemoryStream();
                                        PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                                        pngBitmapEncoder.Frames.Add(BitmapFrame.Create(image.Source as BitmapSource));
                                        pngBitmapEncoder.Save(ms);
                                        byte[] imageByte = ms.ToArray();
                                        imgBase64 = Convert.ToBase64String(imageByte);
                                        ms.Close();
                                    }
                                }
                                if (tb != null)
                                {
                                    TextPropertyModel textPropertyModel = tb.Tag as TextPropertyModel;
                                    if (textPropertyModel != null)
                                    {
                                        strText = textPropertyModel.barCodeText;
                                        fontSize = double.Parse(textPropertyModel.FontSize);
                                        // The TextBlock's font family replaces the fixed default
                                        // only when a model is present.
                                        fontFamily = tb.FontFamily.ToString();
                                        fontSizeZH = textPropertyModel.FontSizeZH;
                                    }
                                }
                                // textAlign maps the model's code to a word: "0" Left, "1" Center,
                                // "2" Right, "3" Justify. Any other code, or a missing model,
                                // leaves it empty. The raw code still goes out as qrCodeTextAlign
                                // and the word as fontAli.
                                string textAlign = "";
                                if (barCodeModel != null)
                                {
                                    if (barCodeModel.textAlign == "0")
                                    {
                                        textAlign = "Left";
                                    }
                                    else if (barCodeModel.textAlign == "1")
                                    {
                                        textAlign = "Center";
                                    }
                                    else if (barCodeModel.textAlign == "2")
                                    {
                                        textAlign = "Right";
                                    }
                                    else if (barCodeModel.textAlign == "3")
                                    {
                                        textAlign = "Justify";
                                    }
                                }
                                string bold = "false";
                                // Bold, italic and underline become the strings true or false,
                                // written unquoted in textInfo so they read as JSON literals.
                                // Underline is detected by reference comparison with the shared
                                // TextDecorations.Underline collection, so only that exact
                                // instance counts, not an equal copy.
                                if (FontWeights.Bold == tb.FontWeight)
                                {
                                    bold = "true";
                                }
                                else
                                {
                                    bold = "false";
                                }
                                string italic = "false";
                                if (tb.FontStyle == FontStyles.Italic)
                                {
                                    italic = "true";
                                }
                                else
                                {
                                    italic = "false";
                                }
                                string underLine = "false";
                                if (tb.TextDecorations == TextDecorations.Underline)
                                {
                                    underLine = "true";
                                }
                                else
                                {
                                    underLine = "false";
                                }
                                // barCodeTypeDic turns the model's BarType into the type name that
                                // is written; the indexer throws KeyNotFoundException for a
                                // BarType missing from that dictionary.
                                string barCodeType = Global.barCodeTypeDic[barCodeModel.BarType];
                                // A null StarCode becomes empty, and the trailing comma leads into
                                // the textInfo object.
                                sb.AppendFormat("\"type\":\"{0}\",\"imgCoding\":\"{1}\",\"qrcodeInfo\":\"{2}\",\"qrCodeType\":\"{3}\",\"isShowCharacter\":\"{4}\",\"qrCodeTextAlign\":\"{5}\",\"barSize\":\"{6}\",\"controlName\":\"{7}\",\"starOrEndCode\":\"{8}\",",
                                ControlNameEnum.barCode.ToString(),
                                "data:image/png;base64," + imgBase64,
                                strText,
                                barCodeType,
                                barCodeModel.DisplayText,
                                barCodeModel.textAlign,
                                barCodeModel.BarWidth,
                                cc.Name,
                                barCodeModel.StarCode == null ? "" : barCodeModel.StarCode
                                );
                                sb.Append("\"textInfo\":{");
                                // Bar-code textInfo uses InvariantCulture, so a size such as 10.5
                                // keeps its dot. fontSize here is an unquoted number, and the
                                // spacing, wrap and delete-line values are fixed literals.
                                sb.AppendFormat(CultureInfo.InvariantCulture, "\"textContent\": \"{0}\",\"textControl\": \"文本内容pc用\",\"fontSize\" : {1},\"fontId\":\"\",\"fontName\": \"{2}\",\"fontUrl\": \"font云端预留\",\"fontAli\": \"{3}\",\"isBold\": {4},\"isItalic\": {5},\"isUnderLine\": {6},\"fontSpacing\":0.1,\"lineSpacing\":0,\"autoWrap\":true,\"deleteLine\":false,\"fontSizeMm\" : \"{7}\",\"fontSizeZH\" : \"{8}\"",
                                strText,
                                fontSize,
                                fontFamily,
                                textAlign,
                                bold,
                                italic,
                                underLine,
                                dpi.GetPxToMm(fontSize),
                                fontSizeZH
                               );
                                sb.Append("}");
                            }
                            else if (cc.Name.Contains(ControlNameEnum.text.ToString()))
                            {
                                // The text branch expects the first grid child to be a QuinTextBox
                                // and reads formatting from the TextBox named CustomTextBox found
                                // inside it. If the first child is anything else, nothing is
                                // written and metaData stays empty.
                                TextPropertyModel textPropertyModel = cc.Tag as TextPropertyModel;
                                QuinTextBox obmetiaTextBox = g.Children[0] as QuinTextBox;
                                if (obmetiaTextBox != null)
                                {
                                    //这样取字体属性需要在Text元素单独设置
                                    TextBox textBox = obmetiaTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    string isBold = "false";
                                    string isItalic = "false";
                                    string isUnderLine = "false";
                                    string isWhiteOnBlack = "false";
                                    if (textBox != null)
                                    {
                                        // The UnsetValue checks come before the casts to
                                        // FontWeight and FontStyle, which are only done on a real
                                        // value.
                                        object fontWeight = textBox.GetValue(TextBox.FontWeightProperty);
                                        if (fontWeight == DependencyProperty.UnsetValue)
                                            isBold = "false";
                                        else
                                        {
                                            if (FontWeights.Bold == (FontWeight)fontWeight)
                                                isBold = "true";
                                            else
                                                isBold = "false";
                                        }
                                        object fontStyle = textBox.GetValue(TextBox.FontStyleProperty);
                                        if (fontStyle == DependencyProperty.UnsetValue)
                                            isBold = "false";
                                        else
                                        {
                                            if ((FontStyle)fontStyle == FontStyles.Italic)
                                                isItalic = "true";
                                            else
                                                isItalic = "false";
                                        }
                                        // Underline is again compared by reference with
                                        // TextDecorations.Underline.
                                        if (textBox.GetValue(TextBox.TextDecorationsProperty) == TextDecorations.Underline)
                                            isUnderLine = "true";
                                        else
                                            isUnderLine = "false";
                                        // White-on-black is detected by comparing the brush's
                                        // string form with that of Brushes.Black, so any solid
                                        // brush of that colour matches, not only the shared
                                        // instance.
                                        if (textBox.Background.ToString() == Brushes.Black.ToString())
                                        {
                                            isWhiteOnBlack = "true";
                                        }
                                        else
                                        {
                                            isWhiteOnBlack = "false";
                                        }
                                    }

                                    // propertyKey links the control to a tobacco field.
                                    // tobaccoDic, filled by TobaccoWindow_TransfEvent, is looked
                                    // up by control name and the entry's FieldName is written.
                                    // With no dictionary or no entry the key is empty.
                                    string propertyKey = "";
                                    if (tobaccoDic != null)
                                    {
                                        if (tobaccoDic.ContainsKey(cc.Name))
                                        {
                                            TobaccoModel tobaccoModel = tobaccoDic[cc.Name];
                                            propertyKey = tobaccoModel.FieldName;
                                        }
                                    }
                                    sb.AppendFormat("\"type\":\"{0}\",\"controlName\":\"{1}\",", ControlNameEnum.text.ToString(), cc.Name);
                                    sb.Append("\"textInfo\":{");

                                    // Only textContent passes through EscapeJsonText. fontSize is
                                    // quoted here, unlike in the bar-code branch. fontAli carries
                                    // the TextAlignment enum name, such as Center, and the font
                                    // URL, spacing and wrap flags are fixed values.
                                    sb.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"deleteLine\":{12},\"textControl\":\"{13}\",\"fontSizeMm\" : \"{14}\",\"isWhiteOnBlack\": {15},\"fontSizeZH\" : \"{16}\",\"propertyKey\":\"{17}\""
                                    , EscapeJsonText(textBox.Text)
                                    , textBox.FontSize
                                    , ""
                                    , textBox.FontFamily.ToString()
                                    , "http://img.fonts.example/upload_file/common/typeface/2558473750708288.ttf"
                                    , textBox.TextAlignment
                                    , isBold
                                    , isItalic
                                    , isUnderLine
                                    , 0
                                    , 1
                                    , "true"
                                    , "false"
                                    , ""
                                    , dpi.GetPxToMm(textBox.FontSize)
                                    , isWhiteOnBlack
                                    , textPropertyModel.FontSizeZH
                                    , propertyKey
                                    );
                                    sb.Append("},");
                                    // Text controls write the timestamp keys empty, which gives
                                    // them the same key set as the time-stamp branch. The trailing
                                    // space before the closing brace is harmless in JSON.
                                    sb.AppendFormat("\"imageId\":\"{0}\",\"controlName\":\"{1}\",\"timestampText\":\"{2}\",\"timestampSelectIndex\":\"{3}\",\"timestampFormat\":\"{4}\" "
                                        , ""
                                        , cc.Name
                                        , ""
                                        , ""
                                        , ""
                                    );

                                }

                            }
                            else if (cc.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                            {
                                // Time stamps read their text and styling from the first grid
                                // child as a TextBlock and their format data from the
                                // TimeStampModel in cc.Tag. If the first child is not a TextBlock,
                                // nothing is written.
                                TimeStampModel timeStampModel = cc.Tag as TimeStampModel;
                                TextPropertyModel textPropertyModel = null;
                                TextBlock textBlock = g.Children[0] as TextBlock;
                                if (textBlock != null)
                                {
                                    textPropertyModel = textBlock.Tag as TextPropertyModel;
                                    string isBold = "false";
                                    string isItalic = "false";
                                    string isUnderLine = "false";
                                    string isWhiteOnBlack = "false";
                                    object fontWeight = textBlock.GetValue(TextBox.FontWeightProperty);
                                    if (fontWeight == DependencyProperty.UnsetValue)
                                        isBold = "false";
                                    else
                                    {
                                        if (FontWeights.Bold == (FontWeight)fontWeight)
                                            isBold = "true";
                                        else
                                            isBold = "false";
                                    }
                                    object fontStyle = textBlock.GetValue(TextBox.FontStyleProperty);
                                    if (fontStyle == DependencyProperty.UnsetValue)
                                        isBold = "false";
                                    else
                                    {
                                        if ((FontStyle)fontStyle == FontStyles.Italic)
                                            isItalic = "true";
                                        else
                                            isItalic = "false";
                                    }
                                    if (textBlock.GetValue(TextBox.TextDecorationsProperty) == TextDecorations.Underline)
                                        isUnderLine = "true";
                                    else
                                        isUnderLine = "false";
                                    if (textBlock.Background.ToString() == Brushes.Black.ToString())
                                    {
                                        isWhiteOnBlack = "true";
                                    }
                                    else
                                    {
                                        isWhiteOnBlack = "false";
                                    }
                                    // Unlike the text branch, no propertyKey is written here.
                                    // controlName appears only in the closing group, alongside the
                                    // time-stamp text, selected index and format.
                                    sb.AppendFormat("\"type\":\"{0}\",", ControlNameEnum.timeStamp.ToString());
                                    sb.Append("\"textInfo\":{");

                                    sb.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"deleteLine\":{12},\"textControl\":\"{13}\",\"fontSizeMm\" : \"{14}\",\"isWhiteOnBlack\": {15},\"fontSizeZH\" : \"{16}\""
                                    , textBlock.Text
                                    , textBlock.FontSize
                                    , ""
                                    , textBlock.FontFamily.ToString()
                                    , "http://img.fonts.example/upload_file/common/typeface/2558473750708288.ttf"
                                    , textBlock.TextAlignment
                                    , isBold
                                    , isItalic
                                    , isUnderLine
                                    , 0
                                    , 1
                                    , "true"
                                    , "false"
                                    , ""
                                    , dpi.GetPxToMm(textBlock.FontSize)
                                    , isWhiteOnBlack
                                    , textPropertyModel.FontSizeZH
                                    );
                                    sb.Append("},");
                                    // The TimeStampModel values are written unchanged inside
                                    // quotes.
                                    sb.AppendFormat("\"imageId\":\"{0}\",\"controlName\":\"{1}\",\"timestampText\":\"{2}\",\"timestampSelectIndex\":\"{3}\",\"timestampFormat\":\"{4}\" "
                                        , ""
                                        , cc.Name
                                        , timeStampModel.TimeStamp
                                        , timeStampModel.SelectIndex
                                        , timeStampModel.TimeStampFormat
                                    );
                                }
                            }
                            else if (cc.Name.Contains(ControlNameEnum.line.ToString()))
                            {
                                // Lines take their style from the LineModel in the Tag, and the
                                // dot interval is multiplied by Global.dpiPara before writing; an
                                // interval of 2 with dpiPara 3 is written as "6".
                                LineModel lineModel = cc.Tag as LineModel;
                                sb.AppendFormat("\"type\":\"{0}\",\"lineStyle\":\"{1}\",\"dotLineInterval\":\"{2}\"", ControlNameEnum.line.ToString(), lineModel.LineType
                                    , lineModel.DotLineInterval * Global.dpiPara);
                            }
                            else if (cc.Name.Contains(ControlNameEnum.shape.ToString()))
                            {
                                ShapeModel shapeModel = cc.Tag as ShapeModel;
                                // Shapes scale their stroke width the same way, and ShapeType and
                                // IsFill are written through their string forms.
                                sb.AppendFormat("\"type\":\"{0}\",\"shapeType\":\"{1}\",\"isFill\":\"{2}\",\"lineWidth\":\"{3}\"", ControlNameEnum.shape.ToString(), shapeModel.ShapeType, shapeModel.IsFill
                                    , shapeModel.LineWidth * Global.dpiPara);
                            }
                            else if (g.Name.Contains("gridBorder"))
                            {
                                //表格
                                foreach (var child in g.Children)
                                {
                                    if (child is Grid)
                                    {
                                        // The table grid keeps cells on doubled indices, so counts
                                        // are halved with rounding up: rowCount is (newRow + 1) /
                                        // 2 in integer division, and a newRow of 5 gives 3 rows.
                                        // newRow and newCol are window fields and are not read
                                        // from this grid.
                                        sb.Append("\"type\": \"table\",\"rowCount\": " + ((newRow + 1) / 2) + ",\"colCount\": " + ((newCol + 1) / 2) + ", \"table\": [");
                                        Grid grid = (Grid)child;
                                        if (grid != null)
                                        {
                                            // Only QuinTextBox children become cells; any other
                                            // child of the table grid is skipped.
                                            foreach (var gridChild in grid.Children)
                                            {
                                                if (gridChild is QuinTextBox)
                                                {
                                                    QuinTextBox obmetiaTextBox = gridChild as QuinTextBox;
                                                    string isBold = "false";
                                                    string isItalic = "false";
                                                    string isUnderLine = "false";
                                                    string isWhiteOnBlack = "false";
                                                    if (obmetiaTextBox != null)
                                                    {
                                                        TextBox textBox = obmetiaTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                        if (textBox != null)
                                                        {
                                                            TextAlignment textAlignment = textBox.TextAlignment;
                                                            object fontWeight = textBox.GetValue(TextBox.FontWeightProperty);
                                                            if (fontWeight == DependencyProperty.UnsetValue)
                                                                isBold = "false";
                                                            else
                                                            {
                                                                if (FontWeights.Bold == (FontWeight)fontWeight)
                                                                    isBold = "true";
                                                                else
                                                                    isBold = "false";
                                                            }
                                                            object fontStyle = textBox.GetValue(TextBox.FontStyleProperty);
                                                            if (fontStyle == DependencyProperty.UnsetValue)
                                                                isBold = "false";
                                                            else
                                                            {
                                                                if ((FontStyle)fontStyle == FontStyles.Italic)
                                                                    isItalic = "true";
                                                                else
                                                                    isItalic = "false";
                                                            }
                                                            if (textBox.GetValue(TextBox.TextDecorationsProperty) == TextDecorations.Underline)
                                                                isUnderLine = "true";
                                                            else
                                                                isUnderLine = "false";
                                                            if (textBox.Background.ToString() == Brushes.Black.ToString())
                                                            {
                                                                isWhiteOnBlack = "true";
                                                            }
                                                            else
                                                            {
                                                                isWhiteOnBlack = "false";
                                                            }
                                                            // Cell coordinates halve the grid indices and spans
                                                            // round up: Grid.Row 4 gives row 2, and a ColumnSpan
                                                            // of 3 gives (3 + 1) / 2 = 2 columns.
                                                            int row = Convert.ToInt32(obmetiaTextBox.GetValue(Grid.RowProperty)) / 2;
                                                            int col = Convert.ToInt32(obmetiaTextBox.GetValue(Grid.ColumnProperty)) / 2;
                                                            int colSpan = (Grid.GetColumnSpan(obmetiaTextBox) + 1) / 2;
                                                            int rowSpan = (Grid.GetRowSpan(obmetiaTextBox) + 1) / 2;
                                                            // The font size comes from the TextPropertyModel
                                                            // string, parsed with double.Parse, and falls back
                                                            // to the TextBox size when the cell has no model.
                                                            double fontSize = 1;

                                                            TextPropertyModel textPropertyModel = obmetiaTextBox.Tag as TextPropertyModel;
                                                            if (textPropertyModel != null)
                                                            {
                                                                fontSize = double.Parse(textPropertyModel.FontSize);
                                                            }
                                                            else
                                                            {
                                                                fontSize = textBox.FontSize;
                                                            }
                                                            sb.Append("{");
                                                            // Height and width are the cell's rendered size
                                                            // rounded to int, minus 1 and 2 pixels; an
                                                            // ActualHeight of 30.6 rounds to 31 and is written
                                                            // as 30.
                                                            sb.AppendFormat("\"row\": {0},\"col\": {1},\"height\": {2},\"width\": {3},\"colSpan\": {4},\"rowSpan\": {5},"
                                                                , row
                                                                , col
                                                                , Convert.ToInt32(obmetiaTextBox.ActualHeight) - 1
                                                                , Convert.ToInt32(obmetiaTextBox.ActualWidth) - 2
                                                                , colSpan
                                                                , rowSpan
                                                                );
                                                            sb.Append("\"textInfo\":{");

                                                            // Table cells write their text twice, as textContent
                                                            // and as textControl, and fontSizeZH falls back to
                                                            // empty when the cell has no model.
                                                            sb.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"deleteLine\":{12},\"textControl\":\"{13}\",\"fontSizeMm\" : \"{14}\",\"isWhiteOnBlack\": {15},\"fontSizeZH\" : \"{16}\""
                                                            , textBox.Text
                                                            , fontSize
                                                            , ""
                                                            , textBox.FontFamily.ToString()
                                                            , "http://img.fonts.example/upload_file/common/typeface/2558473750708288.ttf"
                                                            , textAlignment
                                                            , isBold
                                                            , isItalic
                                                            , isUnderLine
                                                            , 0
                                                            , 1
                                                            , "true"
                                                            , "false"
                                                            , textBox.Text
                                                            , dpi.GetPxToMm(fontSize)
                                                            , isWhiteOnBlack
                                                            , textPropertyModel == null ? "" : textPropertyModel.FontSizeZH
                                                            );
                                                            sb.Append("}");
                                                            // Each cell closes textInfo and then its own object
                                                            // followed by a comma; the Remove after the loop
                                                            // drops the comma after the last cell.
                                                            sb.Append("},");
                                                        }

                                                    }
                                                }
                                            }
                                            sb.Remove(sb.Length - 1, 1);
                                        }
                                        sb.Append("],");//表格结构 结束
                                        // A table with no Tag gets "1" stored into cc.Tag, so
                                        // serializing changes the control and later calls see "1".
                                        // Tag supplies wireStyle, while both thicknesses are fixed
                                        // at 3.
                                        if (cc.Tag == null)
                                        {
                                            cc.Tag = "1";
                                        }
                                        sb.Append("\"style\": {");
                                        sb.AppendFormat("\"wireStyle\": \"{0}\",\"wireThickness\": \"{1}\",\"formFrameStyle\": \"{2}\",\"formFrameThickness\": \"{3}\" "
                                                   , cc.Tag.ToString()
                                                   , 3
                                                   , ""
                                                   , 3
                                                   );
                                        sb.Append("}");//表格属性 结束
                                        // Only the first Grid child is serialized; break ends the
                                        // scan there.
                                        break;
                                    }
                                }

                            }
                        }
                    }
                    // Closes metaData and appends the z-order. The returned text ends with a
                    // comma, so a list built by concatenating fragments needs its final comma
                    // dropped to be valid JSON.
                    sb.Append("},");
                    sb.AppendFormat("\"index\":{0}", zIndex);
                    sb.Append("},");
                }
            }
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Opens the tobacco binding dialog for the current print grid. It builds a name-to-label
        /// dictionary of the bindable controls, passes it with the current tobaccoDic to
        /// TobaccoWindow, and relies on TransfEvent to store the result.
        /// </summary>
        private void btn_Tobacco_Click(object sender, RoutedEventArgs e)
        {
            Grid grid = GetPrintGrid();
            if (grid != null)
            {
                bool isNull = false;
                // The grid counts as empty when it has no children or exactly one child that is an
                // Image. Two or more children always continue to the scan.
                if (grid.Children.Count == 0)
                {
                    isNull = true;
                }
                else if (grid.Children.Count > 0 && grid.Children.Count <= 1)
                {
                    FrameworkElement ele = grid.Children[0] as FrameworkElement;
                    if (ele is Image)
                    {
                        isNull = true;
                    }
                }
                else
                {
                    isNull = false;
                }
                if (!isNull)
                {
                    // Thread.Sleep blocks the UI thread for half a second before the scan starts.
                    Thread.Sleep(500);
                    Dictionary<string, string> controlDic = new Dictionary<string, string>();//key：控件名称 value：相应类型的识别字符串
                    // Only ContentControls are considered. For Grid content, each QuinTextBox with
                    // an inner CustomTextBox adds its text under the control's name, and the last
                    // Image found is kept.
                    foreach (UIElement element in grid.Children)
                    {
                        if (element is ContentControl)
                        {
                            ContentControl contentControl = element as ContentControl;
                            string str = "";
                            Image image = null;
                            if (contentControl.Content is Grid)
                            {
                                Grid contentGrid = contentControl.Content as Grid;
                                foreach (UIElement item in contentGrid.Children)
                                {
                                    if (item is Image)
                                    {
                                        image = item as Image;
                                    }
                                    else if (item is QuinTextBox)
                                    {
                                        QuinTextBox obmetiaTextBox = item as QuinTextBox;
                                        if (obmetiaTextBox != null)
                                        {
                                            TextBox textBox = obmetiaTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                            if (textBox != null)
                                            {
                                                // Dictionary.Add throws ArgumentException when the
                                                // same control name is added twice, for instance by
                                                // two text boxes in one control or by a text box
                                                // next to an image.
                                                controlDic.Add(contentControl.Name, textBox.Text);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (contentControl.Content is Image)
                            {
                                image = contentControl.Content as Image;
                            }
                            // An image adds a label made of the code kind and the current entry
                            // count, so a QR image seen after three entries gets "二维码3". The kind
                            // comes from the image's own name, and an image matching neither kind
                            // still adds an empty label.
                            if (image != null)
                            {
                                if (image.Name.Contains(ControlNameEnum.barCode.ToString()))
                                {
                                    str = "一维码" + controlDic.Count.ToString();
                                }
                                else if (image.Name.Contains(ControlNameEnum.QRCode.ToString()))
                                {
                                    str = "二维码" + controlDic.Count.ToString();
                                }
                                controlDic.Add(contentControl.Name, str);
                            }
                        }
                    }
                    BindingDataModel bindingDataModel = new BindingDataModel() { controlDic = controlDic, tabaccDic = tobaccoDic };
                    TobaccoWindow tobaccoWindow = new TobaccoWindow(bindingDataModel);
                    tobaccoWindow.Owner = this;
                    tobaccoWindow.ShowInTaskbar = false;
                    // The handler is attached before ShowDialog, so results raised while the modal
                    // window is open reach tobaccoDic. Each click creates a new window with its
                    // own subscription.
                    tobaccoWindow.TransfEvent += TobaccoWindow_TransfEvent;
                    tobaccoWindow.ShowDialog();
                }
                else
                {
                    MessageBox.Show("没有找到要绑定的数据");
                }

            }
        }

        #region 绑定烟数据

        /// <summary>
        /// Stores the dictionary returned by the dialog into tobaccoDic, which GetControlToJson2
        /// consults for propertyKey; a null model leaves the previous dictionary in place.
        /// </summary>
        private void TobaccoWindow_TransfEvent(BindingDataModel bindingDataModel)
        {
            if (bindingDataModel != null)
            {
                tobaccoDic = bindingDataModel.tabaccDic;
            }

        }
        #endregion

        #region 菜单栏子菜单
        /// <summary>
        /// Shows the application name followed by the executing assembly's version, which
        /// Version.ToString renders with all four parts, major.minor.build.revision.
        /// </summary>
        private void MI_About_Click(object sender, RoutedEventArgs e)
        {
            //程序名称和版本（同状态栏的版本）
            MessageBox.Show(Global.AppName + "  v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), "关于");
        }


        #endregion

    }
}
