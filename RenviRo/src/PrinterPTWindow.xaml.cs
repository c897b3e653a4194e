/*
 * Shows a print-settings dialog for a PrinterModel and reports the chosen settings back through an
 * event. The constructor first decides from Global.printerInfoModel.checkPrinterName whether
 * density and speed are edited here or in the driver's property dialog. It then fills the density
 * and speed lists, and only afterwards calls SetBackFill, because filling the lists resets their
 * selection to index 0 and would otherwise overwrite the stored choices. The radio-button and
 * number handlers keep the range inputs consistent while the dialog is open. Clicking Print copies
 * range, copies and auto-page into the model, saves density and speed to Global.printerInfoModel,
 * raises TransfEventPrint and closes.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;
using System.Diagnostics;

namespace RenviRo
{
    /// <summary>
    /// PrinterPTWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrinterPTWindow : Window
    {
        public event TransfDelegate TransfEvent;
        public delegate void TransfDelegate(PrinterModel printerModel);
        /// <summary>
        /// Raised only by btn_print_Click with the filled model. It is invoked without a null
        /// check, so a handler must be attached before Print is clicked; otherwise the catch block
        /// there reports the exception and closes the window.
        /// </summary>
        public event TransfDelegatePrint TransfEventPrint;
        public delegate void TransfDelegatePrint(PrinterModel printerModel);
        /// <summary>
        /// Model supplied by the caller. SetBackFill reads its bulk, count and copy settings, and
        /// the print path fills in range, copies and auto-page before passing this same instance to
        /// TransfEventPrint.
        /// </summary>
        private PrinterModel printerModel = null;
        private Dictionary<int, int> sliderDic = null; 
        public PrinterPTWindow()
        {
            InitializeComponent();
        }
        public PrinterPTWindow(PrinterModel _printerModel)
        {
            InitializeComponent();

            // For these two printer names the density and speed lists are disabled and the
            // property button is shown instead, so those settings are made in the printer driver's
            // own dialog.
            if (Global.printerInfoModel.checkPrinterName.Equals("B246D") || Global.printerInfoModel.checkPrinterName.Equals("Label Printer"))
            {
                this.btn_Property.Visibility = Visibility.Visible;

                com_PrintDensity.IsEnabled = false;
                com_PrintSpeed.IsEnabled = false;
            }
            else
            {
                this.btn_Property.Visibility = Visibility.Collapsed;

                com_PrintDensity.IsEnabled = true;
                com_PrintSpeed.IsEnabled = true;
            }
            // Must run before SetBackFill: each of these sets SelectedIndex to 0 after replacing
            // ItemsSource, which would discard the stored indexes restored there.
            SetPrintDensity();
            SetPrintSpeed();

            printerModel = _printerModel;
            SetBackFill();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            #region 隐藏window的图标
            // Runs here because the native window handle exists only once the source is
            // initialized.
            IconHelper.RemoveIcon(this);
            #endregion
        }

        /// <summary>
        /// 设置回写的内容
        /// </summary>
        private void SetBackFill()
        {
            //新增打印机型号
            tb_PrinterName.Text = Global.printerInfoModel.checkPrinterName;
            // The stored values are list indexes, not levels, so their meaning depends on which
            // list SetPrintDensity and SetPrintSpeed built for the current printer name.
            com_PrintDensity.SelectedIndex = Global.printerInfoModel.PrintDensity;
            com_PrintSpeed.SelectedIndex = Global.printerInfoModel.PrintSpeed;
            // Without bulk printing there is no record range or auto-paging, so those panels are
            // hidden and the info text is moved up into the freed space.
            if (!printerModel.IsBulkPrint)
            {
                grid_PrintRange.Visibility = Visibility.Hidden;
                tb_Tools.Margin = new System.Windows.Thickness(10, 30, 0, 0);
                grid_AutoPage.Visibility = Visibility.Hidden;
            }
            else
            {
                // For any language other than these three the info text is left as it is; for
                // example, with RowsCount 25 in en-us it reads "There are 25 records in total
                // ...".
                if (Global.QuinLanguage == "zh-cn")
                {
                    tb_Tools.Text = "当前外部数据共有" + this.printerModel.RowsCount.ToString() + "条记录";
                }
                else if (Global.QuinLanguage == "en-us")
                {
                    tb_Tools.Text = "There are " + this.printerModel.RowsCount.ToString() + " records in total for the current external data";
                }
                else if (Global.QuinLanguage == "ko-KR")
                {
                    tb_Tools.Text = "현재 외부 데이터는 모두 " + this.printerModel.RowsCount.ToString() + " 메모 기록이 있습니다";
                }
                grid_AutoPage.Visibility = Visibility.Visible;
            }
            // When the caller forbids changes, the copy count still shows printNumber but cannot
            // be edited, and auto-paging is locked.
            if (printerModel.isCanSet == false)
            {
                num_CopyNum.IsEnabled = false;
                cb_AutoPage.IsEnabled = false;
                num_CopyNum.Value = printerModel.printNumber;
            }
            else
            {
                num_CopyNum.Value = printerModel.printNumber;
            }
        }


        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 点击打印按钮
        /// </summary>
        private void btn_print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An emptied copy box leaves the dialog open with a prompt instead of printing.
                if (!num_CopyNum.Value.HasValue)
                {
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_InputPrintNumber").ToString());
                    return;
                }

                if (printerModel == null)
                {
                    printerModel = new PrinterModel();
                }
                // If no option is checked, PrinterRange keeps whatever the Checked handlers last
                // wrote; for a range, begin 3 and end 10 give "3_10".
                if (rb_Scope.IsChecked.Value)
                {
                    printerModel.PrinterRange = txt_begin.Text + "_" + txt_end.Text;
                }
                else if (rb_CheckAll.IsChecked.Value)
                {
                    printerModel.PrinterRange = "all";
                }
                else if (rb_Current.IsChecked.Value)
                {
                    printerModel.PrinterRange = "current";
                }
                printerModel.CopyNumber = num_CopyNum.Value.Value;
                printerModel.AutoPage = cb_AutoPage.IsChecked.Value;

                // Density and speed are saved globally only here, so Cancel leaves the previous
                // selection in Global.printerInfoModel.
                Global.printerInfoModel.PrintDensity = com_PrintDensity.SelectedIndex;
                Global.printerInfoModel.PrintSpeed = com_PrintSpeed.SelectedIndex;
                TransfEventPrint(printerModel);

                this.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                string message = ExceptionClass.GetExceptionMsg(ex, "程序异常\r\n");
                ExceptionClass.WriteException(message);
                this.Close();
            }
        }

        /// <summary>
        /// 全部标签选中
        /// </summary>
        private void rb_CheckAll_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (printerModel == null)
            {
                printerModel = new PrinterModel();
            }
            printerModel.PrinterRange = "all";
            // The check lets this handler run before the range boxes are assigned; once they exist
            // they are locked because this option needs no range.
            if (txt_begin != null && txt_end != null)
            {
                txt_begin.IsReadOnly = true;
                txt_end.IsReadOnly = true;
            }
        }

        /// <summary>
        /// 当前模板选中
        /// </summary>
        private void rb_Current_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (printerModel == null)
            {
                printerModel = new PrinterModel();
            }
            printerModel.PrinterRange = "current";
            if (txt_begin != null && txt_end != null)
            {
                txt_begin.IsReadOnly = true;
                txt_end.IsReadOnly = true;
            }
        }

        /// <summary>
        /// 范围选中
        /// </summary>
        private void rb_Scope_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (printerModel == null)
            {
                printerModel = new PrinterModel();
            }
            // Range bounds follow the record count: with 25 rows both maxima become 25 and the end
            // box starts at 25.
            if (rb_Scope.IsChecked.Value)
            {
                txt_begin.IsReadOnly = false;
                txt_end.IsReadOnly = false;
                this.txt_end.Maximum = printerModel.RowsCount;
                this.txt_begin.Maximum = printerModel.RowsCount;
                this.txt_end.Value = printerModel.RowsCount;
            }
        }
        /// <summary>
        /// 开始数值发生变化
        /// </summary>

        private void txt_begin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (txt_end != null)
            {
                // Keeps begin at or below end: begin 8 with end 5 is pulled back to 5, and nothing
                // changes while either box is empty.
                if (txt_begin.Value > txt_end.Value && txt_begin.Value.HasValue && txt_end.Value.HasValue)
                {
                    txt_begin.Value = txt_end.Value;
                }
            }
        }
        /// <summary>
        /// 结束数值发生变化
        /// </summary>

        private void txt_end_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (txt_begin != null)
            {
                // Mirror of the begin rule: end 2 with begin 6 is raised to 6.
                if (txt_end.Value < txt_begin.Value && txt_end.Value.HasValue && txt_begin.Value.HasValue)
                {
                    txt_end.Value = txt_begin.Value;
                }
            }
        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DoubleUpDown doubleUpDown = sender as DoubleUpDown;
            if (doubleUpDown != null)
            {
                // Clearing any DoubleUpDown wired to this handler restores its previous value, so
                // the box does not stay empty.
                if (!doubleUpDown.Value.HasValue)
                {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }

        private void cb_AutoPage_Checked(object sender, RoutedEventArgs e)
        {
            if (cb_AutoPage != null)
            {
                // Swaps the preview image to match the checkbox, loading it from the application's
                // packaged resources.
                if (cb_AutoPage.IsChecked.Value)
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new System.Uri(string.Format("pack://application:,,,/Image/NewImage/AutoPage.png"));
                    bitmapImage.EndInit();
                    img_AutoPage.Source = bitmapImage;
                }
            }
        }

        private void cb_AutoPage_Unchecked(object sender, RoutedEventArgs e)
        {
            if (cb_AutoPage != null)
            {
                if (!cb_AutoPage.IsChecked.Value)
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new System.Uri(string.Format("pack://application:,,,/Image/NewImage/nonAutoPage.png"));
                    bitmapImage.EndInit();
                    img_AutoPage.Source = bitmapImage;
                }
            }
        }

        /// <summary>
        /// 设置打印浓度
        /// </summary>
        private void SetPrintDensity()
        {
            List<string> densityItems = null;
            // Index 0 means the printer's own setting. M210 gets two named levels after it; other
            // printers get levels 1 to 15 at indexes 1 to 15, so index and level match.
            if ("M210".Equals(Global.printerInfoModel.checkPrinterName))
            {
                densityItems = new List<string>()
                {
                    System.Windows.Application.Current.FindResource("str_PrinterBased").ToString(),
                    System.Windows.Application.Current.FindResource("str_Normal").ToString(),
                    System.Windows.Application.Current.FindResource("str_Light").ToString(),
                   
                };
            }
            else
            {
                densityItems = new List<string>()
                {
                    System.Windows.Application.Current.FindResource("str_PrinterBased").ToString(),
                    "1（" + System.Windows.Application.Current.FindResource("str_Lightest").ToString() + "）",
                    "2",
                    "3",
                    "4（" + System.Windows.Application.Current.FindResource("str_Lighter").ToString() + "）",
                    "5",
                    "6（" + System.Windows.Application.Current.FindResource("str_Normal").ToString() + "）",
                    "7",
                    "8",
                    "9",
                    "10（" + System.Windows.Application.Current.FindResource("str_Thicker").ToString() + "）",
                    "11",
                    "12",
                    "13",
                    "14",
                    "15（" + System.Windows.Application.Current.FindResource("str_Thickest").ToString() + "）"
                };
            }
            com_PrintDensity.ItemsSource = densityItems;
            com_PrintDensity.SelectedIndex = 0;
        }

        /// <summary>
        /// 设置打印速度
        /// </summary>
        private void SetPrintSpeed()
        {
            List<string> speedItems = null;
            // For M210, speeds 0 to 8 sit at indexes 1 to 9, each one below its index; for other
            // printers, speeds 1 to 5 match their index.
            if ("M210".Equals(Global.printerInfoModel.checkPrinterName))
            {
                speedItems = new List<string>()
                {
                    System.Windows.Application.Current.FindResource("str_PrinterBased").ToString(),
                    "0",
                    "1",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7",
                    "8",
                 };
            }
            else
            {
                speedItems = new List<string>()
                {
                    System.Windows.Application.Current.FindResource("str_PrinterBased").ToString(),
                    "1",
                    "2",
                    "3",
                    "4",
                    "5"
                };
            }
            com_PrintSpeed.ItemsSource = speedItems;
            com_PrintSpeed.SelectedIndex = 0;
        }

        /// <summary>
        /// 打开打印机属性框
        /// </summary>
        private void btn_Property_Click(object sender, RoutedEventArgs e)
        {
            string name = Global.printerInfoModel.checkPrinterName;
            Process p = new Process();
            ProcessStartInfo info = new ProcessStartInfo();
            //不显示dos界面  
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.FileName = "cmd.exe";
            // Opens the Windows printer properties dialog for the selected printer through
            // rundll32 in a hidden console window. The name is quoted so that names with spaces,
            // such as "Label Printer", pass as one argument.
            info.Arguments = "/C rundll32 printui.dll,PrintUIEntry /p /n \"" + name + "\"";
            p.StartInfo = info;
            p.Start();
        }
    }
}
