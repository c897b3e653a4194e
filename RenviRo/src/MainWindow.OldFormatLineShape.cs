/*
 * Builds WPF content for a print-layout designer from JSON-derived models. It produces three kinds
 * of content: an editable table, a line item and a shape item. getCerateTableByJson turns an
 * n-by-m table into a Grid whose star-sized tracks hold cells and whose 3-pixel tracks between
 * them hold black GridSplitters, then fills each cell with a QuinTextBox styled from its model.
 * SetLine and SetShape each wrap their drawing in a transparent Grid inside a DesignerItemStyle
 * ContentControl on the print grid. They register all parts by timestamp-suffixed names,
 * optionally select the new item, push it onto the undo stack and call SetDrag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using TorveRex;
using Newtonsoft.Json;
using ImageMagick;
using System.Windows.Xps.Packaging;
using System.Printing;
using System.Windows.Xps;
using NPOI.SS.Util;
using System.Windows.Xps.Serialization;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ParseTableToJson 渲染解析json
        /// <summary>
        /// 根据json绘制表格
        /// </summary>
        /// <param name="tabMainGrid"></param>
        /// <param name="jtList"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        private void getCerateTableByJson(Grid tabMainGrid, List<JsonTableModel> jtList, int row, int col, string demoVersion = "")
        {
            // Resets the shared fields oldRows and oldCol to zero and stores the expanded track
            // counts in newRow and newCol. Then it makes three passes: row definitions, column
            // definitions, and finally child elements placed by grid index.
            oldRows = 0;
            oldCol = 0;
            // Each table row or column becomes a content track, and a 3-pixel splitter track sits
            // between neighbours. For example, row = 3 gives newRow = 5: star, 3px, star, 3px,
            // star.
            newRow = row + row - 1;
            newCol = col + col - 1;
            for (int i = oldRows + 1; i <= newRow; i++)
            {
                // The loop counter i starts at 1, so odd i adds the content track for table row i
                // / 2 (i = 1, 3, 5 map to rows 0, 1, 2). Even i adds the 3-pixel gap track. A
                // content track is added only when some model has that Row value.
                if (i % 2 != 0)
                {
                    int jRow = i / 2;
                    List<JsonTableModel> jmlist = jtList.FindAll(o => o.Row == jRow);
                    if (jmlist != null && jmlist.Count > 0)
                    {
                        // The first model with RowSpan 1 sets the height and ends the search;
                        // until one is found, the smallest height among spanning models is kept.
                        // Example: heights 40 (span 2), 30 (span 2), 50 (span 1) give 40, then 30,
                        // then 50.
                        double tempHeigth = 0;
                        for (int j = 0; j < jmlist.Count; j++)
                        {
                            if (jmlist[j].RowSpan == 1)
                            {
                                tempHeigth = jmlist[j].Height;
                                break;
                            }
                            else
                            {
                                if (j == 0)
                                {
                                    tempHeigth = jmlist[j].Height;
                                }
                                else
                                {
                                    if (jmlist[j].Height < tempHeigth)
                                    {
                                        tempHeigth = jmlist[j].Height;
                                    }
                                }
                            }
                        }
                        // The height is used as a star weight, so rows share the available height
                        // in proportion to the model heights rather than taking them as pixels.
                        RowDefinition r = new RowDefinition() { Height = new GridLength(tempHeigth, GridUnitType.Star) };
                        tabMainGrid.RowDefinitions.Add(r);
                    }
                }
                else
                    tabMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3, GridUnitType.Pixel) });
            }
            for (int i = oldCol + 1; i <= newCol; i++)
            {
                if (i % 2 != 0)
                {
                    int jCol = i / 2;
                    List<JsonTableModel> jmlist = jtList.FindAll(o => o.Col == jCol);
                    if (jmlist != null && jmlist.Count > 0)
                    {
                        // Column widths follow the same rule as row heights, using ColSpan and
                        // Width, and become star weights for the content columns.
                        double tempWidth = 0;
                        for (int j = 0; j < jmlist.Count; j++)
                        {
                            if (jmlist[j].ColSpan == 1)
                            {
                                tempWidth = jmlist[j].Width;
                                break;
                            }
                            else
                            {
                                if (j == 0)
                                {
                                    tempWidth = jmlist[j].Width;
                                }
                                else
                                {
                                    if (jmlist[j].Width < tempWidth)
                                    {
                                        tempWidth = jmlist[j].Width;
                                    }
                                }
                            }
                        }
                        ColumnDefinition col0 = new ColumnDefinition() { Width = new GridLength(tempWidth, GridUnitType.Star) };
                        tabMainGrid.ColumnDefinitions.Add(col0);
                    }
                }
                else
                {
                    tabMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Pixel) });
                }
            }
            // Here i and j are grid track indices starting at 0, so even indices are content
            // tracks and odd indices are 3-pixel splitter tracks.
            for (int j = oldCol; j <= newCol - 1; j++)
            {
                for (int i = oldRows; i <= newRow - 1; i++)
                {
                    //添加分割线
                    if (i == 0 && j % 2 != 0)
                    {
                        // One vertical splitter is created per odd column, on row 0 only. Its row
                        // span of 500 runs past the last row, and Grid clamps it, so the splitter
                        // covers the full table height.
                        string gsName = "gs_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;
                        GridSplitter gr = new GridSplitter()
                        {
                            Name = gsName,
                            Width = 3,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                            BorderThickness = new Thickness(0),
                            Background = System.Windows.Media.Brushes.Black,
                        };
                        Grid.SetColumn(gr, j);
                        Grid.SetRow(gr, i);
                        Grid.SetRowSpan(gr, 500);
                        tabMainGrid.Children.Add(gr);
                        tabMainGrid.RegisterName(gsName, gr);
                    }
                    else
                    {
                        if (j % 2 == 0 && i % 2 == 0)
                        {
                            // Halving the even track indices recovers the table coordinates, for
                            // example track (4, 2) holds the model with Row 2 and Col 1. Cells
                            // with no matching model are left empty.
                            int jRow = i / 2;
                            int jCol = j / 2;
                            JsonTableModel jtm = jtList.Find(o => o.Col == jCol && o.Row == jRow);
                            if (jtm != null)
                            {
                                // The name encodes the grid indices and the grid name, and it is
                                // registered in the grid's name scope so the cell can be found
                                // later by name. Registering an already-used name in the same
                                // scope throws.
                                string textBoxName = "a_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;
                                TextPropertyModel tpm = new TextPropertyModel();
                                tpm.FontSize = jtm.FontSize.ToString();
                                if (!string.IsNullOrWhiteSpace(jtm.FontSizeZH))
                                {
                                    tpm.FontSizeZH = jtm.FontSizeZH;
                                }
                                else
                                {
                                    // When the model has no FontSizeZH, the value is derived from
                                    // the numeric size through GetFontSizeZH.
                                    tpm.FontSizeZH = GetFontSizeZH(jtm.FontSize.ToString());
                                }
                                var quinText = new UserControlDemo.QuinTextBox()
                                {
                                    Name = textBoxName,
                                    Margin = new Thickness(0),
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                                    FontSize = jtm.FontSize,
                                    FontFamily = new System.Windows.Media.FontFamily(jtm.FontName),
                                    Tag = tpm,
                                    Background = System.Windows.Media.Brushes.White,
                                };
                                quinText.ContextMenu = (System.Windows.Controls.ContextMenu)this.FindResource("TabMenu");
                                quinText.GotFocus += new RoutedEventHandler(QuinText_GotFocus);
                                quinText.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(QuinText_PreviewMouseLeftButtonDown);
                                // The inner TextBox and TextBlock are looked up by name inside the
                                // QuinTextBox. If the TextBox is missing, no text, events or
                                // formatting are applied to it.
                                TextBlock txt = quinText.FindName(CustomNameEnum.label.ToString()) as TextBlock;
                                TextBox tb = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                if (tb != null)
                                {
                                    // This matches the two characters backslash and r stored in
                                    // the text, not a real carriage return, and turns each
                                    // occurrence into a CR LF line break. The model itself is
                                    // updated too.
                                    if (jtm.TextContent.Contains("\\r"))
                                    {
                                        jtm.TextContent = jtm.TextContent.Replace("\\r", "\r\n");
                                    }
                                    tb.Text = jtm.TextContent;
                                    tb.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
                                    tb.GotFocus += new RoutedEventHandler(TextBox_GotFocus);
                                    tb.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(TextBox_PreviewMouseLeftButtonDown);
                                    if (txt != null)
                                        txt.Text = jtm.TextContent;
                                    tb.FontFamily = new System.Windows.Media.FontFamily(jtm.FontName);
                                    // Alignment is matched case-insensitively. Any other value
                                    // leaves the TextBox's default alignment.
                                    if ("left".Equals(jtm.FontAlign.ToLower()))
                                    {
                                        tb.TextAlignment = System.Windows.TextAlignment.Left;
                                    }
                                    else if ("right".Equals(jtm.FontAlign.ToLower()))
                                    {
                                        tb.TextAlignment = System.Windows.TextAlignment.Right;
                                    }
                                    else if ("center".Equals(jtm.FontAlign.ToLower()))
                                    {
                                        tb.TextAlignment = System.Windows.TextAlignment.Center;
                                    }
                                    else if ("justify".Equals(jtm.FontAlign.ToLower()))
                                    {
                                        tb.TextAlignment = System.Windows.TextAlignment.Justify;
                                    }

                                    // These flags must equal the exact lowercase string "true";
                                    // values such as "True" leave the default style.
                                    if (jtm.IsBold == "true")
                                    {
                                        tb.FontWeight = FontWeights.Bold;
                                    }
                                    if (jtm.IsItalic == "true")
                                    {
                                        tb.FontStyle = FontStyles.Italic;
                                    }
                                    if (jtm.IsUnderLine == "true")
                                    {
                                        tb.TextDecorations = System.Windows.TextDecorations.Underline;
                                    }
                                    if (jtm.IsWhiteOnBlack == "true")
                                    {
                                        tb.Background = System.Windows.Media.Brushes.Black;
                                        tb.Foreground = System.Windows.Media.Brushes.White;
                                    }
                                }
                                // For demoVersion "1.0.0" or "1.0.1" the stored span is used as a
                                // track count. For any other value, including the default empty
                                // string, a span of n table cells becomes 2n - 1 tracks to include
                                // the splitter tracks between them, so ColSpan 3 covers 5 columns.
                                // When ColSpan is above 1 the RowSpan branch is not taken.
                                if (jtm.ColSpan > 1)
                                {
                                    if (demoVersion.Equals("1.0.0") || demoVersion.Equals("1.0.1"))
                                    {
                                        Grid.SetColumnSpan(quinText, jtm.ColSpan);
                                    }
                                    else {
                                        Grid.SetColumnSpan(quinText, jtm.ColSpan * 2 - 1);
                                    }
                                    // The splitters keep the default ZIndex of 0, so a spanning
                                    // cell at 100 draws over the splitter tracks it crosses.
                                    // Single cells get 1.
                                    Panel.SetZIndex(quinText, 100);
                                    quinText.Margin = new Thickness(0);
                                }
                                else if (jtm.RowSpan > 1)
                                {
                                    if (demoVersion.Equals("1.0.0") || demoVersion.Equals("1.0.1"))
                                    {
                                        Grid.SetRowSpan(quinText, jtm.RowSpan);
                                    }
                                    else {
                                        Grid.SetRowSpan(quinText, jtm.RowSpan * 2 - 1);
                                    }

                                    Panel.SetZIndex(quinText, 100);
                                    quinText.Margin = new Thickness(0);
                                }
                                else
                                {
                                    Panel.SetZIndex(quinText, 1);
                                }
                                Grid.SetColumn(quinText, j);
                                Grid.SetRow(quinText, i);

                                tabMainGrid.Children.Add(quinText);

                                tabMainGrid.RegisterName(textBoxName, quinText);
                            }
                        }
                        //添加分割线
                        if (i % 2 != 0 && j == 0)
                        {
                            // One horizontal splitter is created per odd row, in column 0, with a
                            // column span of 500 that Grid clamps to the full width.
                            string gsName = "gs_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;
                            GridSplitter gr = new GridSplitter()
                            {
                                Name = gsName,
                                Height = 3,
                                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                                BorderThickness = new Thickness(0),
                                Background = System.Windows.Media.Brushes.Black,
                            };
                            Grid.SetColumn(gr, j);
                            Grid.SetRow(gr, i);
                            Grid.SetColumnSpan(gr, 500);
                            tabMainGrid.Children.Add(gr);
                            tabMainGrid.RegisterName(gsName, gr);
                        }
                    }
                }
            }
            // Forces measure and arrange now so the new tracks and cells have sizes before any
            // later code reads them.
            tabMainGrid.UpdateLayout();
        }
        /// <summary>
        /// Creates a line item from the model. A ContentControl named cc_line_&lt;time&gt; holds a
        /// transparent Grid, which holds a UC_Line. The LineModel in Tag keeps the line type and
        /// the dot interval scaled by Global.dpiPara.
        /// </summary>
        private void SetLine(JsonDemoModel model, bool isParse = false, double pageMargins = 0)
        {
            Grid printGrid = GetPrintGrid();
            // The 1 ms pause lets the clock move before the timestamp is read, so consecutive
            // calls are less likely to share a name suffix. The same suffix links the container,
            // grid and line names.
            Thread.Sleep(1);
            string timeStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string name = "cc_" + ControlNameEnum.line.ToString() + "_" + timeStr;
            //label方便获取信息
            ContentControl cc = new ContentControl
            {
                Width = model.Width,
                Height = model.Height,
                Name = name,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(model.Left, model.Top, 0, 0),
            };
            // The Margin set in the initializer is replaced here. In horizontal layout dBlankPX is
            // taken from Left and PaperMargin from Top, and otherwise the two are swapped.
            // Example: Left 100, Top 50, dBlankPX 10, PaperMargin 20 gives (90, 30) horizontally
            // and (80, 40) otherwise.
            if (isHorizontal)
            {
                cc.Margin = new Thickness(model.Left - dBlankPX, model.Top - PaperMargin, 0, 0);
            }
            else
            {
                cc.Margin = new Thickness(model.Left - PaperMargin, model.Top - dBlankPX, 0, 0);
            }
            var style = (Style)this.FindResource("DesignerItemStyle");
            cc.Style = style;
            // Right-clicks go to the same handler as left-clicks.
            cc.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            cc.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            LineModel lm = new LineModel();
            lm.LineType = model.LineStyle;
            // The stored interval is the parsed string divided by Global.dpiPara and rounded, for
            // example "6" with dpiPara 2 stores 3. A non-numeric string makes double.Parse throw.
            lm.DotLineInterval = Convert.ToInt32(Math.Round(double.Parse(model.DotLineInterval) / Global.dpiPara));
            cc.Tag = lm;
            Panel.SetZIndex(cc, model.Index);
            printGrid.Children.Add(cc);
            printGrid.RegisterName(name, cc);

            Grid grid1 = new Grid
            {
                Margin = new Thickness(0),
                Name = "grid_" + ControlNameEnum.line.ToString() + "_" + timeStr,
                //通过使用Grid容器设置背景色，让边框和直线成为一体，形成可选、可移动的效果
                Background = System.Windows.Media.Brushes.Transparent,

            };
            cc.Content = grid1;
            grid1.ContextMenu = (System.Windows.Controls.ContextMenu)this.FindResource("ContextMenu");
            grid1.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(GridText_PreviewMouseLeftButtonDown);
            cc.Content = grid1;
            cc.RegisterName(grid1.Name, grid1);

            //绘制直线
            bool isDot = false;
            // "1" draws a dotted line. "0" and any other value draw a solid one.
            if (lm.LineType.Equals("0"))
            {
                isDot = false;
            }
            else if (lm.LineType.Equals("1"))
            {
                isDot = true;
            }
            double dashSpace = double.Parse(model.DotLineInterval);
            // UC_Line receives the unscaled interval and the container height, unlike the
            // DPI-scaled value kept in the LineModel.
            UserControlDemo.UC_Line line1 = new UserControlDemo.UC_Line(dashSpace, cc.Height, isDot)
            {
                Name = "ucline_" + ControlNameEnum.line.ToString() + "_" + timeStr,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
            };
            grid1.Children.Add(line1);
            grid1.RegisterName(line1.Name, line1);

            // The rotation is a LayoutTransform on the inner grid, so layout uses the rotated
            // bounds while the outer ContentControl stays unrotated.
            grid1.LayoutTransform = new RotateTransform(model.Rotate);

            if (isParse)
            {
                //解析后的文本框从左侧开始放置，防止放到外侧导致无法打印的问题
                cc.Margin = new Thickness(model.Left + 5 * PasteNum, model.Top + 5 * PasteNum, -(cc.Width + model.Left + 5 * PasteNum), -(cc.Height + model.Top + 5 * PasteNum));
                GetClearSelect(printGrid, false);
                cc.SetValue(Selector.IsSelectedProperty, true);
                checkControlName = cc.Name;
            }
            // Records the new ContentControl as an Add command so it can be undone, then SetDrag
            // is called.
            CommandStack.AddUndo(cc, CommandTypes.Add);
            SetDrag();
        }
        /// <summary>
        /// Creates a shape item with the same container, naming, margin, rotation, selection and
        /// undo steps as SetLine. ShapeModel in Tag keeps the shape type, the fill flag and the
        /// DPI-scaled line width, while drawing uses the raw width. Types "0" to "3" produce
        /// rectangle, rounded rectangle, ellipse and half-height ellipse; other types leave the
        /// grid empty.
        /// </summary>
        private void SetShape(JsonDemoModel model, bool isParse = false, double pageMargins = 0)
        {
            Grid printGrid = GetPrintGrid();
            Thread.Sleep(1);
            string timeStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string name = "cc_" + ControlNameEnum.shape.ToString() + "_" + timeStr;
            //label方便获取信息
            ContentControl cc = new ContentControl
            {
                Width = model.Width,
                Height = model.Height,
                Name = name,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(model.Left, model.Top, 0, 0),
            };
            if (isHorizontal)
            {
                cc.Margin = new Thickness(model.Left - dBlankPX, model.Top - PaperMargin, 0, 0);
            }
            else
            {
                cc.Margin = new Thickness(model.Left - PaperMargin, model.Top - dBlankPX, 0, 0);
            }
            var style = (Style)this.FindResource("DesignerItemStyle");
            cc.Style = style;
            cc.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            cc.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            ShapeModel sm = new ShapeModel();
            sm.ShapeType = model.ShapeType;

            // Fill is matched case-insensitively, so "TRUE" and "true" both fill.
            sm.IsFill = model.IsFull.ToLower() == "true" ? true : false;
            // The model keeps LineWidth divided by Global.dpiPara, but the border or stroke below
            // uses the unscaled value.
            sm.LineWidth = double.Parse(model.LineWidth) / Global.dpiPara;
            cc.Tag = sm;
            Panel.SetZIndex(cc, model.Index);
            printGrid.Children.Add(cc);
            printGrid.RegisterName(name, cc);

            Grid grid1 = new Grid
            {
                Margin = new Thickness(0),
                Name = "grid_" + ControlNameEnum.shape.ToString() + "_" + timeStr,
                //通过使用Grid容器设置背景色，让边框和直线成为一体，形成可选、可移动的效果
                Background = System.Windows.Media.Brushes.Transparent,

            };
            cc.Content = grid1;
            grid1.ContextMenu = (System.Windows.Controls.ContextMenu)this.FindResource("ContextMenu");
            grid1.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(GridText_PreviewMouseLeftButtonDown);
            cc.Content = grid1;
            cc.RegisterName(grid1.Name, grid1);


            //绘制图形
            DPI dpi = new DPI();
            double lineWidth = double.Parse(model.LineWidth);
            //矩形或圆角矩形
            if (sm.ShapeType.Equals("0") || sm.ShapeType.Equals("1"))
            {
                Border border = new Border()
                {
                    Name = "border" + ControlNameEnum.shape.ToString() + "_" + timeStr,
                    BorderThickness = new Thickness(lineWidth),
                    Margin = new Thickness(0),
                    BorderBrush = System.Windows.Media.Brushes.Black,
                    Background = System.Windows.Media.Brushes.Transparent,
                    CornerRadius = new CornerRadius(0),
                };
                // Type "1" is the same border with 5-pixel rounded corners.
                if (sm.ShapeType.Equals("1"))
                {
                    border.CornerRadius = new CornerRadius(5);
                }
                if (sm.IsFill == true)
                {
                    border.Background = System.Windows.Media.Brushes.Black;
                }
                // Widths below 1 are raised to 1 so the outline stays visible, for example 0.5
                // draws as 1.
                if (lineWidth < 1)
                {
                    border.BorderThickness = new Thickness(1);
                }
                grid1.Children.Add(border);
                grid1.RegisterName(border.Name, border);

            }
            //椭圆或半圆型
            else if (sm.ShapeType.Equals("2") || sm.ShapeType.Equals("3"))
            {
                //椭圆
                Ellipse ellipse = new System.Windows.Shapes.Ellipse()
                {
                    Name = ControlNameEnum.shape.ToString() + "_" + timeStr,
                    Stroke = System.Windows.Media.Brushes.Black,
                    StrokeThickness = lineWidth,
                    Fill = System.Windows.Media.Brushes.Transparent,
                    Margin = new Thickness(0),
                };
                ellipse.ContextMenu = (System.Windows.Controls.ContextMenu)this.FindResource("ContextMenu");
                grid1.Children.Add(ellipse);
                grid1.RegisterName(ellipse.Name, ellipse);
                // Type "3" sets the container height to half its width, for example width 80 gives
                // height 40, so the ellipse is drawn at that aspect.
                if ("3".Equals(sm.ShapeType))
                {
                    cc.Height = cc.Width / 2;
                }
                if (sm.IsFill == true)
                {
                    ellipse.Fill = System.Windows.Media.Brushes.Black;
                }
                if (lineWidth < 1)
                {
                    ellipse.StrokeThickness = 1;
                }
            }
            grid1.LayoutTransform = new RotateTransform(model.Rotate);

            // The placement and selection here match SetLine: raw Left and Top offset by 5 *
            // PasteNum, with negative right and bottom margins cancelling the size.
            if (isParse)
            {
                //解析后的文本框从左侧开始放置，防止放到外侧导致无法打印的问题
                cc.Margin = new Thickness(model.Left + 5 * PasteNum, model.Top + 5 * PasteNum, -(cc.Width + model.Left + 5 * PasteNum), -(cc.Height + model.Top + 5 * PasteNum));
                GetClearSelect(printGrid, false);
                //一定要放到生成控件后，否则获取的标签不是之前鼠标选择的，同时还会出现控件消失现象
                cc.SetValue(Selector.IsSelectedProperty, true);
                checkControlName = cc.Name;
            }
            // Registers the new shape for undo before enabling dragging.
            CommandStack.AddUndo(cc, CommandTypes.Add);
            SetDrag();
        }
        #endregion
    }
}
