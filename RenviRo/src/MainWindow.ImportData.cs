/*
 * Connects imported spreadsheet data to the label designer. The import dialog returns a DataSet,
 * and its table names fill cb_CheckSheet. Picking a sheet copies that table into dtSource and
 * shows it in dataGrid1. The row buttons and the find command only move the grid selection; the
 * current row is read back through dgSelectIndex. Binding gathers the text, barcode and QR code
 * controls on the print grid into a name map plus a JSON layout, hands both to a binding dialog,
 * and stores the returned map in importDic. dsSource, dtSource and importDic are shared with the
 * rest of the window, and SetImportLayout resets all three.
 */
using RenviRo.UserControlDemo;
using TorveRex;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：导入数据、数据栏、绑定数据
    /// </summary>
    public partial class MainWindow
    {
        #region 导入数据

        /// <summary>
        /// 导入Excel/CSV数据
        /// </summary>
        private void MI_Import_Click(object sender, RoutedEventArgs e)
        {
            ImportWindow importWindow = new ImportWindow();
            importWindow.Owner = this;
            importWindow.ShowInTaskbar = false;
            // Subscribe before ShowDialog, because ShowDialog blocks until the dialog closes and
            // the loaded data only comes back through this callback.
            importWindow.TransfEvent += ImportWindow_TransfEvent;
            importWindow.ShowDialog();
        }

        /// <summary>
        /// 导入窗口回传：数据源、文件路径、工作表下拉框，选中的工作表显示到DataGrid
        /// </summary>
        private void ImportWindow_TransfEvent(ImportDataModel importDataModel)
        {
            // A null or empty DataSet leaves the previous data, bindings and layout untouched.
            if (importDataModel.DsData == null || importDataModel.DsData.Tables.Count <= 0)
            {
                return;
            }
            dsSource = importDataModel.DsData;
            // importDic is created only when absent, so bindings made before a re-import are kept.
            if (importDic == null)
            {
                importDic = new Dictionary<string, string>();
            }
            txt_ExcelFilePath.Text = importDataModel.FilePath;
            txt_CheckTab.Text = Path.GetFileName(importDataModel.FilePath);
            List<string> sheets = new List<string>();
            // Names are listed in DataSet table order, so a combo box index equals a table index;
            // cb_CheckSheet_SelectionChanged relies on this.
            for (int i = 0; i < dsSource.Tables.Count; i++)
            {
                sheets.Add(dsSource.Tables[i].TableName);
            }
            //先清空选择，同名工作表也会触发SelectionChanged
            cb_CheckSheet.SelectedIndex = -1;
            cb_CheckSheet.ItemsSource = sheets;
            //触发cb_CheckSheet_SelectionChanged，加载选中的工作表
            cb_CheckSheet.SelectedIndex = dsSource.Tables.IndexOf(importDataModel.CheckTabelName);
            txt_CheckTab.Visibility = Visibility.Visible;
            cb_CheckSheet.Visibility = Visibility.Visible;
            btn_Bind.Visibility = Visibility.Visible;
            btn_Find.Visibility = Visibility.Visible;
            btn_SetPrintNumber.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 打开模板前清除导入数据的状态
        /// </summary>
        private void SetImportLayout()
        {
            // Clears the data references and importDic first, then empties the grid and hides
            // every data-related control, so the next template starts with no data.
            dtSource = null;
            dsSource = null;
            importDic = null;
            cb_CheckSheet.ItemsSource = null;
            txt_ExcelFilePath.Text = "";
            SetDataGridBinding(null);
            //隐藏数据表格
            Grid.SetRowSpan(LayoutRoot, 3);
            grid_Table.Visibility = Visibility.Collapsed;
            gs_2.Visibility = Visibility.Collapsed;
            txt_CheckTab.Visibility = Visibility.Hidden;
            cb_CheckSheet.Visibility = Visibility.Hidden;
            btn_Bind.Visibility = Visibility.Hidden;
            btn_Find.Visibility = Visibility.Hidden;
            btn_SetPrintNumber.Visibility = Visibility.Hidden;
            // importDic is now null, so the merged-field submenu built from it is emptied and
            // hidden.
            ClearContextMenu();
        }

        /// <summary>
        /// 切换工作表
        /// </summary>
        private void cb_CheckSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also fires when SelectedIndex is set to -1 or ItemsSource is replaced; those cases
            // must not load a table.
            if (dsSource == null || cb_CheckSheet.SelectedIndex < 0)
            {
                return;
            }
            // A copy is used so later edits to dtSource, such as the column removal in
            // SetAlterText, leave the imported DataSet intact; picking the sheet again restores
            // the full table.
            dtSource = dsSource.Tables[cb_CheckSheet.SelectedIndex].Copy();
            SetDataGridBinding(dtSource);
            // The counter starts at the first row, e.g. "1/25" for a 25-row sheet.
            tb_Row.Text = "1/" + dtSource.Rows.Count.ToString();
        }

        #endregion

        #region 数据栏

        private void btn_FirstRow_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.SelectedIndex = 0;
            dataGrid1.ScrollIntoView(dataGrid1.SelectedItem);
        }

        private void btn_PreRow_Click(object sender, RoutedEventArgs e)
        {
            // Moves only when the current row is not the first one.
            if (dgSelectIndex > 0)
            {
                dataGrid1.SelectedIndex = dgSelectIndex - 1;
                dataGrid1.ScrollIntoView(dataGrid1.SelectedItem);
            }
        }

        private void btn_NextRow_Click(object sender, RoutedEventArgs e)
        {
            // This handler has no upper bound check of its own; SetRowBtnEnabled is what disables
            // this button at the last row.
            dataGrid1.SelectedIndex = dgSelectIndex + 1;
            dataGrid1.ScrollIntoView(dataGrid1.SelectedItem);
        }

        private void btn_LastRow_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.SelectedIndex = dataGrid1.Items.Count - 1;
            dataGrid1.ScrollIntoView(dataGrid1.SelectedItem);
        }

        /// <summary>
        /// 第一行时不能向前，最后一行时不能向后
        /// </summary>
        private void SetRowBtnEnabled(int index)
        {
            // Example with 5 items: index 0 disables First/Previous and enables Next/Last; index 4
            // does the reverse; with a single item, all four buttons are disabled.
            btn_FirstRow.IsEnabled = btn_PreRow.IsEnabled = index > 0;
            btn_NextRow.IsEnabled = btn_LastRow.IsEnabled = index < dataGrid1.Items.Count - 1;
        }

        /// <summary>
        /// 查找：从当前行的下一行起，找到含有输入内容的行并选中
        /// </summary>
        private void btn_Find_Click(object sender, RoutedEventArgs e)
        {
            string text = Microsoft.VisualBasic.Interaction.InputBox("请输入要查找的内容", "查找", "");
            // Cancelling the input box also returns an empty string, so cancel and empty input
            // both end the search.
            if (text == "" || dtSource == null)
            {
                return;
            }
            // Wrap-around search that checks the current row last. With 10 rows and dgSelectIndex
            // 7, rows 8, 9, 0, 1 … 7 are tried in that order. With zero rows the loop does not run
            // and the not-found message is shown.
            for (int n = 1; n <= dtSource.Rows.Count; n++)
            {
                int i = (dgSelectIndex + n) % dtSource.Rows.Count;
                // The match is a case-sensitive substring test against each cell's ToString, so
                // DBNull cells compare as empty text.
                if (dtSource.Rows[i].ItemArray.Any(o => o.ToString().Contains(text)))
                {
                    dataGrid1.SelectedIndex = i;
                    dataGrid1.ScrollIntoView(dataGrid1.SelectedItem);
                    return;
                }
            }
            MessageBox.Show("没有找到“" + text + "”");
        }

        #endregion

        #region 绑定数据

        /// <summary>
        /// 绑定：模板中的文本、一维码、二维码与数据列对应
        /// </summary>
        private void btn_Bind_Click(object sender, RoutedEventArgs e)
        {
            Grid grid = GetPrintGrid();
            // GetPrintGrid gives null when no label is open; binding also needs loaded data.
            if (grid == null || dtSource == null)
            {
                return;
            }
            Dictionary<string, string> controlDic = new Dictionary<string, string>();//key：控件名称 value：相应类型的识别字符串
            // Width and height are formatted with the invariant culture so the JSON always uses
            // "." as the decimal separator, whatever the user's locale.
            string json = "{\"data\":{\"Width\":" + grid.ActualWidth.ToString(CultureInfo.InvariantCulture) + ",\"Height\":" + grid.ActualHeight.ToString(CultureInfo.InvariantCulture) + "},\"content\":[";
            foreach (UIElement element in grid.Children)
            {
                ContentControl cc = element as ContentControl;
                if (cc == null) continue;
                // The control type is read from its name. Names are tested for text first, then
                // barCode, then QRCode; other controls are skipped and left out of the JSON.
                if (cc.Name.Contains(ControlNameEnum.text.ToString()))
                {
                    // The content must be a Grid whose first child holds the editor. A QuinTextBox
                    // exposes CustomTextBox, while other text controls expose txt_temp. If no
                    // TextBox is found, the control name is used as the label.
                    UIElement child = (cc.Content as Grid).Children[0];
                    TextBox textBox = child is QuinTextBox ? (child as QuinTextBox).FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox
                        : (child as FrameworkElement).FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                    controlDic.Add(cc.Name, textBox == null ? cc.Name : textBox.Text);
                }
                else if (cc.Name.Contains(ControlNameEnum.barCode.ToString()))
                {
                    // The suffix is controlDic.Count before the add, so it counts every bound
                    // control so far; e.g. two texts followed by a barcode give "一维码2".
                    controlDic.Add(cc.Name, "一维码" + controlDic.Count.ToString());
                }
                else if (cc.Name.Contains(ControlNameEnum.QRCode.ToString()))
                {
                    controlDic.Add(cc.Name, "二维码" + controlDic.Count.ToString());
                }
                else continue;
                //标签预览（旧版json）
                RotateTransform rotate = (cc.Content as FrameworkElement).LayoutTransform as RotateTransform;
                json += GetControlToJson2(cc, Panel.GetZIndex(cc), rotate == null ? 0 : rotate.Angle, cc.Margin.Left, cc.Margin.Top, cc.ActualHeight, cc.ActualWidth);
            }
            // Drops the comma after the last entry; with no matching controls the content array
            // stays "[]".
            json = json.TrimEnd(',') + "]}";
            BindingDataModel bindingDataModel = new BindingDataModel() { controlDic = controlDic, dtSource = dtSource, json = json };
            BindingDataOpenWindow bindingWindow = new BindingDataOpenWindow(bindingDataModel);
            bindingWindow.Owner = this;
            bindingWindow.ShowInTaskbar = false;
            bindingWindow.TransfEvent += BindingDataOpenWindow_TransfEvent;
            bindingWindow.ShowDialog();
        }

        /// <summary>
        /// 绑定窗口回传：保存绑定关系，用当前行的数据刷新控件
        /// </summary>
        private void BindingDataOpenWindow_TransfEvent(BindingDataModel bindingDataModel)
        {
            // The dialog's map replaces importDic wholesale. The selection handler is then called
            // with null args to refresh the bound controls from the current row.
            importDic = bindingDataModel.bindingDic;
            dataGrid1_SelectionChanged(dataGrid1, null);
        }

        /// <summary>
        /// 更改合并字段：空（取消绑定）
        /// </summary>
        private void MiNull_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the binding of the checked control; the control keeps the value it
            // currently shows.
            if (importDic != null && importDic.ContainsKey(checkControlName))
            {
                importDic.Remove(checkControlName);
                if (importDic.Count <= 0)
                {
                    ClearContextMenu();
                }
            }
        }

        /// <summary>
        /// 更改合并字段：绑定到选中的列，并显示当前行的值
        /// </summary>
        private void miColName_Click(object sender, RoutedEventArgs e)
        {
            // The menu item header is the column name. The indexer adds the binding or replaces an
            // existing one.
            string colName = (sender as MenuItem).Header.ToString();
            importDic[checkControlName] = colName;
            // The control is refreshed only when a valid current row exists.
            if (dgSelectIndex >= 0 && dgSelectIndex < dtSource.Rows.Count)
            {
                UpdateControl2(checkControlName, colName, dtSource.Rows[dgSelectIndex][colName].ToString());
            }
        }

        /// <summary>
        /// 没有绑定时清空并隐藏右键菜单中的“更改合并字段”
        /// </summary>
        private void ClearContextMenu()
        {
            // The submenu is found by comparing headers with the localized str_ChangeMergedFields
            // resource, so the menu header must come from that same resource.
            ContextMenu cm = (ContextMenu)FindResource("ContextMenu");
            foreach (object item in cm.Items)
            {
                MenuItem mi = item as MenuItem;
                if (mi != null && mi.Header.ToString() == Application.Current.FindResource("str_ChangeMergedFields").ToString())
                {
                    mi.Items.Clear();
                    mi.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 用数据重绘一维码
        /// </summary>
        /// <param name="isUndo">true不记录撤销</param>
        private void SetImportBarCode(BarCodeModel barCodeModel, bool isUndo)
        {
            // With isUndo true, the redraw is not recorded for undo.
            GetBarCodeNew(barCodeModel, isUndo);
        }

        #endregion

        #region 文件读写

        private byte[] File2Bytes(string path)
        {
            return new Tools.StringAndBinaryHelper().File2Bytes(path);
        }

        private void Bytes2File(byte[] buff, string savepath)
        {
            // File.WriteAllBytes creates the file or overwrites an existing one.
            File.WriteAllBytes(savepath, buff);
        }

        /// <summary>
        /// 页面不假死
        /// </summary>
        private void DoEvents()
        {
            UC_Line.DoEvents();
        }

        #endregion
    }
}
