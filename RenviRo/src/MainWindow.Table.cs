/*
 * Holds the table context-menu handlers of the main window (delete a column, merge or split cells,
 * set a row height or column width) and the buttons that open the picture and shape dialogs. A
 * table is a Grid of QuinTextBox cells named "a_row_col_gridName", and the code treats
 * even-numbered rows and columns as cell tracks and the odd ones between them as GridSplitter
 * tracks. Handlers find cells by building or parsing these names, so moving a cell also means
 * renaming it and re-registering the name. Merge and split read the selection rectangle in px1,
 * py1, px2 and py2 and reset it afterwards; isFirstPoint marks an active highlight, and newCol
 * holds the current column count. The size and picture dialogs are modal and return their results
 * through TransfEvent, whose handlers apply the change and push an undo record to CommandStack.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using MessageBox = System.Windows.MessageBox;

namespace RenviRo
{
    public partial class MainWindow : Window
    {
        #region 表格右键菜单

        /// <summary>
        /// 表格右键菜单 - 删除列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_delete_col_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item sits inside a submenu, so two Parent hops reach the ContextMenu;
            // its PlacementTarget is the right-clicked cell.
            var cm = ((e.Source as MenuItem).Parent as MenuItem).Parent as ContextMenu;
            FrameworkElement fe = cm.PlacementTarget as FrameworkElement;
            if (fe is UserControlDemo.QuinTextBox)
            {
                UserControlDemo.QuinTextBox rtb = fe as UserControlDemo.QuinTextBox;
                if (rtb != null)
                {
                    Grid tabMainGrid = rtb.Parent as Grid;
                    // A table with one column definition is never reduced; SetTableContextMenu
                    // uses the same count of 1 to disable this item.
                    if (tabMainGrid != null && tabMainGrid.ColumnDefinitions.Count > 1)
                    {
                        // A non-empty isFirstPoint means cells are still highlighted from a
                        // selection; ClearCheck whitens them and clears the marker before the
                        // layout changes.
                        if (!string.IsNullOrEmpty(this.isFirstPoint))
                        {
                            ClearCheck(tabMainGrid);
                        }
                        // Part 2 of a name of the form "a_row_col_gridName" is the grid column of
                        // the clicked cell.
                        string[] rtbNameSplit = rtb.Name.Split('_');
                        int col = Convert.ToInt32(rtbNameSplit[2]);
                        // The loop bound is re-read after each removal. At i == col the cell's
                        // column goes; if it was the last one, the splitter column before it (now
                        // at col - 1) goes too. Otherwise, at i == col + 1 the following splitter
                        // column has shifted into col and is removed. Example: 5 columns, col 2
                        // removes columns 2 and 3; col 4 removes columns 4 and 3; both leave 3.
                        for (int i = 0; i <= tabMainGrid.ColumnDefinitions.Count; i++)
                        {
                            if (i == col)
                            {
                                tabMainGrid.ColumnDefinitions.RemoveAt(col);
                                if (col == tabMainGrid.ColumnDefinitions.Count)
                                {
                                    tabMainGrid.ColumnDefinitions.RemoveAt(col - 1);
                                }
                            }
                            if (i == col + 1)
                            {
                                tabMainGrid.ColumnDefinitions.RemoveAt(col);
                            }
                        }
                        // newCol is shared with SetTableRowHeight, which loops over this many
                        // columns.
                        newCol = tabMainGrid.ColumnDefinitions.Count;
                        // Each removal is followed by i-- so the child that slides into index i is
                        // still checked.
                        for (int i = 0; i < tabMainGrid.Children.Count; i++)
                        {
                            int childrenCol = Grid.GetColumn(tabMainGrid.Children[i]);

                            // With N old columns, newCol is N - 2, so this holds for every column
                            // except the last, and the paired splitter lies at col + 1. Example: N
                            // = 5, col = 2 gives newCol 3 and 2 < 4.
                            if (col >= 0 && col < newCol + 1)
                            {
                                if (childrenCol == col)
                                {
                                    if (tabMainGrid.Children[i] is UserControlDemo.QuinTextBox)
                                    {
                                        UserControlDemo.QuinTextBox curRtbDel = tabMainGrid.Children[i] as UserControlDemo.QuinTextBox;
                                        if (curRtbDel != null)
                                        {
                                            // SetAlterText runs on the cell while it is still in
                                            // the grid; unregistering its name afterwards stops
                                            // FindName from returning the removed cell.
                                            SetAlterText(curRtbDel);

                                            tabMainGrid.UnregisterName(curRtbDel.Name);
                                        }
                                        tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                                        i--;
                                    }

                                }
                                else if (childrenCol == col + 1)
                                {
                                    if (tabMainGrid.Children[i] is GridSplitter)
                                    {
                                        GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;
                                        if (curGSD != null)
                                        {
                                            tabMainGrid.UnregisterName(curGSD.Name);
                                        }
                                        tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                                        i--;
                                    }

                                }
                            }
                            else if (col >= newCol + 1)
                            {
                                if (childrenCol == col)
                                {
                                    if (tabMainGrid.Children[i] is UserControlDemo.QuinTextBox)
                                    {
                                        UserControlDemo.QuinTextBox curRtbDel = tabMainGrid.Children[i] as UserControlDemo.QuinTextBox;
                                        if (curRtbDel != null)
                                        {
                                            SetAlterText(curRtbDel);
                                            tabMainGrid.UnregisterName(curRtbDel.Name);
                                        }
                                        tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                                        i--;
                                    }
                                }
                                else if (childrenCol == col - 1)
                                {
                                    if (tabMainGrid.Children[i] is GridSplitter)
                                    {
                                        GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;
                                        if (curGSD != null)
                                        {
                                            tabMainGrid.UnregisterName(curGSD.Name);
                                        }
                                        tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                                        i--;
                                    }
                                }
                            }
                        }
                        // Every child to the right of the deleted column moves two tracks left,
                        // one cell track and one splitter track, and the column part of its name
                        // is rewritten to match. Example: col 2, cell "a_1_4_T" moves to column 2
                        // and becomes "a_1_2_T".
                        for (int i = 0; i < tabMainGrid.Children.Count; i++)
                        {
                            int childrenCol = Grid.GetColumn(tabMainGrid.Children[i]);
                            if (childrenCol > col)
                            {
                                int colN = childrenCol - 2;
                                if (tabMainGrid.Children[i] is UserControlDemo.QuinTextBox)
                                {
                                    UserControlDemo.QuinTextBox curRtb = tabMainGrid.Children[i] as UserControlDemo.QuinTextBox;

                                    string rtbName = curRtb.Name;
                                    // The old name is unregistered before the new one is
                                    // registered, so lookups built from row and column, as in the
                                    // merge handler and SetTableRowHeight, find the moved cell
                                    // under its new position.
                                    tabMainGrid.UnregisterName(rtbName);
                                    string[] strs = rtbName.Split('_');
                                    var newName = strs[0] + "_" + strs[1] + "_" + colN + "_" + strs[3];
                                    Grid.SetColumn(curRtb, colN);
                                    curRtb.Name = newName;
                                    tabMainGrid.RegisterName(newName, curRtb);

                                    //修改撤销时记录的rtb.Name
                                    if (importDic != null && importDic.ContainsKey(rtbName))
                                    {
                                        // importDic is keyed by cell name; ToDictionary builds a
                                        // new dictionary with only this key replaced, so its
                                        // values stay reachable under the cell's new name.
                                        importDic = importDic.ToDictionary(k => k.Key == rtbName ? newName : k.Key, v => v.Value);
                                    }
                                }
                                // Splitter names follow the same four-part pattern and are
                                // renumbered the same way.
                                if (tabMainGrid.Children[i] is GridSplitter)
                                {
                                    GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;

                                    string gsdName = curGSD.Name;
                                    tabMainGrid.UnregisterName(gsdName);
                                    string[] strs = gsdName.Split('_');
                                    var newName = strs[0] + "_" + strs[1] + "_" + colN + "_" + strs[3];
                                    Grid.SetColumn(curGSD, colN);
                                    curGSD.Name = newName;
                                    tabMainGrid.RegisterName(newName, curGSD);
                                }
                            }

                        }
                        // The menu is refreshed here only when the table has a single row
                        // definition, passing the row count and the reduced column count.
                        if (tabMainGrid.RowDefinitions.Count == 1)
                        {
                            SetTableContextMenu(tabMainGrid.RowDefinitions.Count, tabMainGrid.ColumnDefinitions.Count);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 设置表格删除列后的撤销对象
        /// </summary>
        /// <param name="tabMainGrid"></param>
        /// <param name="newCols"></param>
        /// <param name="oldCols"></param>
        private void SetDeleteTableCol(Grid tabMainGrid, int newCols ,int oldCols)
        {
            // Cuts the grid back to its first newCols column definitions and removes every
            // splitter and cell whose name gives a column of newCols or more, and sets newCol to
            // match.
            if (tabMainGrid != null)
            {
                newCol = newCols;
                // RemoveAt(i) followed by i-- keeps removing at index newCols until Count equals
                // newCols; a grid with newCols or fewer columns is left as it is.
                for (int i = newCols; i < tabMainGrid.ColumnDefinitions.Count; i++)
                {
                    tabMainGrid.ColumnDefinitions.RemoveAt(i);
                    i--;
                }
                for (int i = 0; i < tabMainGrid.Children.Count; i++)
                {
                    if (tabMainGrid.Children[i] is GridSplitter)
                    {
                        GridSplitter curGSD = tabMainGrid.Children[i] as GridSplitter;
                        string[] gsdNameSplit = curGSD.Name.Split('_');
                        // Which children go is decided from the column part of the name, not from
                        // Grid.GetColumn, so names must stay in step with positions, as the
                        // renumbering in tab_delete_col_Click keeps them.
                        if (Convert.ToInt32(gsdNameSplit[2]) >= newCols)
                        {
                            tabMainGrid.UnregisterName(curGSD.Name);
                            tabMainGrid.Children.Remove(tabMainGrid.Children[i]);
                            i--;
                        }
                    }
                    else if (tabMainGrid.Children[i] is UserControlDemo.QuinTextBox)
                    {
                        UserControlDemo.QuinTextBox curRtb = tabMainGrid.Children[i] as UserControlDemo.QuinTextBox;
                        string[] rtbNameSplit = curRtb.Name.Split('_');
                        if (Convert.ToInt32(rtbNameSplit[2]) >= newCols)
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
        /// 表格右键菜单 - 合并单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_mergr_Click(object sender, RoutedEventArgs e)
        {
            // The merge item sits directly in the context menu, so one Parent hop reaches it.
            var cm = (e.Source as MenuItem).Parent as ContextMenu;
            FrameworkElement fe = cm.PlacementTarget as FrameworkElement;
            if (fe is UserControlDemo.QuinTextBox)
            {
                UserControlDemo.QuinTextBox rtb = fe as UserControlDemo.QuinTextBox;
                if (rtb != null)
                {
                    Grid tabMainGrid = rtb.Parent as Grid;
                    if (tabMainGrid != null)
                    {
                        // The name puts the row (px1) before the column (py1); the top-left cell
                        // of the selection is the one kept visible and stretched over the whole
                        // range, whichever cell was right-clicked.
                        string nameStr = "a_" + this.px1 + "_" + this.py1 + "_" + tabMainGrid.Name;//控制显示rtb
                        if (!string.IsNullOrEmpty(this.isFirstPoint))
                        {
                            ClearCheck(tabMainGrid);
                        }
                        // The style is carried as "true"/"false" strings, with empty alignment and
                        // font family, until a source cell with text is found.
                        string strBold = "false";
                        string strItalic = "false";
                        string strUnderline = "false";
                        string strInverse = "false";
                        string strAlignment = "";
                        string strFontFamily = "";
                        string strRtbContent = "";
                        bool isTag = false;
                        TorveRex.TextPropertyModel countTextProperty = null;
                        //获取要显示rtb的文本属性(背景色，字样，样式等)
                        for (int i = this.px1; i <= this.px2; i++)
                        {
                            for (int j = this.py1; j <= this.py2; j++)
                            {
                                var nameStr1 = "a_" + i + "_" + j + "_" + tabMainGrid.Name;
                                var checkTypeRtb = tabMainGrid.FindName(nameStr1) as UserControlDemo.QuinTextBox;
                                if (checkTypeRtb != null)
                                {
                                    countTextProperty = checkTypeRtb.Tag as TorveRex.TextPropertyModel;
                                    // The editable TextBox inside a QuinTextBox is looked up by
                                    // the name taken from CustomNameEnum.
                                    TextBox checkRtb = checkTypeRtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    if (checkRtb != null)
                                    {
                                        strFontFamily = checkRtb.FontFamily.ToString();
                                        strRtbContent = checkRtb.Text;
                                        if (!string.IsNullOrWhiteSpace(strRtbContent))
                                        {
                                            isTag = true;
                                            strFontFamily = checkRtb.FontFamily.ToString();
                                            strAlignment = checkRtb.TextAlignment.ToString();
                                            var objFontWeight = checkRtb.GetValue(TextBlock.FontWeightProperty);
                                            // An unset weight counts as not bold; otherwise only
                                            // FontWeights.Bold counts as bold.
                                            if (objFontWeight == DependencyProperty.UnsetValue)
                                                strBold = "false";
                                            else
                                            {
                                                if (FontWeights.Bold == (FontWeight)objFontWeight)
                                                    strBold = "true";
                                                else
                                                    strBold = "false";
                                            }

                                            var objFontStyle = checkRtb.GetValue(TextBlock.FontStyleProperty);
                                            if (objFontStyle == DependencyProperty.UnsetValue)
                                                strItalic = "false";
                                            else
                                            {
                                                if ((FontStyle)objFontStyle == FontStyles.Italic)
                                                    strItalic = "true";
                                                else
                                                    strItalic = "false";
                                            }

                                            var obj = checkRtb.GetValue(TextBlock.TextDecorationsProperty);
                                            // Underline is found by reference equality with the
                                            // shared TextDecorations.Underline collection; any
                                            // other decoration value counts as not underlined.
                                            if (obj == TextDecorations.Underline)
                                                strUnderline = "true";
                                            else
                                                strUnderline = "false";

                                            // A background whose string equals that of the black
                                            // brush counts as inverse; the merge later reapplies
                                            // it as black background with white text.
                                            if (checkRtb.Background.ToString() == System.Windows.Media.Brushes.Black.ToString())
                                            {
                                                strInverse = "true";
                                            }
                                            else
                                            {
                                                strInverse = "false";
                                            }
                                            break;
                                        }

                                    }
                                }
                            }
                            if (isTag)
                            {
                                break;
                            }
                        }

                        // Only the top-left cell is changed; the other cells of the range stay in
                        // the grid beneath it.
                        foreach (var item in tabMainGrid.Children)
                        {
                            if (item is UserControlDemo.QuinTextBox)
                            {
                                UserControlDemo.QuinTextBox rtbnew = item as UserControlDemo.QuinTextBox;
                                if (rtbnew.Name == nameStr)
                                {
                                    //处理撤销对象的属性
                                    TorveRex.RedoCommandInfoModel redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                    TextBox textBox = rtbnew.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    if (textBox != null)
                                    {
                                        // Content is copied only into a blank top-left cell; one
                                        // with its own text keeps its text and formatting. The Tag
                                        // value "false" marks the box as filled by the merge, and
                                        // tab_split_Click clears any box whose Tag holds non-blank
                                        // text.
                                        if (string.IsNullOrWhiteSpace(textBox.Text))
                                        {
                                            textBox.Tag = "false";
                                            rtbnew.Tag = countTextProperty;
                                            textBox.Text = strRtbContent;
                                            if (countTextProperty != null)
                                            {
                                                // The font size is stored as a string in the
                                                // property model; double.Parse throws a
                                                // FormatException if it is not a number.
                                                textBox.FontSize = double.Parse(countTextProperty.FontSize);
                                                textBox.FontFamily = new System.Windows.Media.FontFamily(strFontFamily);
                                                // TextAlignment.ToString gives names such as "Left",
                                                // so the strings are lowercased before comparing; an
                                                // empty strAlignment matches none and leaves the
                                                // alignment unchanged.
                                                if ("left".Equals(strAlignment.ToLower()))
                                                {
                                                    textBox.TextAlignment = TextAlignment.Left;
                                                }
                                                else if ("right".Equals(strAlignment.ToLower()))
                                                {
                                                    textBox.TextAlignment = TextAlignment.Right;
                                                }
                                                else if ("center".Equals(strAlignment.ToLower()))
                                                {
                                                    textBox.TextAlignment = TextAlignment.Center;
                                                }
                                                else if ("justify".Equals(strAlignment.ToLower()))
                                                {
                                                    textBox.TextAlignment = TextAlignment.Justify;
                                                }
                                                if (strBold == "true")
                                                {
                                                    textBox.FontWeight = FontWeights.Bold;
                                                }
                                                if (strItalic == "true")
                                                {
                                                    textBox.FontStyle = FontStyles.Italic;
                                                }
                                                if (strUnderline == "true")
                                                {
                                                    textBox.TextDecorations = TextDecorations.Underline;
                                                }

                                                if (strInverse == "true")
                                                {
                                                    textBox.Background = Brushes.Black;
                                                    textBox.Foreground = Brushes.White;
                                                }
                                                
                                            }
                                        }
                                    }

                                    // The spans are read before they change so the undo record can
                                    // restore them.
                                    redoCommandInfoModel.OldCellAccountColumns = Grid.GetColumnSpan((UIElement)rtbnew);
                                    redoCommandInfoModel.OldCellAccountRows = Grid.GetRowSpan((UIElement)rtbnew);
                                    //获取旧的合并列数合并行数

                                    rtbnew.Margin = new Thickness(0);
                                    // Spans count grid tracks, splitter tracks included. Example:
                                    // rows 0 to 2 and columns 0 to 4 give RowSpan 3 and ColumnSpan
                                    // 5. ZIndex 100 draws the merged cell over the cells it
                                    // covers.
                                    int newCellAccountColumns = py2 - py1 + 1;//合并后新的合并列数
                                    int newCellAccountRows = px2 - px1 + 1;//合并后新的合并行数
                                    Grid.SetRowSpan(rtbnew, newCellAccountRows);
                                    Grid.SetColumnSpan(rtbnew, newCellAccountColumns);
                                    Panel.SetZIndex(rtbnew, 100);

                                    //修改撤销参数
                                    redoCommandInfoModel.NewCellAccountColumns = newCellAccountColumns;
                                    redoCommandInfoModel.NewCellAccountRows = newCellAccountRows;
                                    redoCommandInfoModel.CheckCellName = rtbnew.Name;

                                    // The undo record is pushed only after both the old and the
                                    // new spans are filled in.
                                    CommandStack.AddUndo(rtbnew, CommandTypes.EditTableProperty, redoCommandInfoModel);

                                }
                            }
                        }
                        //全局初始化
                        isShift = false;
                        // The selection is reset to zero and isShift cleared, so a later merge or
                        // split without a new selection targets cell a_0_0.
                        px1 = py1 = px2 = py2 = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 表格右键菜单 - 取消合并单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_split_Click(object sender, RoutedEventArgs e)
        {
            // The split item sits directly in the context menu, so one Parent hop reaches it.
            UIElement fe = ((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget;
            if (fe is UserControlDemo.QuinTextBox)
            {
                UserControlDemo.QuinTextBox rtb = fe as UserControlDemo.QuinTextBox;
                if (rtb != null)
                {
                    Grid tabMainGrid = rtb.Parent as Grid;
                    if (tabMainGrid != null)
                    {
                        // Like the merge, the split acts on the cell at the top-left of the
                        // selection, not necessarily on the right-clicked one.
                        string nameStr = "a_" + this.px1 + "_" + this.py1 + "_" + tabMainGrid.Name;//控制显示rtb
                        if (!string.IsNullOrEmpty(this.isFirstPoint))
                        {
                            ClearCheck(tabMainGrid);
                        }
                        foreach (var item in tabMainGrid.Children)
                        {
                            if (item is UserControlDemo.QuinTextBox)
                            {
                                UserControlDemo.QuinTextBox rtbnew = item as UserControlDemo.QuinTextBox;
                                if (rtbnew.Name == nameStr)
                                {
                                    //处理撤销对象的属性
                                    TorveRex.RedoCommandInfoModel redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                    //获取旧的合并列数合并行数
                                    redoCommandInfoModel.OldCellAccountColumns = Grid.GetColumnSpan((UIElement)rtbnew);
                                    redoCommandInfoModel.OldCellAccountRows = Grid.GetRowSpan((UIElement)rtbnew);
                                    //清除对象属性
                                    TextBox noneTextBox = rtbnew.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    if (noneTextBox != null)
                                    {
                                        // Any box whose Tag holds non-blank text, the merge's
                                        // "false" included, loses its text and tag and gets a
                                        // transparent background and black text; weight, style,
                                        // underline, alignment and font stay as they are.
                                        if (noneTextBox.Tag != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(noneTextBox.Tag.ToString()))
                                            {
                                                noneTextBox.Text = "";
                                                noneTextBox.Tag = "";
                                                noneTextBox.Background = Brushes.Transparent;
                                                noneTextBox.Foreground = Brushes.Black;
                                            }
                                        }
                                    }

                                    rtbnew.Margin = new Thickness(0);
                                    // One track in each direction and ZIndex 1, so the cell no
                                    // longer covers its neighbours.
                                    Grid.SetRowSpan(rtbnew, 1);
                                    Grid.SetColumnSpan(rtbnew, 1);
                                    Panel.SetZIndex(rtbnew, 1);

                                    //修改撤销参数
                                    redoCommandInfoModel.NewCellAccountColumns = 1;
                                    redoCommandInfoModel.NewCellAccountRows = 1;
                                    redoCommandInfoModel.CheckCellName = rtbnew.Name;

                                    CommandStack.AddUndo(rtbnew, CommandTypes.EditTableProperty, redoCommandInfoModel);

                                }
                            }
                        }
                        //全局初始化
                        isShift = false;
                        // Resets the shared selection the same way the merge does.
                        px1 = py1 = px2 = py2 = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 表格菜单 - 高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_setHeight_Click(object sender, RoutedEventArgs e)
        {
            UIElement fe = ((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget;
            if (fe is UserControlDemo.QuinTextBox)
            {
                UserControlDemo.QuinTextBox rtb = fe as UserControlDemo.QuinTextBox;
                if (rtb != null)
                {
                    Grid tabMainGrid = rtb.Parent as Grid;
                    if (tabMainGrid != null)
                    {
                        // The model carries the dimension as the "高度" string that
                        // SetTableCellSizeWindow_TransfEvent compares, the cell's current rendered
                        // height as the starting value, and the cell's name so the handler can
                        // find it again.
                        TorveRex.SetTableCellSizeModel setTableCellSizeModel = new TorveRex.SetTableCellSizeModel { SetCellType = "高度", CellSize = rtb.ActualHeight, RichTextBoxName = rtb.Name };

                        SetTableCellSizeWindow setTableCellSizeWindow = new SetTableCellSizeWindow(setTableCellSizeModel);
                        setTableCellSizeWindow.Owner = this;
                        setTableCellSizeWindow.ShowInTaskbar = false;
                        // Each click creates a new dialog and subscribes to it; ShowDialog blocks
                        // until it closes, and the chosen size arrives through TransfEvent.
                        setTableCellSizeWindow.TransfEvent += SetTableCellSizeWindow_TransfEvent;

                        setTableCellSizeWindow.ShowDialog();
                    }
                }
            }
        }
        /// <summary>
        /// 设置高度宽度子窗体传值
        /// </summary>
        /// <param name="setTableCellSizeModel"></param>
        private void SetTableCellSizeWindow_TransfEvent(TorveRex.SetTableCellSizeModel setTableCellSizeModel)
        {
            // The cell is found by name in the grid that GetPrintGrid returns, so the name in the
            // dialog model is all the handler needs.
            var tabMainGrid = GetPrintGrid();
            if (tabMainGrid != null)
            {
                UserControlDemo.QuinTextBox currRtb = tabMainGrid.FindName(setTableCellSizeModel.RichTextBoxName) as UserControlDemo.QuinTextBox;
                if (currRtb != null)
                {
                    // Part 1 of the name is the row index and part 2 the column index in the
                    // cell's parent grid.
                    string[] rtbNameSplit = setTableCellSizeModel.RichTextBoxName.Split('_');
                    var row = Convert.ToInt32(rtbNameSplit[1]);
                    var col = Convert.ToInt32(rtbNameSplit[2]);

                    Grid rtbMainGrid = currRtb.Parent as Grid;
                    if (rtbMainGrid != null)
                    {
                        // Two levels above the table grid is the ContentControl that sets the
                        // table's outer size; it is grown or shrunk by the same amount as the
                        // changed track.
                        Grid parentGrid = rtbMainGrid.Parent as Grid;
                        ContentControl contentControl = parentGrid.Parent as ContentControl;

                        if (setTableCellSizeModel.SetCellType.Equals("高度"))
                        {
                            // Even-numbered rows, the cell tracks, become star rows equal to their
                            // current actual heights, which freezes the present proportions; odd
                            // splitter rows keep their definitions. The target row then gets
                            // CellSize as its star value.
                            for (int i = 0; i < rtbMainGrid.RowDefinitions.Count; i++)
                            {
                                RowDefinition rowDefinition = rtbMainGrid.RowDefinitions[i];
                                if (i % 2 == 0)
                                    rowDefinition.Height = new GridLength(rtbMainGrid.RowDefinitions[i].ActualHeight, GridUnitType.Star);
                            }
                            RowDefinition rowDef = rtbMainGrid.RowDefinitions[row];
                            rowDef.Height = new GridLength(setTableCellSizeModel.CellSize, GridUnitType.Star);

                            // ActualHeight still holds the old height because WPF updates it only
                            // on the next layout pass, so the difference is the growth needed.
                            // Example: a 30 px row set to 50 makes the container 20 px taller.
                            contentControl.Height += setTableCellSizeModel.CellSize - rtbMainGrid.RowDefinitions[row].ActualHeight;
                        }
                        else if (setTableCellSizeModel.SetCellType.Equals("宽度"))
                        {
                            // Same steps for the width: freeze the even columns as star widths,
                            // give the target column CellSize, and grow the container by the
                            // difference.
                            for (int i = 0; i < rtbMainGrid.ColumnDefinitions.Count; i++)
                            {
                                ColumnDefinition columnDefinition  = rtbMainGrid.ColumnDefinitions[i];
                                if (i % 2 == 0)
                                {
                                    columnDefinition.Width = new GridLength(rtbMainGrid.ColumnDefinitions[i].ActualWidth, GridUnitType.Star);
                                }
                                    
                            }
                            ColumnDefinition columnDef = rtbMainGrid.ColumnDefinitions[col];
                            columnDef.Width = new GridLength(setTableCellSizeModel.CellSize, GridUnitType.Star);

                            contentControl.Width += setTableCellSizeModel.CellSize - rtbMainGrid.ColumnDefinitions[col].ActualWidth;
                        }
                        // Runs after either branch with the same model, so it always receives the
                        // model's CellSize.
                        SetTableRowHeight(tabMainGrid, setTableCellSizeModel);
                    }
                }
            }
        }

        /// <summary>
        /// 改变表格类型时，改变里面内容字体大小
        /// </summary>
        /// <param name="printGrid"></param>
        /// <param name="setTableCellSizeModel"></param>
        private void SetTableRowHeight(Grid printGrid, TorveRex.SetTableCellSizeModel setTableCellSizeModel)
        {
            // Parts 0, 1 and 3 of the name are reused, so only cells in the same row as the
            // resized cell are visited.
            string[] rtbNameSplit = setTableCellSizeModel.RichTextBoxName.Split('_');
            // Visits columns below newCol and depends on newCol holding the current column count;
            // with newCol at 0 nothing is checked.
            for (var i = 0; i < newCol; i++)
            {
                // Convert.ToBoolean on i & 1 is true for odd i, so only even cell tracks are
                // handled.
                bool isOdd = Convert.ToBoolean(i & 1);
                if (isOdd == false)
                {
                    string checkRtbName = rtbNameSplit[0] + "_" + rtbNameSplit[1] + "_" + i + "_" + rtbNameSplit[3];
                    UserControlDemo.QuinTextBox checkRtb = printGrid.FindName(checkRtbName) as UserControlDemo.QuinTextBox;
                    if (checkRtb != null)
                    {
                        TorveRex.TextPropertyModel tpm = checkRtb.Tag as TorveRex.TextPropertyModel;
                        // Converts CellSize from device-independent pixels (96 per inch) to points
                        // (72 per inch), rounded. Example: 40 gives 30.
                        double currRtbFontSize = Math.Round((setTableCellSizeModel.CellSize / 96.0) * 72, 0);

                        // A font size is only ever lowered to fit, never raised.
                        if (checkRtb.FontSize > currRtbFontSize)
                        {
                            checkRtb.FontSize = currRtbFontSize;
                            if (tpm != null)
                            {
                                // The stored size comes from the cell's ActualHeight, not the new
                                // font size: converted to points, divided by FontSizeScale,
                                // floored and kept as a string, which the merge handler later
                                // reads back with double.Parse.
                                tpm.FontSize = Math.Floor((checkRtb.ActualHeight / 96.0) * 72 / FontSizeScale).ToString();
                                checkRtb.Tag = tpm;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 表格菜单 - 宽度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_setWidth_Click(object sender, RoutedEventArgs e)
        {
            UIElement fe = ((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget;
            if (fe is UserControlDemo.QuinTextBox)
            {
                UserControlDemo.QuinTextBox rtb = fe as UserControlDemo.QuinTextBox;
                if (rtb != null)
                {
                    // Same flow as the height item, but carries the "宽度" string and the cell's
                    // ActualWidth, and does not look up the parent grid first.
                    TorveRex.SetTableCellSizeModel setTableCellSizeModel = new TorveRex.SetTableCellSizeModel { SetCellType = "宽度", CellSize = rtb.ActualWidth, RichTextBoxName = rtb.Name };
                    SetTableCellSizeWindow setTableCellSizeWindow = new SetTableCellSizeWindow(setTableCellSizeModel);
                    setTableCellSizeWindow.Owner = this;
                    setTableCellSizeWindow.ShowInTaskbar = false;
                    setTableCellSizeWindow.TransfEvent += SetTableCellSizeWindow_TransfEvent;

                    setTableCellSizeWindow.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 清除表格点击效果
        /// </summary>
        /// <param name="tabMainGrid"></param>
        private void ClearCheck(Grid tabMainGrid)
        {
            // A null grid changes nothing and leaves isFirstPoint as it was.
            if (tabMainGrid != null)
            {
                foreach (var item in tabMainGrid.Children)
                {
                    if (item is UserControlDemo.QuinTextBox)
                    {
                        UserControlDemo.QuinTextBox rtb = item as UserControlDemo.QuinTextBox;
                        // The brush is compared by its string, so any white brush counts as white;
                        // every other background, such as a highlight, is reset.
                        if (rtb.Background.ToString() != System.Windows.Media.Brushes.White.ToString())
                            rtb.Background = System.Windows.Media.Brushes.White;
                    }
                }
                // Clearing the marker makes the isFirstPoint checks in the handlers skip the next
                // ClearCheck.
                this.isFirstPoint = "";
            }
        }
        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        private void SetTableContextMenu(int rowCount, int colCount)
        {
            // The menu found by the "TabMenu" key is changed in place, so the enabled states
            // persist until the next call.
            ContextMenu cmTab = this.FindResource("TabMenu") as ContextMenu;
            if (cmTab != null)
            {
                foreach (var item in cmTab.Items)
                {
                    if (item is MenuItem)
                    {
                        MenuItem mi = item as MenuItem;
                        // The delete submenu is found by comparing its header with the localized
                        // "str_Delete" resource string rather than by name.
                        if (mi.Header.ToString() == Application.Current.FindResource("str_Delete").ToString())
                        {
                            // The foreach casts each submenu entry to MenuItem; a delete item is
                            // disabled only when its count is 1.
                            foreach (MenuItem ns in mi.Items)
                            {
                                if (ns.Name == "tab_delete_row")
                                {
                                    if (rowCount == 1)
                                    {
                                        ns.IsEnabled = false;
                                    }
                                    else
                                    {
                                        ns.IsEnabled = true;
                                    }
                                }
                                if (ns.Name == "tab_delete_col")
                                {
                                    if (colCount == 1)
                                    {
                                        ns.IsEnabled = false;
                                    }
                                    else
                                    {
                                        ns.IsEnabled = true;
                                    }
                                }
                            }
                        }
                        // Merge and split are disabled only for a table with one row and one
                        // column.
                        if (mi.Name.ToString() == "tab_mergr" || mi.Name.ToString() == "tab_split")
                        {
                            if (rowCount == 1 && colCount == 1)
                            {
                                mi.IsEnabled = false;
                            }
                            else
                            {
                                mi.IsEnabled = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 插图，图形

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Outer_Click(object sender, RoutedEventArgs e)
        {
            // The button does nothing when no tab is selected in tabControl_1.
            TabControlWithClose.UCTabItemWithClose selectedTab = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (selectedTab == null)
            {
                return;
            }

            OuterWindow outerWindow = new OuterWindow();
            outerWindow.Owner = this;
            outerWindow.ShowInTaskbar = false;
            // The dialog's result arrives through TransfEvent, which either edits an existing
            // picture or inserts a new one.
            outerWindow.TransfEvent += OuterWindow_TransfEvent;
            outerWindow.ShowDialog();
        }


        /// <summary>
        /// 插入图片子窗口传值
        /// </summary>
        /// <param name="outerModel"></param>
        private void OuterWindow_TransfEvent(TorveRex.OuterModel outerModel)
        {
            if (outerModel != null)
            {
                // IsAgain means an existing picture, found by PreImageName, is to be changed;
                // otherwise a new one is inserted.
                if (outerModel.IsAgain)
                {
                    var tabMainGrid = GetPrintGrid();
                    var imgAgain = tabMainGrid.FindName(outerModel.PreImageName) as Image;
                    if (imgAgain != null)
                    {
                        double preHleng = 0;
                        double preVleng = 0;
                        double preWleng = 0;
                        double preEleng = 0;
                        double preRotate = 0;
                        // The image's Tag text is compared with the chosen path, and the bitmap is
                        // reloaded only when they differ; BeginInit and EndInit bracket the
                        // UriSource assignment.
                        if (!imgAgain.Tag.ToString().Equals(outerModel.FilePath))
                        {
                            BitmapImage bitmapImage = new BitmapImage();
                            bitmapImage.BeginInit();
                            bitmapImage.UriSource = new Uri(outerModel.FilePath);
                            bitmapImage.EndInit();
                            imgAgain.Source = bitmapImage;
                        }
                        //替换图片画布大小
                        ContentControl printControlContain = imgAgain.Parent as ContentControl;
                        if (printControlContain != null)
                        {
                            // The pre values are differences between the requested and current
                            // geometry, not the old values, and are taken before the container is
                            // changed. Example: Hlength 120 with Margin.Left 100 gives 20.
                            preHleng = outerModel.Hlength - printControlContain.Margin.Left;
                            preVleng = outerModel.Vlength - printControlContain.Margin.Top;
                            preWleng = outerModel.Wlength - printControlContain.Width;
                            preEleng = outerModel.Elength - printControlContain.Height;

                            // Left and top margins take the new offsets while the right and bottom
                            // margins are kept.
                            printControlContain.Margin = new Thickness(outerModel.Hlength, outerModel.Vlength, printControlContain.Margin.Right, printControlContain.Margin.Bottom);
                            printControlContain.Height = outerModel.Elength;
                            printControlContain.Width = outerModel.Wlength;
                        }
                        //替换图片旋转角度
                        RotateTransform rt = imgAgain.LayoutTransform as RotateTransform;
                        if (rt != null)
                        {
                            // The previous angle, or 0 when the image has no RotateTransform.
                            preRotate = rt.Angle;
                        }
                        RotateTransform nrt = new RotateTransform(outerModel.Rotate);
                        imgAgain.LayoutTransform = nrt;
                        // The undo record gets the four position and size differences plus the old
                        // and new angles.
                        CommandStack.AddUndo(imgAgain, CommandTypes.EditImageProperty, preHleng, preVleng, preWleng, preEleng, preRotate, outerModel.Rotate);
                    }
                }
                else
                {
                    // A new picture is inserted through SetInsertImage with the chosen path and
                    // the frame name from ControlNameEnum.
                    SetInsertImage(outerModel.FilePath, ControlNameEnum.frame.ToString(), false);
                }

            }
        }
        /// <summary>
        /// 打开插入图形子窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Shape_Click(object sender, RoutedEventArgs e)
        {
            // As with the picture button, nothing happens when no tab is selected.
            TabControlWithClose.UCTabItemWithClose selectedTab = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (selectedTab == null)
            {
                return;
            }

            ShapeWindow shapeWindow = new ShapeWindow();
            shapeWindow.Owner = this;
            shapeWindow.ShowInTaskbar = false;
            // The chosen shape is handled by ShapeWindow_TransfEvent once the modal dialog raises
            // TransfEvent.
            shapeWindow.TransfEvent += ShapeWindow_TransfEvent;
            shapeWindow.ShowDialog();
        }
        #endregion
    }
}
