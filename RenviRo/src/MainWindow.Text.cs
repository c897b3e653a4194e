/*
 * Builds one editable text item on the print design grid from a location model and a text model.
 * The chain is a ContentControl with the designer style, holding a Grid, holding a QuinTextBox
 * whose inner TextBox and TextBlock are found by name. Both methods take the same path: stamp
 * unique names, correct position and size for rotation, resolve the font size, copy text and
 * formatting, merge any sequence-number data into the shared dtSource table and record the
 * control's column in importDic, map an Excel column if one is given, adjust for paste mode, and
 * finally push an Add undo entry. SetWordForV1_2 follows the same path but sets the font size on
 * the QuinTextBox directly, does not size fixed-text items, and never falls back to placeholder
 * text.
 */
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DrawingGrid = System.Windows.Controls.Grid;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 设置区

        #region 文本区

        /// <summary>
        /// 画字非模板设置
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="textInfoModel"></param>
        /// <param name="isParse"></param>
        /// <param name="columnsDic"></param>
        private void SetWordForV1(LocationModel locationModel, TextInfoModel textInfoModel, bool isParse = false, Dictionary<int, string> columnsDic = null)
        {
            isNewWord = false;
            DrawingGrid drawGrid = GetPrintGrid();
            // The pause comes right before the timestamp that names every control built below;
            // RegisterName rejects a name already in the same scope, so two items given the same
            // stamp would fail.
            Thread.Sleep(1);
            // The stamp has ten-thousandths of a second, e.g. 2024-style digits ending in ffff,
            // and the suffix is shared by the cc_, grid_ and text_ names of one item.
            string dateStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            int num = 0;
            int num1 = 0;
            //不修改TextBox的Margin 生成附属互动类
            ContentControl cc = new ContentControl
            {
                Name = "cc_" + ControlNameEnum.text.ToString() + "_" + dateStr,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Padding = new Thickness(0),
                Width = locationModel.width
            };
            Style thumbStyle2 = (Style)FindResource("DesignerItemStyle");
            cc.Style = thumbStyle2;
            // The right-button preview is routed to the same left-button handler, so a right click
            // goes through the same handler as a left click before the context menu opens.
            cc.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            cc.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            drawGrid.Children.Add(cc);
            // Registering on drawGrid lets the item be found later by name through
            // drawGrid.FindName.
            drawGrid.RegisterName(cc.Name, cc);
            double left = cc.Margin.Left;
            double top = cc.Margin.Top;
            // Margin and ActualWidth/ActualHeight are still 0 here because no layout pass has run,
            // so with maxContrSize 5000 this gives Thickness(x, y, -5000, -5000). A negative right
            // or bottom margin gives the left/top aligned control that much extra room past the
            // grid edge, so the grid's size does not squeeze it.
            cc.Margin = new Thickness(locationModel.x, locationModel.y, -(maxContrSize - left - cc.ActualWidth), -(maxContrSize - top - cc.ActualHeight));

            Grid gg = new Grid
            {
                Name = "grid_" + ControlNameEnum.text.ToString() + "_" + dateStr,
                Margin = new Thickness(0),
                Background = Brushes.Transparent
            };
            cc.Content = gg;
            // The inner grid is registered in cc's own name scope, not drawGrid's, so it is found
            // through cc.FindName.
            cc.RegisterName(gg.Name, gg);
            //定义文本框边距，与当前QUIN无关，边距影响文本框渲染和QUIN内部文本框的排版

            double margLeft = 0;
            double margTop = 0;

            //旋转对打印位置的影响纠正，默认0度
            if (locationModel.rotateAngle == 0)
            {
                // Angle 0: the position is shifted back by the blank and paper margins, e.g. x
                // 120, dBlankPX 8, y 60, PaperMargin 10 give margLeft 112 and margTop 50. Height
                // is only fixed for fixed-size text; otherwise it stays automatic so the box grows
                // with its lines.
                margLeft = locationModel.x - dBlankPX;
                margTop = locationModel.y - PaperMargin + num;
                cc.Width = locationModel.width - num1;
                if (textInfoModel.bFixedText)
                {
                    cc.Height = locationModel.height;
                }
            }
            else if (locationModel.rotateAngle == 90)
            {
                // Because the rotation below is a LayoutTransform, at 90 and 270 degrees the lines
                // run along the container's height, so these branches set Height from the model
                // and leave Width automatic (NaN) unless the text is fixed-size.
                margLeft = locationModel.x - dBlankPX - num;
                margTop = locationModel.y - PaperMargin;
                cc.Width = double.NaN;
                cc.Height = locationModel.height + 2 * num - num1;
                if (textInfoModel.bFixedText)
                {
                    cc.Width = locationModel.width;
                }
            }
            else if (locationModel.rotateAngle == 180)
            {
                // Any angle other than 0, 90, 180 or 270 matches no branch, leaving margLeft and
                // margTop at 0, so such an item is placed at the grid's top-left corner.
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    margLeft = locationModel.x - dBlankPX - num + num1;
                }
                else
                {
                    margLeft = locationModel.x - dBlankPX - num + num1;
                }
                margTop = locationModel.y - PaperMargin;
                cc.Width = locationModel.width - num1;
                if (textInfoModel.bFixedText)
                {
                    cc.Height = locationModel.height;
                }
            }
            else if (locationModel.rotateAngle == 270)
            {
                margLeft = locationModel.x - dBlankPX - num;
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    margTop = locationModel.y - PaperMargin + num1;
                }
                else
                {
                    margTop = locationModel.y - PaperMargin + num1;
                }
                cc.Width = double.NaN;
                cc.Height = locationModel.height + 2 * num - num1;
                if (textInfoModel.bFixedText)
                {
                    cc.Width = locationModel.width;
                }
            }
            // The extra room of maxContrSize goes below the item in horizontal layout and to its
            // right otherwise.
            if (isHorizontal)
            {
                cc.Margin = new Thickness(margLeft, margTop, 0, -maxContrSize);
            }
            else
            {
                cc.Margin = new Thickness(margLeft, margTop, -maxContrSize, 0);
            }
            cc.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            TextPropertyModel tpshort = new TextPropertyModel();
            double yyk = 21;
            string fontsize = textInfoModel.fontSize;
            // A positive integer size wins outright; otherwise the string size is converted to the
            // form fsList is keyed by, and 21 is the size used if no fsList entry matches.
            if (textInfoModel.fontIntSize > 0)
            {
                yyk = textInfoModel.fontIntSize;
            }
            else
            {
                if (Global.QuinLanguage != "zh-cn")
                {
                    if (!textInfoModel.fontSize.Contains("pt"))
                    {
                        // Outside zh-cn a size without "pt" is looked up by value and replaced by
                        // its key. If no value matches, FirstOrDefault returns a default pair
                        // whose key is null, so fontSize becomes null.
                        fontsize = Global.fontSizeDic.FirstOrDefault(q => q.Value == textInfoModel.fontSize).Key;
                    }
                }
                else
                {
                    //中文下，点转单位
                    if (textInfoModel.fontSize.Contains("pt"))
                    {
                        // In zh-cn a size containing "pt" is used as a key and replaced by its
                        // value; a key missing from fontSizeDic throws KeyNotFoundException here.
                        fontsize = Global.fontSizeDic[textInfoModel.fontSize];
                    }
                }
                textInfoModel.fontSize = fontsize;
                // The converted string is written back into the model, so the caller's
                // TextInfoModel holds the converted form after this call.
                FontSizeModel fon = fsList.Find(o => o.fontSizeZH == textInfoModel.fontSize);
                if (fon != null)
                {
                    //设置文字相关
                    tpshort.FontSize = (Convert.ToInt32(fon.fontSize * Global.dpiPara)).ToString();
                    tpshort.FontSizeZH = textInfoModel.fontSize;
                    // Convert.ToInt32 rounds to the nearest integer with halves going to even,
                    // e.g. 12 × 1.25 gives 15, while 11 × 1.5 = 16.5 gives 16.
                    yyk = Convert.ToInt32(fon.fontSize * Global.dpiPara);
                }
            }

            // FontSize is taken from yyk, so it is the integer size, the converted fsList size, or
            // 21.
            QuinTextBox qt = new QuinTextBox
            {
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Name = "text_" + ControlNameEnum.text.ToString() + "_" + dateStr,
                FontSize = yyk,
                FontFamily = new FontFamily(textInfoModel.fontName)
            };
            qt.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            qt.PreviewMouseRightButtonDown += QuinText_PreviewMouseRightButtonDown;
            // tpinfo records yyk and the current font combo box text, but cc.Tag is set again to
            // tpshort further down, so tpshort is the value left on the control when the method
            // returns.
            TextPropertyModel tpinfo = new TextPropertyModel();
            tpinfo.FontSize = yyk.ToString();
            tpinfo.FontSizeZH = cb_FontSize.Text;
            cc.Tag = tpinfo;
            gg.Children.Add(qt);
            gg.RegisterName(qt.Name, qt);


            // The editable TextBox and the TextBlock label are named parts of the QuinTextBox;
            // they are looked up by CustomNameEnum names.
            TextBox tb = qt.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
            RotateTransform rt = new RotateTransform(locationModel.rotateAngle);
            // The rotation is applied as a layout transform on the QuinTextBox, not on cc, so cc's
            // margins above place the already-rotated box.
            qt.LayoutTransform = rt;
            if (!string.IsNullOrWhiteSpace(textInfoModel.text))
            {
                // "\\r" is the two characters backslash and r, so a stored "A\rB" becomes A, a
                // CRLF, then B; the converted text is also written back into the model.
                if (textInfoModel.text.Contains("\\r"))
                {
                    textInfoModel.text = textInfoModel.text.Replace("\\r", "\r\n");
                }
                tb.Text = textInfoModel.text;
            }
            // The placeholder is used only when the real text is null, empty or whitespace; it
            // goes into the TextBox but not into the label, which keeps the original text.
            if (string.IsNullOrWhiteSpace(textInfoModel.text) && !string.IsNullOrWhiteSpace(textInfoModel.placeholderText))
            {
                if (textInfoModel.placeholderText.Contains("\\r"))
                {
                    tb.Text = textInfoModel.placeholderText.Replace("\\r", "\r\n");
                }
                else
                {
                    tb.Text = textInfoModel.placeholderText;
                }
            }
            tb.TextChanged += TextBox_TextChanged;
            tb.GotFocus += TextBox_GotFocus;
            tb.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
            TextBlock tbk = qt.FindName(CustomNameEnum.label.ToString()) as TextBlock;
            tbk.Text = textInfoModel.text;
            if (textInfoModel.bold) tb.FontWeight = FontWeights.Bold;
            if (textInfoModel.underline) tb.TextDecorations = TextDecorations.Underline;
            if (textInfoModel.italic) tb.FontStyle = FontStyles.Italic;
            // Any alignment value other than the three named ones falls through to Justify.
            if (textInfoModel.aligment == (int)TextAlignEnum.文字左对齐) tb.TextAlignment = TextAlignment.Left; else if (textInfoModel.aligment == (int)TextAlignEnum.文字居中) tb.TextAlignment = TextAlignment.Center; else if (textInfoModel.aligment == (int)TextAlignEnum.文字右对齐) tb.TextAlignment = TextAlignment.Right; else tb.TextAlignment = TextAlignment.Justify;
            if (textInfoModel.blackBackground)
            {
                tb.Background = Brushes.Black;
                tb.Foreground = Brushes.White;
            }

            // A non-blank number turns the item into a sequence field: its values come from
            // GetVariableData, the TextBox becomes read-only, and the values are merged as one new
            // column of the shared dtSource table.
            if (!string.IsNullOrWhiteSpace(textInfoModel.number))
            {
                SequenceTextModel sm = new SequenceTextModel();
                sm.GoalText = textInfoModel.number;
                sm.ControlName = cc.Name;
                sm.IsSet = true;
                sm.SelfGrowth = textInfoModel.autoAddNumber;
                sm.SelfGrowthCount = textInfoModel.autoAddCount;
                sm.SourceText = textInfoModel.text;
                AotuAddTextHelper ah = new AotuAddTextHelper();
                DataTable dataList = ah.GetVariableData(sm);
                tpshort.GoalText = textInfoModel.number;
                tpshort.SelfGrowth = textInfoModel.autoAddNumber;
                tpshort.SelfGrowthCount = textInfoModel.autoAddCount;
                tpshort.SourceText = textInfoModel.text;
                tb.IsReadOnly = true;
                // On the first sequence item the whole table is copied and its last column is
                // renamed by position, e.g. a two-column result gets "C1".
                if (dtSource == null)
                {
                    dtSource = dataList.Copy();
                    dtSource.Columns[dtSource.Columns.Count - 1].ColumnName = "C" + (dtSource.Columns.Count - 1).ToString();
                }
                else
                {
                    // Later items add a column named by the current count, e.g. with 3 columns
                    // "C3" is added; after the add the count is 4, so "C" + (4 - 1) below names
                    // the same "C3" column.
                    dtSource.Columns.Add("C" + dtSource.Columns.Count.ToString());
                    int mx = dataList.Rows.Count;
                    for (int my = 0; my < mx; my++)
                    {
                        // Rows are matched by index. Existing rows take column 1 of the new data,
                        // extra rows are appended with column 0 as their key, and existing rows
                        // past the new data's length keep DBNull in the new column.
                        if (my <= dtSource.Rows.Count - 1)
                        {
                            dtSource.Rows[my]["C" + (dtSource.Columns.Count - 1).ToString()] = dataList.Rows[my][1].ToString();
                        }
                        else
                        {
                            DataRow dr = dtSource.NewRow();
                            dr[0] = dataList.Rows[my][0];
                            dr["C" + (dtSource.Columns.Count - 1).ToString()] = dataList.Rows[my][1].ToString();
                            // Adding dr.ItemArray adds a new row built from the values of dr.
                            dtSource.Rows.Add(dr.ItemArray);
                        }
                    }
                }
                if (importDic == null)
                {
                    importDic = new Dictionary<string, string>();
                }
                // Add throws on a duplicate key; cc.Name carries a fresh timestamp, so this is the
                // first entry for the control.
                importDic.Add(cc.Name, "C" + (dtSource.Columns.Count - 1).ToString());
            }
            if (dsSource != null)
            {
                if (columnsDic != null)
                {
                    if (!string.IsNullOrWhiteSpace(textInfoModel.excelColumn))
                    {
                        // excelColumn must parse as an integer (FormatException otherwise) and be
                        // a key of columnsDic (KeyNotFoundException otherwise).
                        string bc = columnsDic[Convert.ToInt32(textInfoModel.excelColumn)];
                        if (importDic == null)
                        {
                            importDic = new Dictionary<string, string>();
                        }

                        // The indexer assigns rather than adds, so when an item has both a number
                        // and an Excel column, the Excel column replaces the "C" column recorded
                        // above.
                        importDic[cc.Name] = bc;
                    }
                }
            }
            cc.Tag = tpshort;
            //form解析区
            if (isParse)
            {
                // Paste or parse mode replaces the rotation-based placement: the item is offset by
                // 5 px per PasteNum and given 10 px of extra width when the printer is not
                // heat-sensitive.
                cc.Width = locationModel.width;
                if (!Global.printerInfoModel.supportHeatSensitive)
                {
                    cc.Width += 10;
                }
                // With x 100, y 40, PasteNum 2, Width 200 and maxContrSize 5000 this gives
                // Thickness(110, 50, 200 + 110 + 20 - 5000 = -4670, 50 + 20 - 5000 = -4930).
                cc.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum, cc.Width + (locationModel.x + 5 * PasteNum) + 20 - maxContrSize, (locationModel.y + 5 * PasteNum) + 20 - maxContrSize);
                // The existing selection is cleared before the new item is made the single
                // selected control below.
                GetClearSelect(drawGrid, false);
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    if (locationModel.rotateAngle == 0 || locationModel.rotateAngle == 180)
                    {
                        if (!Double.IsNaN(cc.Height))
                        {
                            cc.Width = locationModel.width;
                            cc.Height = Double.NaN;
                        }
                        // For heat-sensitive printers at 0 or 180 degrees the outcome is width
                        // from the model, with height from the model for fixed text and automatic
                        // height otherwise.
                        if (textInfoModel.bFixedText)
                        {
                            cc.Width = locationModel.width;
                            cc.Height = locationModel.height;
                        }
                        else
                        {
                            cc.Width = locationModel.width;
                            cc.Height = Double.NaN;
                        }
                    }
                    else if(locationModel.rotateAngle == 90 ||locationModel.rotateAngle == 270)
                    {
                        if (!Double.IsNaN(cc.Width))
                        {
                            cc.Height = locationModel.height;
                            cc.Width = Double.NaN;
                        }
                        // At 90 or 270 degrees the roles swap: height from the model, with width
                        // from the model for fixed text and automatic width otherwise.
                        if (textInfoModel.bFixedText)
                        {
                            cc.Height = locationModel.height;
                            cc.Width = locationModel.width;
                        }
                        else
                        {
                            cc.Height = locationModel.height;
                            cc.Width = Double.NaN;
                        }
                    }
                  
                }
                // The new item becomes the checked control and the only entry in checkAllList;
                // checkAllList is left null if it was null.
                checkControlName = cc.Name;
                if (checkAllList != null)
                {
                    checkAllList.Clear(); checkAllList.Add(cc.Name);
                }
            }
            // The undo entry is pushed only after the item is fully built, registered and tagged,
            // and SetDrag runs after it.
            CommandStack.AddUndo(cc, CommandTypes.Add);
            SetDrag();
        }

        /// <summary>
        /// 画字设置1.2
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="textInfoModel"></param>
        private void SetWordForV1_2(LocationModel locationModel, TextInfoModel textInfoModel, bool isParse = false, Dictionary<int, string> columnsDic = null)
        {
            // Same opening as SetWordForV1: a one-millisecond pause, a timestamp suffix shared by
            // the three control names, and a cc registered on drawGrid with margins of
            // -maxContrSize.
            isNewWord = false;
            DrawingGrid drawGrid = GetPrintGrid();
            Thread.Sleep(1);
            string dateStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            int num = 0;
            int num1 = 0;
            //不修改TextBox的Margin 生成附属互动类
            ContentControl cc = new ContentControl
            {
                Name = "cc_" + ControlNameEnum.text.ToString() + "_" + dateStr,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Padding = new Thickness(0),
                Width = locationModel.width
            };
            Style thumbStyle2 = (Style)FindResource("DesignerItemStyle");
            cc.Style = thumbStyle2;
            cc.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            cc.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            drawGrid.Children.Add(cc);
            drawGrid.RegisterName(cc.Name, cc);
            double left = cc.Margin.Left;
            double top = cc.Margin.Top;
            cc.Margin = new Thickness(locationModel.x, locationModel.y, -(maxContrSize - left - cc.ActualWidth), -(maxContrSize - top - cc.ActualHeight));

            Grid gg = new Grid
            {
                Name = "grid_" + ControlNameEnum.text.ToString() + "_" + dateStr,
                Margin = new Thickness(0),
                Background = Brushes.Transparent
            };
            cc.Content = gg;
            cc.RegisterName(gg.Name, gg);
            //定义文本框边距，与当前QUIN无关，边距影响文本框渲染和QUIN内部文本框的排版

            double margLeft = 0;
            double margTop = 0;

            //旋转对打印位置的影响纠正，默认0度
            if (locationModel.rotateAngle == 0)
            {
                // Unlike SetWordForV1, no branch here looks at bFixedText, so at 0 and 180 degrees
                // Height stays automatic and at 90 and 270 degrees Width stays NaN.
                margLeft = locationModel.x - dBlankPX;
                margTop = locationModel.y - PaperMargin + num;
                cc.Width = locationModel.width - num1;
            }
            else if (locationModel.rotateAngle == 90)
            {
                margLeft = locationModel.x - dBlankPX - num;
                margTop = locationModel.y - PaperMargin;
                cc.Width = double.NaN;
                cc.Height = locationModel.height + 2 * num - num1;
            }
            else if (locationModel.rotateAngle == 180)
            {
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    margLeft = locationModel.x - dBlankPX - num + num1;
                }
                else
                {
                    margLeft = locationModel.x - dBlankPX - num + num1;
                }
                margTop = locationModel.y - PaperMargin;
                cc.Width = locationModel.width - num1;
            }
            else if (locationModel.rotateAngle == 270)
            {
                margLeft = locationModel.x - dBlankPX - num;
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    margTop = locationModel.y - PaperMargin + num1;
                }
                else
                {
                    margTop = locationModel.y - PaperMargin + num1;
                }
                cc.Width = double.NaN;
                cc.Height = locationModel.height + 2 * num - num1;
            }
            if (isHorizontal)
            {
                cc.Margin = new Thickness(margLeft, margTop, 0, -maxContrSize);
            }
            else
            {
                cc.Margin = new Thickness(margLeft, margTop, -maxContrSize, 0);
            }
            cc.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            TextPropertyModel tpshort = new TextPropertyModel();


            // FontSize starts at 21 and is overwritten below by the integer size or the converted
            // fsList size when one is found.
            QuinTextBox qt = new QuinTextBox
            {
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Name = "text_" + ControlNameEnum.text.ToString() + "_" + dateStr,
                FontSize = 21,
                FontFamily = new FontFamily(textInfoModel.fontName)
            };
            // The conversion matches SetWordForV1: the converted string is written back into the
            // model, a missing zh-cn key throws, and an unmatched reverse lookup yields null.
            string fontsize = textInfoModel.fontSize;
            if (textInfoModel.fontIntSize > 0)
            {
                qt.FontSize = textInfoModel.fontIntSize;
            }
            else
            {
                if (Global.QuinLanguage != "zh-cn")
                {
                    if (!textInfoModel.fontSize.Contains("pt"))
                    {
                        fontsize = Global.fontSizeDic.FirstOrDefault(q => q.Value == textInfoModel.fontSize).Key;
                    }
                }
                else
                {
                    //中文下，点转单位
                    if (textInfoModel.fontSize.Contains("pt"))
                    {
                        fontsize = Global.fontSizeDic[textInfoModel.fontSize];
                    }
                }
                textInfoModel.fontSize = fontsize;
                FontSizeModel fon = fsList.Find(o => o.fontSizeZH == textInfoModel.fontSize);
                if (fon != null)
                {
                    //设置文字相关
                    tpshort.FontSize = (Convert.ToInt32(fon.fontSize * Global.dpiPara)).ToString();
                    tpshort.FontSizeZH = textInfoModel.fontSize;
                    // The result is written straight to qt.FontSize with the same rounding, e.g.
                    // 11 × 1.5 = 16.5 gives 16.
                    qt.FontSize = Convert.ToInt32(fon.fontSize * Global.dpiPara);
                }
            }

            qt.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            qt.PreviewMouseRightButtonDown += QuinText_PreviewMouseRightButtonDown;
            // Here cc.Tag is tpshort from the start, and the same object is assigned again after
            // the sequence and Excel steps.
            cc.Tag = tpshort;
            gg.Children.Add(qt);
            gg.RegisterName(qt.Name, qt);


            TextBox tb = qt.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
            RotateTransform rt = new RotateTransform(locationModel.rotateAngle);
            qt.LayoutTransform = rt;
            // This method reads textInfoModel.text without a blank check, so text must be non-null
            // here; the placeholder text is never used.
            if (textInfoModel.text.Contains("\\r"))
            {
                textInfoModel.text = textInfoModel.text.Replace("\\r", "\r\n");
            }
            // The label also receives this text, so TextBox and label start with the same
            // converted string.
            tb.Text = textInfoModel.text;
            tb.TextChanged += TextBox_TextChanged;
            tb.GotFocus += TextBox_GotFocus;
            tb.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
            TextBlock tbk = qt.FindName(CustomNameEnum.label.ToString()) as TextBlock;
            tbk.Text = textInfoModel.text;
            if (textInfoModel.bold) tb.FontWeight = FontWeights.Bold;
            if (textInfoModel.underline) tb.TextDecorations = TextDecorations.Underline;
            if (textInfoModel.italic) tb.FontStyle = FontStyles.Italic;
            if (textInfoModel.aligment == (int)TextAlignEnum.文字左对齐) tb.TextAlignment = TextAlignment.Left; else if (textInfoModel.aligment == (int)TextAlignEnum.文字居中) tb.TextAlignment = TextAlignment.Center; else if (textInfoModel.aligment == (int)TextAlignEnum.文字右对齐) tb.TextAlignment = TextAlignment.Right; else tb.TextAlignment = TextAlignment.Justify;
            if (textInfoModel.blackBackground)
            {
                tb.Background = Brushes.Black;
                tb.Foreground = Brushes.White;
            }

            if (!string.IsNullOrWhiteSpace(textInfoModel.number))
            {
                SequenceTextModel sm = new SequenceTextModel();
                sm.GoalText = textInfoModel.number;
                sm.ControlName = cc.Name;
                sm.IsSet = true;
                sm.SelfGrowth = textInfoModel.autoAddNumber;
                sm.SelfGrowthCount = textInfoModel.autoAddCount;
                sm.SourceText = textInfoModel.text;
                AotuAddTextHelper ah = new AotuAddTextHelper();
                DataTable dataList = ah.GetVariableData(sm);
                tpshort.GoalText = textInfoModel.number;
                tpshort.SelfGrowth = textInfoModel.autoAddNumber;
                tpshort.SelfGrowthCount = textInfoModel.autoAddCount;
                tpshort.SourceText = textInfoModel.text;
                tb.IsReadOnly = true;
                // The merge into dtSource and the importDic entry follow the same rules as in
                // SetWordForV1: first item copies the table, later items add one column named "C"
                // plus its position.
                if (dtSource == null)
                {
                    dtSource = dataList.Copy();
                    dtSource.Columns[dtSource.Columns.Count - 1].ColumnName = "C" + (dtSource.Columns.Count - 1).ToString();
                }
                else
                {
                    dtSource.Columns.Add("C" + dtSource.Columns.Count.ToString());
                    int mx = dataList.Rows.Count;
                    for (int my = 0; my < mx; my++)
                    {
                        if (my <= dtSource.Rows.Count - 1)
                        {
                            dtSource.Rows[my]["C" + (dtSource.Columns.Count - 1).ToString()] = dataList.Rows[my][1].ToString();
                        }
                        else
                        {
                            DataRow dr = dtSource.NewRow();
                            dr[0] = dataList.Rows[my][0];
                            dr["C" + (dtSource.Columns.Count - 1).ToString()] = dataList.Rows[my][1].ToString();
                            dtSource.Rows.Add(dr.ItemArray);
                        }
                    }
                }
                if (importDic == null)
                {
                    importDic = new Dictionary<string, string>();
                }
                importDic.Add(cc.Name, "C" + (dtSource.Columns.Count - 1).ToString());
            }
            if (dsSource != null)
            {
                if (columnsDic != null)
                {
                    if (!string.IsNullOrWhiteSpace(textInfoModel.excelColumn))
                    {
                        string bc = columnsDic[Convert.ToInt32(textInfoModel.excelColumn)];
                        if (importDic == null)
                        {
                            importDic = new Dictionary<string, string>();
                        }

                        // An Excel column again replaces any sequence column recorded for this
                        // control.
                        importDic[cc.Name] = bc;
                    }
                }
            }
            cc.Tag = tpshort;
            //form解析区
            if (isParse)
            {
                // Paste mode uses the same offset and margin formula as SetWordForV1, e.g. x 100
                // and PasteNum 2 give a left margin of 110.
                cc.Width = locationModel.width;
                if (!Global.printerInfoModel.supportHeatSensitive)
                {
                    cc.Width += 10;
                }
                cc.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum, cc.Width + (locationModel.x + 5 * PasteNum) + 20 - maxContrSize, (locationModel.y + 5 * PasteNum) + 20 - maxContrSize);
                GetClearSelect(drawGrid, false);
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    if (locationModel.rotateAngle == 0 || locationModel.rotateAngle == 180)
                    {
                        // At 0 or 180 degrees only an explicitly set height is reset: width from
                        // the model and automatic height; fixed-text size is not applied.
                        if (!Double.IsNaN(cc.Height))
                        {
                            cc.Width = locationModel.width;
                            cc.Height = Double.NaN;
                        }
                    }
                    else if (locationModel.rotateAngle == 90 || locationModel.rotateAngle == 270)
                    {
                        // At 90 or 270 degrees only an explicitly set width is reset: height from
                        // the model and automatic width.
                        if (!Double.IsNaN(cc.Width))
                        {
                            cc.Height = locationModel.height;
                            cc.Width = Double.NaN;
                        }
                    }
                }
                checkControlName = cc.Name;
                if (checkAllList != null)
                {
                    checkAllList.Clear(); checkAllList.Add(cc.Name);
                }
            }
            // As in SetWordForV1, the Add undo entry and SetDrag come last, after the item is
            // complete.
            CommandStack.AddUndo(cc, CommandTypes.Add);
            SetDrag();
        }

        #endregion 文本区
        #endregion 设置区
    }
}
