/*
 * Deletes elements from the label template on the print grid and applies text alignment, rotation
 * and font settings to the selected controls. Deletion also drops the data columns bound to the
 * element from dtSource, rebinds dataGrid1, and removes the element's entry from importDic. Each
 * edit pushes a record onto CommandStack so it can be undone. The handlers share window state:
 * dtSource and dsSource for imported data, importDic mapping control names to column names,
 * checkControlName and checkRichTextBoxName for the focused element, and checkAllList for the
 * multi-selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using TorveRex;
using System.Windows.Media;
using System.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using System.Windows.Media.TextFormatting;
using Cyveza.Printer;
using System.Windows.Input;
using Cyveza.Common;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Documents;
using RenviRo.UserControlDemo;
using System.Net.NetworkInformation;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 标签模板管理

        /// <summary>
        /// 删除控件
        /// </summary>
        /// <param name="printGrid"></param>
        /// <param name="element"></param>
        private void SetDeleteControl(Grid printGrid, UIElement element)
        {
            // A null element is ignored entirely, including the removal from printGrid at the end.
            if (element != null)
            {
                // There are three deletion paths: a ContentControl whose name marks it as a table,
                // or as text or barcode; a DockPanel while checkControlName contains "dp"; and
                // anything else, which is only removed from the grid.
                if (element is ContentControl)
                {
                    ContentControl contentControl = (ContentControl)element;
                    if (contentControl != null)
                    {
                        // Table path: each cell is a QuinTextBox inside a child Grid, and every
                        // cell may have its own column mapping in importDic, so all cells are
                        // visited before one undo record is pushed.
                        if (contentControl.Name.Contains(ControlNameEnum.table.ToString()))
                        {
                            Grid grid = contentControl.Content as Grid;
                            if (grid != null)
                            {
                                // The copy captures the data before any column is removed, so the
                                // undo record can restore it; it stays null when no data is
                                // loaded.
                                DataTable cloneDt = null;
                                if (dtSource != null)
                                {
                                    //克隆原有数据
                                    cloneDt = dtSource.Copy();
                                }
                                // These collect cell names and their mapped column names as
                                // comma-separated lists, in matching order, for the undo record.
                                string oldColumnName = "";
                                string newColumnName = "";
                                foreach (UIElement item in grid.Children)
                                {
                                    if (item is Grid)
                                    {
                                        Grid grid1 = item as Grid;
                                        // Only cells in direct child Grids are processed; other
                                        // children of the table's Grid are skipped.
                                        foreach (UIElement tableRichTextbox in grid1.Children)
                                        {
                                            if (tableRichTextbox is QuinTextBox)
                                            {
                                                QuinTextBox quin = tableRichTextbox as QuinTextBox;
                                                if (quin != null)
                                                {
                                                    // Stays empty when the cell has no mapping, so no
                                                    // column is removed for that cell.
                                                    string dbColumn = "";
                                                    if (importDic != null)
                                                    {
                                                        if (importDic.ContainsKey(quin.Name))
                                                        {
                                                            dbColumn = importDic[quin.Name];
                                                            oldColumnName = oldColumnName + quin.Name + ",";
                                                            newColumnName = newColumnName + dbColumn + ",";
                                                        }
                                                    }

                                                    // The importDic removal below is nested in this
                                                    // check, so it happens only while dtSource is still
                                                    // set; once an earlier cell drops dtSource to null,
                                                    // later cells keep their mappings.
                                                    if (dtSource != null)
                                                    {
                                                        // Columns are removed only when dsSource is null.
                                                        // The grid is rebound by setting ItemsSource to null
                                                        // and then to the view, so that it rebuilds its
                                                        // columns from the changed table.
                                                        if (dtSource.Columns.Contains(dbColumn)&&dsSource==null)
                                                        {
                                                            dtSource.Columns.Remove(dbColumn);
                                                            dataGrid1.ItemsSource = null;
                                                            dataGrid1.ItemsSource = dtSource.DefaultView;
                                                        }
                                                        // A count of one or less is treated as no imported
                                                        // data left. The table is cleared and set to null,
                                                        // and the data grid area and its splitter are
                                                        // hidden, with LayoutRoot spanning three rows
                                                        // instead.
                                                        if (dtSource.Columns.Count <= 1&&dsSource==null)
                                                        {
                                                            dtSource.Clear();
                                                            dtSource = null;
                                                            //隐藏该数据库数据的表格
                                                            Grid.SetRowSpan(LayoutRoot, 3);
                                                            grid_Table.Visibility = Visibility.Collapsed;
                                                            gs_2.Visibility = Visibility.Collapsed;
                                                        }
                                                        // When the last mapping is removed, ClearContextMenu
                                                        // is called.
                                                        if (importDic != null && importDic.ContainsKey(quin.Name))
                                                        {
                                                            importDic.Remove(quin.Name);
                                                            if (importDic.Count <= 0)
                                                            {
                                                                ClearContextMenu();
                                                            }
                                                        }
                                                    }
                                                    // Cell and splitter names are registered in the
                                                    // inner grid's name scope, so they are unregistered
                                                    // there to free those names for new controls.
                                                    grid1.UnregisterName(quin.Name);
                                                }
                                            }
                                            if (tableRichTextbox is GridSplitter)
                                            {
                                                GridSplitter gridSplitter = (GridSplitter)tableRichTextbox;
                                                grid1.UnregisterName(gridSplitter.Name);
                                            }
                                        }
                                    }
                                }
                                // The undo record is pushed only if at least one cell had a
                                // mapping. Example: cells c1 and c2 mapped to A and B give "c1,c2"
                                // and "A,B" once the trailing comma is trimmed.
                                if (!string.IsNullOrWhiteSpace(oldColumnName))
                                {
                                    oldColumnName = oldColumnName.Remove(oldColumnName.Length - 1, 1);
                                    newColumnName = newColumnName.Remove(newColumnName.Length - 1, 1);
                                    // cloneDt holds the old data and dtSource the new data, which
                                    // is null if the table was dropped above.
                                    CommandStack.AddSerializeUndo(contentControl, CommandTypes.AddSerialize, cloneDt, dtSource, new object[] { oldColumnName, newColumnName });
                                }
                            }
                        }
                        else if (contentControl.Name.Contains(ControlNameEnum.text.ToString()) || contentControl.Name.Contains(ControlNameEnum.barCode.ToString()))
                        {
                            // Text and barcode path: the control itself holds at most one mapping,
                            // looked up by its own name.
                            string dbColumnName = "";
                            if (importDic != null)
                            {
                                if (importDic.ContainsKey(contentControl.Name))
                                {
                                    dbColumnName = importDic[contentControl.Name];
                                }
                            }
                            // Nothing is changed and no undo record is pushed for this path when
                            // dtSource is null.
                            if (dtSource != null)
                            {
                                var cloneDt = dtSource.Copy();
                                // A column named after the control itself is removed even when
                                // dsSource is set; the mapped column below is removed only when
                                // dsSource is null.
                                if (dtSource.Columns.Contains(contentControl.Name))
                                {
                                    dtSource.Columns.Remove(contentControl.Name);
                                    dataGrid1.ItemsSource = null;
                                    dataGrid1.ItemsSource = dtSource.DefaultView;
                                }
                                // If the control had no mapping, dbColumnName is empty here.
                                if (dtSource.Columns.Contains(dbColumnName)&&dsSource==null)
                                {
                                    dtSource.Columns.Remove(dbColumnName);
                                    dataGrid1.ItemsSource = null;
                                    dataGrid1.ItemsSource = dtSource.DefaultView;
                                }
                                // Same rule as the table path: with one column or none left, the
                                // data is discarded and the data grid area is hidden.
                                if (dtSource.Columns.Count <= 1&&dsSource==null)
                                {
                                    dtSource.Clear();
                                    dtSource = null;
                                    //隐藏该数据库数据的表格
                                    Grid.SetRowSpan(LayoutRoot, 3);
                                    grid_Table.Visibility = Visibility.Collapsed;
                                    gs_2.Visibility = Visibility.Collapsed;
                                }
                                // This reads the same importDic entry as dbColumnName above, since
                                // nothing has removed it yet.
                                string dbName = "";
                                if (importDic != null)
                                {
                                    if (importDic.ContainsKey(contentControl.Name))
                                    {
                                        dbName = importDic[contentControl.Name];
                                    }
                                }
                                // The mapping goes away with the control; emptying importDic
                                // clears the context menu.
                                if (importDic != null && importDic.ContainsKey(contentControl.Name))
                                {
                                    importDic.Remove(contentControl.Name);
                                    if (importDic.Count <= 0)
                                    {
                                        ClearContextMenu();
                                    }
                                }
                                // The undo record pairs the control name with its former column
                                // name, which is empty if it had no mapping.
                                CommandStack.AddSerializeUndo(contentControl, CommandTypes.AddSerialize, cloneDt, dtSource, new object[] {contentControl.Name,dbName});
                            }
                        }
                    }

                }
                else if ((element is DockPanel) && checkControlName.Contains("dp"))
                {
                    // DockPanel path: the rich text editor is expected as the panel's first child.
                    // The data cleanup runs only when that child is a RichTextBox and dtSource is
                    // set.
                    DockPanel dockPanel = element as DockPanel;
                    RichTextBox richTextBox = dockPanel.Children[0] as RichTextBox;
                    if (richTextBox != null&&dtSource!=null)
                    {
                        var point = Mouse.GetPosition(richTextBox);
                        string dbName = "";
                        if (importDic != null)
                        {
                            if (importDic.ContainsKey(richTextBox.Name))
                            {
                                dbName = importDic[richTextBox.Name];
                            }
                        }
                        // The steps below repeat the text path, keyed by the RichTextBox name
                        // rather than the panel name.
                        var cloneDt = dtSource.Copy();
                        if (dtSource.Columns.Contains(richTextBox.Name))
                        {
                            dtSource.Columns.Remove(richTextBox.Name);
                            dataGrid1.ItemsSource = null;
                            dataGrid1.ItemsSource = dtSource.DefaultView;
                        }
                        // The mapped column is removed only when dsSource is null; the column
                        // named after the editor, above, is removed regardless.
                        if (dtSource.Columns.Contains(dbName)&&dsSource==null)
                        {
                            dtSource.Columns.Remove(dbName);
                            dataGrid1.ItemsSource = null;
                            dataGrid1.ItemsSource = dtSource.DefaultView;
                        }
                        // With one column or none left, the data is discarded and the data grid
                        // area is hidden, as in the other paths.
                        if (dtSource.Columns.Count <= 1&&dsSource==null)
                        {
                            dtSource.Clear();
                            dtSource = null;
                            //隐藏该数据库数据的表格
                            Grid.SetRowSpan(LayoutRoot, 3);
                            grid_Table.Visibility = Visibility.Collapsed;
                            gs_2.Visibility = Visibility.Collapsed;
                        }
                        // Looked up again before the entry is removed, so the undo record can
                        // carry the old column name.
                        string name = "";
                        if (importDic != null)
                        {
                            if (importDic.ContainsKey(richTextBox.Name))
                            {
                                name = importDic[richTextBox.Name];
                            }
                        }
                        if (importDic != null && importDic.ContainsKey(richTextBox.Name))
                        {
                            importDic.Remove(richTextBox.Name);
                            if (importDic.Count <= 0)
                            {
                                ClearContextMenu();
                            }
                        }
                        // The undo record refers to the RichTextBox, not the DockPanel that is
                        // being removed.
                        CommandStack.AddSerializeUndo(richTextBox, CommandTypes.AddSerialize, cloneDt, dtSource, new object[] { richTextBox.Name,name });
                    }
                }
                // Removal and unregistering run on every path, even when no data was touched.
                printGrid.Children.Remove(element);
                // The name unregistered is checkControlName, not the element's own name, so
                // checkControlName must hold the name under which element was registered in
                // printGrid. It is reset afterwards so that no deleted control stays marked as
                // selected.
                printGrid.UnregisterName(checkControlName);
                checkControlName = "";
            }
        }

        /// <summary>
        /// 左对齐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_LeftAlign_Click(object sender, RoutedEventArgs e)
        {
            // The codes passed to SetAlignment are "0" left, "1" right, "2" center and "3"
            // justify.
            SetAlignment("0");
        }

        /// <summary>
        /// 右对齐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_RightAlign_Click(object sender, RoutedEventArgs e)
        {
            SetAlignment("1");
        }

        /// <summary>
        /// 水平剧中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_CenterAlign_Click(object sender, RoutedEventArgs e)
        {
            SetAlignment("2");
        }

        /// <summary>
        /// 两端对齐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_JustifyAlign_Click(object sender, RoutedEventArgs e)
        {
            SetAlignment("3");
        }

        /// <summary>
        /// 顶部对齐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_TopAlign_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 垂直剧中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_VerticalCenter_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 设置字体的对其方式
        /// </summary>
        /// <param name="type"></param>
        private void SetAlignment(string type)
        {
            // Nothing happens when there is no print grid or no selection in checkAllList.
            var printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                if (checkAllList != null && checkAllList.Count > 0)
                {
                    // One list collects the change for every control, so a single undo step covers
                    // the whole multi-selection.
                    List<RedoCommandInfoModel> listModel = new List<RedoCommandInfoModel>();
                    foreach (string controlName in checkAllList)
                    {
                        // Selected names are looked up in the print grid's name scope; names that
                        // no longer resolve to a ContentControl with a Grid content are skipped.
                        var contentControl = printGrid.FindName(controlName) as ContentControl;
                        if (contentControl != null)
                        {
                            var grid = contentControl.Content as Grid;
                            if (grid != null)
                            {
                                if (contentControl.Name.Contains(ControlNameEnum.text.ToString()) || contentControl.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    QuinTextBox quinTextbox = null;
                                    TextBox tempTextBox = null;
                                    CyvezaLabel label = null;
                                    // For a table, the target is the currently focused cell, found
                                    // by checkRichTextBoxName in the table's inner Grid, not the
                                    // whole table. If the table holds several child Grids, the
                                    // loop keeps the last one.
                                    if (contentControl.Name.Contains(ControlNameEnum.table.ToString()))
                                    {
                                        Grid grid1 = contentControl.Content as Grid;
                                        if (grid1 != null)
                                        {
                                            Grid grid2 = null;
                                            foreach (var item in grid1.Children)
                                            {
                                                if (item is Grid)
                                                {
                                                    grid2 = item as Grid;
                                                }
                                            }
                                            if (grid2 != null)
                                            {
                                                quinTextbox = grid2.FindName(checkRichTextBoxName) as QuinTextBox;
                                            }
                                        }
                                    }
                                    else if (contentControl.Name.Contains(ControlNameEnum.text.ToString()))
                                    {
                                        // A text control's first child is either a QuinTextBox or
                                        // a CyvezaLabel; the failed cast leaves the other variable
                                        // null.
                                        quinTextbox = grid.Children[0] as QuinTextBox;
                                        label = grid.Children[0] as CyvezaLabel;
                                    }
                                    if (quinTextbox != null)
                                    {
                                        // The alignment is applied to a TextBox found by name
                                        // inside the control's content Grid: CustomTextBox for a
                                        // QuinTextBox and txt_temp for a label.
                                        Grid getGrid = quinTextbox.Content as Grid;
                                        tempTextBox = getGrid.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    }
                                    if (label != null)
                                    {
                                        Grid getGrid = label.Content as Grid;
                                        tempTextBox = getGrid.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                                    }
                                    if (tempTextBox != null)
                                    {
                                        // The old alignment is stored as the integer value of the
                                        // TextAlignment enum, whose values Left, Right, Center and
                                        // Justify are 0 to 3, so old and new values use the same
                                        // codes. Example: a centered box records "2".
                                        string oldTextAlignment = Convert.ToInt32(tempTextBox.TextAlignment).ToString();
                                        // A type outside "0" to "3" leaves the alignment
                                        // unchanged, but a record is still added with that type as
                                        // the new value.
                                        if ("0".Equals(type))
                                        {
                                            tempTextBox.TextAlignment = TextAlignment.Left;
                                        }
                                        else if ("1".Equals(type))
                                        {
                                            tempTextBox.TextAlignment = TextAlignment.Right;
                                        }
                                        else if ("2".Equals(type))
                                        {
                                            tempTextBox.TextAlignment = TextAlignment.Center;
                                        }
                                        else if ("3".Equals(type))
                                        {
                                            tempTextBox.TextAlignment = TextAlignment.Justify;
                                        }
                                        // A record is added only when a target TextBox was found,
                                        // so controls without one are not part of the undo step.
                                        RedoCommandInfoModel model = new RedoCommandInfoModel();
                                        model.ControlName = contentControl.Name;
                                        model.OldTextAlignment = oldTextAlignment;
                                        model.NewTextAlignment = type;
                                        listModel.Add(model);
                                    }
                                }
                                else if (contentControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    // For a time stamp, the target is the last TextBlock among the
                                    // content Grid's children.
                                    TextBlock textblock = null;
                                    foreach (var item in grid.Children)
                                    {
                                        if (item is TextBlock)
                                        {
                                            textblock = item as TextBlock;
                                        }
                                    }
                                    if (textblock != null)
                                    {
                                        // Recorded with the same integer codes as the text path.
                                        string oldTextAlignment = Convert.ToInt32(textblock.TextAlignment).ToString();
                                        if ("0".Equals(type))
                                        {
                                            textblock.TextAlignment = TextAlignment.Left;
                                        }
                                        else if ("1".Equals(type))
                                        {
                                            textblock.TextAlignment = TextAlignment.Right;
                                        }
                                        else if ("2".Equals(type))
                                        {
                                            textblock.TextAlignment = TextAlignment.Center;
                                        }
                                        else if ("3".Equals(type))
                                        {
                                            textblock.TextAlignment = TextAlignment.Justify;
                                        }
                                        RedoCommandInfoModel model = new RedoCommandInfoModel();
                                        model.ControlName = contentControl.Name;
                                        model.OldTextAlignment = oldTextAlignment;
                                        model.NewTextAlignment = type;
                                        listModel.Add(model);
                                    }
                                }

                            }
                        }
                    }
                    // Pushed whenever the selection is non-empty, even if no control was changed
                    // and the list is empty.
                    CommandStack.AddUndo(null, CommandTypes.TextAlignment, new object[] { listModel });
                }
            }
        }

        /// <summary>
        /// 横向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MI_Transverse_Click(object sender, RoutedEventArgs e)
        {
            var printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                // Rotation acts only on the single focused control named by checkRichTextBoxName,
                // not on checkAllList.
                if (!string.IsNullOrWhiteSpace(checkRichTextBoxName))
                {
                    var richTextbox = printGrid.FindName(checkRichTextBoxName) as UserControl;
                    if (richTextbox != null)
                    {
                        double oldAngle = 0.0;
                        // The rotated control sits in a Grid inside a ContentControl; the outer
                        // ContentControl's size is adjusted so its layout follows the rotation.
                        var pareantGrid = richTextbox.Parent as Grid;
                        if (pareantGrid != null)
                        {
                            var contentControl = pareantGrid.Parent as ContentControl;
                            if (contentControl != null)
                            {
                                // When the control is rotated and the container has a fixed
                                // Height, that height becomes the width and the height goes back
                                // to automatic. Example: a box rotated by 90 with Height 120
                                // becomes Width 120 with auto height. A missing transform counts
                                // as angle 0, so no swap happens.
                                if (!double.IsNaN(contentControl.Height) && (int)((richTextbox.LayoutTransform as RotateTransform)?.Angle ?? 0) != 0)
                                {
                                    contentControl.Width = contentControl.Height;
                                    contentControl.Height = double.NaN;
                                }
                            }
                        }
                        RotateTransform rotateTransform = richTextbox.LayoutTransform as RotateTransform;
                        if (rotateTransform != null)
                        {
                            oldAngle = rotateTransform.Angle;
                            // The angle is truncated to an int before comparing, so an angle of
                            // 0.4 also counts as already horizontal. No undo record is pushed in
                            // that case.
                            if ((int)oldAngle == 0)
                                return;
                        }
                        // When the control has no RotateTransform, it still gets one at 0 degrees
                        // and an undo record from 0 to 0.
                        RotateTransform newRotateTransform = new RotateTransform(0.0);
                        richTextbox.LayoutTransform = newRotateTransform;
                        // The control name in the undo record is the outer ContentControl's name,
                        // reached through the same parent chain as above, or null if that chain is
                        // broken.
                        CommandStack.AddUndo(richTextbox, CommandTypes.Rotate, new List<RedoCommandInfoModel> { new RedoCommandInfoModel { ControlName = ((richTextbox.Parent as Grid)?.Parent as ContentControl)?.Name, OldRotate = oldAngle, NewRotate = 0 } });
                    }
                }
            }
        }

        /// <summary>
        /// 纵向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MI_Vertical_Click(object sender, RoutedEventArgs e)
        {
            var printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                if (!string.IsNullOrWhiteSpace(checkRichTextBoxName))
                {
                    var richTextbox = printGrid.FindName(checkRichTextBoxName) as UserControl;
                    if (richTextbox != null)
                    {
                        double oldAngle = 0.0;
                        var pareantGrid = richTextbox.Parent as Grid;
                        if (pareantGrid != null)
                        {
                            var contentControl = pareantGrid.Parent as ContentControl;
                            if (contentControl != null)
                            {
                                // Here a missing transform defaults to -1, so a control without
                                // one counts as not vertical and its fixed Width moves to Height.
                                // Example: Width 200 becomes Height 200 with auto width.
                                if (!double.IsNaN(contentControl.Width) && (int)((richTextbox.LayoutTransform as RotateTransform)?.Angle ?? -1) != 90)
                                {
                                    contentControl.Height = contentControl.Width;
                                    contentControl.Width = double.NaN;
                                }
                            }
                        }
                        RotateTransform rotateTransform = richTextbox.LayoutTransform as RotateTransform;
                        if (rotateTransform != null)
                        {
                            oldAngle = rotateTransform.Angle;
                            // Truncation applies here too: 90.7 counts as 90 and returns early,
                            // while 89.9 truncates to 89 and is rotated.
                            if ((int)oldAngle == 90)
                                return;
                        }
                        // The control gets a new 90-degree transform, and the undo record stores
                        // the previous angle, which is 0 when no transform was present.
                        RotateTransform newRotateTransform = new RotateTransform(90);
                        richTextbox.LayoutTransform = newRotateTransform;
                        CommandStack.AddUndo(richTextbox, CommandTypes.Rotate, new List<RedoCommandInfoModel> { new RedoCommandInfoModel { ControlName = ((richTextbox.Parent as Grid)?.Parent as ContentControl)?.Name, OldRotate = oldAngle, NewRotate = 90 } });
                    }
                }
            }
        }

        /// <summary>
        /// 设置字体样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_FontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only while the pointer is over the combo box; selection changes that happen
            // while it is not are ignored.
            if (cb_FontFamily.SelectedItem != null && cb_FontFamily.IsMouseOver)
            {
                // The font name is the selected item's ToString text and goes with code "1"; size
                // and other codes pass 0.0 or an empty string for the unused values.
                string fontFamily = cb_FontFamily.SelectedItem.ToString();
                SetFont("1", fontFamily, 0.0);
            }
        }

        /// <summary>
        /// 设置字体大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_FontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_FontSize.SelectedItem != null && cb_FontSize.IsMouseOver)
            {
                // The size is parsed from the selected value's text with double.Parse, which
                // throws if that text is not a number.
                string fontSize = cb_FontSize.SelectedValue.ToString();
                SetFont("2", "", double.Parse(fontSize));
            }
        }

        /// <summary>
        /// 粗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Blod_Click(object sender, RoutedEventArgs e)
        {
            // Codes "3" to "6" pass no font name or size, only the code.
            SetFont("3", "", 0.0);
        }

        /// <summary>
        /// 斜体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Italic_Click(object sender, RoutedEventArgs e)
        {
            SetFont("4", "", 0.0);
        }

        /// <summary>
        /// 下划线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Underline_Click(object sender, RoutedEventArgs e)
        {
            SetFont("5", "", 0.0);
        }

        /// <summary>
        /// 反白
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_AntiWhite_Click(object sender, RoutedEventArgs e)
        {
            SetFont("6", "", 0.0);
        }

        /// <summary>
        /// 增大字体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_FontsizeAdd_Click(object sender, RoutedEventArgs e)
        {
            // Increase and decrease pass no size of their own, only codes "7" and "8"; they are
            // skipped when the size box's Text is null.
            if (cb_FontSize.Text != null)
            {
                SetFont("7", "", 0.0);
            }
        }

        /// <summary>
        /// 缩小字体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_FontsizeReduce_Click(object sender, RoutedEventArgs e)
        {
            if (cb_FontSize.Text != null)
            {
                SetFont("8", "", 0.0);
            }
        }
        #endregion

    }
}
