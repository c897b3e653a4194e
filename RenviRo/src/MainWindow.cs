/*
 * Places and edits barcode items on the label design grid returned by GetPrintGrid. GetBarCode2
 * and GetBarCode each take a BarCodeModel and branch on IsAgain. When it is false they build a new
 * ContentControl that holds a Grid with the barcode Image and a caption TextBlock, register every
 * element's name on the print grid, select the item and record an Add undo entry. When it is true
 * they find the existing control by ControlName and update its image, caption, alignment,
 * rotation, margin and size. Unless isUndo is set, that edit is recorded as an EditBarCodeProperty
 * undo entry holding before and after values. The two methods differ in renderer and sizing:
 * GetBarCode2 rounds the width up to whole multiples of the scaled image width, while GetBarCode
 * passes the requested size to CreaterBarCode4 and uses the image width as rendered.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;

namespace RenviRo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 绘制条形码
        /// <summary>
        /// Renders with CreaterBarCode3 and sizes the item from the larger of the measured caption
        /// width and the image width scaled by FontSizeScale, rounded up to a whole multiple. The
        /// same itemWidth and Multiple feed both the creation branch and the edit branch. isUndo
        /// only matters in the edit branch, where it suppresses the undo entry.
        /// </summary>
        private void GetBarCode2(TorveRex.BarCodeModel barCodeModel, bool isUndo = false)
        {
            // A null model leaves the canvas and Global.isEdit untouched.
            if (barCodeModel != null)
            {
                // 有修改控件
                Global.isEdit = true;

                // The model's FilePath is carried to the new Image's Tag, so the item keeps its
                // source path.
                string barcode = barCodeModel.FilePath;
                RenviRo.Tools.CreateBarCodeHelper bcZXing = new RenviRo.Tools.CreateBarCodeHelper();
                // A null ImageSource from the renderer is replaced below by a packaged
                // placeholder, so the layout code after this block always has a non-null source to
                // measure.
                ImageSource isource = bcZXing.CreaterBarCode3(barCodeModel);
                #region 创建不了条码 可能条码内容格式错误
                if (isource == null)
                {
                    //图片
                    var img = new BitmapImage();
                    img.BeginInit();
                    // A pack URI loads an image resource built into the application. UriSource
                    // must be set between BeginInit and EndInit for BitmapImage to accept it.
                    img.UriSource = new Uri("pack://application:,,,/Image/invalid.png");
                    img.EndInit();
                    // isColName set to true marks the model as unrenderable. The import mapping
                    // further down is skipped for such models.
                    isource = img;
                    // 标识无效
                    barCodeModel.isColName = true;
                }
                #endregion
                DPI dpi = new DPI();
                // This becomes the Height of a newly created control. The edit branch sets the
                // height from Elength instead.
                double mm = 15 * Global.dpiPara; // BarHeight mm
                // Every element created here is added to and name-registered on this grid. The
                // edit branch also finds controls through it with FindName.
                var printGrid = GetPrintGrid();

                // 是否是中文
                bool isZhongwen = false;
                string barCodeText = barCodeModel.Content;
                // 判断是否是中文
                string pattern = @"[\u4e00-\u9fbb]";
                // The pattern matches any single character from U+4E00 to U+9FBB. One such
                // character makes the caption show Content as typed. Otherwise GetBarShowText
                // formats it from the bar type and StarCode. For example, "条码1" stays raw, while
                // "ABC123" goes through GetBarShowText.
                if (System.Text.RegularExpressions.Regex.IsMatch(barCodeModel.Content, pattern))
                {
                    isZhongwen = true;
                }
                if (!isZhongwen)
                {
                    // The formatted text is what gets measured below, so the control width follows
                    // the displayed caption, not the raw content.
                    barCodeText = GetBarShowText(barCodeModel.BarType.ToString(), barCodeModel.Content, barCodeModel.StarCode);
                }

                // The caption is measured in 黑体 at size 18, the same font and size the TextBlock
                // uses, so the measured width matches what will be drawn.
                Size textSize = GetFontSizeWidth(barCodeText, new FontFamily("黑体"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, 18);
                // 文本宽
                double barCodeWidth = textSize.Width;
                // 文本高 pt 基线
                double textHeight = (float)Math.Ceiling(textSize.Height);
                // 条码宽
                double itemWidth = 1;
                // The item width is an integer multiple of the scaled image width, just large
                // enough to fit the caption. For example, with a scaled image width of 150, a
                // caption of 120 gives Multiple 1 and width 150. A caption of 320 gives
                // ceil(320/150) = 3 and width 450.
                int Multiple = 1;// 最初倍数
                int MinMultiple = 1; // 最小倍数
                // 比较条码和文字
                if (barCodeWidth <= isource.Width * FontSizeScale)
                {
                    // When the caption fits, the scaled image width alone sets the item width.
                    itemWidth = isource.Width * FontSizeScale;
                    MinMultiple = Multiple = 1;
                }
                else
                {
                    // Math.Ceiling keeps the width at least as wide as the caption. MinMultiple
                    // records this smallest multiple, and the edit branch divides by it to get the
                    // width of one step.
                    MinMultiple = Multiple = Convert.ToInt32(Math.Ceiling(barCodeWidth / (isource.Width * FontSizeScale)));
                    itemWidth = isource.Width * FontSizeScale * Multiple;
                }
                // 新增
                if (!barCodeModel.IsAgain)
                {
                    // GetClearSelect runs on the print grid before the new item is built, selected
                    // and made the only entry in checkAllList.
                    GetClearSelect(printGrid, false);
                    System.Threading.Thread.Sleep(1);
                    // The timestamp, down to ten-thousandths of a second, is the shared suffix of
                    // the cc_, grid_, image_ and tx_ names. The 1 ms sleep above makes two quick
                    // calls less likely to produce the same suffix, which matters because
                    // RegisterName rejects a name that is already registered.
                    string name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    // The model's left/top set the initial position. Width and height come from
                    // the sizing above, and the right and bottom margins are replaced in the
                    // alignment region.
                    ContentControl cotCtr = new ContentControl
                    {
                        Margin = new Thickness(barCodeModel.left, barCodeModel.top, 0, 0),
                        Width = itemWidth,
                        Height = mm,
                        Name = "cc_" + ControlNameEnum.barCode.ToString() + "_" + name,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    };
                    // FindResource throws if DesignerItemStyle is not in the resource lookup path,
                    // so creation depends on that resource.
                    Style s = (Style)this.FindResource("DesignerItemStyle");
                    cotCtr.Style = s;
                    cotCtr.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    // The right button is routed to the same handler as the left button, so either
                    // click runs the same selection logic.
                    cotCtr.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    // 点宽
                    barCodeModel.PointWidth = itemWidth;
                    // 倍数
                    barCodeModel.Multiple = Multiple;
                    // MinMultiple starts equal to Multiple for a new item. The edit branch divides
                    // itemWidth by MinMultiple to get the step used when snapping resized widths.
                    barCodeModel.MinMultiple = Multiple;
                    // Storing the generated name on the model lets a later call with IsAgain set
                    // find this control through FindName.
                    barCodeModel.ControlName = cotCtr.Name;
                    // 附加数据
                    cotCtr.Tag = barCodeModel;
                    printGrid.Children.Add(cotCtr);
                    // Registering the name on printGrid is what lets printGrid.FindName resolve
                    // ControlName in the edit branch.
                    printGrid.RegisterName(cotCtr.Name, cotCtr);
                    // 设置条码和文字位置
                    Grid g = new Grid
                    {
                        Name = "grid_" + ControlNameEnum.barCode.ToString() + "_" + name,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    cotCtr.Content = g;
                    printGrid.RegisterName(g.Name, g);
                    #region 条码Image
                    Image image = new Image();
                    image.Name = "image_" + ControlNameEnum.barCode.ToString() + "_" + name;
                    image.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    // With Stretch.Fill the bitmap is scaled to whatever size the control gets, so
                    // width snapping and resizing stretch the bars rather than re-rendering them.
                    image.Stretch = Stretch.Fill;
                    image.Source = isource;
                    image.Tag = barcode;
                    // 预留出文字大小
                    image.Margin = new Thickness(0, 0, 0, textHeight + 2);
                    image.MouseLeftButtonDown += Image_MouseLeftButtonDown;
                    image.PreviewMouseRightButtonDown += Image_PreviewMouseRightButtonDown;
                    image.ContextMenu = (ContextMenu)this.FindResource("ContextMenu");

                    g.Children.Add(image);
                    printGrid.RegisterName(image.Name, image);
                    #endregion

                    #region 条码文字
                    TextBlock textfont = new TextBlock
                    {
                        Name = "tx_" + ControlNameEnum.barCode.ToString() + "_" + name,
                        FontSize = 18,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                        Padding = new Thickness(0, 0, 0, 0),
                        Height = textHeight,
                        Text = barCodeModel.Content,
                        Foreground = Brushes.Black,
                        FontFamily = new FontFamily("黑体"),
                        LineStackingStrategy = LineStackingStrategy.BlockLineHeight, // 底部对齐
                        // 这个属性才是行高
                        LineHeight = 18,
                        TextTrimming = TextTrimming.CharacterEllipsis
                    };
                    textfont.ContextMenu = (ContextMenu)this.FindResource("ContextMenu");
                    // The initializer set Text to the raw Content. Here it is replaced by the
                    // displayed caption, while the raw value is kept in the TextPropertyModel tag.
                    textfont.Text = barCodeText;
                    // 文本属性
                    TorveRex.TextPropertyModel textPro = new TorveRex.TextPropertyModel
                    {
                        // 文本条码中的文字是不管中英文都是18PT，与尺寸无关
                        FontSize = "18",
                        FontSizeZH = fsList[13].fontSizeZH,
                        barCodeText = barCodeModel.Content
                    };
                    // The TextPropertyModel tag is read back by the edit branch. Its FontSize
                    // string is parsed there to size the reserved caption band, and barCodeText is
                    // refreshed with the content.
                    textfont.Tag = textPro;
                    // 左右对齐 左对齐
                    if (barCodeModel.textAlign.Equals("0"))
                    {
                        // Codes "0" to "3" map to Left, Center, Right and Justify. Any other code
                        // leaves the TextBlock's default alignment.
                        textfont.TextAlignment = TextAlignment.Left;
                    }
                    else if (barCodeModel.textAlign.Equals("1"))
                    {
                        textfont.TextAlignment = TextAlignment.Center;
                    }
                    else if (barCodeModel.textAlign.Equals("2"))
                    {
                        textfont.TextAlignment = TextAlignment.Right;
                    }
                    else if (barCodeModel.textAlign.Equals("3"))
                    {
                        textfont.TextAlignment = TextAlignment.Justify;
                    }
                    // The caption is added after the image, so where the two overlap in the Grid
                    // the text is drawn on top.
                    g.Children.Add(textfont);
                    printGrid.RegisterName(textfont.Name, textfont);
                    // 是否显示文本
                    if (barCodeModel.DisplayText)
                    {
                        image.Margin = new Thickness(0, 0, 0, textHeight + 2);
                        textfont.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Hiding the caption also removes the reserved band, so the image fills
                        // the whole control height.
                        image.Margin = new Thickness(0, 0, 0, 0); ;
                        textfont.Visibility = Visibility.Collapsed;
                    }
                    #endregion
                    #region 设置对齐
                    double offsetX = cotCtr.Margin.Left;
                    double offsetY = cotCtr.Margin.Top;
                    // The selected label width is read as the text before the first 'm'. For
                    // example, "50mm" gives 50. double.Parse throws if that text is not numeric.
                    var lableWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                    // The label width in millimetres is converted to pixels so it can be compared
                    // with the tab control's actual size.
                    double Ylength = dpi.GetMmToPx(lableWidth);
                    if (isHorizontal) // 横向
                    {
                        var untvalue = -((tabControl_1.ActualHeight - Ylength) / 2);
                        cotCtr.Margin = new Thickness(offsetX, offsetY, 0, untvalue);
                    }
                    else
                    {
                        var untvalue = -((tabControl_1.ActualWidth - Ylength) / 2);
                        cotCtr.Margin = new Thickness(offsetX, offsetY, untvalue, 0);
                    }
                    // The right and bottom margins are rebuilt from maxContrSize, so the negated
                    // right margin equals maxContrSize minus left minus width, and likewise
                    // vertically. For example, with maxContrSize 2000, left 10 and width 150, the
                    // right margin is −1840.
                    cotCtr.Margin = new Thickness(cotCtr.Margin.Left, cotCtr.Margin.Top, -(maxContrSize - cotCtr.Margin.Left - cotCtr.Width), -(maxContrSize - cotCtr.Margin.Top - cotCtr.Height));
                    #endregion
                    #region 匹配导入Excel时 新建的控件需要这个标记，便于匹配控件和Excel列
                    // Only models that rendered successfully get a control-name to column-name
                    // entry, and only while importDic exists and colName is set. The column name
                    // is also kept on the inner Grid's Tag.
                    if (!barCodeModel.isColName)
                    {
                        // 不为无效障碍码
                        if (importDic != null && barCodeModel.colName != null)
                        {
                            // 匹配框架中，控件名称和Excel列名
                            importDic.Add(cotCtr.Name, barCodeModel.colName);
                            g.Tag = barCodeModel.colName;
                        }
                    }
                    #endregion
                    // 本次操作指向的控件
                    checkControlName = cotCtr.Name;
                    #region 设置多控件允许后的数组
                    // checkAllList is reset to hold exactly the new control, so multi-selection
                    // state never carries over into a creation.
                    if (checkAllList == null)
                    {
                        checkAllList = new List<string>();
                    }
                    else
                    {
                        checkAllList.Clear();
                    }
                    checkAllList.Add(cotCtr.Name);
                    #endregion
                    // 控件被选中
                    Selector.SetIsSelected(cotCtr, true);
                    SetAlignIsEnabled();
                    // 保存操作日志
                    CommandStack.AddUndo(cotCtr, CommandTypes.Add);
                    // SetDrag runs last, after the control is in the tree, selected and recorded
                    // for undo.
                    SetDrag();
                }
                else // 编辑状态
                {
                    // An empty ControlName, or a name that FindName cannot resolve, makes the edit
                    // branch do nothing.
                    if (barCodeModel.ControlName != "")
                    {
                        // 操作前值
                        double hLength = 0;
                        double vLength = 0;
                        double changeWidth = 0;
                        double changeHeight = 0;
                        double beforeRotate = 0;
                        // The existing control is looked up by the name stored on the model when
                        // it was created.
                        ContentControl cotCtrEdit = printGrid.FindName(barCodeModel.ControlName) as ContentControl;
                        if (cotCtrEdit != null)
                        {
                            bool isTextVisible = true;
                            string position = "0";
                            Grid g = cotCtrEdit.Content as Grid;
                            Image image = null;
                            TextBlock textfont = null;
                            if (g != null)
                            {
                                // Children are scanned by type, and if several Images or
                                // TextBlocks exist the last of each is used.
                                foreach (var o in g.Children)
                                {
                                    if (o is Image)
                                    {
                                        image = o as Image;
                                    }
                                    if (o is TextBlock)
                                    {
                                        textfont = o as TextBlock;
                                    }
                                }
                            }
                            // The old angle comes from the Grid's current LayoutTransform. It
                            // stays 0 when no RotateTransform is set.
                            var before = g.LayoutTransform as RotateTransform;
                            if (before != null)
                            {
                                beforeRotate = before.Angle;
                            }
                            // The absolute angle change decides the width/height swap at the end.
                            // For example, 90 to 0 gives 90, which swaps, while 270 to 90 gives
                            // 180, which does not.
                            int diffAngle = (int)Math.Abs(beforeRotate - barCodeModel.Rotate);
                            if (image != null)
                            {
                                image.Source = isource;
                            }
                            if (textfont != null)
                            {
                                string text = barCodeModel.Content;
                                if (!isZhongwen)
                                {
                                    text = GetBarShowText(barCodeModel.BarType.ToString(), barCodeModel.Content, barCodeModel.StarCode);
                                }
                                textfont.Text = text;
                                // The old visibility and alignment are captured before the new
                                // values are applied, so the undo entry can hold both states.
                                if (textfont.Visibility == Visibility.Visible)
                                {
                                    isTextVisible = true;
                                }
                                else
                                {
                                    isTextVisible = false;
                                }
                                // This is the reverse of the code mapping used on creation. It
                                // turns the current TextAlignment back into "0" to "3" as the old
                                // position code.
                                if (textfont.TextAlignment == TextAlignment.Left)
                                {
                                    position = "0";
                                }
                                if (textfont.TextAlignment == TextAlignment.Center)
                                {
                                    position = "1";
                                }
                                if (textfont.TextAlignment == TextAlignment.Right)
                                {
                                    position = "2";
                                }
                                if (textfont.TextAlignment == TextAlignment.Justify)
                                {
                                    position = "3";
                                }
                                // Only barCodeText is refreshed in the tag. FontSize keeps the
                                // value set at creation.
                                TorveRex.TextPropertyModel textF = textfont.Tag as TorveRex.TextPropertyModel;
                                if (textF != null)
                                {
                                    // 更新条码文本值
                                    textF.barCodeText = barCodeModel.Content;
                                    textfont.Tag = textF;
                                }
                                // 左右对齐 左对齐
                                if (barCodeModel.textAlign.Equals("0"))
                                {
                                    textfont.TextAlignment = TextAlignment.Left;
                                }
                                else if (barCodeModel.textAlign.Equals("1"))
                                {
                                    textfont.TextAlignment = TextAlignment.Center;
                                }
                                else if (barCodeModel.textAlign.Equals("2"))
                                {
                                    textfont.TextAlignment = TextAlignment.Right;
                                }
                                else if (barCodeModel.textAlign.Equals("3"))
                                {
                                    textfont.TextAlignment = TextAlignment.Justify;
                                }
                            }
                            // 是否显示文本
                            if (barCodeModel.DisplayText)
                            {
                                // When the tag is a TextPropertyModel, the reserved band becomes
                                // FontSize × FontSizeScale instead of the measured text height.
                                // For example, "18" gives 18 × FontSizeScale.
                                if (textfont.Tag is TorveRex.TextPropertyModel textF)
                                {
                                    // 更新条码文本值
                                    double fz = double.Parse(textF.FontSize) * FontSizeScale;
                                    textHeight = fz;
                                }
                                // The image's bottom margin is recomputed on every edit, so the
                                // band follows the current font-size rule.
                                image.Margin = new Thickness(0, 0, 0, textHeight + 2);
                                textfont.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                image.Margin = new Thickness(0, 0, 0, 0); ;
                                textfont.Visibility = Visibility.Collapsed;
                            }
                            // The deltas are new minus old. For example, Hlength 120 against an
                            // old left margin of 100 gives hLength 20.
                            hLength = barCodeModel.Hlength - cotCtrEdit.Margin.Left;
                            vLength = barCodeModel.Vlength - cotCtrEdit.Margin.Top;
                            // The control's left/top move to Hlength/Vlength only when no import
                            // mapping is active. Right and bottom margins are kept.
                            if (importDic == null)
                            {
                                if (isHorizontal)
                                {
                                    cotCtrEdit.Margin = new Thickness(barCodeModel.Hlength, barCodeModel.Vlength, cotCtrEdit.Margin.Right, cotCtrEdit.Margin.Bottom);
                                }
                                else
                                {
                                    cotCtrEdit.Margin = new Thickness(barCodeModel.Hlength, barCodeModel.Vlength, cotCtrEdit.Margin.Right, cotCtrEdit.Margin.Bottom);
                                }
                            }
                            // Rotation is applied as a LayoutTransform on the inner Grid, so
                            // layout measures the rotated extent, not just the rendered pixels.
                            RotateTransform rotate = new RotateTransform(barCodeModel.Rotate);
                            g.LayoutTransform = rotate;
                            // At 90 or 270 degrees the bar length runs along Height, so Elength is
                            // snapped and Wlength sets Width. For any other angle outside 0, 90,
                            // 180 and 270, neither branch runs and the size is unchanged.
                            if (barCodeModel.Rotate == 90 || barCodeModel.Rotate == 270)
                            {
                                // 右边滑块距离 大于条码宽度
                                if (barCodeModel.Elength > itemWidth)
                                {
                                    // The length is snapped to whole steps of itemWidth /
                                    // MinMultiple. For example, with width 450 and MinMultiple 3
                                    // the step is 150, and Elength 560 gives round(3.73) = 4, so
                                    // Height is 600. Math.Round rounds halves to even, so 2.5
                                    // steps becomes 2.
                                    int mu = Convert.ToInt32(Math.Round(barCodeModel.Elength / (itemWidth / (double)MinMultiple)));
                                    // height
                                    changeHeight = (mu * (itemWidth / (double)MinMultiple)) - cotCtrEdit.Height;
                                    // 设置宽度
                                    cotCtrEdit.Height = mu * (itemWidth / (double)MinMultiple);
                                }
                                else
                                {
                                    // height
                                    changeHeight = itemWidth - cotCtrEdit.Height;
                                    // 设置宽度
                                    cotCtrEdit.Height = itemWidth;
                                }
                                // width
                                changeWidth = barCodeModel.Wlength - cotCtrEdit.Width;
                                // 设置高度
                                cotCtrEdit.Width = barCodeModel.Wlength;
                            }
                            else if (barCodeModel.Rotate == 0 || barCodeModel.Rotate == 180)
                            {
                                // 右边滑块距离 大于条码宽度
                                if (barCodeModel.Wlength > itemWidth)
                                {
                                    // At 0 or 180 degrees the same snapping applies to Wlength
                                    // along Width. A Wlength no larger than itemWidth falls back
                                    // to itemWidth, so the item never gets narrower than one full
                                    // render width.
                                    int mu = Convert.ToInt32(Math.Round(barCodeModel.Wlength / (itemWidth / (double)MinMultiple)));
                                    // width
                                    changeWidth = (mu * (itemWidth / (double)MinMultiple)) - cotCtrEdit.Width;
                                    // 设置宽度
                                    cotCtrEdit.Width = mu * (itemWidth / (double)MinMultiple);
                                }
                                else
                                {
                                    // width
                                    changeWidth = itemWidth - cotCtrEdit.Width;
                                    // 设置宽度
                                    cotCtrEdit.Width = itemWidth;
                                }
                                // height
                                changeHeight = barCodeModel.Elength - cotCtrEdit.Height;
                                // 设置高度
                                cotCtrEdit.Height = barCodeModel.Elength;
                            }
                            // 点宽和倍数
                            barCodeModel.PointWidth = itemWidth;
                            // Multiple and MinMultiple are reset from this render, so the next
                            // edit snaps with the step just computed.
                            barCodeModel.Multiple = Multiple;
                            barCodeModel.MinMultiple = Multiple;
                            cotCtrEdit.Tag = barCodeModel;
                            // 适应纵向显示
                            if (diffAngle != 180 && diffAngle != 0)
                            {
                                // For a quarter-turn change the dimensions are swapped.
                                // ActualWidth and ActualHeight reflect the last completed layout
                                // pass, not the Width and Height assigned earlier in this call.
                                cotCtrEdit.Height = cotCtrEdit.ActualWidth;
                                cotCtrEdit.Width = cotCtrEdit.ActualHeight;
                            }
                            // When isUndo is true the edit is applied without adding an undo
                            // entry.
                            if (!isUndo)
                            {
                                // The entry targets the inner Grid. It carries the position and
                                // size deltas, the old and new angle, the old and new caption
                                // visibility, and the old and new alignment codes.
                                CommandStack.AddUndo(g, CommandTypes.EditBarCodeProperty, hLength, vLength, changeWidth, changeHeight, beforeRotate,
                                    barCodeModel.Rotate, isTextVisible, barCodeModel.DisplayText, position, barCodeModel.textAlign);
                            }
                        }

                    }
                }
            }
        }
        #endregion

        #region 绘制条形码
        /// <summary>
        /// Renders with CreaterBarCode4, passing the target height, target width and measured
        /// caption width, and takes the item width straight from the rendered image. Unlike
        /// GetBarCode2, it does not recompute Multiple or MinMultiple. It reuses the MinMultiple
        /// already stored on the model.
        /// </summary>
        private void GetBarCode(TorveRex.BarCodeModel barCodeModel, bool isUndo = false)
        {
            if (barCodeModel != null)
            {
                // 有修改控件
                Global.isEdit = true;

                string barcode = barCodeModel.FilePath;
                #region 比较宽度 
                // DPI  mm
                double mm = 15 * Global.dpiPara; // BarHeight mm
                // 是否是中文
                bool isZhongwen = false;
                string barCodeText = barCodeModel.Content;
                // 判断是否是中文
                string pattern = @"[\u4e00-\u9fbb]";
                // This uses the same U+4E00 to U+9FBB test as GetBarCode2. Only content without
                // such characters is reformatted by GetBarShowText.
                if (System.Text.RegularExpressions.Regex.IsMatch(barCodeModel.Content, pattern))
                {
                    isZhongwen = true;
                }
                if (!isZhongwen)
                {
                    barCodeText = GetBarShowText(barCodeModel.BarType.ToString(), barCodeModel.Content,barCodeModel.StarCode);
                }
                // Here only the measured width is used, and it is handed to the renderer. The
                // caption band height is fixed at 18 instead of the measured height.
                Size textSize = GetFontSizeWidth(barCodeText, new FontFamily("黑体"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, 18);
                // 文本宽
                double barCodeWidth = textSize.Width;
                // 文本高 pt 基线
                double textHeight = 18 ;
                // 条码宽
                double itemWidth = 1;
                // This initial value is replaced by the model's MinMultiple before any use.
                int MinMultiple = 1; // 最小倍数
                // 条码宽度（编辑时使用）
                double barWidth = 0;
                // When editing, the requested width and height from the model go to the renderer.
                // New items pass barWidth 0 and the default height.
                if (barCodeModel.IsAgain)
                {
                    barWidth = barCodeModel.Wlength;
                    mm = barCodeModel.Elength;
                }
                #endregion
                #region 画布绘制
                DPI dpi = new DPI();
                RenviRo.Tools.CreateBarCodeHelper bcZXing = new RenviRo.Tools.CreateBarCodeHelper();
                // A null result falls back to the placeholder below, exactly as in GetBarCode2.
                ImageSource isource = bcZXing.CreaterBarCode4(barCodeModel, mm, barWidth, barCodeWidth);
                #region 创建不了条码 可能条码内容格式错误
                if (isource == null)
                {
                    //图片
                    var img = new BitmapImage();
                    img.BeginInit();
                    img.UriSource = new Uri("pack://application:,,,/Image/invalid.png");
                    img.EndInit();
                    isource = img;
                    // 标识无效
                    barCodeModel.isColName = true;
                }
                #endregion
                // The print grid is fetched after rendering, for both the edit lookup and the
                // creation branch.
                var printGrid = GetPrintGrid();

                // 操作前值
                double hLength = 0;
                double vLength = 0;
                double changeWidth = 0;
                double changeHeight = 0;
                double beforeRotate = 0;
                // MinMultiple is taken from the model, which is set by GetBarCode2. The creation
                // branch here does not set it. It is the divisor for the snapping step below.
                MinMultiple = barCodeModel.MinMultiple;
                // itemWidth is the rendered image width with no FontSizeScale factor. It is used
                // both as the new control's width and as the base of the snapping step.
                itemWidth = isource.Width;
                // 编辑状态
                if (barCodeModel.IsAgain)
                {
                    if (barCodeModel.ControlName != "")
                    {
                        // The edit path finds the control by its stored name. An empty or
                        // unregistered name leaves everything as it was.
                        ContentControl cotCtrEdit = printGrid.FindName(barCodeModel.ControlName) as ContentControl;
                        if (cotCtrEdit != null)
                        {
                            bool isTextVisible = true;
                            string position = "0";
                            Grid g = cotCtrEdit.Content as Grid;
                            Image image = null;
                            TextBlock textfont = null;
                            if (g != null)
                            {
                                // As in GetBarCode2, the last Image and last TextBlock found among
                                // the Grid's children are the ones updated.
                                foreach (var o in g.Children)
                                {
                                    if (o is Image)
                                    {
                                        image = o as Image;
                                    }
                                    if (o is TextBlock)
                                    {
                                        textfont = o as TextBlock;
                                    }
                                }
                            }
                            // beforeRotate
                            var before = g.LayoutTransform as RotateTransform;
                            // The old angle defaults to 0 when the Grid has no RotateTransform,
                            // and diffAngle is measured from it.
                            if (before != null)
                            {
                                beforeRotate = before.Angle;
                            }
                            int diffAngle = (int)Math.Abs(beforeRotate - barCodeModel.Rotate);
                            if (image != null)
                            {
                                image.Source = isource;
                            }
                            if (textfont != null)
                            {
                                string text = barCodeModel.Content;
                                if (!isZhongwen)
                                {
                                    text = GetBarShowText(barCodeModel.BarType.ToString(), barCodeModel.Content, barCodeModel.StarCode);
                                }
                                textfont.Text = text;
                                // The old visibility and alignment code are captured before being
                                // overwritten, for the undo entry.
                                if (textfont.Visibility == Visibility.Visible)
                                {
                                    isTextVisible = true;
                                }
                                else
                                {
                                    isTextVisible = false;
                                }
                                if (textfont.TextAlignment == TextAlignment.Left)
                                {
                                    position = "0";
                                }
                                if (textfont.TextAlignment == TextAlignment.Center)
                                {
                                    position = "1";
                                }
                                if (textfont.TextAlignment == TextAlignment.Right)
                                {
                                    position = "2";
                                }
                                if (textfont.TextAlignment == TextAlignment.Justify)
                                {
                                    position = "3";
                                }
                                // Only the stored raw content in the tag is refreshed. The tag's
                                // FontSize stays as it was when the item was created.
                                TorveRex.TextPropertyModel textF = textfont.Tag as TorveRex.TextPropertyModel;
                                if (textF != null)
                                {
                                    // 更新条码文本值
                                    textF.barCodeText = barCodeModel.Content;
                                    textfont.Tag = textF;
                                }
                                // 左右对齐 左对齐
                                if (barCodeModel.textAlign.Equals("0"))
                                {
                                    textfont.TextAlignment = TextAlignment.Left;
                                }
                                else if (barCodeModel.textAlign.Equals("1"))
                                {
                                    textfont.TextAlignment = TextAlignment.Center;
                                }
                                else if (barCodeModel.textAlign.Equals("2"))
                                {
                                    textfont.TextAlignment = TextAlignment.Right;
                                }
                                else if (barCodeModel.textAlign.Equals("3"))
                                {
                                    textfont.TextAlignment = TextAlignment.Justify;
                                }
                            }
                            // 是否显示文本
                            if (barCodeModel.DisplayText)
                            {
                                // If the tag is missing, the band stays at the fixed 18. Otherwise
                                // it is the tag's FontSize × FontSizeScale.
                                if (textfont.Tag is TorveRex.TextPropertyModel textF)
                                {
                                    // 更新条码文本值
                                    double fz = double.Parse(textF.FontSize) * FontSizeScale;
                                    textHeight = fz;
                                }
                                image.Margin = new Thickness(0, 0, 0, textHeight + 2);
                                textfont.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                image.Margin = new Thickness(0, 0, 0, 0); ;
                                textfont.Visibility = Visibility.Collapsed;
                            }
                            // The position deltas are computed before the margin changes, so the
                            // undo entry holds how far the item moved.
                            hLength = barCodeModel.Hlength - cotCtrEdit.Margin.Left;
                            vLength = barCodeModel.Vlength - cotCtrEdit.Margin.Top;
                            if (importDic == null)
                            {
                                if (isHorizontal)
                                {
                                    cotCtrEdit.Margin = new Thickness(barCodeModel.Hlength, barCodeModel.Vlength, cotCtrEdit.Margin.Right, cotCtrEdit.Margin.Bottom);
                                }
                                else
                                {
                                    cotCtrEdit.Margin = new Thickness(barCodeModel.Hlength, barCodeModel.Vlength, cotCtrEdit.Margin.Right, cotCtrEdit.Margin.Bottom);
                                }
                            }
                            RotateTransform rotate = new RotateTransform(barCodeModel.Rotate);
                            g.LayoutTransform = rotate;
                            // The snapping works as in GetBarCode2, but the step is the rendered
                            // width divided by the stored MinMultiple. For example, width 600 with
                            // MinMultiple 2 gives a step of 300, and Elength 700 gives round(2.33)
                            // = 2, so Height is 600.
                            if (barCodeModel.Rotate == 90 || barCodeModel.Rotate == 270)
                            {
                                // 右边滑块距离 大于条码宽度
                                if (barCodeModel.Elength > itemWidth)
                                {
                                    int mu = Convert.ToInt32(Math.Round(barCodeModel.Elength / (itemWidth / MinMultiple)));
                                    // height
                                    changeHeight = (mu * (itemWidth / MinMultiple)) - cotCtrEdit.Height;
                                    // 设置宽度
                                    cotCtrEdit.Height = mu * (itemWidth / MinMultiple);
                                }
                                else
                                {
                                    // height
                                    changeHeight = itemWidth - cotCtrEdit.Height;
                                    // 设置宽度
                                    cotCtrEdit.Height = itemWidth;
                                }
                                // width
                                changeWidth = barCodeModel.Wlength - cotCtrEdit.Width;
                                // 设置高度
                                cotCtrEdit.Width = barCodeModel.Wlength;
                            }
                            else if (barCodeModel.Rotate == 0 || barCodeModel.Rotate == 180)
                            {
                                // 右边滑块距离 大于条码宽度
                                if (barCodeModel.Wlength > itemWidth)
                                {
                                    // The same snapping is applied to Wlength along Width for 0 or
                                    // 180 degrees. Height then takes Elength unchanged.
                                    int mu = Convert.ToInt32(Math.Round(barCodeModel.Wlength / (itemWidth / MinMultiple)));
                                    // width
                                    changeWidth = (mu * (itemWidth / MinMultiple)) - cotCtrEdit.Width;
                                    // 设置宽度
                                    cotCtrEdit.Width = mu * (itemWidth / MinMultiple);
                                }
                                else
                                {
                                    // width
                                    changeWidth = itemWidth - cotCtrEdit.Width;
                                    // 设置宽度
                                    cotCtrEdit.Width = itemWidth;
                                }
                                // height
                                changeHeight = barCodeModel.Elength - cotCtrEdit.Height;
                                // 设置高度
                                cotCtrEdit.Height = barCodeModel.Elength;
                            }
                            // 放大倍数 * 之前文字宽 / 倍数 = 现在文字宽
                            barCodeModel.PointWidth = barCodeModel.MinMultiple * (isource.Width / (double)barCodeModel.Multiple);
                            // The new PointWidth scales the rendered width by MinMultiple /
                            // Multiple. For example, MinMultiple 2, Multiple 4 and a rendered
                            // width of 600 give 2 × 150 = 300.
                            cotCtrEdit.Tag = barCodeModel;
                            // 适应纵向显示
                            if (diffAngle != 180 && diffAngle != 0)
                            {
                                // Only a change by an odd multiple of 90 degrees swaps the sides,
                                // using the last laid-out sizes.
                                cotCtrEdit.Height = cotCtrEdit.ActualWidth;
                                cotCtrEdit.Width = cotCtrEdit.ActualHeight;
                            }
                            // Replays with isUndo set skip the undo record. All other edits record
                            // before and after values.
                            if (!isUndo)
                            {
                                CommandStack.AddUndo(g, CommandTypes.EditBarCodeProperty, hLength, vLength, changeWidth, changeHeight, beforeRotate, 
                                    barCodeModel.Rotate, isTextVisible, barCodeModel.DisplayText, position, barCodeModel.textAlign);
                            }
                        }
                    }
                }
                else
                {
                    // The creation branch follows GetBarCode2, except that width and height come
                    // straight from the rendered image and the default height.
                    GetClearSelect(printGrid, false);
                    System.Threading.Thread.Sleep(1);
                    // The timestamp suffix has to be unique, because every name built from it is
                    // registered on printGrid.
                    string name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");

                    // A new control starts exactly as large as the rendered image wide and mm
                    // high, with no rounding to multiples.
                    ContentControl cotCtr = new ContentControl
                    {
                        Margin = new Thickness(barCodeModel.left, barCodeModel.top, 0, 0),
                        Width = itemWidth,
                        Height = mm,
                        Name = "cc_" + ControlNameEnum.barCode.ToString() + "_" + name,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    };
                    Style s = (Style)this.FindResource("DesignerItemStyle");
                    cotCtr.Style = s;
                    cotCtr.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    cotCtr.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    // 点宽
                    barCodeModel.PointWidth = itemWidth;
                    // Only PointWidth and ControlName are written to the model here. Multiple and
                    // MinMultiple keep whatever values the model already had.
                    barCodeModel.ControlName = cotCtr.Name;
                    // 附加数据
                    cotCtr.Tag = barCodeModel;
                    printGrid.Children.Add(cotCtr);
                    printGrid.RegisterName(cotCtr.Name, cotCtr);
                    // 设置条码和文字位置
                    Grid g = new Grid
                    {
                        Name = "grid_" + ControlNameEnum.barCode.ToString() + "_" + name,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    cotCtr.Content = g;
                    printGrid.RegisterName(g.Name, g);

                    #region 条码Image
                    Image image = new Image();
                    image.Name = "image_" + ControlNameEnum.barCode.ToString() + "_" + name;
                    image.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    // Fill stretches the rendered bitmap to the control, so later width snapping
                    // scales the bars.
                    image.Stretch = Stretch.Fill;
                    image.Source = isource;
                    image.Tag = barcode;
                    // 预留出文字大小
                    image.Margin = new Thickness(0, 0, 0, textHeight + 2);
                    image.MouseLeftButtonDown += Image_MouseLeftButtonDown;
                    image.PreviewMouseRightButtonDown += Image_PreviewMouseRightButtonDown;
                    image.ContextMenu = (ContextMenu)this.FindResource("ContextMenu");
                    g.Children.Add(image);
                    printGrid.RegisterName(image.Name, image);
                    #endregion
                    #region 条码文字
                    // The TextBlock height equals the fixed 18 band, and LineHeight with
                    // BlockLineHeight pins the line to that height.
                    TextBlock textfont = new TextBlock
                    {
                        Name = "tx_" + ControlNameEnum.barCode.ToString() + "_" + name,
                        FontSize = 18,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                        Padding = new Thickness(0, 0, 0, 0),
                        Height = textHeight,
                        Text = barCodeModel.Content,
                        Foreground = Brushes.Black,
                        FontFamily = new FontFamily("黑体"),
                        LineStackingStrategy = LineStackingStrategy.BlockLineHeight, // 底部对齐
                        // 这个属性才是行高
                        LineHeight = 18,
                        TextTrimming = TextTrimming.CharacterEllipsis
                    };
                    textfont.ContextMenu = (ContextMenu)this.FindResource("ContextMenu");
                    // The displayed text replaces the raw Content set in the initializer, while
                    // the tag keeps the raw value.
                    textfont.Text = barCodeText;
                    // 文本属性
                    TorveRex.TextPropertyModel textPro = new TorveRex.TextPropertyModel
                    {
                        // 文本条码中的文字是不管中英文都是18PT，与尺寸无关
                        FontSize = "18",
                        FontSizeZH = fsList[13].fontSizeZH,
                        barCodeText = barCodeModel.Content
                    };
                    // The tag's FontSize "18" is what the edit branch parses to size the caption
                    // band.
                    textfont.Tag = textPro;
                    // 左右对齐 左对齐
                    if (barCodeModel.textAlign.Equals("0"))
                    {
                        // Alignment codes "0" to "3" map in the same order as in GetBarCode2.
                        // Unknown codes leave the default.
                        textfont.TextAlignment = TextAlignment.Left;
                    }
                    else if (barCodeModel.textAlign.Equals("1"))
                    {
                        textfont.TextAlignment = TextAlignment.Center;
                    }
                    else if (barCodeModel.textAlign.Equals("2"))
                    {
                        textfont.TextAlignment = TextAlignment.Right;
                    }
                    else if (barCodeModel.textAlign.Equals("3"))
                    {
                        textfont.TextAlignment = TextAlignment.Justify;
                    }
                    // The caption goes in after the image and is registered under the tx_ name.
                    g.Children.Add(textfont);
                    printGrid.RegisterName(textfont.Name, textfont);
                    // 是否显示文本
                    if (barCodeModel.DisplayText)
                    {
                        image.Margin = new Thickness(0, 0, 0, textHeight + 2);
                        textfont.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        image.Margin = new Thickness(0, 0, 0, 0); ;
                        textfont.Visibility = Visibility.Collapsed;
                    }
                    #endregion
                    #region 设置对齐
                    double offsetX = cotCtr.Margin.Left;
                    double offsetY = cotCtr.Margin.Top;
                    // The label width is parsed from the combo text before the first 'm' and
                    // converted to pixels.
                    var lableWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                    double Ylength = dpi.GetMmToPx(lableWidth);

                    if (isHorizontal) // 横向
                    {
                        var untvalue = -((tabControl_1.ActualHeight - Ylength) / 2);
                        cotCtr.Margin = new Thickness(offsetX, offsetY, 0, untvalue);
                    }
                    else
                    {
                        var untvalue = -((tabControl_1.ActualWidth - Ylength) / 2);
                        cotCtr.Margin = new Thickness(offsetX, offsetY, untvalue, 0);
                    }
                    // As in GetBarCode2, the right and bottom margins are rebuilt so each negated
                    // margin equals maxContrSize minus the control's offset and size on that axis.
                    cotCtr.Margin = new Thickness(cotCtr.Margin.Left, cotCtr.Margin.Top, -(maxContrSize - cotCtr.Margin.Left - cotCtr.Width), -(maxContrSize - cotCtr.Margin.Top - cotCtr.Height));
                    #endregion
                    #region 匹配导入Excel时 新建的控件需要这个标记，便于匹配控件和Excel列
                    // The import mapping is added only for a valid render with an active importDic
                    // and a column name, and the column name is kept on the Grid's Tag.
                    if (!barCodeModel.isColName)
                    {
                        // 不为无效障碍码
                        if (importDic != null && barCodeModel.colName != null)
                        {
                            // 匹配框架中，控件名称和Excel列名
                            importDic.Add(cotCtr.Name, barCodeModel.colName);
                            g.Tag = barCodeModel.colName;
                        }
                    }
                    #endregion
                    // 本次操作指向的控件
                    checkControlName = cotCtr.Name;
                    #region 设置多控件允许后的数组
                    // The selection list is cleared or created so that it holds only the new
                    // control.
                    if (checkAllList == null)
                    {
                        checkAllList = new List<string>();
                    }
                    else
                    {
                        checkAllList.Clear();
                    }
                    checkAllList.Add(cotCtr.Name);
                    #endregion
                    // 控件被选中
                    Selector.SetIsSelected(cotCtr, true);
                    SetAlignIsEnabled();
                    // 保存操作日志
                    CommandStack.AddUndo(cotCtr, CommandTypes.Add);
                    // Dragging is set up after selection and the Add undo entry, matching the
                    // order in GetBarCode2.
                    SetDrag();
                }
                #endregion
            }
        }
        #endregion
    }
}
