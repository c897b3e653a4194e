/*
 * Turns a BarCodeModel into a vector DrawingImage of a one-dimensional barcode. GetBarText builds
 * the encoded string by adding check digits or start/stop characters. Encode turns that string
 * into bar and space modules with ZXing writers. Draw paints the black runs of modules, an ITF
 * bearer box and optional text beneath. CreaterBarCode also sizes the module width so the bars are
 * at least as wide as the text and stores it back into the model, and it turns any encoding
 * exception into null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using TorveRex;
using ZXing.OneD;

namespace RenviRo.Tools
{
    /// <summary>
    /// 一维码：ZXing 编码条空，矢量绘制（0 EAN-8，1 EAN-13，2 CODE39，3 CODE128，4 UPC-A，5 UPC-E，6 CODABAR，7 ITF）
    /// </summary>
    public class BarCodeHelper
    {
        /// <summary>
        /// 生成条码图片（含文字）；倍数 Multiple 为每个模块的点数，不小于让条码不窄于文字的最小倍数 MinMultiple。内容不合规则时返回 null
        /// </summary>
        public DrawingImage CreaterBarCode(BarCodeModel barCodeModel)
        {
            try
            {
                string text = GetBarText(barCodeModel);
                // Encode throws for content its writer rejects and for unknown bar types; the
                // catch below turns that into null.
                bool[] modules = Encode(barCodeModel.BarType, text);
                int minMultiple = 1;
                if (barCodeModel.DisplayText)
                {
                    FormattedText ft = GetText(barCodeModel, text);
                    // This is the module width in units needed for the bars to span the text.
                    // Example: text 190 wide over 95 modules gives 2; text 100 wide gives
                    // ceil(1.05) = 2.
                    minMultiple = Math.Max(1, (int)Math.Ceiling(ft.WidthIncludingTrailingWhitespace / modules.Length));
                }
                // The model is updated even when Multiple is kept, so callers can read the minimum
                // back.
                barCodeModel.MinMultiple = minMultiple;
                if (barCodeModel.Multiple < minMultiple)
                {
                    barCodeModel.Multiple = minMultiple;
                }
                return Draw(barCodeModel, text, modules, barCodeModel.Multiple, barCodeModel.Elength, barCodeModel.DisplayText);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 条码文字（即编码内容）：EAN/UPC/ITF 加校验位，ITF 补足偶数位，CODABAR 加起止符
        /// </summary>
        internal static string GetBarText(BarCodeModel barCodeModel)
        {
            string content = barCodeModel.Content;
            switch (barCodeModel.BarType)
            {
                case 0:
                case 1:
                case 4:
                    // Cases 0, 1 and 4 append the check digit computed on the content as given.
                    return content + GetBarCodeCheckBitHelper.GetCheckBit(content);
                // The leading 0 passed to UPCEReader is the number system digit. Only the content
                // and its check digit make up the returned text.
                case 5:
                    //UPC-E 的校验位按展开的 UPC-A 计算
                    return content + GetBarCodeCheckBitHelper.GetCheckBit(UPCEReader.convertUPCEtoUPCA("0" + content));
                case 6:
                    // StarCode supplies the same start and stop character at both ends.
                    return barCodeModel.StarCode + content + barCodeModel.StarCode;
                case 7:
                    // ITF encodes digit pairs, so even-length content gets a leading 0, which
                    // keeps the total even once the check digit is added. "1234" becomes "01234"
                    // plus check; "123" becomes "123" plus check.
                    return (content.Length % 2 == 0 ? "0" + content : content) + GetBarCodeCheckBitHelper.GetCheckBit(content);
                default:
                    return content;
            }
        }

        /// <summary>
        /// 条码模块（true 为条），不含静区；内容不合规则时抛异常
        /// </summary>
        internal static bool[] Encode(int barType, string text)
        {
            switch (barType)
            {
                case 0:
                    return new EAN8Writer().encode(text);
                case 1:
                    return new EAN13Writer().encode(text);
                case 2:
                    return new Code39Writer().encode(text);
                case 3:
                    return new Code128Writer().encode(text);
                case 4:
                    //UPC-A 即首位为 0 的 EAN-13
                    return new EAN13Writer().encode("0" + text);
                case 5:
                    // The same number system 0 is prefixed as in GetBarText.
                    return new UPCEWriter().encode("0" + text);
                case 6:
                    return new CodaBarWriter().encode(text);
                case 7:
                    return new ITFWriter().encode(text);
                default:
                    // Unknown types throw, and the callers turn that into null.
                    throw new ArgumentException("barType");
            }
        }

        /// <summary>
        /// 绘制：宽为模块数×倍数（ITF 两边各留 4mm 静区并加框），高为 height（0 时 15mm），显示文字时文字在条码下方
        /// </summary>
        internal static DrawingImage Draw(BarCodeModel barCodeModel, string text, bool[] modules, int multiple, double height, bool showText)
        {
            // Global.dpiPara converts millimetres to drawing units, as the 4 mm quiet zone and 15
            // mm default height show.
            double quiet = barCodeModel.BarType == 7 ? 4 * Global.dpiPara : 0;
            double barsWidth = modules.Length * multiple;
            double width = barsWidth + quiet * 2;
            if (height <= 0)
            {
                height = 15 * Global.dpiPara;
            }
            FormattedText ft = showText ? GetText(barCodeModel, text) : null;
            // The text height is taken from the total height. The bars keep at least 1 unit even
            // if the text is taller than the image.
            double barHeight = Math.Max(1, height - (ft == null ? 0 : ft.Height));

            DrawingGroup group = new DrawingGroup();
            using (DrawingContext dc = group.Open())
            {
                Rect rect = new Rect(0, 0, width, height);
                dc.PushClip(new RectangleGeometry(rect));
                // A transparent rectangle over the whole area makes the drawing's bounds exactly
                // width × height, so empty edges and the quiet zone stay in the image. The clip
                // keeps bars, box and text inside it.
                dc.DrawRectangle(Brushes.Transparent, null, rect);
                for (int i = 0; i < modules.Length; i++)
                {
                    if (!modules[i])
                    {
                        continue;
                    }
                    // Consecutive bar modules are merged into one rectangle. Example with multiple
                    // 2: modules 1,1,0,1 give a rectangle at x 0 of width 4 and one at x 6 of
                    // width 2, each shifted by quiet.
                    int start = i;
                    while (i + 1 < modules.Length && modules[i + 1])
                    {
                        i++;
                    }
                    dc.DrawRectangle(Brushes.Black, null, new Rect(quiet + start * multiple, 0, (i - start + 1) * multiple, barHeight));
                }
                if (quiet > 0)
                {
                    //ITF 保护框
                    double pen = 2 * multiple;
                    // The pen is centred on its path, so insetting by half its width keeps the
                    // whole stroke inside the image.
                    dc.DrawRectangle(null, new Pen(Brushes.Black, pen), new Rect(pen / 2, pen / 2, width - pen, barHeight - pen));
                }
                if (ft != null)
                {
                    // Text sits directly below the bars at y = barHeight. Code "3" spreads the
                    // characters, "1" centres, "2" right-aligns, and anything else left-aligns.
                    if (barCodeModel.textAlign == "3")
                    {
                        //两端对齐：每个字符均分条码宽度
                        for (int i = 0; i < text.Length; i++)
                        {
                            FormattedText c = GetText(barCodeModel, text[i].ToString());
                            // Character i is centred in slot i, each slot barsWidth / length wide.
                            // With barsWidth 190 and 10 characters, the first is centred at quiet
                            // + 9.5.
                            dc.DrawText(c, new Point(quiet + (i + 0.5) * barsWidth / text.Length - c.WidthIncludingTrailingWhitespace / 2, barHeight));
                        }
                    }
                    else
                    {
                        double x = quiet;
                        if (barCodeModel.textAlign == "1")
                        {
                            x = quiet + (barsWidth - ft.WidthIncludingTrailingWhitespace) / 2;
                        }
                        else if (barCodeModel.textAlign == "2")
                        {
                            x = quiet + barsWidth - ft.WidthIncludingTrailingWhitespace;
                        }
                        dc.DrawText(ft, new Point(x, barHeight));
                    }
                }
                // Pops the clip pushed above.
                dc.Pop();
            }
            return new DrawingImage(group);
        }

        /// <summary>
        /// 条码文字（字体、字号、加粗、斜体、下划线取自条码信息）
        /// </summary>
        private static FormattedText GetText(BarCodeModel barCodeModel, string text)
        {
            // An empty font family falls back to a fixed default family, and a size of 0 or less
            // falls back to 18.
            Typeface typeface = new Typeface(new FontFamily(string.IsNullOrEmpty(barCodeModel.fontFamily) ? "黑体" : barCodeModel.fontFamily),
                barCodeModel.bItalic ? FontStyles.Italic : FontStyles.Normal, barCodeModel.bBlod ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface,
                barCodeModel.fontSize > 0 ? barCodeModel.fontSize : 18, Brushes.Black);
            if (barCodeModel.bUnderline)
            {
                ft.SetTextDecorations(TextDecorations.Underline);
            }
            return ft;
        }
    }
}
