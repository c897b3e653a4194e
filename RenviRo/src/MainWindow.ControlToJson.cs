/*
 * Turns one canvas element, given as a ContentControl, into a hand-built JSON object fragment. The
 * fragment holds a location block and a metaData block whose contents depend on whether the
 * control's Content is an Image or a Grid, and on which name substring the control's Name
 * contains. Callers supply position, size, rotation and z-index. Everything else comes from the
 * control's visual children, the model objects kept in Tag properties, and window-level state such
 * as tobaccoDic, newRow and newCol. Photo and frame images are also uploaded through
 * QuinBackstageSelectHelper before the fragment is finished, and the returned address is written
 * into the JSON.
 */
#region

using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;
using System.IO;
using RenviRo.UserControlDemo;
using System.Windows.Media.Imaging;
using TorveRex;
using RenviRo.Tools;
#endregion

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        //获取控件属性值
        #region 获取控件属性
        public string GetControlToJson(FrameworkElement item,int zIndex,double rotate,double  pointX,double pointY,double controlH,double controlW)
        {
            // Text is appended in document order, so each brace opened here must be matched by a
            // later Append. If item is not a ContentControl nothing is appended and the caller
            // receives an empty string.
            StringBuilder sbJson = new StringBuilder();
            if (item is ContentControl)
            {
                // dp converts pixel font sizes into the millimetre values written as fontSizeMm in
                // every text-bearing branch below.
                DPI dp = new DPI();
                ContentControl control = (ContentControl)item;
                if (control != null)
                {
                    // Opens the element object. Its closing "}," is appended at the end of the
                    // method whatever branch runs, so every branch must leave its own nested
                    // braces balanced.
                    sbJson.Append("{");
                    sbJson.Append("\"location\": {");
                    // Only x, y, width, height and rotate come from the caller; centerY, scale and
                    // centerX are written as 0 and alpha as 1. AppendFormat formats the doubles
                    // with the thread's current culture, which decides their decimal separator.
                    sbJson.AppendFormat("\"x\": {0},\"height\": {1},\"centerY\": {2},\"alpha\": {3},\"width\": {4},\"scale\": {5},\"centerX\": {6},\"rotate\": {7},\"y\": {8}",pointX, controlH, 0, 1,controlW, 0, 0, rotate, pointY);
                    sbJson.Append("},");
                    // The metaData object is closed once at the end for all content types, so a
                    // control that matches no branch below still yields a well-formed, empty
                    // "metaData": { }.
                    sbJson.Append("\"metaData\": { ");

                    // Image content covers QR codes, facial icons, photos and frames; each is
                    // first encoded to base64, then described by the branch its Name selects.
                    if (control.Content is Image)
                    {
                        Image img = (Image)control.Content;
                        if (img != null)
                        {
                            // The as-cast yields null when Source is any other BitmapSource
                            // subclass, which sends those images to the PNG encoding path instead.
                            BitmapImage bImage = img.Source as BitmapImage;
                            string base64 = "";
                            byte[] byImg = null;
                            // imgUrl is filled only by the photo/frame branch, after an upload;
                            // the other image branches leave it empty.
                            string imgUrl = "";
                            if (bImage != null)
                            {
                                //jpeg纯色背景
                                byImg = RenviRo.Tools.ImageHelper.GetJPGFromImageControl(img.Source as BitmapImage);
                                // The base64 text is later prefixed with a PNG data-URI header in
                                // each image branch.
                                base64 = Convert.ToBase64String(byImg);

                            }
                            else
                            {

                                // The direct cast to BitmapSource throws InvalidCastException when
                                // Source is a non-bitmap ImageSource such as a drawing, so image
                                // controls are expected to hold bitmaps.
                                MemoryStream ms = new MemoryStream();
                                //预览jpeg会变成纯色需要变成png
                                PngBitmapEncoder pbEncoder = new PngBitmapEncoder();
                                pbEncoder.Frames.Add(BitmapFrame.Create((BitmapSource)img.Source));
                                // Save writes a single encoded PNG frame into the memory stream,
                                // and ToArray then copies those bytes out for base64 conversion.
                                pbEncoder.Save(ms);
                                byImg = ms.ToArray();
                                base64 = Convert.ToBase64String(byImg);
                                ms.Close();
                            }
                            // Branches are tested by substring of control.Name in this order, and
                            // the first match wins. A name containing both the QR code name and
                            // the photo name is therefore described as a QR code.
                            if (control.Name.Contains(ControlNameEnum.QRCode.ToString()))
                            { 
                                // If Tag is not a QRCodeModel nothing is appended, and metaData
                                // stays empty for this control.
                                QRCodeModel qrCodeModel = control.Tag as QRCodeModel;
                                if (qrCodeModel != null)
                                {
                                    // qrcodeInfo carries the encoded content and qrCodeType the
                                    // bar type from the model, while controlName lets the element
                                    // be matched back to its control.
                                    sbJson.AppendFormat("\"type\":\"{0}\",\"imgCoding\":\"{1}\",\"qrcodeInfo\":\"{2}\",\"qrCodeType\":\"{3}\",\"checkType\":\"{4}\",\"controlName\":\"{5}\"",
                                        ControlNameEnum.QRCode.ToString(),
                                        "data:image/png;base64," + base64,
                                        qrCodeModel.Content,
                                        qrCodeModel.BarType,
                                        qrCodeModel.CheckType,
                                        control.Name);
                                }
                                
                            }
                            
                            else if (control.Name.Contains(ControlNameEnum.facial.ToString()))
                            {
                                
                                // Tag must hold an InsertIconModel here, because its members are
                                // read without a null check and a missing model would throw
                                // NullReferenceException.
                                InsertIconModel iconModel = control.Tag as InsertIconModel;
                                // The encoded picture goes into originImg and imgCoding is left
                                // empty. A null FacialId, ClassA or ClassB is written as an empty
                                // string, but ImageUrl is written as given.
                                sbJson.AppendFormat("\"type\":\"{0}\",\"originImg\":\"{1}\",\"imgCoding\":\"{2}\",\"facialId\":\"{3}\",\"facialUrl\":\"{4}\",\"ClassA\":\"{5}\",\"ClassB\":\"{6}\"",
                                    ControlNameEnum.facial.ToString(),
                                        "data:image/png;base64," + base64,
                                        "",                                        
                                        iconModel.FacialId ==null?"":iconModel.FacialId,
                                        iconModel.ImageUrl,
                                        iconModel.ClassA == null ? "" : iconModel.ClassA,
                                        iconModel.ClassB == null ? "" : iconModel.ClassB
                                        );
                            }
                            else if (control.Name.Contains(ControlNameEnum.photo.ToString()) || control.Name.Contains(ControlNameEnum.frame.ToString()))
                            {
                                // Photos and frames are uploaded so the JSON can reference a
                                // hosted copy; the returned string is written into both
                                // originImgUrl and imgCodingUrl.
                                QuinBackstageSelectHelper helper = new QuinBackstageSelectHelper();
                                // The upload file name is a timestamp of eighteen digits, running
                                // from the four-digit year down to ten-thousandths of a second,
                                // followed by ".png".
                                imgUrl = helper.UploadImage(byImg, DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".png");
                                double lightness = 0;
                                double contrast = 0;
                                if(control.Tag!=null)
                                {
                                    // The Tag string is expected in the form lightness_contrast.
                                    // For example, "20_-5" gives lightness 20 and contrast -5. A
                                    // Tag without an underscore throws IndexOutOfRangeException,
                                    // and non-numeric parts throw FormatException from
                                    // double.Parse, which also uses the current culture.
                                    string[] arryParm = control.Tag.ToString().Split('_');
                                    lightness = double.Parse(arryParm[0]);
                                    contrast = double.Parse(arryParm[1]);
                                }
                                
                                // type is written as the photo name even for frame controls. The
                                // {3} placeholder appears twice, so the uploaded address fills
                                // both URL fields. The trailing comma is needed because photoStyle
                                // follows.
                                sbJson.AppendFormat("\"type\":\"{0}\",\"originImg\":\"{1}\",\"imgCoding\":\"{2}\",\"colorMode\":\"1\",\"isTiling\":\"true\",\"originImgUrl\":\"{3}\",\"imgCodingUrl\":\"{3}\",",
                                    ControlNameEnum.photo.ToString(),
                                        "data:image/png;base64," + base64,
                                        "",
                                        imgUrl
                                        );
                                // photoStyle always carries the same fixed style name, with
                                // lightness and contrast as unquoted numbers (0 when Tag is null).
                                sbJson.Append("\"photoStyle\":{");
                                sbJson.AppendFormat("\"type\":\"{0}\",\"lightness\":{1},\"contrast\":{2}",
                                    "素描",
                                    lightness,
                                    contrast
                                    );
                                sbJson.Append("}");
                            }

                        }
                    }
                    else if (control.Content is Grid)
                    {
                        // Grid content covers bar codes, text, timestamps, lines, shapes and
                        // bordered tables. All but the table branch are chosen by control.Name.
                        Grid grid = (Grid)control.Content;
                        Image barCodeImage = null;
                        TextBlock barCodeTextBlock = null;
                        if (grid != null)
                        {
                            if (control.Name.Contains(ControlNameEnum.barCode.ToString()))
                            {
                                BarCodeModel barCodeModel = control.Tag as BarCodeModel;
                                // When the grid holds several images or text blocks, the last of
                                // each kind wins because the loop keeps overwriting the variables.
                                foreach (UIElement child in grid.Children)
                                {
                                    if (child is Image)
                                    {
                                        barCodeImage = child as Image;
                                    }
                                    else if (child is TextBlock)
                                    {
                                        barCodeTextBlock = child as TextBlock;
                                    }
                                }
                                string textContent = "";
                                double fontSize = 18;
                                string fontFamily = "黑体";
                                // base64 is not assigned anywhere in this branch, so imgCoding is
                                // written as the bare data-URI prefix.
                                string base64 = "";
                                string fontSizeZH = "";
                                // Text settings come from the visible TextBlock's
                                // TextPropertyModel when one exists. If a TextBlock is present but
                                // its Tag holds no such model, the defaults above are kept: empty
                                // text, size 18 and the default font.
                                if(barCodeTextBlock!=null)
                                {
                                    TextPropertyModel textModel = barCodeTextBlock.Tag as TextPropertyModel;
                                    if(textModel!=null)
                                    {
                                        textContent = textModel.barCodeText;
                                        // FontSize is stored as a string in the model and parsed
                                        // with the current culture; a non-numeric value throws
                                        // FormatException.
                                        fontSize = double.Parse(textModel.FontSize);
                                        fontFamily = barCodeTextBlock.FontFamily.ToString();
                                        fontSizeZH = textModel.FontSizeZH;
                                    }
                                }
                                else
                                {
                                    // With no TextBlock child, the values are read straight from
                                    // barCodeModel, which must then be non-null.
                                    textContent = barCodeModel.Content;
                                    fontSize = barCodeModel.fontSize;
                                    fontFamily = barCodeModel.fontFamily;
                                    fontSizeZH = barCodeModel.fontSizeZH;
                                }
                              
                                string textAlign = "";
                                // Maps the stored alignment code to a WPF-style name: "0" gives
                                // Left, "1" Center, "2" Right and "3" Justify. Any other code
                                // leaves textAlign empty.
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
                                    else if(barCodeModel.textAlign=="3")
                                    {
                                        textAlign = "Justify";
                                    }
                                }
                                //不用bool是因为  fontweight属性用法如此
                                string isBold = "false";
                                string isItalic = "false";
                                string isUnderLine = "false";
                                //加粗
                                isBold = barCodeModel.bBlod.ToString().ToLower();
                                isItalic = barCodeModel.bItalic.ToString().ToLower();
                                isUnderLine = barCodeModel.bUnderline.ToString().ToLower();
                                
                                // Global.barCodeTypeDic translates the model's bar type into the
                                // name written to JSON; an unmapped BarType throws
                                // KeyNotFoundException.
                                string barType = Global.barCodeTypeDic[barCodeModel.BarType];

                                // qrCodeTextAlign receives the raw code, such as "1", while
                                // textInfo's fontAli below receives the mapped name, such as
                                // "Center". The three show flags are unquoted booleans. The
                                // trailing comma is needed because textInfo follows.
                                sbJson.AppendFormat("\"type\":\"{0}\",\"imgCoding\":\"{1}\",\"qrcodeInfo\":\"{2}\",\"qrCodeType\":\"{3}\",\"isShowCharacter\":\"{4}\",\"qrCodeTextAlign\":\"{5}\",\"barSize\":\"{6}\",\"controlName\":\"{7}\",\"starOrEndCode\":\"{8}\",\"showLoneline\":{9},\"showArrow\":{10},\"showAsterisk\":{11},",
                                   ControlNameEnum.barCode.ToString(),
                                       "data:image/png;base64," + base64,
                                       textContent,
                                       barType,
                                       barCodeModel.DisplayText,
                                       barCodeModel.textAlign,                                       
                                       barCodeModel.BarWidth,
                                       control.Name,
                                       barCodeModel.StarCode,
                                       barCodeModel.showLongline.ToString().ToLower(),
                                       barCodeModel.showArrow.ToString().ToLower(),
                                       barCodeModel.showAsterisk.ToString().ToLower()
                                       );
                                sbJson.Append("\"textInfo\":{");
                                // fontSize is written unquoted here, unlike in the text, timestamp
                                // and table branches. fontSizeMm is derived from the pixel size
                                // through dp, and spacing, wrap and delete-line settings are
                                // constants.
                                sbJson.AppendFormat("\"textContent\": \"{0}\",\"textControl\": \"文本内容pc用\",\"fontSize\" : {1},\"fontId\":\"\",\"fontName\": \"{2}\",\"fontUrl\": \"font云端预留\",\"fontAli\": \"{3}\",\"isBold\": {4},\"isItalic\": {5},\"isUnderLine\": {6},\"fontSpacing\":0.1,\"lineSpacing\":0,\"autoWrap\":true,\"deleteLine\":false,\"fontSizeMm\" : \"{7}\",\"fontSizeZH\" : \"{8}\"",
                                    textContent,
                                    fontSize,
                                    fontFamily,
                                    textAlign,
                                    isBold,
                                    isItalic,
                                    isUnderLine,
                                    dp.GetPxToMm(fontSize),
                                    fontSizeZH
                                    );
                                sbJson.Append("}");

                            }
                            //文本
                            else if (control.Name.Contains(ControlNameEnum.text.ToString()))
                            {
                                // Only the first grid child is inspected, and it may be either of
                                // two composite text controls. Each exposes its inner TextBox
                                // under a different registered name, so the lookup differs. An
                                // empty grid throws ArgumentOutOfRangeException.
                                TextPropertyModel myModel = control.Tag as TextPropertyModel;
                                QuinTextBox quintext = grid.Children[0] as QuinTextBox;
                                TextBox textBox = null;
                                CyvezaLabel cyvezaLable = grid.Children[0] as CyvezaLabel;
                                if (quintext != null)
                                {
                                    textBox = quintext.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                }
                                if (cyvezaLable != null)
                                {
                                    textBox = cyvezaLable.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                                }
                                
                                //不用bool是因为  fontweight属性用法如此
                                string isBold = "false";
                                string isItalic = "false";
                                string isUnderLine = "false";
                                string isWhiteOnBlack = "false";
                                // The flags stay "false" when no inner TextBox is found. The JSON
                                // below still reads textBox members, however, so a TextBox must be
                                // found for this branch to complete.
                                if (textBox != null)
                                {
                                    // GetValue is compared with UnsetValue before the unboxing
                                    // cast, because casting UnsetValue to FontWeight would throw
                                    // InvalidCastException.
                                    if (textBox.GetValue(TextBox.FontWeightProperty) == DependencyProperty.UnsetValue)
                                        isBold = "false";
                                    else
                                    {
                                        if (FontWeights.Bold == (FontWeight)textBox.GetValue(TextBox.FontWeightProperty))
                                            isBold = "true";
                                        else
                                            isBold = "false";
                                    }
                                    if (textBox.GetValue(TextBox.FontStyleProperty) == DependencyProperty.UnsetValue)
                                        isBold = "false";
                                    else
                                    {
                                        // Only the Italic style sets the flag; Oblique and Normal
                                        // both write "false".
                                        if ((FontStyle)textBox.GetValue(TextBox.FontStyleProperty) == FontStyles.Italic)
                                            isItalic = "true";
                                        else
                                            isItalic = "false";
                                    }
                                    // GetValue returns object, so == here is a reference
                                    // comparison; only the shared TextDecorations.Underline
                                    // collection instance counts as underlined.
                                    if (textBox.GetValue(Inline.TextDecorationsProperty) == TextDecorations.Underline)
                                        isUnderLine = "true";
                                    else
                                        isUnderLine = "false";
                                    // Brushes are compared by their string form, so any solid
                                    // brush whose colour string equals that of Brushes.Black,
                                    // "#FF000000", marks the text as white-on-black. A null
                                    // Background would throw here.
                                    if(textBox.Background.ToString()==Brushes.Black.ToString())
                                    {
                                        isWhiteOnBlack = "true";
                                    }
                                    else
                                    {
                                        isWhiteOnBlack = "false";
                                    }
                                }
                                string tobaccoFeildName = "";
                                // tobaccoDic is window state keyed by control name. When it has an
                                // entry for this control, the entry's FieldName is written as
                                // propertyKey; otherwise propertyKey is empty.
                                if (tobaccoDic != null)
                                {
                                    if (tobaccoDic.ContainsKey(control.Name))
                                    {
                                        TobaccoModel datasourceModel = tobaccoDic[control.Name];
                                        tobaccoFeildName = datasourceModel.FieldName;
                                    }
                                }
                                sbJson.AppendFormat("\"type\":\"{0}\",",ControlNameEnum.text.ToString());
                                sbJson.Append("\"textInfo\":{");
                                // Only this branch escapes the text content through
                                // EscapeJsonText, so quotes and line breaks in user text stay
                                // valid JSON. fontAli receives the TextAlignment enum name, for
                                // example "Center". myModel must be non-null because its
                                // FontSizeZH is read directly.
                                sbJson.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"deleteLine\":{12},\"textControl\":\"{13}\",\"fontSizeMm\" : \"{14}\",\"isWhiteOnBlack\": {15},\"fontSizeZH\" : \"{16}\",\"propertyKey\":\"{17}\"",
                                    EscapeJsonText(textBox.Text),
                                    textBox.FontSize,
                                    "",                                    
                                    textBox.FontFamily.ToString(),
                                    "http://fonts.example/upload_file/common/typeface/2558473750708288.ttf",
                                    textBox.TextAlignment,
                                    isBold,
                                    isItalic,
                                     isUnderLine,0,1,"true","false","",dp.GetPxToMm(textBox.FontSize),isWhiteOnBlack,myModel.FontSizeZH ,tobaccoFeildName
                                    );
                                // The comma lets the image and timestamp fields follow textInfo.
                                // For plain text all three timestamp fields are written empty, so
                                // consumers can use one shape for text and timestamps.
                                sbJson.Append("},");
                                sbJson.AppendFormat("\"imageId\":\"\",\"controlName\":\"{0}\",\"timestampText\":\"{1}\",\"timestampSelectIndex\":\"{2}\",\"timestampFormat\":\"{3}\" ",
                                    control.Name,"","","");
                            }
                            //时间戳
                            else if (control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                            {
                                // timeStampModel supplies the timestamp text, selected index and
                                // format, and must be non-null when the first child is a
                                // TextBlock.
                                TimeStampModel timeStampModel = control.Tag as TimeStampModel;
                                TextPropertyModel textModel = null;
                                TextBlock textBlock = grid.Children[0] as TextBlock;
                                // If the first grid child is not a TextBlock nothing is appended,
                                // and metaData stays empty.
                                if (textBlock != null)
                                {
                                    textModel = textBlock.Tag as TextPropertyModel;
                                    //不用bool是因为  fontweight属性用法如此
                                    string isBold = "false";
                                    string isItalic = "false";
                                    string isUnderLine = "false";
                                    string isWhiteOnBlack = "false";
                                        // TextBox.FontWeightProperty can be read from a TextBlock
                                        // because both types register as owners of the same
                                        // TextElement font-weight property.
                                        if (textBlock.GetValue(TextBox.FontWeightProperty) == DependencyProperty.UnsetValue)
                                            isBold = "false";
                                        else
                                        {
                                            if (FontWeights.Bold == (FontWeight)textBlock.GetValue(TextBox.FontWeightProperty))
                                                isBold = "true";
                                            else
                                                isBold = "false";
                                        }
                                        if (textBlock.GetValue(TextBox.FontStyleProperty) == DependencyProperty.UnsetValue)
                                            isBold = "false";
                                        else
                                        {
                                            if ((FontStyle)textBlock.GetValue(TextBox.FontStyleProperty) == FontStyles.Italic)
                                                isItalic = "true";
                                            else
                                                isItalic = "false";
                                        }
                                        if (textBlock.GetValue(Inline.TextDecorationsProperty) == TextDecorations.Underline)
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
                                    sbJson.AppendFormat("\"type\":\"{0}\",",ControlNameEnum.timeStamp.ToString());
                                    sbJson.Append("\"textInfo\":{");
                                    // The text is written without escaping. textModel, taken from
                                    // the TextBlock's Tag, must be non-null for FontSizeZH to be
                                    // read.
                                    sbJson.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"deleteLine\":{12},\"textControl\":\"{13}\",\"fontSizeMm\" : \"{14}\",\"isWhiteOnBlack\": {15},\"fontSizeZH\" : \"{16}\"",
                                        textBlock.Text,
                                        textBlock.FontSize,
                                        "",                                       
                                        textBlock.FontFamily.ToString(),
                                        "http://fonts.example/upload_file/common/typeface/2558473750708288.ttf",
                                        textBlock.TextAlignment,
                                        isBold,
                                        isItalic,
                                         isUnderLine, 0, 1,"true", "false","",dp.GetPxToMm(textBlock.FontSize),isWhiteOnBlack,textModel.FontSizeZH
                                        );
                                    sbJson.Append("},");
                                    // Unlike the plain text branch, the timestamp fields here
                                    // carry the model's stored text, selected index and format.
                                    sbJson.AppendFormat("\"imageId\":\"\",\"controlName\":\"{0}\",\"timestampText\":\"{1}\",\"timestampSelectIndex\":\"{2}\",\"timestampFormat\":\"{3}\" ",
                                        control.Name, timeStampModel.TimeStamp, timeStampModel.SelectIndex, timeStampModel.TimeStampFormat);

                                }

                            }
                            else if (control.Name.Contains(ControlNameEnum.line.ToString()))
                            {
                                // Tag must hold a LineModel. The dot interval is multiplied by
                                // Global.dpiPara, so with a factor of 2 an interval of 3 would be
                                // written as 6.
                                LineModel lineModel = control.Tag as LineModel;
                                sbJson.AppendFormat("\"type\":\"{0}\",\"lineStyle\":\"{1}\",\"dotLineInterval\":\"{2}\"",
                                    ControlNameEnum.line.ToString(),
                                    lineModel.LineType,
                                    lineModel.DotLineInterval * Global.dpiPara
                                    );
                            }
                            else if (control.Name.Contains(ControlNameEnum.shape.ToString()))
                            {
                                // Tag must hold a ShapeModel, and the stroke width is scaled by
                                // the same Global.dpiPara factor used for line intervals.
                                ShapeModel shapeModel = control.Tag as ShapeModel;
                                sbJson.AppendFormat("\"type\":\"{0}\",\"shapeType\":\"{1}\",\"isFill\":\"{2}\",\"lineWidth\":\"{3}\"",
                                    ControlNameEnum.shape.ToString(),
                                    shapeModel.ShapeType,
                                    shapeModel.IsFill,
                                    shapeModel.LineWidth* Global.dpiPara
                                    );
                            }
                            //表格边框
                            else if (grid.Name.Contains("gridBorder"))
                            {
                                // This branch is chosen by the inner grid's Name rather than the
                                // control's Name. The first child Grid found holds the table
                                // cells, and the break at the end stops after that one grid.
                                foreach (object child in grid.Children)
                                {
                                    if (child is Grid)
                                    {
                                        // Grid rows and columns are counted in pairs, so the
                                        // shared newRow and newCol counters map to table counts by
                                        // (n + 1) / 2. For example, newRow = 5 gives rowCount 3.
                                        sbJson.Append(
                                        "\"type\": \"table\",\"rowCount\": " + ((newRow + 1) / 2).ToString() +",\"colCount\": "+((newCol + 1) / 2).ToString()+", \"table\": [");
                                        Grid myGrid = (Grid)child;
                                        if (myGrid != null)
                                        {
                                            // Each QuinTextBox child becomes one cell object;
                                            // children of any other type are skipped.
                                            foreach (object item3 in myGrid.Children)
                                            {
                                                if(item3  is QuinTextBox)
                                                {
                                                  
                                                    QuinTextBox cellText = item3 as QuinTextBox;
                                                    string isBold = "false";
                                                    string isItalic = "false";
                                                    string isUnderLine = "false";
                                                    string isWhiteOnBlack = "false";
                                                    if (cellText != null)
                                                    {
                                                        TextBox textBox = cellText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                        if (textBox != null)
                                                        {
                                                            TextAlignment ta = textBox.TextAlignment;
                                                            if (textBox.GetValue(TextBox.FontWeightProperty) == DependencyProperty.UnsetValue)
                                                                isBold = "false";
                                                            else
                                                            {
                                                                if (FontWeights.Bold == (FontWeight)textBox.GetValue(TextBox.FontWeightProperty))
                                                                    isBold = "true";
                                                                else
                                                                    isBold = "false";
                                                            }
                                                            if (textBox.GetValue(TextBox.FontStyleProperty) == DependencyProperty.UnsetValue)
                                                                isBold = "false";
                                                            else
                                                            {
                                                                if ((FontStyle)textBox.GetValue(TextBox.FontStyleProperty) == FontStyles.Italic)
                                                                    isItalic = "true";
                                                                else
                                                                    isItalic = "false";
                                                            }
                                                            if (textBox.GetValue(Inline.TextDecorationsProperty) == TextDecorations.Underline)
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
                                                            // Grid positions are halved with the same pairing.
                                                            // For example, grid row 4 becomes table row 2, and a
                                                            // grid span of 3 becomes a table span of (3 + 1) / 2
                                                            // = 2.
                                                            int row = Convert.ToInt32(cellText.GetValue(Grid.RowProperty)) / 2;
                                                            int col = Convert.ToInt32(cellText.GetValue(Grid.ColumnProperty)) / 2;
                                                            int colSpan = (Grid.GetColumnSpan(cellText) + 1) / 2;
                                                            int rowSpan = (Grid.GetRowSpan(cellText) + 1) / 2;
                                                            // The font size is taken from the cell's
                                                            // TextPropertyModel when its Tag holds one.
                                                            // Otherwise the TextBox's live FontSize is used, so
                                                            // the starting value of 1 is always replaced.
                                                            double textFontSize = 1;
                                                            TextPropertyModel tempModel = cellText.Tag as TextPropertyModel;
                                                            if(tempModel!=null)
                                                            {
                                                                textFontSize = double.Parse(tempModel.FontSize);
                                                            }
                                                            else
                                                            {

                                                                textFontSize = textBox.FontSize;
                                                            }


                                                            sbJson.Append("{");
                                                            // Sizes are the rendered ActualHeight less 1 and
                                                            // ActualWidth less 2. Convert.ToInt32 rounds halves
                                                            // to even, so an ActualWidth of 80.6 gives 81 - 2 =
                                                            // 79, and 40.5 rounds to 40.
                                                            sbJson.AppendFormat("\"row\": {0},\"col\": {1},\"height\": {2},\"width\": {3},\"colSpan\": {4},\"rowSpan\": {5},",row, col, Convert.ToInt32(cellText.ActualHeight) - 1, Convert.ToInt32(cellText.ActualWidth) - 2, colSpan, rowSpan);

                                                            sbJson.Append("\"textInfo\":{");
                                                            // The cell text is written both as textContent and
                                                            // as textControl, while fontSizeZH is left empty for
                                                            // table cells.
                                                            sbJson.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"deleteLine\":{12},\"textControl\":\"{13}\",\"fontSizeMm\" : \"{14}\",\"isWhiteOnBlack\": {15},\"fontSizeZH\" : \"{16}\"",
                                                               textBox.Text,
                                                              textFontSize,
                                                               "",                                                               
                                                               textBox.FontFamily.ToString(),
                                                              "http://fonts.example/upload_file/common/typeface/2558473750708288.ttf",
                                                              ta,
                                                              isBold,
                                                              isItalic,
                                                               isUnderLine, 0, 1, "true", "false",textBox.Text,dp.GetPxToMm(textFontSize),isWhiteOnBlack,""
                                                            );
                                                            sbJson.Append("}");

                                                            // Each cell ends with a comma so the next cell can
                                                            // follow; the comma after the last cell is removed
                                                            // once the loop finishes.
                                                            sbJson.Append("},");
                                                        }
                                                    }
                                                }
                                               
                                            }
                                            // Drops the final character, which after at least one
                                            // cell is the trailing comma, so the table array ends
                                            // cleanly.
                                            sbJson.Remove(sbJson.Length - 1, 1);
                                        }
                                        sbJson.Append("],");
                                        // control.Tag doubles as the table's wire style. A table
                                        // without one is given "1", and because this assignment
                                        // changes the control, later serializations also see "1".
                                        if (control.Tag == null)
                                        {
                                            control.Tag = "1";
                                        }
                                        sbJson.Append("\"style\": {");
                                        // Wire and frame thicknesses are written as the constant
                                        // 3, and formFrameStyle is always empty.
                                        sbJson.AppendFormat(
                                        "\"wireStyle\": \"{0}\",\"wireThickness\": \"{1}\",\"formFrameStyle\": \"{2}\",\"formFrameThickness\": \"{3}\" ",control.Tag.ToString(),3  ,"",3
                                               );
                                        sbJson.Append("}");
                                        break;
                                    }
                                }
                                
                            }
                        }
                    }
                    // Closes metaData for every branch; the comma lets the element's index follow.
                    sbJson.Append("},");
                    sbJson.AppendFormat("\"index\":{0}", zIndex);
                    // The element closes with a trailing comma, so fragments for several controls
                    // can be appended one after another into a JSON array body.
                    sbJson.Append("},");
                    
                }

            };
            // Returns the fragment, or an empty string when item was not a ContentControl.
            return sbJson.ToString();
        }

        /// <summary>
        /// 文本转为JSON字符串内容（转义，不带两端引号）
        /// </summary>
        private static string EscapeJsonText(string s)
        {
            // JsonConvert.ToString returns the value as a quoted JSON string literal with quotes,
            // backslashes and control characters escaped. A null input is first replaced by "",
            // which gives a pair of quotes with nothing between them.
            string json = Newtonsoft.Json.JsonConvert.ToString(s ?? "");
            // Strips the surrounding quotes so the caller can place the escaped text inside its
            // own quotes. For example, the input a"b becomes "a\"b" and is returned as a\"b.
            return json.Substring(1, json.Length - 2);
        }
        #endregion
    }
}
