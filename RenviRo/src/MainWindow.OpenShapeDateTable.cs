/*
 * Rebuilds three kinds of designer items on the print canvas from saved layout data: a drawn
 * shape, a timestamp text block and a table. Each method wraps its content in a ContentControl
 * that uses DesignerItemStyle, names it with a timestamp suffix, adds it to the print grid and
 * registers the name so FindName can locate it later. Each then attaches a model as Tag, rotates
 * the content with a LayoutTransform, records an Add on CommandStack for undo, and calls SetDrag.
 * When isParse is set, the item is offset by 5 px per PasteNum and becomes the current
 * checkControlName. The table method does nothing when GetPrintGrid returns null.
 */
using Newtonsoft.Json;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace RenviRo
{
    public partial class MainWindow : Window {
        /// <summary>
        /// Builds a shape item as a ContentControl holding a transparent grid, which holds a Border
        /// for shape codes "0" and "1" or an Ellipse for "2" and "3". A ShapeModel is kept in the
        /// control's Tag.
        /// </summary>
        private void SetShapeForV1(LocationModel locationModel, ShapeInfoModel shapeInfoModel, bool isParse = false)
        {
            var printGrid = GetPrintGrid();

            // The names below use a timestamp down to ten-thousandths of a second. Pausing a
            // millisecond makes it less likely that two quick calls produce the same name, since
            // registering a name that is already in the scope throws.
            System.Threading.Thread.Sleep(1);
            string guidStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string name = "cc_" + ControlNameEnum.shape.ToString() + "_" + guidStr;
         
            ContentControl contentControl_w = new ContentControl
            {
                Width = locationModel.width,
                Height = locationModel.height,
                Name = name,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(locationModel.x, locationModel.y, 0, 0)
            };
            // This replaces the margin set in the initializer. Horizontal layout subtracts
            // dBlankPX from x and PaperMargin from y; vertical layout swaps the two offsets.
            if (isHorizontal)
            {
                contentControl_w.Margin = new Thickness(locationModel.x - dBlankPX, locationModel.y - PaperMargin, 0, 0);
            }
            else {
                contentControl_w.Margin = new Thickness(locationModel.x - PaperMargin, locationModel.y - dBlankPX, 0, 0);
            }

            var DesignerItemStyle = (Style)FindResource("DesignerItemStyle");
            contentControl_w.Style = DesignerItemStyle;
            contentControl_w.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            contentControl_w.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            // Scales the stored line width by Global.dpiPara and truncates it to one decimal, e.g.
            // 3 / 2 = 1.5 → 15 → 1.5, or 1 / 3 → 3.33 → 3 → 0.3. Only the model keeps this value;
            // the drawn outline below uses the raw lineWidth.
            var lineWidth = (int)(shapeInfoModel.lineWidth / Global.dpiPara * 10);
            var sLineWidth = lineWidth * 0.1f;
            ShapeModel shapeModel = new ShapeModel
            {
                ShapeType = shapeInfoModel.shapeType.ToString(),
                IsFill = shapeInfoModel.fill,
                LineWidth = sLineWidth
            };
            // Other handlers can read the shape settings back from the Tag.
            contentControl_w.Tag = shapeModel;
            printGrid.Children.Add(contentControl_w);

            // Registering in the print grid's name scope lets the control be found again by this
            // generated name.
            printGrid.RegisterName(name, contentControl_w);
            Grid grid_w = new Grid
            {
                Margin = new Thickness(0),
                Name = "grid_" + ControlNameEnum.shape.ToString() + "_" + guidStr,
                Background = Brushes.Transparent,
            };
            contentControl_w.Content = grid_w;
            grid_w.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            grid_w.PreviewMouseLeftButtonDown += GridText_PreviewMouseLeftButtonDown;
            contentControl_w.Content = grid_w;
            // The inner grid and shape names share the same timestamp suffix, so all parts of one
            // item can be found from that suffix.
            contentControl_w.RegisterName(grid_w.Name, grid_w);

            DPI dpi = new DPI();
            var thickNess = shapeInfoModel.lineWidth;
            //矩形

            if (shapeModel.ShapeType.Equals("0") ||
                shapeModel.ShapeType.Equals("1"))
            {
                // ShapeType is the numeric enum value as text. Any code other than "0" to "3" adds
                // no child, which leaves only the empty transparent grid inside the control.
                Border item = new Border
                {
                    Name = "border" + ControlNameEnum.shape.ToString() + "_" + guidStr,
                    BorderThickness = new Thickness(thickNess),
                    Margin = new Thickness(0),
                    BorderBrush = Brushes.Black,
                    Background = Brushes.Transparent,
                    CornerRadius = new CornerRadius(0)
                };
                if (shapeModel.ShapeType.Equals("1"))
                {
                    item.CornerRadius = new CornerRadius(5);
                }
                if (shapeModel.IsFill)
                {
                    item.Background = Brushes.Black;
                }
                // A thickness below 1 is raised to 1, e.g. 0.5 → 1, so an outline is always drawn.
                if (thickNess < 1)
                {
                    item.BorderThickness = new Thickness(1);
                }
                grid_w.Children.Add(item);
                grid_w.RegisterName(item.Name, item);
            }
            //圆
            else if (shapeModel.ShapeType.Equals("2") ||
                shapeModel.ShapeType.Equals("3"))
            {
                // Codes "2" and "3" produce the same ellipse. Unlike the border, its name has no
                // prefix before the shape enum text.
                Ellipse item = new Ellipse
                {
                    Name = ControlNameEnum.shape.ToString() + "_" + guidStr,
                    Stroke = Brushes.Black,
                    StrokeThickness = thickNess,
                    Fill = Brushes.Transparent,
                    Margin = new Thickness(0)
                };
                // The ellipse gets its own context menu as well as the one on the grid, so
                // right-clicking directly on the outline also shows it.
                item.ContextMenu = (ContextMenu)FindResource("ContextMenu");
                grid_w.Children.Add(item);
                grid_w.RegisterName(item.Name, item);
                if (shapeModel.IsFill)
                {
                    item.Fill = Brushes.Black;
                }
                if (thickNess < 1)
                {
                    item.StrokeThickness = 1;
                }
            }
            // The rotation is applied to the inner grid, so the content is laid out rotated inside
            // the fixed-size ContentControl.
            RotateTransform rotateTransform = new RotateTransform(locationModel.rotateAngle);
            grid_w.LayoutTransform = rotateTransform;

            if (isParse)
            {
                // When pasting, the position restarts from the raw x/y without the
                // dBlankPX/PaperMargin shift. Right and bottom are the negated far edge, e.g. x =
                // 10, PasteNum = 2, width = 50 → left 20, right −70.
                contentControl_w.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum,
                    -(contentControl_w.Width + locationModel.x + 5 * PasteNum), -(contentControl_w.Height + locationModel.y + 5 * PasteNum));
                // Clears the previous selection, selects the new item, and records its name as the
                // checked control.
                GetClearSelect(printGrid);
                Selector.SetIsSelected(contentControl_w, true);
                checkControlName = contentControl_w.Name;
            }
            CommandStack.AddUndo(contentControl_w, CommandTypes.Add);
            SetDrag();
        }
        /// <summary>
        /// Builds a timestamp item: a ContentControl of fixed width with no set height, holding a
        /// grid and a TextBlock that shows textInfoModel.text. The content control's Tag holds a
        /// TimeStampModel, and the TextBlock's Tag holds the text size properties.
        /// </summary>
        private void SetDateTimeForV1(LocationModel locationModel, TimeStampInfoModel timeStampInfoModel, TextInfoModel textInfoModel, bool isParse = false)
        {
            isNewWord = false;
            var printGrid = GetPrintGrid();
            System.Threading.Thread.Sleep(1);
            string guidStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            // Only Width is set, so the height follows the wrapped text.
            ContentControl contentControl_w = new ContentControl
            {
                Name = "cc_" + ControlNameEnum.timeStamp.ToString() + "_" + guidStr,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Padding = new Thickness(0),
                Width = locationModel.width,
            };
            var DesignerItemStyle = (Style)FindResource("DesignerItemStyle");
            contentControl_w.Style = DesignerItemStyle;
            contentControl_w.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            contentControl_w.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            printGrid.Children.Add(contentControl_w);
            printGrid.RegisterName(contentControl_w.Name, contentControl_w);
            // No layout pass has run yet, so the margin and ActualWidth/ActualHeight are still
            // zero here. This yields right and bottom margins of −maxContrSize. The margin is
            // replaced again after the rotation offsets are worked out.
            contentControl_w.Margin = new Thickness(contentControl_w.Margin.Left, contentControl_w.Margin.Top, -(maxContrSize - contentControl_w.Margin.Left - contentControl_w.ActualWidth),
              -(maxContrSize - contentControl_w.Margin.Top - contentControl_w.ActualHeight));


            Grid grid_w = new Grid
            {
                Name = "grid_" + ControlNameEnum.timeStamp.ToString() + "_" + guidStr,
                Margin = new Thickness(0),
                Background = Brushes.Transparent,
            };
            contentControl_w.Content = grid_w;
            contentControl_w.RegisterName(grid_w.Name, grid_w);

            
            
            // Every listed angle uses x − dBlankPX and y − PaperMargin, but 270 takes another 5
            // off the left, e.g. x = 100, dBlankPX = 20 → 75. Any other angle leaves both values
            // at 0, which puts the item at the grid origin.
            double marginLeft = 0;
            double marginTop = 0;
            if (locationModel.rotateAngle == 0)
            {

                marginLeft = locationModel.x - dBlankPX;
                marginTop = locationModel.y - PaperMargin;
            }
            else if (locationModel.rotateAngle == 90)
            {
                marginLeft = locationModel.x - dBlankPX;
                marginTop = locationModel.y - PaperMargin;
            }
            else if (locationModel.rotateAngle == 180)
            {
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    marginLeft = locationModel.x - dBlankPX;
                }
                else
                {
                    marginLeft = locationModel.x - dBlankPX;
                }
                marginTop = locationModel.y - PaperMargin;
                
            }
            else if (locationModel.rotateAngle == 270)
            {
                
                marginLeft = locationModel.x - dBlankPX - 5;
                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    marginTop = locationModel.y - PaperMargin;
                }
                else
                {
                    marginTop = locationModel.y - PaperMargin;
                }
            }
            // Unlike the shape method, left and top are not swapped for vertical layout. Only the
            // side that gets −maxContrSize changes: bottom when horizontal, right when vertical.
            if (isHorizontal)
            {
                contentControl_w.Margin = new Thickness(marginLeft, marginTop, 0, -maxContrSize);
            }
            else
            {
                contentControl_w.Margin = new Thickness(marginLeft, marginTop, -maxContrSize, 0);
            }

            contentControl_w.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            // This model stays empty unless the named font size is found in fsList below.
            TextPropertyModel textPropertyModel = new TextPropertyModel();
            // The defaults are 21 for both size and line height. With BlockLineHeight, each line
            // takes exactly LineHeight.
            TextBlock item = new TextBlock
            {
                Name = "tx_" + ControlNameEnum.timeStamp.ToString() + "_" + guidStr,
                FontSize = 21,
                Margin = new Thickness(0, 0, 0, 0),
                Text = textInfoModel.text,
                Foreground = Brushes.Black,
                FontFamily = new System.Windows.Media.FontFamily(textInfoModel.fontName),
                LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                LineHeight = 21,
                TextWrapping = TextWrapping.Wrap,
                Background = Brushes.Transparent
            };
            item.ContextMenu = (ContextMenu)FindResource("ContextMenu");

            // A positive integer size is used as-is, with no dpiPara scaling.
            if (textInfoModel.fontIntSize>0)
            {
                item.FontSize = textInfoModel.fontIntSize;
                item.LineHeight = textInfoModel.fontIntSize;
            }
            else
            {
                // fontSizeDic maps "pt" style keys to named sizes. Outside zh-cn, a named size is
                // turned back into its key by reverse lookup; in zh-cn, a "pt" key is turned into
                // its named value. A failed reverse lookup yields a null key. A missing "pt" key
                // makes the indexer throw KeyNotFoundException.
                string zhFontSize = textInfoModel.fontSize;
                if (Global.QuinLanguage != "zh-cn")
                {
                    if (!textInfoModel.fontSize.Contains("pt"))
                    {
                        zhFontSize = Global.fontSizeDic.FirstOrDefault(q => q.Value == textInfoModel.fontSize).Key;
                    }
                }
                else
                {
                    if (textInfoModel.fontSize.Contains("pt"))
                    {
                        zhFontSize = Global.fontSizeDic[textInfoModel.fontSize];
                    }
                }
                // This writes the normalised size back into the caller's textInfoModel.
                textInfoModel.fontSize = zhFontSize;


                // On a match, the pixel size is fsm.fontSize × dpiPara rounded by Convert.ToInt32,
                // which rounds halves to even, e.g. 9 × 1.5 = 13.5 → 14. With no match, the
                // TextBlock keeps size 21.
                FontSizeModel fsm = fsList.Find(o => o.fontSizeZH == textInfoModel.fontSize);
                if (fsm != null)
                {
                    textPropertyModel.FontSize = Convert.ToInt32(fsm.fontSize * Global.dpiPara).ToString();
                    textPropertyModel.FontSizeZH = textInfoModel.fontSize;
                    item.FontSize = Convert.ToInt32(fsm.fontSize * Global.dpiPara);
                    item.LineHeight = Convert.ToInt32(fsm.fontSize * Global.dpiPara);
                }
            }
           
            item.Tag = textPropertyModel;

            // A null select index falls back to 0; otherwise it is converted to int.
            TimeStampModel timeStampModel = new TimeStampModel
            {
                TimeStamp = timeStampInfoModel.timestamp.ToString(),
                TimeStampFormat = timeStampInfoModel.dateFormat,
                SelectIndex = timeStampInfoModel.timestampSelectIndex != null ? Convert.ToInt32(timeStampInfoModel.timestampSelectIndex) : 0,
            };
            contentControl_w.Tag = timeStampModel;
            grid_w.Children.Add(item);
            grid_w.RegisterName(item.Name, item);

            //文本旋转
            RotateTransform rotateTransform = new RotateTransform(locationModel.rotateAngle);
            // Here the TextBlock itself is rotated, not the grid as in the shape method.
            item.LayoutTransform = rotateTransform;
            if (textInfoModel.bold)
            {
                item.FontWeight = FontWeights.Bold;
            }
            if (textInfoModel.underline)
            {
                item.TextDecorations = TextDecorations.Underline;
            }
            if (textInfoModel.italic)
            {
                item.FontStyle = FontStyles.Italic;
            }
            // Any alignment value other than the three named ones gives Justify.
            if (textInfoModel.aligment == (int)TextAlignEnum.文字左对齐)
            {
                item.TextAlignment = TextAlignment.Left;
            }
            else if (textInfoModel.aligment == (int)TextAlignEnum.文字居中)
            {
                item.TextAlignment = TextAlignment.Center;
            }
            else if (textInfoModel.aligment == (int)TextAlignEnum.文字右对齐)
            {
                item.TextAlignment = TextAlignment.Right;
            }
            else
            {
                item.TextAlignment = TextAlignment.Justify;
            }
            // A black background also switches the text to white so it stays readable.
            if (textInfoModel.blackBackground)
            {
                item.Background = Brushes.Black;
                item.Foreground = Brushes.White;
            }
            if (isParse)
            {

                // Printers without heat-sensitive support get 10 px of extra width when pasting.
                contentControl_w.Width = locationModel.width;
                if (!Global.printerInfoModel.supportHeatSensitive)
                {
                    contentControl_w.Width = locationModel.width + 10;
                }
                // The paste offset restarts from raw x/y. Right and bottom are computed against
                // maxContrSize, e.g. width 100, x 10, PasteNum 1, maxContrSize 1000 → left 15,
                // right 100 + 15 + 20 − 1000 = −865.
                contentControl_w.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum,
                    contentControl_w.Width + locationModel.x + 5 * PasteNum + 20 - maxContrSize, locationModel.y + 5 * PasteNum + 20 - maxContrSize);
                GetClearSelect(printGrid);
                //textblock大小处理

                if (Global.printerInfoModel.supportHeatSensitive)
                {
                    // For heat-sensitive printers, one dimension is fixed and the other follows
                    // the text. At 0/180 degrees the height is freed, and at 90/270 the width is
                    // freed. Height was never assigned on this control, so it is still NaN and the
                    // 0/180 branch does not change anything here.
                    if (locationModel.rotateAngle == 0 || locationModel.rotateAngle == 180)
                    {
                        if (!double.IsNaN(contentControl_w.Height))
                        {
                            contentControl_w.Width = locationModel.width;
                            contentControl_w.Height = double.NaN;
                        }
                    }
                    else if (locationModel.rotateAngle == 90 || locationModel.rotateAngle == 270)
                    {
                        if (!double.IsNaN(contentControl_w.Width))
                        {
                            contentControl_w.Height = locationModel.height;
                            contentControl_w.Width = double.NaN;
                        }
                    }
                }
                checkControlName = contentControl_w.Name;
                // Makes the new item the only entry in the multi-selection list; a null list is
                // left alone.
                if (checkAllList != null)
                {
                    checkAllList.Clear();
                    checkAllList.Add(contentControl_w.Name);
                }
            }
            // The item is recorded for undo after all paste adjustments, so undo removes the
            // control as it finally stands.
            CommandStack.AddUndo(contentControl_w, CommandTypes.Add);
            SetDrag();
        }
        /// <summary>
        /// Builds a table item: a ContentControl holding a border grid, a white main grid and a 3
        /// px black rectangle. The main grid is then filled from tableInfoModel when one is given.
        /// </summary>
        private void SetTableForV1(LocationModel locationModel, TableInfoModel tableInfoModel, bool isParse = false, Dictionary<int, string> columnsDic = null)
        {
            var printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                double blankMm = num_Blank.Value.Value;
                
                //mm 转换PX 
                DPI dpi = new DPI();
                double blankPx = dpi.GetMmToPx(blankMm);

                // Unlike the other two methods, this retries until printGrid has no element with
                // the name, sleeping 1 ms between tries, so the registration below cannot hit a
                // duplicate.
                string name = "cc_table" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                while (printGrid.FindName(name) != null)
                {
                    System.Threading.Thread.Sleep(1);
                    name = "cc_table" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                }

                ContentControl contentControl_t = new ContentControl
                {
                    Width = locationModel.width,
                    Height = locationModel.height,
                    Name = name,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = Brushes.AliceBlue,
                    Margin = new Thickness(locationModel.x, locationModel.y, 0, 0)
                };
                var DesignerItemStyle = (Style)FindResource("DesignerItemStyle");
                contentControl_t.Style = DesignerItemStyle;
                contentControl_t.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                contentControl_t.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;

                // The label width is read from the selected text up to the first 'm', e.g. "50mm"
                // → "50" → 50. Text that is not a number makes Double.Parse throw.
                double labelWidth = Double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                double labelWidthPx = dpi.GetMmToPx(labelWidth);
                
                
                double bottomMargin = 0;
                double rightMargin = 0;
                if (isHorizontal)
                {
                   

                    // The bottom margin is minus half the gap between the tab control height and
                    // the label height in pixels, e.g. (600 − 400) / 2 → −100. The right margin is
                    // PaperMargin.
                    bottomMargin = -(tabControl_1.ActualHeight - labelWidthPx) / 2;
                    contentControl_t.Margin = new Thickness(locationModel.x - dBlankPX, locationModel.y - PaperMargin,
                        PaperMargin, bottomMargin);
                }
                else
                {
   

                    // The vertical case mirrors the horizontal one, using the tab control width
                    // for the right margin and PaperMargin for the bottom.
                    rightMargin = -(tabControl_1.ActualWidth - labelWidthPx) / 2;
                    contentControl_t.Margin = new Thickness(locationModel.x - PaperMargin, locationModel.y - dBlankPX, rightMargin, PaperMargin);
                }
                //table标签的边框
                string guidStr2 = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                // Only the gridBorder name is checked; the tabBorder and tabMainGrid names reuse
                // the same suffix.
                while (printGrid.FindName("gridBorder" + guidStr2) != null)
                {
                    System.Threading.Thread.Sleep(1);
                    guidStr2 = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                }
                Grid grid_border = new Grid
                {
                    Name = "gridBorder" + guidStr2,
                    Margin = new Thickness(0),
                    Background = Brushes.Transparent,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                // The table uses the TabMenu2 context menu instead of the one the shape and
                // timestamp items use.
                grid_border.ContextMenu = (ContextMenu)FindResource("TabMenu2");
                Rectangle rectangle_border = new Rectangle
                {
                    Name = "tabBorder" + guidStr2,
                    Stroke = Brushes.Black,
                    StrokeThickness = 3,
                    Margin = new Thickness(1)
                };
                Grid grid_main = new Grid
                {
                    Name = "tabMainGrid" + guidStr2,
                    Background = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Margin = new Thickness(1)
                };
                grid_border.Children.Add(grid_main);
                contentControl_t.Content = grid_border;
                // Names are registered only after the control is attached to printGrid, because
                // RegisterName looks up the element tree for the enclosing name scope.
                printGrid.Children.Add(contentControl_t);
                printGrid.RegisterName(name, contentControl_t);

                contentControl_t.RegisterName("gridBorder" + guidStr2, grid_border);
                grid_border.RegisterName("tabMainGrid" + guidStr2, grid_main);
                // The rectangle is added after the main grid, so its border is drawn on top of the
                // main grid's edge.
                grid_border.Children.Add(rectangle_border);
                grid_border.RegisterName("tabBorder" + guidStr2, rectangle_border);

                // A null model leaves an empty white table frame, and the control's Tag stays
                // null.
                if (tableInfoModel != null)
                {
                    // The same lineStyle is passed to SetTableLineStyle and stored in the Tag, so
                    // it can be read back from the control.
                    getCerateTableForV1(grid_main, tableInfoModel);
                
                    SetTableLineStyle(grid_main, tableInfoModel.lineStyle);
                    contentControl_t.Tag = tableInfoModel.lineStyle;
                }
                if (isParse)
                {
                    // Unlike the other two methods, the paste offset is added to the current
                    // margin, which already includes the dBlankPX/PaperMargin shift. For example,
                    // left 30, PasteNum 2, width 200 → left 40, right −240.
                    contentControl_t.Margin = new Thickness(contentControl_t.Margin.Left + 5 * PasteNum,
                        contentControl_t.Margin.Top + 5 * PasteNum,
                        -(contentControl_t.Margin.Left + 5 * PasteNum + contentControl_t.Width),
                        -(contentControl_t.Margin.Top + 5 * PasteNum + contentControl_t.Height));
                    GetClearSelect(printGrid);
                    Selector.SetIsSelected(contentControl_t, true);
                    checkControlName = contentControl_t.Name;
                }
                //旋转
                RotateTransform rotateTransform = new RotateTransform(locationModel.rotateAngle);
                // The rotation is set after the table content is built and is applied to the whole
                // border grid, frame included.
                grid_border.LayoutTransform = rotateTransform;

                // The undo entry and SetDrag run only when the print grid exists, since everything
                // here sits inside that check.
                CommandStack.AddUndo(contentControl_t, CommandTypes.Add);
                SetDrag();
            }
        }
    }
}
