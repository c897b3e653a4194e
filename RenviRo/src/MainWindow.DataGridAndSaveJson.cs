/*
 * Drives the main window's table and rotate menu items, window closing, the batch-data grid, JSON
 * export, label sizing by orientation, and undo. Selecting a grid row reads each dtSource column,
 * uses importDic to find every control bound to that column name, and UpdateControl2 writes the
 * value into text, barcode, QR code or table-cell controls found by name in the print grid.
 * SetDataGridBinding shows a string-typed copy of the data. With dsSource set it adds a first
 * select column and a last copies column, and each later rebuild of the view reapplies the rule
 * that only those two columns are editable. Closing saves the printer index and may prompt to save
 * and delete temporary folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.Windows.Threading;
using System.IO;
using System.Windows.Media.Effects;
using System.Data;
using System.Management;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Printing;
using TorveRex;
using RenviRo.UserControlDemo;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 属性控件右键菜单

        /// <summary>
        /// Opens the table settings dialog for the table whose context menu was used. The dialog is
        /// prefilled from the live layout and marked as a re-edit (isAgin, IsSaveSize), so it
        /// changes the existing table instead of inserting a new one.
        /// </summary>
        private void tab_Property_Click(object sender, RoutedEventArgs e)
        {
            isDragDropInEffect = false;
            double angle = 0;//旋转等效角度
            // The clicked element is the menu's PlacementTarget. It is either a table cell's
            // QuinTextBox or a Grid that wraps the table grid; any other element leaves parentGrid
            // null and the method does nothing.
            FrameworkElement selectFE = (((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget as FrameworkElement);
            ContentControl controlCC = null;
            Grid parentGrid = null;//父级网格

            //表格属性
            if ((selectFE as QuinTextBox) != null)
            {
                if ((selectFE as QuinTextBox) != null)
                {
                    // A cell's parent Grid is the table grid itself.
                    parentGrid = (selectFE as QuinTextBox).Parent as Grid;
                }
            }
            else if ((selectFE as Grid) != null)
            {
                if ((selectFE as Grid) != null)
                {
                    // For an outer Grid, the table grid is its first child. The cast yields null
                    // when that child is not a Grid, and nothing further happens.
                    parentGrid = (selectFE as Grid).Children[0] as Grid;
                }
            }

            if (parentGrid != null)
            {
                string tabName = string.Empty;
                int lineWidth = 0;
                Grid grid = parentGrid;//网格grid_2
                if (grid != null)
                {
                    foreach (UIElement ui1 in grid.Children)
                    {
                        if (ui1 as QuinTextBox != null)
                        {
                            QuinTextBox q = ui1 as QuinTextBox;
                            if (q != null)
                            {
                                tabName = q.Name;
                                break;
                            }
                        }
                    }

                    Grid panel_Parent = (grid.Parent as Grid);//整个表格的父级网格
                    if (panel_Parent != null)
                    {
                        // If the outer grid has several Rectangle children, the last one's stroke
                        // thickness wins. Convert.ToInt32 rounds it to the nearest integer, with
                        // halves going to the even neighbour, so 2.5 becomes 2.
                        foreach (UIElement ui in panel_Parent.Children)
                        {
                            if (ui as Rectangle != null)
                            {
                                var rect = ui as Rectangle;
                                if (rect != null)
                                {
                                    lineWidth = Convert.ToInt32(rect.StrokeThickness);
                                }
                            }
                        }

                        // The table's outer grid must be hosted by a ContentControl, or no dialog
                        // is shown. The rotation angle is read from the outer grid's
                        // LayoutTransform and stays 0 when that transform is not a
                        // RotateTransform.
                        controlCC = panel_Parent.Parent as ContentControl;
                        if (controlCC != null)
                        {
                            RotateTransform myRotateTransform = panel_Parent.LayoutTransform as RotateTransform;
                            if (myRotateTransform != null)
                                angle = myRotateTransform.Angle;
                        }
                    }

                    Grid printGrid = GetPrintGrid();
                    if (controlCC != null)
                    {
                        // The translated point is immediately overwritten with the host's Left and
                        // Top margins. The position handed to the dialog is therefore the margin
                        // offset inside the print grid, not the rendered offset.
                        var point = controlCC.TranslatePoint(new Point(), printGrid);
                        point.X = controlCC.Margin.Left;
                        point.Y = controlCC.Margin.Top;

                        // Rows and Col count every other definition: 5 row definitions give (5 +
                        // 1) / 2 = 3, and 6 also give 3 through integer division. OldRows and
                        // OldCol keep the raw counts. LineStyle is taken from the host's Tag
                        // through Convert.ToInt32, so a null Tag gives 0. OldLineWidth divides the
                        // pixel line width by Global.dpiPara and rounds to one decimal.
                        InsertTableModel model = new InsertTableModel
                        {
                            Rows = (parentGrid.RowDefinitions.Count + 1) / 2,
                            Col = (parentGrid.ColumnDefinitions.Count + 1) / 2,
                            LineStyle = Convert.ToInt32(controlCC.Tag),
                            Hlength = point.X,
                            Vlength = point.Y,
                            Wlength = controlCC.ActualWidth,
                            Elength = controlCC.ActualHeight,
                            IsSaveSize = true,
                            Rotate = angle,
                            isAgin = true,
                            ContentControlName = controlCC.Name,
                            tabControlName = parentGrid.Name,
                            OldRows = parentGrid.RowDefinitions.Count,
                            OldCol = parentGrid.ColumnDefinitions.Count,
                            RichTextBoxName = "",
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal = isHorizontal,
                            LineWidth = lineWidth,
                            OldLineWidth = Math.Round(lineWidth / Global.dpiPara, 1),
                        };
                        // The dialog is modal and owned by this window. Its result comes back
                        // through TransfEvent into InsertTableWindow_TransfEvent, so the handler
                        // must be attached before ShowDialog blocks.
                        InsertTableWindow window = new InsertTableWindow(model);
                        window.Owner = this;
                        window.ShowInTaskbar = false;
                        window.TransfEvent += new InsertTableWindow.TransfDelegate(InsertTableWindow_TransfEvent);
                        window.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Each rotate menu item calls SetRotate with a fixed quarter-turn angle in degrees: 0, 90,
        /// 180 or 270.
        /// </summary>
        private void tab_rotate0_Click(object sender, RoutedEventArgs e)
        {
            SetRotate(0);
        }

        private void tab_rotate90_Click(object sender, RoutedEventArgs e)
        {
            SetRotate(90);
        }

        private void tab_rotate180_Click(object sender, RoutedEventArgs e)
        {
            SetRotate(180);
        }

        private void tab_rotate270_Click(object sender, RoutedEventArgs e)
        {
            SetRotate(270);
        }

        #endregion

        #region 关闭方法

        //窗体关闭事件
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The printer choice is written on every close attempt, before any save prompt, so it
            // is stored even when the user then cancels closing.
            StreamWriterFile();
            //保存打印机型号序号到本地配置文件

            if (isClose)
            {
                // When isClose is set, the window closes and temporary folders are removed without
                // any prompt.
                e.Cancel = false;
                DeleteTempFile();
            }
            else
            {
                // When there are no unsaved edits, e.Cancel keeps its default and the window
                // closes, and DeleteTempFile is not called on this path.
                if (Global.isEdit)
                {
                    string strMsg = "";
                    TabControlWithClose.UCTabItemWithClose item = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
                    if (item != null)
                    {
                        // The prompt names the selected tab's header for four language codes. Any
                        // other value of Global.QuinLanguage leaves strMsg empty, and the box is
                        // shown with no text.
                        if (Global.QuinLanguage == "zh-cn")
                        {
                            strMsg = "是否保存对 " + item.Header.ToString() + " 进行的更改？";
                        }
                        else if (Global.QuinLanguage == "en-us")
                        {
                            strMsg = "Save changes to " + item.Header.ToString() + " or not?";
                        }
                        else if (Global.QuinLanguage == "ko-KR")
                        {
                            strMsg = item.Header.ToString() + "에 대한 변경 사항을 저장하시겠습니까?";
                        }
                        else if (Global.QuinLanguage == "ja-JP")
                        {
                            strMsg = item.Header.ToString() + "の変更を保存しますか？";
                        }
                    }
                    else
                    {
                        // With no selected tab, a generic localized prompt is taken from the
                        // application resources. FindResource throws if the key is missing.
                        strMsg = Application.Current.FindResource("str_bSaveFile").ToString();
                    }
                    MessageBoxResult result = MessageBox.Show(strMsg, Application.Current.FindResource("str_Tip").ToString(), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    // Yes saves through SaveAs, then lets the close go ahead and deletes the
                    // temporary folders. No closes and deletes them without saving. Cancel sets
                    // e.Cancel so the window stays open.
                    if (result == MessageBoxResult.Yes)
                    {
                        SaveAs();
                        e.Cancel = false;
                        DeleteTempFile();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        e.Cancel = false;
                        DeleteTempFile();
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        #endregion

        #region 保存打印机信息到本地文件
        /// <summary>
        /// Records which product-list entry matches the checked printer name, storing it as an
        /// index in the PrinterCheck app setting.
        /// </summary>
        public void StreamWriterFile()
        {
            // Makes sure a PTI folder exists under the application base directory. The folder name
            // is appended directly to BaseDirectory, which normally ends with a separator.
            string tempFile = AppDomain.CurrentDomain.BaseDirectory + "PTI";
            if (!Directory.Exists(tempFile))
            {
                Directory.CreateDirectory(tempFile);
            }
            //1.2.8.3 增加保存打印机用户选的型号
            global::RenviRo.Tools.PrinterTypeSetHelper printerSetHelper = new global::RenviRo.Tools.PrinterTypeSetHelper();
            // Loads the product list from the file at Global.PrinterTypePath.
            List<ProductModel> tempModelList = printerSetHelper.StreamReaderFile(Global.PrinterTypePath);
            // Index 0 is saved when the list is null, no printer name is checked, or nothing
            // matches. Otherwise the first entry whose productName contains the name wins. With
            // entries A, B-Pro, B and the name B, index 1 is saved, because Contains already
            // matches B-Pro.
            int index = 0;
            if(tempModelList!=null &&!string.IsNullOrWhiteSpace(Global.printerInfoModel.checkPrinterName))
            {
                for(int i=0;i<tempModelList.Count;i++)
                {
                    if(tempModelList[i].productName.Contains(Global.printerInfoModel.checkPrinterName))
                    {
                        index = i; break;
                    }
                }
            }
            //保存打印机型号序号到本地配置文件
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The PrinterCheck key must already exist in appSettings. The indexer returns null for
            // a missing key, and setting Value on that null throws.
            config.AppSettings.Settings["PrinterCheck"].Value = index.ToString();
            config.Save();
            // RefreshSection drops the cached section, so later ConfigurationManager.AppSettings
            // reads see the value just saved.
            ConfigurationManager.RefreshSection("appSettings");//读取最新的配置文件信息
        }
        #endregion

        #region 关闭时删除临时文件
        //删除条码和二位码
        private void DeleteTempFile()
        {
            // Removes the BarCode, QRCode and Temporary folders under the base directory through
            // DirectoryHelper.DeleteFolder. Each folder is only touched if it exists.
            string barCodePath = AppDomain.CurrentDomain.BaseDirectory + "BarCode";//源文件
            string qrCodePath = AppDomain.CurrentDomain.BaseDirectory + "QRCode";
            if (Directory.Exists(barCodePath))
            {
                RenviRo.Tools.DirectoryHelper.DeleteFolder(barCodePath);
            }
            if (Directory.Exists(qrCodePath))
            {
                RenviRo.Tools.DirectoryHelper.DeleteFolder(qrCodePath);
            }

            if(Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Temporary"))
            {
                RenviRo.Tools.DirectoryHelper.DeleteFolder(AppDomain.CurrentDomain.BaseDirectory + "Temporary");
            }
        }
        #endregion

        #region 批量数据设置
        /// <summary>
        /// Pushes the selected row's values into every label control bound to each data column, so
        /// the canvas shows the chosen record.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //如果点击Datagrid中的空白区域，会取消行选择。此时SelectedIndex=2147483647，为了在人工选择数据的情况下还能让图形随着选中数据的变化而变化，所以在点击空白区域是，保存之前选中的index
            isDataGrid = true;
            // A negative index, meaning nothing is selected, ends the handler before any button or
            // control is touched.
            dgSelectIndex = dataGrid1.SelectedIndex;
            if (dgSelectIndex < 0)
            {
                return;
            }
            SetRowBtnEnabled(dgSelectIndex);
            if (dtSource == null) return;
            // Shows a 1-based position, so selecting the third of ten rows displays 3/10.
            tb_Row.Text = (dgSelectIndex + 1).ToString() + "/" + dtSource.Rows.Count.ToString();
            var grid = GetPrintGrid();
            if (grid != null)
            {
                try
                {
                    //遍历找出数据表中每列的值，赋值给相关控件
                    for (int i = 0; i < dtSource.Columns.Count; i++)
                    {
                        // The dtSource row is picked by the grid's selection index, so dtSource
                        // has to stay in the same row order as the grid's view.
                        string val = dtSource.Rows[dgSelectIndex][i].ToString();//数据源中的值
                        string colName = dtSource.Columns[i].ColumnName;//数据源中的Column名
                        if (importDic != null && importDic.Count > 0)
                        {
                            // importDic maps control name to column name. Inverting it finds every
                            // control bound to this column, so one column can fill several
                            // controls. Where never yields null; when no control matches, the list
                            // is empty and nothing is updated.
                            List<string> lstDic = importDic.Where(q => q.Value == colName).Select(q => q.Key).ToList();
                            if (lstDic != null)
                            {
                                foreach (var str in lstDic)
                                {
                                    UpdateControl2(str, colName, val);
                                }

                            }
                        }


                    }
                }
                catch (Exception ex)
                {
                    // Any failure while filling controls is logged and swallowed. Columns handled
                    // before the failure stay applied, and the remaining columns are skipped.
                    string strEx = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(strEx);
                }
            }
        }

        /// <summary>
        /// Rebuilds the batch-data grid from the given table. A null or empty table only clears the
        /// columns and the items source.
        /// </summary>
        private void SetDataGridBinding(DataTable dtSource)
        {
            if (dtSource != null && dtSource.Rows.Count > 0)
            {
                //改变布局，将gs_1和gs_2显示出来，将grid_Table放在line2上。
                Grid.SetRowSpan(LayoutRoot, 1);
                grid_Table.Visibility = Visibility.Visible;
                gs_2.Visibility = Visibility.Visible;
                dataGrid1.Columns.Clear();
                dataGrid1.ItemsSource = null;
                // The grid binds to a string-typed copy, so edits shown in the grid do not change
                // the source table's column types.
                DataTable dtCopy = GetDataType(dtSource);
                // With dsSource set, a bool select column defaulting to true is moved to position
                // 0, and a copies column defaulting to 1 is appended last. The select-all header
                // click and the copies editor find these two columns by exactly those positions
                // and by their localized names.
                if (dsSource != null)
                {
                    dataGrid1.IsReadOnly = false;
                    DataColumn col = new DataColumn(Application.Current.FindResource("str_SelectAll").ToString(), typeof(bool));
                    col.DefaultValue = true;
                    dtCopy.Columns.Add(col);
                    dtCopy.Columns[Application.Current.FindResource("str_SelectAll").ToString()].SetOrdinal(0);
                    DataColumn col1 = new DataColumn(Application.Current.FindResource("str_Copies").ToString(), typeof(string));
                    col1.DefaultValue = 1;
                    dtCopy.Columns.Add(col1);
                    btn_SetPrintNumber.Visibility = Visibility.Visible;
                }
                else { dataGrid1.IsReadOnly = true; }


                dataGrid1.ItemsSource = dtCopy.DefaultView;
                dataGrid1.AutoGenerateColumns = true;
                dataGrid1.CanUserSortColumns = false;
                dataGrid1.ColumnHeaderHeight = 30;
                dataGrid1.CanUserReorderColumns = false;
                dataGrid1.CanUserAddRows = false;
                dataGrid1.CanUserDeleteRows = false;
                dataGrid1.SelectionUnit = DataGridSelectionUnit.FullRow;
                dataGrid1.RowHeaderWidth = 20;
                dataGrid1.MinColumnWidth = 85;

                // Moving to row 0 raises SelectionChanged, which fills the label from the first
                // record.
                dataGrid1.SelectedIndex = 0;//选中第一项
                dataGrid1.Focus();//如果不加处理，批量数据的滚动条将无法滚动。
                dataGrid1.UpdateLayout();
                if (dsSource != null)
                {
                    // Only the first (select) and last (copies) columns are editable and receive
                    // dataGridHeaderStyle; every data column in between is read-only. With 4 data
                    // columns dtCopy has 6, so indices 0 and 5 stay editable.
                    for (int i = dtCopy.Columns.Count - 1; i >= 0; i--)
                    {
                        if (i == dtCopy.Columns.Count - 1 || i == 0)
                        {
                            dataGrid1.Columns[i].IsReadOnly = false;
                            Style headerStyle = (Style)this.FindResource("dataGridHeaderStyle");
                            dataGrid1.Columns[i].HeaderStyle = headerStyle;
                        }
                        else
                        {
                            dataGrid1.Columns[i].IsReadOnly = true;
                        }
                    }
                }

                // The row context menu is offered only when dsSource is not set.
                if (dsSource == null)
                {
                    dataGridMenu1.Visibility = Visibility.Visible;
                }
                else { dataGridMenu1.Visibility = Visibility.Hidden; }
            }
            else
            {
                dataGrid1.Columns.Clear();
                dataGrid1.ItemsSource = null;
            }
        }
        /// <summary>
        /// 将原数据源类型改为string类型
        /// </summary>
        /// <param name="dtSource"></param>
        /// <returns></returns>
        DataTable GetDataType(DataTable dtSource)
        {
            // Builds a table with the same column names and order but every column typed as
            // string. Adding each row's ItemArray converts the values to strings, while DBNull
            // values stay empty cells.
            DataTable tableNew = new DataTable();
            for (int i = 0; i < dtSource.Columns.Count; i++)
            {
                tableNew.Columns.Add(dtSource.Columns[i].ColumnName, System.Type.GetType("System.String"));
            }
            // Rows are read from a copy, so the source table itself is not touched here.
            DataTable table = dtSource.Copy();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                tableNew.Rows.Add(row.ItemArray);
            }
            return tableNew;
        }

        /// <summary>
        /// 删除数据行(右键中)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dg_delete_Click(object sender, RoutedEventArgs e)
        {
            // Goes from the last selected item back to the first. For each one it removes the
            // dtSource row at that item's position in dataGrid1.Items, then marks the bound
            // DataRowView deleted.
            for (int i = dataGrid1.SelectedItems.Count - 1; i >= 0; i--)
            {
                dtSource.Rows.RemoveAt(dataGrid1.Items.IndexOf(dataGrid1.SelectedItems[i]));


                if (dataGrid1.SelectedItems != null && dataGrid1.SelectedItems.Count > 0)
                {
                    DataRowView myRow = dataGrid1.SelectedItems[i] as DataRowView;
                    myRow.Delete();

                }
            }
            // The counter is reset to the first row, and selecting index 0 reloads the label from
            // it.
            tb_Row.Text = "1/" + dtSource.Rows.Count.ToString();
            dataGrid1.SelectedIndex = 0;
        }

        /// <summary>
        /// 名字为Select做的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked Grid is expected inside a Border whose templated parent is a
            // DataGridColumnHeader; any other click is ignored.
            Grid g = sender as Grid;
            if (g != null)
            {
                Border b = g.Parent as Border;
                if (b != null)
                {
                    DataGridColumnHeader dgColumnH = b.TemplatedParent as DataGridColumnHeader;
                    if (dgColumnH != null)
                    {
                        // The header is recognized by its DataContext text containing the
                        // localized select-all name.
                        if (dgColumnH.DataContext.ToString().Contains(Application.Current.FindResource("str_SelectAll").ToString()))
                        {
                            //批量打印数据中，选择/全不选
                            VirtualizingPanel.SetIsVirtualizing(dataGrid1, false); //DataGrid里几万条数据的场合时避免卡顿
                            // Starts true and becomes false as soon as a realized row's checkbox
                            // is unchecked. If every checked row stays checked the click clears
                            // all rows; otherwise it checks all rows.
                            bool hasSelectAll = true;//false:全选 true:全不选
                            //循环遍历每一行的插入数据。最大的有问题，i=dataGrid1.Items.Count才可以，因为当数据很少的时候，标题头到最后一行的数据不满一屏，这样的话超出的部分会多执行一次。
                            for (int i = 0; i <= dataGrid1.Items.Count; i++)
                            {
                                    //依次获取列
                                    DataGridRow row = (DataGridRow)dataGrid1.ItemContainerGenerator.ContainerFromIndex(i);
                                    // ContainerFromIndex returns null for items with no generated
                                    // row, including an index past the end, so those are skipped.
                                    if (row != null)
                                    {
                                        //通过row取得单元格的值
                                        CheckBox chk = (CheckBox)dataGrid1.Columns[0].GetCellContent(row);
                                        if (chk != null)
                                        {
                                            if (chk.IsChecked == false)
                                            {
                                                hasSelectAll = false;
                                            }
                                        }
                                    }
                            }
                            DataTable dataTable = new DataTable();
                            // ToTable copies the current view into a new table. The checkbox
                            // values are changed there, and that table then replaces the
                            // ItemsSource.
                            dataTable = ((DataView)dataGrid1.ItemsSource).ToTable();
                            if (dataTable != null && dataTable.Rows.Count > 0)
                            {
                                for (int i = 0; i < dataTable.Rows.Count; i++)
                                {
                                    // With three rows all checked, hasSelectAll stays true and all
                                    // three become false. If one of them was unchecked, all three
                                    // become true.
                                    if (hasSelectAll)
                                    {
                                        dataTable.Rows[i][Application.Current.FindResource("str_SelectAll").ToString()] = false;
                                    }
                                    else
                                    {
                                        dataTable.Rows[i][Application.Current.FindResource("str_SelectAll").ToString()] = true;
                                    }
                                }
                                // Replacing ItemsSource regenerates the columns, so the
                                // editability and header styles below have to be applied again.
                                dataGrid1.ItemsSource = dataTable.DefaultView;

                                if (dsSource != null)
                                {
                                    for (int i = dataTable.Columns.Count - 1; i >= 0; i--)
                                    {
                                        if (i == dataTable.Columns.Count - 1 || i == 0)//选择/打印数量这两列可修改
                                        {
                                            dataGrid1.Columns[i].IsReadOnly = false;
                                            Style headerStyle = (Style)this.FindResource("dataGridHeaderStyle");
                                            dataGrid1.Columns[i].HeaderStyle = headerStyle;
                                        }
                                        else
                                        {
                                            dataGrid1.Columns[i].IsReadOnly = true;
                                        }
                                    }
                                }

                                if (dsSource == null)
                                {
                                    dataGridMenu1.Visibility = Visibility.Visible;//还没有选数据源时，显示右键菜单
                                }
                                else
                                {
                                    dataGridMenu1.Visibility = Visibility.Hidden;
                                }
                            }
                            // Virtualization is turned back on after the toggle. GC.Collect then
                            // forces a full collection once the old table has been dropped.
                            VirtualizingPanel.SetIsVirtualizing(dataGrid1, true);
                            GC.Collect();
                        }
                        else if (dgColumnH.DataContext.ToString().Contains(Application.Current.FindResource("str_Copies").ToString()))
                        {
                        }
                        // DoEvents runs for any recognized column header, including headers that
                        // match neither localized name.
                        DoEvents();
                    }
                }
            }
        }
        /// <summary>
        /// 批量设置打印份数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SetPrintNumber_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal copies dialog. The chosen number arrives through TransfEvent in
            // EditPrintNumberWindow_TransfEvent.
            ChildWindow.SetPrintNumberWindow window = new ChildWindow.SetPrintNumberWindow();
            window.Owner = this;
            window.ShowInTaskbar = false;
            window.TransfEvent += new ChildWindow.SetPrintNumberWindow.TransfDelegate(EditPrintNumberWindow_TransfEvent);
            window.ShowDialog();

        }
        /// <summary>
        /// Replaces the last column of the view with a new int copies column whose default is
        /// number. Adding a column with a default fills every existing row, so choosing 3 on a
        /// 10-row table gives all ten rows 3 copies, and earlier per-row edits are dropped.
        /// </summary>
        private void EditPrintNumberWindow_TransfEvent(int number)
        {
            //获取dataGrid1上最后一列，（打印份数）的值
            DataTable dataTable = new DataTable();
            dataTable = ((DataView)dataGrid1.ItemsSource).ToTable();
            // The last column is taken to be the copies column that SetDataGridBinding appended.
            dataTable.Columns.RemoveAt(dataTable.Columns.Count - 1);
            DataColumn col1 = new DataColumn(Application.Current.FindResource("str_Copies").ToString(), typeof(int));
            col1.DefaultValue = number;
            dataTable.Columns.Add(col1);
            dataGrid1.ItemsSource = dataTable.DefaultView;
            // UpdateLayout lets the regenerated columns exist before their read-only flags and
            // header styles are set below.
            dataGrid1.UpdateLayout();
            for (int i = dataTable.Columns.Count - 1; i >= 0; i--)
            {
                if (i == dataTable.Columns.Count - 1 || i == 0)
                {
                    dataGrid1.Columns[i].IsReadOnly = false;
                    Style headerStyle = (Style)this.FindResource("dataGridHeaderStyle");
                    dataGrid1.Columns[i].HeaderStyle = headerStyle;
                }
                else
                {
                    dataGrid1.Columns[i].IsReadOnly = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// 1.1.16将源代码独立出来，用于自定义名称的修改
        /// </summary>
        /// <param name="controlName"></param>
        /// <param name="colName"></param>
        /// <param name="text"></param>
        private void UpdateControl2(string controlName, string colName, string text)
        {
            // An empty or null control name does nothing.
            if (!string.IsNullOrEmpty(controlName))
            {
                Grid grid = GetPrintGrid();
                if (grid != null)
                {
                    #region 1.2.8.5 直接取控件，一层层往下穿透赋值
                    // The control is looked up by name in the print grid's name scope. Its kind is
                    // chosen by substring of the name, tested in the order text, barCode, QRCode,
                    // so a name containing several of these is handled by the first match.
                    ContentControl uc = grid.FindName(controlName) as ContentControl;
                    if (uc != null)
                    {
                        if (uc.Name.Contains(ControlNameEnum.text.ToString()))
                        {
                            // A text control holds a Grid whose first child is either a
                            // QuinTextBox or a CyvezaLabel. Both the inner TextBox and the display
                            // TextBlock get the value, so editing and display stay in step.
                            Grid grid1 = uc.Content as Grid;
                            if (grid1 != null)
                            {
                                QuinTextBox q = grid1.Children[0] as QuinTextBox;
                                if (q != null)
                                {
                                    TextBox txt = q.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    if (txt != null)
                                    {
                                        txt.Text = text;//设置数据源的值到自定义文本框中
                                    }
                                    TextBlock tb = q.FindName(CustomNameEnum.label.ToString()) as TextBlock;
                                    if (tb != null)
                                    {
                                        tb.Text = text;
                                    }
                                }
                                else
                                {
                                    CyvezaLabel cyvezaLable = grid1.Children[0] as CyvezaLabel;
                                    if (cyvezaLable != null)
                                    {
                                        TextBox txt = cyvezaLable.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                                        if (txt != null)
                                        {
                                            txt.Text = text;
                                        }
                                        TextBlock tb = cyvezaLable.FindName(CustomNameEnum.tb_test.ToString()) as TextBlock;
                                        if (tb != null)
                                        {
                                            tb.Text = text;
                                        }
                                    }
                                }

                            }
                        }
                        else if (uc.Name.Contains(ControlNameEnum.barCode.ToString()))
                        {
                            // A barcode is regenerated from the model stored in its Tag. Size
                            // takes the larger of actual and set size, so ActualHeight 40 with
                            // Height 38 gives Elength 40. Position comes from the margins, the
                            // trimmed text becomes the content, and IsAgain marks it as a redraw.
                            BarCodeModel model = uc.Tag as BarCodeModel;
                            if (model != null)
                            {
                                model.IsAgain = true;
                                model.Elength = uc.ActualHeight > uc.Height ? uc.ActualHeight : uc.Height;
                                model.Wlength = uc.ActualWidth > uc.Width ? uc.ActualWidth : uc.Width;
                                model.Hlength = uc.Margin.Left;
                                model.Vlength = uc.Margin.Top;
                                model.ControlName = uc.Name;
                                model.Content = text.Trim();
                                model.colName = colName;


                                SetImportBarCode(model, true);
                            }

                        }
                        else if (uc.Name.Contains(ControlNameEnum.QRCode.ToString()))
                        {
                            // The QR code keeps the angle of its current image's RotateTransform,
                            // or 0 if there is none, and is rebuilt at the larger of its actual
                            // and set size.
                            double rotate = 0;
                            if (uc != null)
                            {
                                Image img = uc.Content as Image;
                                if (img != null)
                                {
                                    RotateTransform myRotateTransform = img.LayoutTransform as RotateTransform;
                                    if (myRotateTransform != null) { rotate = myRotateTransform.Angle; }
                                }
                            }
                            SetQRCode(
                                text,
                                "0",
                                "0",
                                rotate,
                                false, colName, true, controlName,
                                0,
                                0, uc.ActualWidth > uc.Width ? uc.ActualWidth : uc.Width,
                                uc.ActualHeight > uc.Height ? uc.ActualHeight : uc.Height);

                        }
                    }
                    #endregion

                    //批量打印时，所有表格块同步数据
                    if (controlName.Contains("tab"))
                    {
                        // Table cells are QuinTextBox controls whose names contain tab. They are
                        // found directly by name, and both their TextBox and TextBlock take the
                        // value. This runs in addition to the ContentControl path above.
                        QuinTextBox q = grid.FindName(controlName) as QuinTextBox;
                        if (q != null)
                        {
                            TextBox cusTxt = q.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                            if (cusTxt != null)
                            {
                                cusTxt.Text = text;
                            }
                            TextBlock tb = q.FindName(CustomNameEnum.label.ToString()) as TextBlock;
                            if (tb != null)
                            {
                                tb.Text = text;
                            }
                        }
                    }

                }
            }
        }

        #region 没有固定模板
        /// <summary>
        /// 将非固定模板文件保存成json文件
        /// 本地数据、二维码、条形码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SaveJson_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved unless a tab is selected.
            TabControlWithClose.UCTabItemWithClose item = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (item == null) { return; }
            SaveJson();
        }
        /// <summary>
        /// 保存Json文件
        /// </summary>
        private void SaveJson()
        {
            TabControlWithClose.UCTabItemWithClose tabItem = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            string enName = "";
            if (tabItem != null)
            {
                enName = tabItem.Header.ToString();
            }
            else
            {
                return;
            }
            // The save dialog suggests the tab header as the file name and opens on the desktop.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = enName;
            dlg.DefaultExt = ".json";
            dlg.Filter = Global.AppName + " File (.json)|*.json";
            string strDesktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            dlg.InitialDirectory = strDesktop;
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                try
                {
                    // SetControlSaveJson2 gathers the current label into a TemplateModel.
                    // labelName is then taken from the chosen file name without its extension, so
                    // saving as Shelf.json stores Shelf.
                    TemplateModel temModel = SetControlSaveJson2();
                    temModel.labelName = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName);
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    // Null properties are left out of the JSON.
                    settings.NullValueHandling = NullValueHandling.Ignore;
                    string json = JsonConvert.SerializeObject(temModel, Newtonsoft.Json.Formatting.Indented, settings);
                    // Opening with FileMode.Create creates the file or empties an existing one
                    // before WriteAllText fills it.
                    FileStream fs = new FileStream(dlg.FileName, FileMode.Create, FileAccess.ReadWrite);
                    fs.Close();
                    // Round-tripping through a JObject and serializing without formatting options
                    // writes compact JSON, so the indented layout is not kept. The cast requires
                    // the model to serialize to a JSON object.
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(json);
                    File.WriteAllText(dlg.FileName, JsonConvert.SerializeObject(jsonObject));
                    // Success shows a fixed message. A failure is only written to the exception
                    // log, with no message to the user.
                    MessageBox.Show("文件保存成功");
                }
                catch (Exception ex)
                {
                    string str = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(str);
                }
            }
        }


        #endregion


        #region 项目公用设置标签打印方向（横向，纵向）
        /// <summary>
        /// 根据标签方向、打印机型号，设置标签的显示大小
        /// 当是横向标签时，标签宽：lableWidthPX-PaperMargin*2，高：lableHeightPX-DB*2；网格宽高互换，并旋转90度
        /// 当是纵向标签时，标签宽：lableWidthPX-PaperMargin*2，高：lableHeightPX-DB*2
        /// </summary>
        private void SetLableOrient()
        {
            // Sizes the page grid, label grid, print grid and outline rectangle from the chosen
            // label width. In portrait that width is fixed and the height grows; in landscape the
            // same value fixes the height instead.
            var grid = GetPrintGrid();
            if (grid != null)
            {
                // SelectedValue must be non-null, and its text must be a key in the chosen
                // printer's table, or this throws.
                string selectedLabelWidth = cb_lableWidth.SelectedValue.ToString();
                // Stays 1 when the checked printer name matches neither branch, and PaperMargin
                // then keeps its previous value.
                double lableWidthPX1 = 1;//标签宽
                #region P1000
                if (Global.printerInfoModel.checkPrinterName.Equals("P1000"))
                {
                    PrinterP3100 printer = new PrinterP3100();
                    Dictionary<string, P3100Property> dic = printer.dic;
                    P3100Property p3 = dic[selectedLabelWidth];
                    lableWidthPX1 = p3.DisplayWidth;
                    // The margin is half the difference between display and printable width:
                    // display 400 and print 384 give a PaperMargin of 8 on each side.
                    PaperMargin = (p3.DisplayWidth - p3.PrintWidth) / 2;
                }
                #endregion
                #region P3000
                else if (Global.printerInfoModel.checkPrinterName.Equals("P3000"))
                {
                    PrinterP3000 printer = new PrinterP3000();
                    Dictionary<string, P3000Property> dic = printer.dic;
                    P3000Property p3 = dic[selectedLabelWidth];
                    lableWidthPX1 = p3.DisplayWidth;
                    PaperMargin = (p3.DisplayWidth - p3.PrintWidth) / 2;
                    // When rfidModel has a nonzero black-label size and type, the width typed in
                    // txtLabelWidthRfid, multiplied by Global.dpiPara, replaces the table width
                    // and the margin becomes 0. double.Parse throws on non-numeric text.
                    if (rfidModel != null && rfidModel.BlackLabelSize != 0 && rfidModel.BlackLabelType != 0)
                    {
                        lableWidthPX1 = double.Parse(txtLabelWidthRfid.Text)*Global.dpiPara;
                        PaperMargin = 0;
                    }

                }
                #endregion

                // The print grid sits inside labelGrid, which sits inside the page grid. The page
                // grid's last Rectangle child is taken as the outline.
                Grid labelGrid = grid.Parent as Grid;
                var gridPageSize = labelGrid.Parent as Grid;
                Rectangle selectRect = null;
                foreach (UIElement ui in gridPageSize.Children)
                {
                    if (ui as Rectangle != null)
                    {
                        selectRect = ui as Rectangle;
                    }
                }

                #region 设置显示大小
                //当是横向标签时，标签宽：lableWidthPX-PaperMargin*2，高：lableHeightPX-DB*2；网格宽高互换，并旋转90度
                if (!isHorizontal)
                {
                    // Portrait: the page is lableWidthPX1 wide and grows in height up to
                    // maxContrSize. The print grid, label grid and rectangle are narrowed by
                    // PaperMargin on each side. Width 400 with margin 8 gives a 384-wide grid and
                    // a 386-wide rectangle, pushed 1 pixel outward on every side.
                    gridPageSize.MinWidth = 0;
                    gridPageSize.Width = lableWidthPX1;
                    gridPageSize.Height = Double.NaN;
                    gridPageSize.MaxWidth = lableWidthPX1;
                    gridPageSize.MaxHeight = maxContrSize;
                    // 外部放置标签部分

                    //网格在外边框里，网格的外动自动产生padding
                    grid.Width = lableWidthPX1 - PaperMargin * 2;
                    grid.MinWidth = 0;
                    grid.Height = Double.NaN;
                    // MinHeight is pinned to the current actual height, so clearing Height to NaN
                    // does not shrink the grid.
                    grid.MinHeight = grid.ActualHeight;
                    grid.MaxWidth = lableWidthPX1 - PaperMargin * 2;
                    grid.MaxHeight = maxContrSize;
                    if (selectRect != null)
                    {
                        selectRect.Margin = new System.Windows.Thickness(PaperMargin - 1, dBlankPX - 1, PaperMargin - 1, dBlankPX - 1);
                        selectRect.Width = lableWidthPX1 - PaperMargin * 2 + 2;
                        selectRect.Height = Double.NaN;
                        selectRect.MaxHeight =maxContrSize;
                    }
                    //打印时grid和表格的四周的距离
                    labelGrid.Margin = new Thickness(PaperMargin, dBlankPX, PaperMargin, dBlankPX);
                    labelGrid.Width = lableWidthPX1 - PaperMargin * 2;
                    labelGrid.MinWidth = 0;
                    labelGrid.Height = Double.NaN;
                    labelGrid.MaxWidth = lableWidthPX1 - PaperMargin * 2;
                    labelGrid.MaxHeight = maxContrSize;
                    #region 设置标签长度
                    if (LableLenth.IsEnabled)
                    {
                        // When the length control is enabled it sets the height: the length times
                        // Global.dpiPara, minus dBlankPX at top and bottom. With dBlankPX 10, that
                        // is the converted length minus 20.
                        grid.Height = (double)LableLenth.Value * Global.dpiPara - dBlankPX * 2;
                    }
                    #endregion
                    #region 移动表格的位置
                    // Every child gets the same negative right margin, half the gap between the
                    // tab control's width and the label width. Left and top margins are kept and
                    // the bottom is reset to 0. A 1000-wide tab control and a 400 label give a
                    // right margin of -300.
                    double rightMargin = -((this.tabControl_1.ActualWidth - lableWidthPX1) / 2);
                    foreach (FrameworkElement fe in grid.Children)
                    {
                        double HL = fe.Margin.Left;
                        double VL = fe.Margin.Top;
                        fe.Margin = new System.Windows.Thickness(HL, VL, rightMargin, 0);
                    }
                    #endregion
                }
                else//从横向转为纵向
                {
                    // Landscape applies the same values with width and height swapped.
                    // lableWidthPX1 fixes the height and the length grows along the width;
                    // PaperMargin moves to top and bottom while dBlankPX moves to the sides.
                    gridPageSize.MinHeight = 0;
                    gridPageSize.Height = lableWidthPX1;
                    gridPageSize.Width = Double.NaN;
                    gridPageSize.MaxHeight = lableWidthPX1;
                    gridPageSize.MaxWidth = maxContrSize;
                    // 外部放置标签部分

                    //网格在外边框里，网格的外动自动产生padding
                    grid.MinHeight = 0;
                    grid.Height = lableWidthPX1 - PaperMargin * 2;
                    grid.Width = Double.NaN;
                    grid.MaxHeight = lableWidthPX1 - PaperMargin * 2;
                    // MinWidth holds the current actual width while Width is cleared to NaN.
                    grid.MinWidth = grid.ActualWidth;
                    grid.MaxWidth = maxContrSize;

                    if (selectRect != null)
                    {
                        selectRect.Margin = new System.Windows.Thickness(dBlankPX - 1, PaperMargin - 1, dBlankPX - 1, PaperMargin - 1);
                        selectRect.MinHeight = 0;
                        selectRect.Height = lableWidthPX1 - PaperMargin * 2 + 2;
                        selectRect.Width = Double.NaN;
                        selectRect.MaxWidth = maxContrSize;
                    }
                    //打印时grid和表格的四周的距离
                    labelGrid.Margin = new Thickness(dBlankPX, PaperMargin, dBlankPX, PaperMargin);
                    labelGrid.MinHeight = 0;
                    labelGrid.Height = lableWidthPX1 - PaperMargin * 2;
                    labelGrid.Width = Double.NaN;
                    labelGrid.MaxHeight = lableWidthPX1 - PaperMargin * 2;
                    labelGrid.MaxWidth = maxContrSize;
                    #region 设置标签长度
                    if (LableLenth.IsEnabled)
                    {
                        // In landscape the label length sets the grid's width instead of its
                        // height.
                        grid.Width = (double)LableLenth.Value * Global.dpiPara - dBlankPX * 2;
                    }
                    #endregion
                    #region 移动表格的位置
                    // Children get a negative bottom margin derived from the tab control's height,
                    // in place of the right margin used in portrait.
                    double bottomMargin=-((this.tabControl_1.ActualHeight - lableWidthPX1) / 2);
                    foreach (FrameworkElement fe in grid.Children)
                    {
                        double HL = fe.Margin.Left;
                        double VL = fe.Margin.Top;
                        fe.Margin = new System.Windows.Thickness(HL, VL, 0, bottomMargin);
                    }
                    #endregion
                }
                #endregion
            }
        }
        #endregion

        #region 撤销

        private void btn_Undo_Click(object sender, RoutedEventArgs e)
        {
            // A null sender marks the call as coming from the keyboard path rather than the
            // button, and UndoCommand receives that flag.
            bool fromKeyboard=false;
            if(sender==null)
            {
                fromKeyboard = true;
            }
            // isUndo and CommandStack.IsReplay are raised only for the duration of UndoCommand, so
            // the changes it makes run while both flags are set.
            isUndo = true;
            CommandStack.IsReplay = true;
            UndoCommand(fromKeyboard);
            CommandStack.IsReplay = false;
            isUndo = false;
        }
        #endregion
    }
}
