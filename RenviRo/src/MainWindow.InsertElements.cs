/*
 * Creates and edits label elements on the current print grid: free text, tables of QuinTextBox
 * cells separated by GridSplitter lines, icons, pictures, lines, timestamps and the page
 * background. It also rebuilds such elements from V1 template models. Each element sits in a
 * ContentControl added to the grid returned by GetPrintGrid, is registered under a timestamp-based
 * name so FindName can reach it later, and is recorded in CommandStack for undo. Dialog windows
 * report back through TransfEvent handlers, which either add a new element or, when the model is
 * marked as a repeat edit, update the existing element and push its old values. Selection is
 * shared through checkControlName, checkAllList and checkRichTextBoxName.
 */
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 文本

        /// <summary>
        /// 添加文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_QuinText_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no label is open.
            Grid printGrid = GetPrintGrid();
            if (printGrid == null)
            {
                return;
            }
            Global.isEdit = true;
            //先清除选中，然后再创建数据
            GetClearSelect(printGrid, false);
            // cb_FontSize.Text must hold an integer; Convert.ToInt32 throws otherwise.
            int fontSize = Convert.ToInt32(cb_FontSize.Text);
            string fontName = this.cb_FontFamily.SelectedValue.ToString();
            // The localized placeholder is both the initial text and the string measured for the
            // box size.
            string colText = Application.Current.FindResource("str_ClickInput").ToString();
            //测量文字的宽高
            FormattedText ft = new FormattedText(colText, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily(fontName), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), fontSize, Brushes.Black);
            // The width is the measured text width plus 10 px, rounded by Convert.ToInt32; e.g.
            // 120.4 gives 130. Vertical pages rotate the text by 90 degrees.
            LocationModel locationModel = new LocationModel
            {
                x = Convert.ToInt32(dBlankPX),
                y = Convert.ToInt32(PaperMargin),
                width = Convert.ToInt32(ft.Width + 10),
                height = Convert.ToInt32(ft.Width + 10),
                rotateAngle = isHorizontal ? 0 : 90
            };
            TextInfoModel textInfoModel = new TextInfoModel
            {
                text = colText,
                fontName = fontName,
                fontIntSize = fontSize,
                aligment = 1
            };
            SetWordForV1(locationModel, textInfoModel);
            // Makes TextBox_GotFocus select the placeholder once, so typing replaces it.
            isNewWord = true;
            // SetWordForV1 appends the new control to the grid, so the last child is that control.
            ContentControl cc = printGrid.Children[printGrid.Children.Count - 1] as ContentControl;
            // The Tag records the font size together with its Chinese size name from
            // GetFontSizeZH.
            cc.Tag = new TextPropertyModel
            {
                FontSize = fontSize.ToString(),
                FontSizeZH = GetFontSizeZH(fontSize.ToString()),
            };
            if (checkAllList == null)
            {
                checkAllList = new List<string>();
            }
            checkAllList.Add(cc.Name);
            checkControlName = cc.Name;
            // Assumes the content is a Grid whose first child is the QuinTextBox.
            checkRichTextBoxName = ((cc.Content as Grid).Children[0] as QuinTextBox).Name;
            // The attached IsSelected property drives the selection look through the control's
            // style.
            Selector.SetIsSelected(cc, true);//设置选中效果
            SetAlignIsEnabled();
        }

        /// <summary>
        /// 文本内容改变：标记已编辑，加入撤销队列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            // Any change marks the label as edited, including changes made by code.
            Global.isEdit = true;
            // Only user typing in a focused box outside undo replay is recorded, with rtbLastText
            // as the old text.
            if (tb.IsFocused && !isUndo)
            {
                CommandStack.AddUndo(tb, CommandTypes.TextEdit, new RedoCommandInfoModel { OldText = rtbLastText, NewText = tb.Text });
            }
            // Always updated, so the next undo entry starts from the current text.
            rtbLastText = tb.Text;
            //同步QuinTextBox的显示文字
            FrameworkElement parent = tb.Parent as FrameworkElement;
            while (parent != null && !(parent is UserControl))
            {
                parent = parent.Parent as FrameworkElement;
            }
            QuinTextBox quinTextBox = parent as QuinTextBox;
            if (quinTextBox != null)
            {
                TextBlock label = quinTextBox.FindName(CustomNameEnum.label.ToString()) as TextBlock;
                if (label != null)
                {
                    label.Text = tb.Text;
                }
            }
        }

        /// <summary>
        /// 文本框获得焦点：记录当前文本框及其文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            // This snapshot is the old text for the first undo entry recorded by
            // TextBox_TextChanged.
            rtbLastText = tb.Text;
            FrameworkElement parent = tb.Parent as FrameworkElement;
            // The enclosing UserControl's name becomes checkRichTextBoxName.
            while (parent != null && !(parent is UserControl))
            {
                parent = parent.Parent as FrameworkElement;
            }
            if (parent != null)
            {
                checkRichTextBoxName = parent.Name;
            }
            //新添加的文字，选中提示文字以便直接输入
            if (isNewWord)
            {
                tb.SelectAll();
                isNewWord = false;
            }
        }

        /// <summary>
        /// 文本框点击：选中所在控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement parent = (sender as FrameworkElement)?.Parent as FrameworkElement;
            // Climbs to the first ContentControl that is not a UserControl; UserControl derives
            // from ContentControl, so the exclusion skips the QuinTextBox itself.
            while (parent != null && (!(parent is ContentControl) || parent is UserControl))
            {
                parent = parent.Parent as FrameworkElement;
            }
            //判断是否为多选，ctrl多选
            if (parent != null && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && string.IsNullOrWhiteSpace(checkControlName))
            {
                checkControlName = parent.Name;
            }
        }

        /// <summary>
        /// 表格单元格获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuinText_GotFocus(object sender, RoutedEventArgs e)
        {
            QuinTextBox rtb = sender as QuinTextBox;
            if (rtb != null)
            {
                checkRichTextBoxName = rtb.Name;
            }
        }

        /// <summary>
        /// 表格单元格点击：选中表格，Shift选择合并区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuinText_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuinTextBox rtb = sender as QuinTextBox;
            Grid tabMainGrid = rtb?.Parent as Grid;
            if (tabMainGrid == null)
            {
                return;
            }
            // Cell, then table grid, then border grid, then the element's ContentControl.
            ContentControl tempCC = (tabMainGrid.Parent as Grid)?.Parent as ContentControl;
            //判断是否为多选，ctrl多选
            if (tempCC != null && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && string.IsNullOrWhiteSpace(checkControlName))
            {
                checkControlName = tempCC.Name;
            }
            // Cell names are "a_row_col_gridName", so parts 1 and 2 are the cell's RowDefinition
            // and ColumnDefinition indexes.
            string[] rtbNameSplit = rtb.Name.Split('_');
            int row = Convert.ToInt32(rtbNameSplit[1]);
            int col = Convert.ToInt32(rtbNameSplit[2]);
            // A Shift-click with an anchor already set selects a rectangle. Any other click starts
            // a new anchor.
            if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && !string.IsNullOrEmpty(isFirstPoint))
            {
                //第二个点，选中区域
                isShift = true;
                x2 = row;
                y2 = col;
                // Corners are normalized, e.g. anchor (4,2) and click (0,6) give rows 0–4 and
                // columns 2–6.
                px1 = Math.Min(x1, x2);
                px2 = Math.Max(x1, x2);
                py1 = Math.Min(y1, y2);
                py2 = Math.Max(y1, y2);
                // Cells inside the rectangle turn light blue and every other cell turns white.
                foreach (var item in tabMainGrid.Children)
                {
                    QuinTextBox cell = item as QuinTextBox;
                    if (cell != null)
                    {
                        string[] cellNameSplit = cell.Name.Split('_');
                        int cellRow = Convert.ToInt32(cellNameSplit[1]);
                        int cellCol = Convert.ToInt32(cellNameSplit[2]);
                        if (cellRow >= px1 && cellRow <= px2 && cellCol >= py1 && cellCol <= py2)
                        {
                            cell.Background = Brushes.LightBlue;
                        }
                        else
                        {
                            cell.Background = Brushes.White;
                        }
                    }
                }
            }
            else
            {
                //第一个点
                ClearCheck(tabMainGrid);
                // This cell becomes the anchor, and the selected range is the single cell.
                isFirstPoint = rtb.Name;
                x1 = row;
                y1 = col;
                px1 = px2 = row;
                py1 = py2 = col;
            }
        }

        /// <summary>
        /// 文本上右键：选中文本并设置更换合并字段菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuinText_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            // The cell's grid's parent is the element's ContentControl, which becomes the checked
            // control before the shared image right-click handler runs with a null sender.
            ContentControl cc = (fe?.Parent as Grid)?.Parent as ContentControl;
            if (cc != null)
            {
                checkControlName = cc.Name;
            }
            Image_PreviewMouseRightButtonDown(null, e);
        }

        /// <summary>
        /// 根据字体像素大小获取中文字号
        /// </summary>
        /// <param name="fontsize">像素大小</param>
        /// <returns></returns>
        private string GetFontSizeZH(string fontsize)
        {
            int index = 0;
            int size = Convert.ToInt32(fontsize);
            //fsList 已排序
            for (int i = 0; i < fsList.Count; i++)
            {
                int s = Convert.ToInt32(fsList[i].fontSize * Global.dpiPara) - size;
                if (s > 0)
                {
                    index = i;
                }
                else
                {
                    index = s == 0 ? i : (i > 0 ? i - 1 : 0);
                    break;
                }
            }
            return fsList[index].fontSizeZH;
        }

        /// <summary>
        /// 重做文本编辑
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoTextEdit(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // Swaps old and new text and pushes a fresh undo entry, so the change can be reversed
            // again.
            if (commandInfo != null)
            {
                RedoCommandInfoModel textEditInfo = commandInfo.Object[0] as RedoCommandInfoModel;
                if (textEditInfo != null)
                {
                    RedoCommandInfoModel newTextInfo = new RedoCommandInfoModel();
                    newTextInfo.OldText = textEditInfo.NewText;
                    newTextInfo.NewText = textEditInfo.OldText;
                    TextBox tb = frameworkElement as TextBox;
                    if (tb != null)
                    {
                        // Focus moves away first so TextBox_TextChanged sees an unfocused box and
                        // does not record its own undo entry for this text change.
                        btn_Redo.Focus();
                        tb.Text = textEditInfo.OldText;
                    }
                    CommandStack.AddUndo(frameworkElement, CommandTypes.TextEdit, newTextInfo);
                }
            }
        }

        #endregion

        #region 表格

        /// <summary>
        /// 生成空表格
        /// </summary>
        /// <param name="tabMainGrid">主表格容器</param>
        /// <param name="rows">行数</param>
        /// <param name="cols">列数</param>
        /// <param name="lineWidth">线宽(px)</param>
        private void getCerateTable(Grid tabMainGrid, int rows, int cols, int lineWidth)
        {
            // RowDefinitions and ColumnDefinitions alternate: even indexes are star-sized cells
            // and odd indexes are lineWidth-pixel splitter lines. So 3 rows by 2 columns become 5
            // by 3 definitions.
            oldRows = 0;
            oldCol = 0;
            newRow = rows + (rows - 1);
            newCol = cols + (cols - 1);
            // Columns are added while RowDefinitions is still empty, so the column pass creates no
            // cells. The row pass then adds one cell for each even row and even column, so each
            // cell is created exactly once.
            SetAddTableCol(tabMainGrid, 0, newCol, 1, lineWidth);
            SetAddTableRow(tabMainGrid, 0, newRow, 1, lineWidth);
            tabMainGrid.UpdateLayout();
        }

        /// <summary>
        /// 表格增加行
        /// </summary>
        /// <param name="tabMainGrid"></param>
        /// <param name="oldRows">原行定义数</param>
        /// <param name="newRows">新行定义数</param>
        /// <param name="lineStyle">线条样式</param>
        /// <param name="lineWidth">线宽(px)</param>
        private void SetAddTableRow(Grid tabMainGrid, int oldRows, int newRows, int lineStyle, int lineWidth)
        {
            if (tabMainGrid != null)
            {
                // Keeps the newRow field in step with the requested definition count.
                newRow = newRows;
                for (int i = oldRows; i < newRows; i++)
                {
                    // An even index is a cell row, and cells are added only in even columns.
                    if (i % 2 == 0)
                    {
                        tabMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                        for (int j = 0; j < tabMainGrid.ColumnDefinitions.Count; j += 2)
                        {
                            SetAddTableCell(tabMainGrid, i, j);
                        }
                    }
                    else
                    {
                        // An odd index is a splitter row of lineWidth pixels.
                        tabMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(lineWidth, GridUnitType.Pixel) });
                        // Horizontal splitters are named "gs_row_0_gridName"; SetDeleteTableRow
                        // reads the row from part 1.
                        string tempGridSplitterName = "gs_" + i.ToString() + "_0_" + tabMainGrid.Name;
                        GridSplitter gridSplitter = new GridSplitter()
                        {
                            Name = tempGridSplitterName,
                            Height = lineWidth,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            BorderThickness = new Thickness(0),
                            Style = (Style)this.FindResource("myGridSplitter" + lineStyle)
                        };
                        Grid.SetColumn(gridSplitter, 0);
                        Grid.SetRow(gridSplitter, i);
                        // A span of 500 covers every column whatever the table width, because Grid
                        // clamps spans past the last column.
                        Grid.SetColumnSpan(gridSplitter, 500);
                        tabMainGrid.Children.Add(gridSplitter);
                        // Registers the name in the table's name scope so FindName and
                        // UnregisterName work. Registering a name that already exists throws.
                        tabMainGrid.RegisterName(tempGridSplitterName, gridSplitter);
                    }
                }
            }
        }

        /// <summary>
        /// 表格增加列
        /// </summary>
        /// <param name="tabMainGrid"></param>
        /// <param name="oldCols">原列定义数</param>
        /// <param name="newCols">新列定义数</param>
        /// <param name="lineStyle">线条样式</param>
        /// <param name="lineWidth">线宽(px)</param>
        private void SetAddTableCol(Grid tabMainGrid, int oldCols, int newCols, int lineStyle, int lineWidth)
        {
            if (tabMainGrid != null)
            {
                newCol = newCols;
                for (int j = oldCols; j < newCols; j++)
                {
                    if (j % 2 == 0)
                    {
                        tabMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        for (int i = 0; i < tabMainGrid.RowDefinitions.Count; i += 2)
                        {
                            SetAddTableCell(tabMainGrid, i, j);
                        }
                    }
                    else
                    {
                        tabMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lineWidth, GridUnitType.Pixel) });
                        // Vertical splitters are named "gs_0_col_gridName", so part 1 is always 0
                        // and row-based deletes never match them.
                        string tempGridSplitterName = "gs_0_" + j.ToString() + "_" + tabMainGrid.Name;
                        GridSplitter gridSplitter = new GridSplitter()
                        {
                            Name = tempGridSplitterName,
                            Width = lineWidth,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            BorderThickness = new Thickness(0),
                            Style = (Style)this.FindResource("myGridSplitter" + lineStyle)
                        };
                        Grid.SetColumn(gridSplitter, j);
                        Grid.SetRow(gridSplitter, 0);
                        // A span of 500 covers every row, like the column span of horizontal
                        // splitters.
                        Grid.SetRowSpan(gridSplitter, 500);
                        tabMainGrid.Children.Add(gridSplitter);
                        tabMainGrid.RegisterName(tempGridSplitterName, gridSplitter);
                    }
                }
            }
        }

        /// <summary>
        /// 创建空单元格
        /// </summary>
        /// <param name="tabMainGrid"></param>
        /// <param name="i">行</param>
        /// <param name="j">列</param>
        private void SetAddTableCell(Grid tabMainGrid, int i, int j)
        {
            // The name encodes the definition indexes that the click, delete and shift-selection
            // code parse back out.
            string tempTextBoxName = "a_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;
            TextPropertyModel textPropertyModel = new TextPropertyModel();
            textPropertyModel.FontSize = "18";
            textPropertyModel.FontSizeZH = GetFontSizeZH("18");
            QuinTextBox tempRtb = new QuinTextBox()
            {
                Name = tempTextBoxName,
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                FontSize = 21,
                FontFamily = new FontFamily(cb_FontFamily.SelectedValue.ToString()),
                Tag = textPropertyModel,
                Background = Brushes.White,
            };
            // TabMenu supplies the insert and delete row/column commands handled below.
            tempRtb.ContextMenu = (ContextMenu)this.FindResource("TabMenu");
            tempRtb.GotFocus += QuinText_GotFocus;
            tempRtb.PreviewMouseLeftButtonDown += QuinText_PreviewMouseLeftButtonDown;
            TextBlock tb_label = tempRtb.FindName(CustomNameEnum.label.ToString()) as TextBlock;
            TextBox tb_CustomTextBox = tempRtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
            // The cell's inner TextBox gets the same text, focus and click handlers as free text,
            // so edits are undoable and mirrored to the label.
            if (tb_CustomTextBox != null)
            {
                tb_CustomTextBox.Text = "";
                tb_CustomTextBox.TextAlignment = TextAlignment.Center;
                tb_CustomTextBox.TextChanged += TextBox_TextChanged;
                tb_CustomTextBox.GotFocus += TextBox_GotFocus;
                tb_CustomTextBox.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
            }
            if (tb_label != null)
            {
                tb_label.Text = "";
            }
            Grid.SetColumn(tempRtb, j);
            Grid.SetRow(tempRtb, i);
            tabMainGrid.Children.Add(tempRtb);
            tabMainGrid.RegisterName(tempTextBoxName, tempRtb);
        }

        /// <summary>
        /// 设置表格删除行后的撤销对象
        /// </summary>
        /// <param name="tabMainGrid"></param>
        /// <param name="newRows"></param>
        /// <param name="oldRows"></param>
        private void SetDeleteTableRow(Grid tabMainGrid, int newRows, int oldRows)
        {
            if (tabMainGrid != null)
            {
                newRow = newRows;
                // Removes definitions from newRows onward; i-- offsets the index shift after
                // RemoveAt. E.g. 7 definitions with newRows 5 remove indexes 5 and 6.
                for (int i = newRows; i < tabMainGrid.RowDefinitions.Count; i++)
                {
                    tabMainGrid.RowDefinitions.RemoveAt(i);
                    i--;
                }
                // Removes every cell and horizontal splitter whose name-encoded row is at or past
                // newRows, unregistering each name first. Vertical splitters carry row 0 and stay.
                for (int i = 0; i < tabMainGrid.Children.Count; i++)
                {
                    if (tabMainGrid.Children[i] is GridSplitter)
                    {
                        GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;
                        string[] gsdNameSplit = curGSD.Name.Split('_');
                        if (Convert.ToInt32(gsdNameSplit[1]) >= newRows)
                        {
                            tabMainGrid.UnregisterName(curGSD.Name);
                            tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                            i--;
                        }
                    }
                    else if (tabMainGrid.Children[i] is QuinTextBox)
                    {
                        QuinTextBox curRtb = tabMainGrid.Children[i] as QuinTextBox;
                        string[] rtbNameSplit = curRtb.Name.Split('_');
                        if (Convert.ToInt32(rtbNameSplit[1]) >= newRows)
                        {
                            tabMainGrid.UnregisterName(curRtb.Name);
                            tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 表格右键菜单 - 插入行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_insert_row_Click(object sender, RoutedEventArgs e)
        {
            SetInsertTableRowCol(e, true);
        }

        /// <summary>
        /// 表格右键菜单 - 插入列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_insert_col_Click(object sender, RoutedEventArgs e)
        {
            SetInsertTableRowCol(e, false);
        }

        /// <summary>
        /// 在表格末尾插入一行或一列，并加入撤销队列
        /// </summary>
        /// <param name="e"></param>
        /// <param name="isRow">true 行，false 列</param>
        private void SetInsertTableRowCol(RoutedEventArgs e, bool isRow)
        {
            // Climbs from the clicked menu item to its ContextMenu, then through the cell it
            // opened on to the table grid, border grid and element.
            var cm = (e.Source as MenuItem).Parent as ContextMenu;
            QuinTextBox rtb = cm.PlacementTarget as QuinTextBox;
            Grid tabMainGrid = rtb?.Parent as Grid;
            Grid gridBorder = tabMainGrid?.Parent as Grid;
            ContentControl tempCC = gridBorder?.Parent as ContentControl;
            if (tempCC == null)
            {
                return;
            }
            Global.isEdit = true;
            // Clears any Shift range highlight before the table changes shape.
            if (!string.IsNullOrEmpty(this.isFirstPoint))
            {
                ClearCheck(tabMainGrid);
            }
            // The border Rectangle's name is the table grid's name with "tabMainGrid" replaced by
            // "tabBorder"; its stroke sets the new line width, defaulting to 3.
            Rectangle tabBorder = gridBorder.FindName(tabMainGrid.Name.Replace("tabMainGrid", "tabBorder")) as Rectangle;
            int lineWidth = tabBorder != null ? Convert.ToInt32(tabBorder.StrokeThickness) : 3;
            // The element Tag holds the line style as an integer string, defaulting to 1 when
            // absent.
            int lineStyle = tempCC.Tag != null ? Convert.ToInt32(tempCC.Tag.ToString()) : 1;
            int rowCount = tabMainGrid.RowDefinitions.Count;
            int colCount = tabMainGrid.ColumnDefinitions.Count;
            RotateTransform rt = tempCC.LayoutTransform as RotateTransform;
            // Before and after values start equal; only the row or column count differs once the
            // insert is applied.
            RedoCommandInfoModel oldArgs = new RedoCommandInfoModel();
            oldArgs.ControlName = tempCC.Name;
            oldArgs.OldRotate = rt != null ? rt.Angle : 0;
            oldArgs.NewRotate = oldArgs.OldRotate;
            oldArgs.OldTableRows = rowCount;
            oldArgs.NewTableRows = rowCount;
            oldArgs.OldTabelCol = colCount;
            oldArgs.NewTableCol = colCount;
            oldArgs.OldTableStyle = lineStyle;
            oldArgs.NewTableStyle = lineStyle;
            if (isRow)
            {
                // The definition count is odd, because cells begin and end the sequence, so adding
                // two gives a splitter at the old count and a cell row after it; e.g. 5 gains
                // splitter 5 and cells at 6.
                oldArgs.NewTableRows = rowCount + 2;
                SetAddTableRow(tabMainGrid, rowCount, rowCount + 2, lineStyle, lineWidth);
            }
            else
            {
                oldArgs.NewTableCol = colCount + 2;
                SetAddTableCol(tabMainGrid, colCount, colCount + 2, lineStyle, lineWidth);
            }
            // Rebuilds the table menu for the new row and column definition counts.
            SetTableContextMenu(tabMainGrid.RowDefinitions.Count, tabMainGrid.ColumnDefinitions.Count);
            CommandStack.AddUndo(tempCC, CommandTypes.EditTableProperty, new object[] { oldArgs });
        }

        /// <summary>
        /// 表格右键菜单 - 删除行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_delete_row_Click(object sender, RoutedEventArgs e)
        {
            // Delete sits in a submenu, so the ContextMenu is two parents above the clicked item.
            var cm = ((e.Source as MenuItem).Parent as MenuItem).Parent as ContextMenu;
            FrameworkElement fe = cm.PlacementTarget as FrameworkElement;
            if (fe is QuinTextBox)
            {
                QuinTextBox rtb = fe as QuinTextBox;
                if (rtb != null)
                {
                    Grid tabMainGrid = rtb.Parent as Grid;
                    // Needs more than one RowDefinition.
                    if (tabMainGrid != null && tabMainGrid.RowDefinitions.Count > 1)
                    {
                        Global.isEdit = true;
                        if (!string.IsNullOrEmpty(this.isFirstPoint))
                        {
                            ClearCheck(tabMainGrid);
                        }
                        string[] rtbNameSplit = rtb.Name.Split('_');
                        int row = Convert.ToInt32(rtbNameSplit[1]);
                        //删除该行及其分隔行（最后一行删除上方的分隔行）
                        int splitterRow = row + 1;
                        if (row == tabMainGrid.RowDefinitions.Count - 1)
                        {
                            splitterRow = row - 1;
                        }
                        // The higher index is removed first so the lower index still points at the
                        // right definition.
                        tabMainGrid.RowDefinitions.RemoveAt(Math.Max(row, splitterRow));
                        tabMainGrid.RowDefinitions.RemoveAt(Math.Min(row, splitterRow));
                        newRow -= 2;
                        // Removes the row's cells after clearing their bindings, and the
                        // horizontal splitter at splitterRow. Vertical splitters sit in row 0 but
                        // are not QuinTextBox, and splitterRow is odd, so they stay.
                        for (int i = 0; i < tabMainGrid.Children.Count; i++)
                        {
                            int childrenRow = Grid.GetRow(tabMainGrid.Children[i]);
                            if (childrenRow == row && tabMainGrid.Children[i] is QuinTextBox)
                            {
                                QuinTextBox curRtbDel = tabMainGrid.Children[i] as QuinTextBox;
                                SetAlterText(curRtbDel);
                                tabMainGrid.UnregisterName(curRtbDel.Name);
                                tabMainGrid.Children.Remove(curRtbDel);
                                i--;
                            }
                            else if (childrenRow == splitterRow && tabMainGrid.Children[i] is GridSplitter)
                            {
                                GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;
                                tabMainGrid.UnregisterName(curGSD.Name);
                                tabMainGrid.Children.Remove(curGSD);
                                i--;
                            }
                        }
                        // Moves every child below the deleted row up by two. Each name's row part
                        // is renamed and re-registered, so names keep matching Grid.Row.
                        for (int i = 0; i < tabMainGrid.Children.Count; i++)
                        {
                            int childrenRow = Grid.GetRow(tabMainGrid.Children[i]);
                            if (childrenRow > row)
                            {
                                int rowN = childrenRow - 2;
                                if (tabMainGrid.Children[i] is QuinTextBox)
                                {
                                    QuinTextBox curRtb = tabMainGrid.Children[i] as QuinTextBox;
                                    string rtbName = curRtb.Name;
                                    tabMainGrid.UnregisterName(rtbName);
                                    string[] strs = rtbName.Split('_');
                                    // Only the row part changes; column and grid name parts are
                                    // kept.
                                    var newName = strs[0] + "_" + rowN + "_" + strs[2] + "_" + strs[3];
                                    Grid.SetRow(curRtb, rowN);
                                    curRtb.Name = newName;
                                    tabMainGrid.RegisterName(newName, curRtb);

                                    //修改撤销时记录的rtb.Name
                                    if (importDic != null && importDic.ContainsKey(rtbName))
                                    {
                                        // ToDictionary rebuilds the map with the renamed key and
                                        // the same values, so the cell keeps its column binding.
                                        importDic = importDic.ToDictionary(k => k.Key == rtbName ? newName : k.Key, v => v.Value);
                                    }
                                }
                                if (tabMainGrid.Children[i] is GridSplitter)
                                {
                                    GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;
                                    string gsdName = curGSD.Name;
                                    tabMainGrid.UnregisterName(gsdName);
                                    string[] strs = gsdName.Split('_');
                                    var newName = strs[0] + "_" + rowN + "_" + strs[2] + "_" + strs[3];
                                    Grid.SetRow(curGSD, rowN);
                                    curGSD.Name = newName;
                                    tabMainGrid.RegisterName(newName, curGSD);
                                }
                            }
                        }
                        // With one definition left, the menu is rebuilt to match.
                        if (tabMainGrid.RowDefinitions.Count == 1)
                        {
                            SetTableContextMenu(tabMainGrid.RowDefinitions.Count, tabMainGrid.ColumnDefinitions.Count);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除单元格前，清除其绑定的数据列
        /// </summary>
        /// <param name="quin"></param>
        private void SetAlterText(QuinTextBox quin)
        {
            // The bound column name, or an empty string when the cell has no binding.
            string dbColumn = "";
            if (importDic != null)
            {
                if (importDic.ContainsKey(quin.Name))
                {
                    dbColumn = importDic[quin.Name];
                }
            }
            if (dtSource != null)
            {
                // Columns are removed only when there is no imported DataSet; resetting
                // ItemsSource makes the grid rebuild its columns.
                if (dtSource.Columns.Contains(dbColumn) && dsSource == null)
                {
                    dtSource.Columns.Remove(dbColumn);
                    dataGrid1.ItemsSource = null;
                    dataGrid1.ItemsSource = dtSource.DefaultView;
                }
                // With at most one column left and no DataSet, the data is dropped and the data
                // grid hidden.
                if (dtSource.Columns.Count <= 1 && dsSource == null)
                {
                    dtSource.Clear();
                    dtSource = null;
                    //隐藏该数据库数据的表格
                    Grid.SetRowSpan(LayoutRoot, 3);
                    grid_Table.Visibility = Visibility.Collapsed;
                    gs_2.Visibility = Visibility.Collapsed;
                }
                // The binding entry is dropped only while dtSource exists; with no bindings left,
                // the merged-field menu is cleared.
                if (importDic != null && importDic.ContainsKey(quin.Name))
                {
                    importDic.Remove(quin.Name);
                    if (importDic.Count <= 0)
                    {
                        ClearContextMenu();
                    }
                }
            }
        }

        #endregion

        #region 图标、线条、时间戳、背景、标签属性

        /// <summary>
        /// 打开插入图标子窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Icon_Click(object sender, RoutedEventArgs e)
        {
            // Requires an open label tab.
            TabControlWithClose.UCTabItemWithClose selectedTab = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (selectedTab == null)
            {
                return;
            }
            InsertIconWindow insertIconWindow = new InsertIconWindow();
            insertIconWindow.Owner = this;
            insertIconWindow.ShowInTaskbar = false;
            insertIconWindow.TransfEvent += insertIconWindow_TransfEvent;
            insertIconWindow.ShowDialog();
        }

        /// <summary>
        /// 插入图标子窗口传值
        /// </summary>
        /// <param name="insertIconModel"></param>
        private void insertIconWindow_TransfEvent(InsertIconModel insertIconModel)
        {
            if (insertIconModel == null)
            {
                return;
            }
            Global.isEdit = true;
            Grid printGrid = GetPrintGrid();
            // isAgin means the dialog edited an existing icon, found by ImageName.
            if (insertIconModel.isAgin)
            {
                Image imgAgain = printGrid.FindName(insertIconModel.ImageName) as Image;
                if (imgAgain != null)
                {
                    // Deltas of new minus old are kept for undo; they stay 0 when there is no
                    // ContentControl parent.
                    double preHleng = 0;
                    double preVleng = 0;
                    double preWleng = 0;
                    double preEleng = 0;
                    double preRotate = 0;
                    // The source is replaced only when the dialog supplied a different image.
                    if (insertIconModel.ImageBase != null && insertIconModel.ImageBase != imgAgain)
                    {
                        imgAgain.Source = insertIconModel.ImageBase.Source;
                    }
                    ContentControl printControlContain = imgAgain.Parent as ContentControl;
                    if (printControlContain != null)
                    {
                        // E.g. old left 20 and new Hlength 35 give preHleng 15.
                        preHleng = insertIconModel.Hlength - printControlContain.Margin.Left;
                        preVleng = insertIconModel.Vlength - printControlContain.Margin.Top;
                        preWleng = insertIconModel.Wlength - printControlContain.Width;
                        preEleng = insertIconModel.Elength - printControlContain.Height;
                        printControlContain.Tag = insertIconModel;
                        printControlContain.Margin = new Thickness(insertIconModel.Hlength, insertIconModel.Vlength, printControlContain.Margin.Right, printControlContain.Margin.Bottom);
                        printControlContain.Height = insertIconModel.Elength;
                        printControlContain.Width = insertIconModel.Wlength;
                    }
                    RotateTransform rt = imgAgain.LayoutTransform as RotateTransform;
                    if (rt != null)
                    {
                        preRotate = rt.Angle;
                    }
                    imgAgain.LayoutTransform = new RotateTransform(insertIconModel.Rotate);
                    // Undo gets the position and size deltas plus the old and new angles.
                    CommandStack.AddUndo(imgAgain, CommandTypes.EditImageProperty, preHleng, preVleng, preWleng, preEleng, preRotate, insertIconModel.Rotate);
                }
            }
            else
            {
                GetClearSelect(printGrid, false);
                ImageSource source = insertIconModel.ImageBase.Source;
                BitmapSource bitmapSource = source as BitmapSource;
                // Aspect ratio as width/height, from pixel sizes for bitmaps and from DIP size
                // otherwise; 200×100 gives 2.
                double scale = bitmapSource != null ? (double)bitmapSource.PixelWidth / bitmapSource.PixelHeight : source.Width / source.Height;
                insertIconModel.Scale = scale;
                // Starts at the paper's start corner. The width is 15 × dpiPara and the height
                // keeps the ratio; with dpiPara 8 and scale 2 that is 120×60.
                LocationModel locationModel = new LocationModel
                {
                    x = Convert.ToInt32(isHorizontal ? dBlankPX : PaperMargin),
                    y = Convert.ToInt32(isHorizontal ? PaperMargin : dBlankPX),
                    width = Convert.ToInt32(15 * Global.dpiPara),
                    height = Convert.ToInt32(15 * Global.dpiPara / scale),
                };
                ContentControl cc = SetImageForV1(locationModel, ControlNameEnum.facial.ToString(), source, insertIconModel, false);
                // Storing the control and image names on the model, which is also the control's
                // Tag, lets a later edit find the image by ImageName.
                insertIconModel.ControlName = cc.Name;
                insertIconModel.ImageName = (cc.Content as Image).Name;
                if (checkAllList == null)
                {
                    checkAllList = new List<string>();
                }
                checkAllList.Add(cc.Name);
                checkControlName = cc.Name;
                Selector.SetIsSelected(cc, true);
                SetAlignIsEnabled();
            }
        }

        /// <summary>
        /// 打开插入线条子窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Line_Click(object sender, RoutedEventArgs e)
        {
            TabControlWithClose.UCTabItemWithClose selectedTab = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (selectedTab == null)
            {
                return;
            }
            LineWindow lineWindow = new LineWindow();
            lineWindow.Owner = this;
            lineWindow.ShowInTaskbar = false;
            lineWindow.TransfEvent += LineWindow_TransfEvent;
            lineWindow.ShowDialog();
        }

        /// <summary>
        /// 新增或修改线条
        /// </summary>
        /// <param name="lineModel"></param>
        private void LineWindow_TransfEvent(LineModel lineModel)
        {
            if (lineModel == null)
            {
                return;
            }
            Global.isEdit = true;
            Grid printGrid = GetPrintGrid();
            if (printGrid == null)
            {
                return;
            }
            // A new line spans the print grid width unless the printer supports heat-sensitive
            // paper, in which case it is 15 × dpiPara. Its thickness is dpiPara / 2.
            if (!lineModel.IsAgain)//第一次添加
            {
                GetClearSelect(printGrid, false);
                LocationModel locationModel = new LocationModel
                {
                    x = Convert.ToInt32(isHorizontal ? dBlankPX : PaperMargin),
                    y = Convert.ToInt32(isHorizontal ? PaperMargin : dBlankPX),
                    width = Convert.ToInt32(Global.printerInfoModel.supportHeatSensitive ? 15 * Global.dpiPara : printGrid.ActualWidth),
                    height = Convert.ToInt32(Global.dpiPara / 2),
                };
                LineInfoModel lineInfoModel = new LineInfoModel
                {
                    lineType = Convert.ToInt32(lineModel.LineType),
                    interval = lineModel.DotLineInterval * Global.dpiPara
                };
                SetLineForV1(locationModel, lineInfoModel);
                // SetLineForV1 appends the control, so it is the last child.
                ContentControl contrLine = printGrid.Children[printGrid.Children.Count - 1] as ContentControl;
                contrLine.Tag = lineModel;
                checkControlName = contrLine.Name;
                if (checkAllList == null)
                {
                    checkAllList = new List<string>();
                }
                else
                {
                    // Unlike text and icons, the list is cleared so the new line is the only
                    // selection.
                    checkAllList.Clear();
                }
                checkAllList.Add(contrLine.Name);
                Selector.SetIsSelected(contrLine, true);
                SetAlignIsEnabled();
            }
            else//编辑线条
            {
                ContentControl contrLine = printGrid.FindName(lineModel.StrControlName) as ContentControl;
                Grid gridLine = contrLine?.Content as Grid;
                if (gridLine == null)
                {
                    return;
                }
                //重做 撤销 使用数据
                string oldLineType = "0";
                int oldDotLineInterval = 0;
                LineModel line = contrLine.Tag as LineModel;
                if (line != null)
                {
                    oldLineType = line.LineType;
                    oldDotLineInterval = line.DotLineInterval;
                }
                contrLine.Tag = lineModel;
                double oldRotate = 0;
                RotateTransform rtf = gridLine.LayoutTransform as RotateTransform;
                if (rtf != null)
                {
                    oldRotate = rtf.Angle;
                }
                // The drawn line is replaced with a new UC_Line that has its own timestamp name
                // and the new interval, height and dashed flag.
                gridLine.Children.Clear();
                UC_Line ucLine = new UC_Line(lineModel.DotLineInterval * Global.dpiPara, lineModel.Elength, lineModel.LineType.Equals("1"))
                {
                    Name = "ucline_" + ControlNameEnum.line.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmssffff"),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                gridLine.Children.Add(ucLine);
                gridLine.RegisterName(ucLine.Name, ucLine);
                // Deltas are taken before the margin and size change; they are the new value minus
                // the old.
                double oldPointx = lineModel.Hlength - contrLine.Margin.Left;
                double oldPointy = lineModel.Vlength - contrLine.Margin.Top;
                contrLine.Margin = new Thickness(lineModel.Hlength, lineModel.Vlength, contrLine.Margin.Right, contrLine.Margin.Bottom);
                double oldControlWidth = lineModel.Wlength - contrLine.Width;
                double oldControlHeigth = lineModel.Elength - contrLine.Height;
                contrLine.Height = lineModel.Elength;
                contrLine.Width = lineModel.Wlength;
                gridLine.LayoutTransform = new RotateTransform(lineModel.Rotate);
                //修改宽高 旋转0 180 互换宽高
                if (lineModel.Rotate == 0 || lineModel.Rotate == 180)
                {
                    if (oldRotate == 90 || oldRotate == 270)
                    {
                        contrLine.Height = lineModel.Wlength;
                        contrLine.Width = lineModel.Elength;
                    }
                }
                else if (lineModel.Rotate == 90 || lineModel.Rotate == 270)
                {
                    if (oldRotate == 0 || oldRotate == 180)
                    {
                        contrLine.Height = lineModel.Wlength;
                        contrLine.Width = lineModel.Elength;
                    }
                }
                RedoCommandInfoModel redoCommand = new RedoCommandInfoModel();
                redoCommand.ControlName = contrLine.Name;
                redoCommand.OldPointX = oldPointx;
                redoCommand.OldPointY = oldPointy;
                redoCommand.OldControlWidth = oldControlWidth;
                redoCommand.OldControlHeight = oldControlHeigth;
                redoCommand.OldRotate = oldRotate;
                redoCommand.NewRotate = lineModel.Rotate;
                redoCommand.OldLineType = oldLineType;
                redoCommand.NewLineType = lineModel.LineType;
                redoCommand.OldDotLineInterval = oldDotLineInterval;
                redoCommand.NewDotLineInterval = lineModel.DotLineInterval;
                CommandStack.AddUndo(contrLine, CommandTypes.LineProperty, redoCommand);
            }
        }

        /// <summary>
        /// 新增或修改时间戳
        /// </summary>
        /// <param name="timeStampModel"></param>
        private void TimeWindow_TransfEvent(TimeStampModel timeStampModel)
        {
            if (timeStampModel == null)
            {
                return;
            }
            Global.isEdit = true;
            Grid printGrid = GetPrintGrid();
            if (printGrid == null)
            {
                return;
            }
            if (!timeStampModel.IsAgain)//第一次添加
            {
                GetClearSelect(printGrid, false);
                // Only position and angle are set; the text model supplies the size.
                LocationModel locationModel = new LocationModel
                {
                    x = Convert.ToInt32(dBlankPX),
                    y = Convert.ToInt32(PaperMargin),
                    rotateAngle = Convert.ToInt32(timeStampModel.Rotate)
                };
                TimeStampInfoModel timeStampInfoModel = new TimeStampInfoModel
                {
                    dateFormat = timeStampModel.TimeStampFormat,
                    timestampSelectIndex = timeStampModel.SelectIndex.ToString()
                };
                TextInfoModel textInfoModel = new TextInfoModel
                {
                    text = timeStampModel.StrPreview,
                    fontName = this.cb_FontFamily.SelectedValue.ToString(),
                    fontIntSize = Convert.ToInt32(cb_FontSize.Text)
                };
                SetDateTimeForV1(locationModel, timeStampInfoModel, textInfoModel);
                ContentControl cc = printGrid.Children[printGrid.Children.Count - 1] as ContentControl;
                // A NaN width lets the control size itself to the timestamp text.
                cc.Width = double.NaN;
                cc.Tag = timeStampModel;
                checkControlName = cc.Name;
                if (checkAllList == null)
                {
                    checkAllList = new List<string>();
                }
                else
                {
                    checkAllList.Clear();
                }
                checkAllList.Add(cc.Name);
                Selector.SetIsSelected(cc, true);
                SetAlignIsEnabled();
            }
            else//编辑时间戳
            {
                // ControlName is the TextBlock's name; its grid's parent is the element.
                TextBlock textBlock = printGrid.FindName(timeStampModel.ControlName) as TextBlock;
                ContentControl tempContentControl = (textBlock?.Parent as Grid)?.Parent as ContentControl;
                if (tempContentControl == null)
                {
                    return;
                }
                textBlock.Text = timeStampModel.StrPreview;
                double oldRotate = 0;
                RotateTransform oldRt = textBlock.LayoutTransform as RotateTransform;
                if (oldRt != null)
                {
                    oldRotate = oldRt.Angle;
                }
                textBlock.LayoutTransform = new RotateTransform(timeStampModel.Rotate);
                // Turning vertical moves a fixed width into the height and makes the width
                // automatic; turning horizontal does the reverse. So the text length stays as the
                // fixed side.
                if (timeStampModel.Rotate == 270 || timeStampModel.Rotate == 90)
                {
                    if (!double.IsNaN(tempContentControl.Width))
                    {
                        //swap control h and w
                        tempContentControl.Height = tempContentControl.Width;
                        tempContentControl.Width = double.NaN;
                    }
                }
                else if (timeStampModel.Rotate == 0 || timeStampModel.Rotate == 180)
                {
                    if (!double.IsNaN(tempContentControl.Height))
                    {
                        //swap control h and w
                        tempContentControl.Width = tempContentControl.Height;
                        tempContentControl.Height = double.NaN;
                    }
                }
                tempContentControl.Tag = timeStampModel;
                //加入撤销操作队列
                CommandStack.AddUndo(tempContentControl, CommandTypes.EditRtbProperty, new object[] { timeStampModel.Hlength - tempContentControl.Margin.Left, timeStampModel.Vlength - tempContentControl.Margin.Top, oldRotate, timeStampModel.Rotate, false });
                tempContentControl.Margin = new Thickness(timeStampModel.Hlength, timeStampModel.Vlength, tempContentControl.Margin.Right, tempContentControl.Margin.Bottom);
            }
        }

        /// <summary>
        /// 设置文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SetText_Click(object sender, RoutedEventArgs e)
        {
            MI_SetText_Click(sender, e);
        }

        /// <summary>
        /// 设置标签背景图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SetBackground_Click(object sender, RoutedEventArgs e)
        {
            TabControlWithClose.UCTabItemWithClose item = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (item == null) return;
            // Uses the Windows Forms file dialog.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = Application.Current.FindResource("str_ReadImageFile").ToString();
            openFileDialog.Filter = Application.Current.FindResource("str_ImageFile").ToString() + "（*.BMP;*.JPG;*.PNG）|*.BMP;*.JPG;*.PNG";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            Global.isEdit = true;
            // Every chosen file gets a png data-URI prefix; SetPageBackground strips the prefix,
            // so the bytes themselves decide the format.
            SetPageBackground(GetPrintGrid(), "data:image/png;base64," + Convert.ToBase64String(System.IO.File.ReadAllBytes(openFileDialog.FileName)));
        }

        /// <summary>
        /// 设置页面背景图片(data:image/png;base64,...)，空则清除背景
        /// </summary>
        /// <param name="printGrid"></param>
        /// <param name="imageBase"></param>
        private void SetPageBackground(Grid printGrid, string imageBase)
        {
            // Removes every Image that is a direct child; icons and pictures sit inside
            // ContentControls and are kept. Looping backwards keeps RemoveAt indexes valid.
            for (int i = printGrid.Children.Count - 1; i >= 0; i--)
            {
                if (printGrid.Children[i] is Image)
                {
                    printGrid.Children.RemoveAt(i);
                }
            }
            // A null or empty string only clears the background.
            if (!string.IsNullOrEmpty(imageBase))
            {
                Image img = new Image()
                {
                    Stretch = Stretch.Fill,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    IsEnabled = false,
                    Margin = new Thickness(1),
                    SnapsToDevicePixels = false
                };
                // Takes the text after the first comma; without a comma, IndexOf gives -1 and the
                // whole string is decoded.
                byte[] bytes = Convert.FromBase64String(imageBase.Substring(imageBase.IndexOf(",") + 1));
                img.Source = Tools.ImageHelper.BytesToBitmapImage(bytes, false, false);
                // Index 0 puts the background first among the children, so elements added later
                // draw above it.
                printGrid.Children.Insert(0, img);
            }
        }

        /// <summary>
        /// 打开标签属性子窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Attribute_Click(object sender, RoutedEventArgs e)
        {
            Grid mainGrid = GetPrintGrid();
            if (mainGrid == null)
            {
                return;
            }
            // The dialog starts from the global printer settings.
            var lableTag = new NewLableModel
            {
                SupportHeatSensitive = true,
                LableWidth = Global.printerInfoModel.PaperWidth,
                LableHeigth = Global.printerInfoModel.PaperHeight,
                PrintDirection = Global.printerInfoModel.PrintDirection.ToString(),
                PrintDensity = Global.printerInfoModel.PrintDensity.ToString(),
                PrintSpeed = Global.printerInfoModel.PrintSpeed.ToString(),
                PaperSpacing = Global.printerInfoModel.PaperSpacing.ToString(),
                ImageBase = ""
            };
            // The first Image child is re-encoded as a PNG data URI so the dialog can show and
            // return it.
            foreach (var obj in mainGrid.Children)
            {
                Image img = obj as Image;
                if (img != null)
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                    pngBitmapEncoder.Frames.Add(BitmapFrame.Create((BitmapSource)img.Source));
                    pngBitmapEncoder.Save(ms);
                    lableTag.ImageBase = "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
                    ms.Close();
                    break;
                }
            }
            var lablePropertyWindow = new LablePropertyWindow(lableTag);
            lablePropertyWindow.Owner = this;
            lablePropertyWindow.ShowInTaskbar = false;
            lablePropertyWindow.TransfEvent += LablePropertyWindow_TransfEvent;
            lablePropertyWindow.ShowDialog();
        }

        /// <summary>
        /// 保存标签属性
        /// </summary>
        /// <param name="newLableModel"></param>
        private void LablePropertyWindow_TransfEvent(NewLableModel newLableModel)
        {
            if (newLableModel == null)
            {
                return;
            }
            Global.isEdit = true;
            // The new size and print settings are saved globally before the page is resized.
            Global.printerInfoModel.PaperWidth = newLableModel.LableWidth;  //宽
            Global.printerInfoModel.PaperHeight = newLableModel.LableHeigth; //高
            Global.printerInfoModel.PrintDirection = Convert.ToInt32(newLableModel.PrintDirection);
            Global.printerInfoModel.PrintDensity = Convert.ToInt32(newLableModel.PrintDensity);
            Global.printerInfoModel.PrintSpeed = Convert.ToInt32(newLableModel.PrintSpeed);
            Global.printerInfoModel.PaperSpacing = Convert.ToInt32(newLableModel.PaperSpacing);
            Grid grid = GetPrintGrid();
            if (grid == null)
            {
                return;
            }
            // The print grid must sit inside two nested Grids, the rectangle and then the page
            // size.
            Grid gridRec = grid.Parent as Grid;
            Grid gridPageSize = gridRec.Parent as Grid;
            // The margin is taken off the paper height on horizontal pages and off the width on
            // vertical ones. E.g. height 30, dpiPara 8, PaperMargin 10 give a grid height of 220
            // and a page height of 240.
            if (isHorizontal)
            {
                grid.Height = newLableModel.LableHeigth * Global.dpiPara - PaperMargin * 2;
                grid.Width = newLableModel.LableWidth * Global.dpiPara;
                gridRec.Height = newLableModel.LableHeigth * Global.dpiPara - PaperMargin * 2;
                gridPageSize.Height = newLableModel.LableHeigth * Global.dpiPara;
            }
            else
            {
                grid.Width = newLableModel.LableWidth * Global.dpiPara - PaperMargin * 2;
                grid.Height = newLableModel.LableHeigth * Global.dpiPara;
                gridRec.Width = newLableModel.LableWidth * Global.dpiPara - PaperMargin * 2;
                gridPageSize.Width = newLableModel.LableWidth * Global.dpiPara;
            }
            SetPageBackground(grid, newLableModel.ImageBase);
        }

        /// <summary>
        /// 重做形状属性修改
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoShapeProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // Rebuilds the edit from recorded deltas: position and size are the current values
            // plus the stored differences, e.g. left 20 plus 15 gives 35. Type, fill, line width
            // and angle come from the Old fields.
            RedoCommandInfoModel info = commandInfo?.Object[0] as RedoCommandInfoModel;
            ContentControl control = frameworkElement as ContentControl;
            if (info == null || control == null)
            {
                return;
            }
            ShapeWindow_TransfEvent(new ShapeModel
            {
                IsAgain = true,
                StrControlName = control.Name,
                ShapeType = info.OldShapeType,
                IsFill = info.OldIsFill,
                LineWidth = info.OldLineWidth,
                Hlength = control.Margin.Left + info.OldPointX,
                Vlength = control.Margin.Top + info.OldPointY,
                Wlength = control.Width + info.OldControlWidth,
                Elength = control.Height + info.OldControlHeight,
                Rotate = info.OldRotate
            });
        }

        /// <summary>
        /// 重做线条属性修改
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoLineProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            RedoCommandInfoModel info = commandInfo?.Object[0] as RedoCommandInfoModel;
            ContentControl control = frameworkElement as ContentControl;
            if (info == null || control == null)
            {
                return;
            }
            // Sent through the normal edit path with IsAgain set, so the line is redrawn and a new
            // LineProperty undo entry is pushed.
            LineWindow_TransfEvent(new LineModel
            {
                IsAgain = true,
                StrControlName = control.Name,
                LineType = info.OldLineType,
                DotLineInterval = info.OldDotLineInterval,
                Hlength = control.Margin.Left + info.OldPointX,
                Vlength = control.Margin.Top + info.OldPointY,
                Wlength = control.Width + info.OldControlWidth,
                Elength = control.Height + info.OldControlHeight,
                Rotate = info.OldRotate
            });
        }

        #endregion

        #region 解析V1.0模板控件

        /// <summary>
        /// 画条形码
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="textInfoModel"></param>
        /// <param name="barCodeInfoModel"></param>
        /// <param name="isParse"></param>
        /// <param name="columnsDic"></param>
        private void SetBarCodeForV1(LocationModel locationModel, TextInfoModel textInfoModel, BarCodeInfoModel barCodeInfoModel, bool isParse = false, Dictionary<int, string> columnsDic = null)
        {
            Grid printGrid = GetPrintGrid();
            // The pause spaces out successive controls so their timestamp-based names are less
            // likely to collide.
            Thread.Sleep(1);
            BarCodeModel barCodeModel = new BarCodeModel
            {
                BarType = Global.barCodeTypeDic.FirstOrDefault(q => q.Value == barCodeInfoModel.barcodeType).Key,
                Content = textInfoModel.text,
                DisplayText = barCodeInfoModel.textPosition != 0,
                textAlign = (textInfoModel.aligment > 0 ? textInfoModel.aligment - 1 : 0).ToString(),
                StarCode = barCodeInfoModel.starOrEndCode,
                Multiple = barCodeInfoModel.multiple,
                showArrow = barCodeInfoModel.showArrow,
                showAsterisk = barCodeInfoModel.showAsterisk,
                showLongline = barCodeInfoModel.showLongline,
                bBlod = textInfoModel.bold,
                bItalic = textInfoModel.italic,
                bUnderline = textInfoModel.underline,
                isColName = true,
                left = isHorizontal ? locationModel.x - dBlankPX : locationModel.x - PaperMargin,
                top = isHorizontal ? locationModel.y - PaperMargin : locationModel.y - dBlankPX,
            };
            // Serial-number settings apply only when a start number is given.
            if (!string.IsNullOrWhiteSpace(textInfoModel.number))
            {
                barCodeModel.GoalText = textInfoModel.number;
                barCodeModel.SelfGrowth = textInfoModel.autoAddNumber;
                barCodeModel.SelfGrowthCount = textInfoModel.autoAddCount;
            }
            // Column binding needs imported data, a column map and a column index; the index must
            // be a key in columnsDic or the lookup throws.
            if (dsSource != null && columnsDic != null && !string.IsNullOrWhiteSpace(textInfoModel.excelColumn))
            {
                if (importDic == null)
                {
                    importDic = new Dictionary<string, string>();
                }
                barCodeModel.isColName = false;
                barCodeModel.colName = columnsDic[Convert.ToInt32(textInfoModel.excelColumn)];
            }
            GetBarCodeNew(barCodeModel);
            // The control is found by the name left on the model; if it is missing, no size or
            // margin is applied.
            ContentControl cc = printGrid.FindName(barCodeModel.ControlName) as ContentControl;
            if (cc == null)
            {
                return;
            }
            Grid grid = cc.Content as Grid;
            grid.LayoutTransform = new RotateTransform(locationModel.rotateAngle);
            cc.Width = locationModel.width;
            cc.Height = locationModel.height;
            // The right and bottom margins are set so that left + width − right equals
            // maxContrSize; e.g. left 10, width 100 and maxContrSize 1000 give right −890.
            cc.Margin = new Thickness(cc.Margin.Left, cc.Margin.Top, -(maxContrSize - cc.Margin.Left - cc.Width), -(maxContrSize - cc.Margin.Top - cc.Height));
            // Parsed controls are offset by 5 × PasteNum from their raw template position; e.g. x
            // 40 and PasteNum 2 give left 50.
            if (isParse)
            {
                cc.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum,
                    -(cc.Width + locationModel.x + 5 * PasteNum), -(cc.Height + locationModel.y + 5 * PasteNum));
            }
        }

        /// <summary>
        /// 画二维码
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="qRCodeInfoModel"></param>
        /// <param name="isParse"></param>
        /// <param name="columnsDic"></param>
        private void SetQRCodeForV1(LocationModel locationModel, QRCodeInfoModel qRCodeInfoModel, bool isParse = false, Dictionary<int, string> columnsDic = null)
        {
            Grid printGrid = GetPrintGrid();
            Thread.Sleep(1);
            // Error correction levels map L or any other value to "0", M to "1", Q to "2" and H to
            // "3".
            string checkType = "0";
            if (qRCodeInfoModel.errorCorrectionLevel == "M") checkType = "1";
            else if (qRCodeInfoModel.errorCorrectionLevel == "Q") checkType = "2";
            else if (qRCodeInfoModel.errorCorrectionLevel == "H") checkType = "3";
            QRCodeModel qRCodeModel = new QRCodeModel
            {
                Content = qRCodeInfoModel.text,
                BarType = qRCodeInfoModel.QRCodeType,
                CheckType = checkType,
                Rotate = locationModel.rotateAngle,
                isColName = true,
            };
            if (dsSource != null && columnsDic != null && !string.IsNullOrWhiteSpace(qRCodeInfoModel.excelColumn))
            {
                if (importDic == null)
                {
                    importDic = new Dictionary<string, string>();
                }
                qRCodeModel.isColName = false;
                qRCodeModel.colName = columnsDic[Convert.ToInt32(qRCodeInfoModel.excelColumn)];
            }
            GetQRCode(qRCodeModel);
            // The new control is found through checkControlName rather than a name on the model.
            ContentControl cc = printGrid.FindName(checkControlName) as ContentControl;
            if (cc == null)
            {
                return;
            }
            (cc.Content as Image).LayoutTransform = new RotateTransform(locationModel.rotateAngle);
            cc.Width = locationModel.width;
            cc.Height = locationModel.height;
            // Same position rules and maxContrSize margin as barcodes.
            if (isHorizontal)
            {
                cc.Margin = new Thickness(locationModel.x - dBlankPX, locationModel.y - PaperMargin, 0, 0);
            }
            else
            {
                cc.Margin = new Thickness(locationModel.x - PaperMargin, locationModel.y - dBlankPX, 0, 0);
            }
            cc.Margin = new Thickness(cc.Margin.Left, cc.Margin.Top, -(maxContrSize - cc.Margin.Left - cc.Width), -(maxContrSize - cc.Margin.Top - cc.Height));
            if (isParse)
            {
                cc.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum,
                    -(cc.Width + locationModel.x + 5 * PasteNum), -(cc.Height + locationModel.y + 5 * PasteNum));
            }
        }

        /// <summary>
        /// 画动态图片（图标）
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="facialInfoModel"></param>
        /// <param name="isParse"></param>
        private void SetFacialForV1(LocationModel locationModel, FacialInfoModel facialInfoModel, bool isParse = false)
        {
            InsertIconModel iModel = new InsertIconModel()
            {
                ImageUrl = facialInfoModel.iconUrl,
                FacialId = facialInfoModel.FacialId,
                ClassA = facialInfoModel.classA,
                ClassB = facialInfoModel.classB,
                IconName = facialInfoModel.iconName,
                Scale = (double)locationModel.width / locationModel.height
            };
            // GetImageForV1 gives null when both base64 and URL fail, and the control is still
            // created.
            ContentControl cc = SetImageForV1(locationModel, ControlNameEnum.facial.ToString(), GetImageForV1(facialInfoModel.iconBase64, facialInfoModel.iconUrl), iModel, isParse);
            iModel.ControlName = cc.Name;
            iModel.ImageName = (cc.Content as Image).Name;
        }

        /// <summary>
        /// 画图片
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="photoInfoModel"></param>
        /// <param name="isParse"></param>
        private void SetPhotoForV1(LocationModel locationModel, PhotoInfoModel photoInfoModel, bool isParse = false)
        {
            BitmapImage bitmapImage = GetImageForV1(photoInfoModel.base64String, photoInfoModel.imageUrl);
            InsertImageModel iModel = new InsertImageModel()
            {
                Light = photoInfoModel.brightness,
                Contrast = photoInfoModel.contrast,
                Scale = (double)locationModel.width / locationModel.height,
                ImageBase = bitmapImage
            };
            // The raw bytes are kept without the data-URI prefix.
            if (!string.IsNullOrEmpty(photoInfoModel.base64String))
            {
                iModel.base64Bt = Convert.FromBase64String(photoInfoModel.base64String.Substring(photoInfoModel.base64String.IndexOf(",") + 1));
            }
            ContentControl cc = SetImageForV1(locationModel, ControlNameEnum.photo.ToString(), bitmapImage, iModel, isParse);
            iModel.ControlCName = cc.Name;
            iModel.ControlImageName = (cc.Content as Image).Name;
            cc.Background = Brushes.White;
        }

        /// <summary>
        /// 由base64或网址获取图片
        /// </summary>
        /// <param name="base64">base64（可带data:image/png;base64,前缀）</param>
        /// <param name="url">网址</param>
        /// <returns></returns>
        private BitmapImage GetImageForV1(string base64, string url)
        {
            try
            {
                // Base64 takes priority over the URL. Null is returned when both are empty, or
                // when decoding or downloading throws, after the error is logged.
                if (!string.IsNullOrEmpty(base64))
                {
                    byte[] bytes = Convert.FromBase64String(base64.Substring(base64.IndexOf(",") + 1));
                    return ImageHelper.BytesToBitmapImage(bytes);
                }
                if (!string.IsNullOrWhiteSpace(url))
                {
                    System.Net.WebClient webClient = new System.Net.WebClient();
                    // The download blocks the calling thread until it finishes.
                    byte[] bytes = webClient.DownloadData(new Uri(url));
                    return ImageHelper.BytesToBitmapImage(bytes);
                }
            }
            catch (Exception e)
            {
                string msg = ExceptionClass.GetExceptionMsg(e, "数据异常\r\n");
                ExceptionClass.WriteException(msg);
            }
            return null;
        }

        /// <summary>
        /// 添加图片类控件（图标、图片）
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="nameType">ControlNameEnum.facial 或 photo</param>
        /// <param name="imageSource"></param>
        /// <param name="tag">控件Tag</param>
        /// <param name="isParse"></param>
        /// <returns></returns>
        private ContentControl SetImageForV1(LocationModel locationModel, string nameType, ImageSource imageSource, object tag, bool isParse)
        {
            Grid printGrid = GetPrintGrid();
            Thread.Sleep(1);
            // The control and the image share one timestamp, e.g. "cc_facial_…" and
            // "image_facial_…".
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string cName = "cc_" + nameType + "_" + timeStamp;
            string imgName = "image_" + nameType + "_" + timeStamp;
            ContentControl item = new ContentControl()
            {
                Width = locationModel.width,
                Height = locationModel.height,
                Name = cName,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
            };
            //解决纸张最外面一圈不能裁剪
            if (isHorizontal)
            {
                item.Margin = new Thickness(locationModel.x - dBlankPX, locationModel.y - PaperMargin, 0, 0);
            }
            else
            {
                item.Margin = new Thickness(locationModel.x - PaperMargin, locationModel.y - dBlankPX, 0, 0);
            }
            // Same maxContrSize margin rule as the other elements.
            item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, -(maxContrSize - item.Margin.Left - item.Width), -(maxContrSize - item.Margin.Top - item.Height));
            Style style = (Style)this.FindResource("DesignerItemStyle");
            item.Style = style;
            item.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            // Right button presses go to the same handler as left presses, so a right click also
            // reaches selection.
            item.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            item.Tag = tag;
            Image image = new Image();
            image.Name = imgName;
            image.Stretch = Stretch.Fill;
            image.Source = imageSource;
            image.Tag = "";
            image.MouseLeftButtonDown += Image_MouseLeftButtonDown;
            image.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            image.LayoutTransform = new RotateTransform(locationModel.rotateAngle);
            item.Content = image;
            printGrid.Children.Add(item);
            printGrid.RegisterName(cName, item);
            // Registering the image name lets insertIconWindow_TransfEvent find it later through
            // printGrid.FindName(ImageName).
            item.RegisterName(imgName, image);
            if (isParse)
            {
                //模板界面需要的调整
                item.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum, -(item.Width + locationModel.x + 5 * PasteNum), -(item.Height + locationModel.y + 5 * PasteNum));
                GetClearSelect(printGrid, false);
                Selector.SetIsSelected(item, true);
                checkControlName = item.Name;
            }
            // Every new image is recorded as an Add for undo, then dragging is set up again.
            CommandStack.AddUndo(item, CommandTypes.Add);
            SetDrag();
            return item;
        }

        /// <summary>
        /// 画线条
        /// </summary>
        /// <param name="locationModel"></param>
        /// <param name="lineInfoModel"></param>
        /// <param name="isParse"></param>
        private void SetLineForV1(LocationModel locationModel, LineInfoModel lineInfoModel, bool isParse = false)
        {
            Grid printGrid = GetPrintGrid();
            Thread.Sleep(1);
            string timeStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string name = "cc_" + ControlNameEnum.line.ToString() + "_" + timeStr;
            ContentControl cc = new ContentControl
            {
                Width = locationModel.width,
                Height = locationModel.height,
                Name = name,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
            };
            if (isHorizontal)
            {
                cc.Margin = new Thickness(locationModel.x - dBlankPX, locationModel.y - PaperMargin, 0, 0);
            }
            else
            {
                cc.Margin = new Thickness(locationModel.x - PaperMargin, locationModel.y - dBlankPX, 0, 0);
            }
            cc.Margin = new Thickness(cc.Margin.Left, cc.Margin.Top, -(maxContrSize - cc.Margin.Left - cc.Width), -(maxContrSize - cc.Margin.Top - cc.Height));
            cc.Style = (Style)this.FindResource("DesignerItemStyle");
            cc.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            cc.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
            LineModel lineModel = new LineModel();
            lineModel.LineType = lineInfoModel.lineType.ToString();
            // The interval was scaled by dpiPara, so it is divided back and rounded; e.g. 24 with
            // dpiPara 8 stores 3.
            lineModel.DotLineInterval = Convert.ToInt32(Math.Round(lineInfoModel.interval / Global.dpiPara));
            cc.Tag = lineModel;
            printGrid.Children.Add(cc);
            printGrid.RegisterName(name, cc);

            Grid gridLine = new Grid
            {
                Margin = new Thickness(0),
                Name = "grid_" + ControlNameEnum.line.ToString() + "_" + timeStr,
                //通过使用Grid容器设置背景色，让边框和直线成为一体，形成可选、可移动的效果
                Background = Brushes.Transparent,
            };
            gridLine.ContextMenu = (ContextMenu)this.FindResource("ContextMenu");
            gridLine.PreviewMouseLeftButtonDown += GridText_PreviewMouseLeftButtonDown;
            cc.Content = gridLine;
            cc.RegisterName(gridLine.Name, gridLine);

            //绘制直线
            UC_Line ucLine = new UC_Line(lineInfoModel.interval, cc.Height, lineModel.LineType.Equals("1"))
            {
                Name = "ucline_" + ControlNameEnum.line.ToString() + "_" + timeStr,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            gridLine.Children.Add(ucLine);
            gridLine.RegisterName(ucLine.Name, ucLine);
            // Rotation goes on the inner grid, and LineWindow_TransfEvent reads the old angle from
            // there.
            gridLine.LayoutTransform = new RotateTransform(locationModel.rotateAngle);

            if (isParse)
            {
                //解析后的文本框从左侧开始放置，防止放到外侧导致无法打印的问题
                cc.Margin = new Thickness(locationModel.x + 5 * PasteNum, locationModel.y + 5 * PasteNum, -(cc.Width + locationModel.x + 5 * PasteNum), -(cc.Height + locationModel.y + 5 * PasteNum));
                GetClearSelect(printGrid, false);
                cc.SetValue(Selector.IsSelectedProperty, true);
                checkControlName = cc.Name;
            }
            CommandStack.AddUndo(cc, CommandTypes.Add);
            SetDrag();
        }

        #endregion
    }
}
