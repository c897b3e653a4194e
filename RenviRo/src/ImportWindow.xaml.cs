/*
 * Runs a two-step import dialog. Step one picks a spreadsheet or CSV file and whether to keep its
 * header row, then loads it into the shared DataSet dsData. Step two shows a tree of the file, a
 * label node and one node per loaded table, and selecting a table records its name in
 * strCheckItems. The final Next wraps that name, the DataSet and the path in an ImportDataModel,
 * closes the window and raises TransfEvent. A CSV file takes a shortcut and raises the event
 * straight after loading, without waiting for a tree selection.
 */
using TorveRex;
using RenviRo.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RenviRo
{
    /// <summary>
    /// ImportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImportWindow
    {
        /// <summary>
        /// 当前窗口事件，向下传递
        /// </summary>
        /// <param name="importDataModel"></param>
        public delegate void TransfDelegate(ImportDataModel importDataModel);

        /// <summary>
        /// 声明委托传值
        /// </summary>
        public event TransfDelegate TransfEvent;

        /// <summary>
        /// Filled by ImportExcelFile or ImportCSVFile, then read by BindingTreeView and handed on
        /// in the ImportDataModel.
        /// </summary>
        System.Data.DataSet dsData = null;
        /// <summary>
        /// Current wizard step: "1" is file selection on grid_layout1 and "2" is table selection on
        /// grid_layout2.
        /// </summary>
        string displayPosition = "";

        /// <summary>
        /// Name of the table to import: set to the file name by a CSV load, or to the leaf node
        /// picked in the tree.
        /// </summary>
        string strCheckItems = "";

        public ImportWindow()
        {
            InitializeComponent();
            // Both navigation buttons stay disabled until btn_Browse_Click has put a path in
            // tb_FilePath.
            displayPosition = "1";
            btn_NextStep.IsEnabled = false;
            btn_LastStep.IsEnabled = false;
        }

        //去掉标题栏图标
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (this != null)
                this.Close();
        }


        /// <summary>
        /// Returns the byte length as a decimal string, which btn_NextStep_Click compares with "0"
        /// to skip loading an empty file.
        /// </summary>
        private string GetImportFileSize(string strFile)
        {
            FileInfo fi = new FileInfo(strFile);
            return fi.Length.ToString();
        }

        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();//显示选择文件对话框 
            openFileDialog1.Title = Application.Current.FindResource("str_ReadFormFile").ToString();
            // Three filter entries: combined, spreadsheet only and CSV only. FilterIndex 1 opens
            // on the combined one.
            openFileDialog1.Filter = Application.Current.FindResource("str_FormFile").ToString() + "（*.xlsx;*.xls;*.csv）|*.xlsx;*.xls;*.csv|" + Application.Current.FindResource("str_ExcelFile").ToString() + "(*.xlsx;*.xls)|*.xlsx;*.xls|" + Application.Current.FindResource("str_CSVFile").ToString() + "(*.csv)|*.csv";
            openFileDialog1.FileName = string.Empty;
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.DefaultExt = "xlsx";
            System.Windows.Forms.DialogResult dr = openFileDialog1.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.Cancel)//点击取消 
            {
                // Cancelling keeps any earlier path and button states.
                return;
            }

            string strName = openFileDialog1.FileName;
            tb_FilePath.Text = strName;
            btn_NextStep.IsEnabled = true;
            cb_TitleRetain.IsEnabled = true;
        }

        /// <summary>
        /// 获取EXCEL
        /// </summary>
        /// <param name="strFileName"></param>
        protected virtual void ImportExcelFile(string strFileName)
        {
            try
            {
                //异常情况必须先清除原有的数据，否则再次导入时，将会再次叠加上
                if (dsData != null)
                {
                    dsData.Tables.Clear();
                }

                // This empty set is replaced at once by the one returned from AsposeExcelHelper,
                // which takes the header choice from cb_TitleRetain.
                dsData = new DataSet();

                dsData = AsposeExcelHelper.ImportExcel(strFileName,cb_TitleRetain.IsChecked.Value);

                // A workbook with no tables only shows a tip, so step two then shows the label
                // node with no table children.
                if (dsData.Tables.Count <= 0)
                {
                    MessageBox.Show(Application.Current.FindResource("str_Tip21").ToString());
                }
            }
            catch (Exception exp)
            {
                // The message is shown and the exception is logged, and execution returns to
                // btn_NextStep_Click, which still moves on to step two.
                MessageBox.Show(Application.Current.FindResource("str_Tip22").ToString() + "  " + exp.Message.ToString());
                string msg = ExceptionClass.GetExceptionMsg(exp, "数据异常\r\n");
                ExceptionClass.WriteException(msg);
            }
        }

        /// <summary>
        /// 获取CSV
        /// </summary>
        /// <param name="strFileName"></param>
        protected virtual void ImportCSVFile(string strFileName)
        {
            try
            {
                //异常情况必须先清除原有的数据，否则再次导入时，将会再次叠加上
                if (dsData != null)
                {
                    dsData.Tables.Clear();
                }

                dsData = new DataSet();

                // The CSV result is a single DataTable, so it is wrapped in dsData to match the
                // shape of the Excel path.
                DataTable dt = ReadFileHelper.OpenCSV(strFileName, cb_TitleRetain.IsChecked.Value);

                if (dt.Rows.Count <= 0)
                    MessageBox.Show(Application.Current.FindResource("str_Tip21").ToString());
                else
                {
                    // The table takes the file name without its extension, so "C:\data\list.csv"
                    // becomes "list". Putting the same value in strCheckItems lets the CSV
                    // shortcut name its only table.
                    dt.TableName = Path.GetFileNameWithoutExtension(strFileName);
                    strCheckItems = dt.TableName;
                    dsData.Tables.Add(dt);

                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(Application.Current.FindResource("str_Tip22").ToString() + "  " + exp.Message.ToString());
                string msg = ExceptionClass.GetExceptionMsg(exp, Application.Current.FindResource("str_Tip5").ToString() + "\r\n");
                ExceptionClass.WriteException(msg);
            }
        }

        private void btn_LastStep_Click(object sender, RoutedEventArgs e)
        {
            // Going back only undoes step two. dsData and the selected name are kept until the
            // next load replaces them.
            if (displayPosition == "2")
            {
                btn_LastStep.IsEnabled = false;
                btn_NextStep.IsEnabled = true;

                this.grid_layout1.Visibility = Visibility.Visible;
                this.grid_layout2.Visibility = Visibility.Hidden;
                displayPosition = "1";
            }
        }

        private void btn_NextStep_Click(object sender, RoutedEventArgs e)
        {
            if (displayPosition == "1")
            {
                if (tb_FilePath.Text.Trim() == "")
                {
                    MessageBox.Show(Application.Current.FindResource("str_Tip23").ToString());
                }
                else
                {

                    string abspath = tb_FilePath.Text;

                    // A zero-length file skips loading, but the wizard still moves to step two
                    // below with whatever dsData already holds.
                    if (GetImportFileSize(abspath) != "0")
                    {
                        // The extension is the text after the last dot, so "a.b.XLSX" gives
                        // "XLSX", which is compared in lower case.
                        string[] parts = abspath.Split('.');
                        string extension = parts[parts.Length - 1].ToString();

                        if (extension.ToLower() == "txt")
                        {

                        }

                        else if (extension.ToLower() == "xls" || extension.ToLower() == "xlsx")
                        {
                            ImportExcelFile(abspath);
                        }
                        else if (abspath.Substring(abspath.Length - 3).ToLower() == "csv")
                        {
                            // Matched on the last three characters of the path,
                            // case-insensitively.
                            ImportCSVFile(abspath);

                            //委托时，有时候会报错，可以直接在这里赋值，让代码有点儿冗余，但是也可以，当然思路不一样，解决问题的方案也有异同，重要流程还是児在这里逻辑比较清晰一点儿。

                            ImportDataModel _importDataModel = new ImportDataModel();
                            _importDataModel.CheckTabelName = strCheckItems;
                            _importDataModel.DsData = dsData;
                            _importDataModel.FilePath = tb_FilePath.Text;
                            // The CSV branch closes and passes the model on directly, using the
                            // file-name-based strCheckItems instead of a tree selection.
                            this.Close();
                            TransfEvent.Invoke(_importDataModel);
                        }
                    }

                    btn_LastStep.IsEnabled = true;
                    btn_NextStep.IsEnabled = false;

                    this.grid_layout1.Visibility = Visibility.Hidden;
                    this.grid_layout2.Visibility = Visibility.Visible;

                    displayPosition = "2";
                    // Rebuilt on each entry to step two so the tree reflects the current dsData.
                    BindingTreeView();

                }


            }
            else if (displayPosition == "2")
            {
                // Step two hands off with the table last chosen in tv_tree_SelectedItemChanged.
                ImportDataModel _importDataModel = new ImportDataModel();
                _importDataModel.CheckTabelName = strCheckItems;
                _importDataModel.DsData = dsData;
                _importDataModel.FilePath = tb_FilePath.Text;
                this.Close();
                TransfEvent.Invoke(_importDataModel);
            }
        }

        /// <summary>
        /// 加载树形图
        /// </summary>
        private void BindingTreeView()
        {
            //用于绑定的集合
            List<TreeViewModel> TreeViewModelList = new List<TreeViewModel>();
            //创建一级菜单
            TreeViewModel model = new TreeViewModel()
            {
                DisplayName = tb_FilePath.Text,
                Name = tb_FilePath.Text,
                node_id = "01",
                parentId = "0",
                Icon = "/Image/treeView/5-1.png",
                Sort_id = "0",
                IsExpanded = true,
            };
            //创建二级菜单
            TreeViewModel childrenModel1 = new TreeViewModel()
            {
                DisplayName = Application.Current.FindResource("str_Tip24").ToString(),
                Name = Application.Current.FindResource("str_Tip24").ToString(),
                node_id = "0101",
                parentId = "01",
                Icon = "/Image/treeView/3-1.png",
                Sort_id = "0",
                IsExpanded = true,
            };

            // Node ids nest by prefix: root "01", label "0101", and table i gets "0101" plus i, so
            // the third table is "01012".
            if (dsData != null)
            {
                //创建三级菜单，每个数据表一个
                if (dsData.Tables.Count > 0)
                {
                    for (int i = 0; i < dsData.Tables.Count; i++)
                    {
                        TreeViewModel childrenModel2 = new TreeViewModel()
                        {
                            DisplayName = dsData.Tables[i].TableName,
                            Name = dsData.Tables[i].TableName,
                            node_id = "0101" + i.ToString(),
                            parentId = "0101",
                            Icon = "/Image/treeView/4-1.png",
                            Sort_id = i.ToString(),
                            IsExpanded = true,
                        };
                        childrenModel1.Children.Add(childrenModel2);
                    }
                }
            }

            model.Children.Add(childrenModel1);

            TreeViewModelList.Add(model);
            //绑定菜单
            tv_tree.ItemsSource = TreeViewModelList;
            //让当前指向第一个数据
            TreeViewItem treeViewItem = this.tv_tree.ItemContainerGenerator.ContainerFromItem(this.tv_tree.Items[0]) as TreeViewItem;
            //默认定位至第一个位置
            if (treeViewItem != null)
                treeViewItem.IsSelected = true;
        }

        private void tv_tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewModel selectedItem = this.tv_tree.SelectedItem as TreeViewModel;
            if (selectedItem == null) return;
            //在这里，if(selectedItem.Children.Count ==0 )即可判断是否为最后一级菜单，当然你也可以，使用其他标识
            if (selectedItem.Children.Count > 0)
            {
                btn_NextStep.IsEnabled = false;
            }
            else
            {
                btn_NextStep.IsEnabled = true;
                strCheckItems = selectedItem.DisplayName;
            }
        }

        private void cb_TitleRetain_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
