using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RenviRo.Tools;
using TorveRex;

namespace RenviRo.UserControlDemo
{
    /// <summary>
    /// UC_NewLable.xaml 的交互逻辑：新建标签时选择打印机型号和标签尺寸
    /// </summary>
    public partial class UC_NewLable : UserControl
    {
        public delegate void TransfDelegate(NewLableModel newLableModel);
        public event TransfDelegate TransfEvent;

        public UC_NewLable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载打印机型号；snPrefix 为接入打印机的 SN 前四位时选中该打印机
        /// </summary>
        public void LoadUc(string snPrefix)
        {
            // The printer list is filled only once. Later calls keep the existing items and the
            // current selection.
            if (cb_Printer.Items.Count == 0)
            {
                PrinterTypeSetHelper ptsHelper = new PrinterTypeSetHelper();
                cb_Printer.ItemsSource = ptsHelper.StreamReaderFile(Global.PrinterTypePath);
                // Restores the printer index saved by the last submit.
                cb_Printer.SelectedIndex = Global.printerInfoModel.checkPrinterIndex;
            }
            if (!string.IsNullOrWhiteSpace(snPrefix) && cb_Printer.ItemsSource != null)
            {
                // A prefix missing from printerDic can still match through productSn alone.
                string printerName = Global.printerDic.ContainsKey(snPrefix) ? Global.printerDic[snPrefix] : null;
                foreach (ProductModel item in cb_Printer.ItemsSource)
                {
                    // The first matching item wins.
                    if (item.productSn == snPrefix || item.productName == printerName)
                    {
                        cb_Printer.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 非热敏打印机的标签宽度由纸宽下拉框决定
        /// </summary>
        private void cb_Printer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProductModel product = cb_Printer.SelectedItem as ProductModel;
            // With no printer selected, the width stays editable.
            num_Width.IsEnabled = product == null || product.supportHeatSensitive;
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            ProductModel product = cb_Printer.SelectedItem as ProductModel;
            // Both sizes must be entered. Otherwise the click is ignored and nothing is saved.
            if (product == null || num_Width.Value == null || num_Height.Value == null)
            {
                return;
            }
            // The choice is saved globally before the event, so the next LoadUc reopens with this
            // printer.
            Global.printerInfoModel.checkPrinterName = product.productName;
            Global.printerInfoModel.checkPrinterIndex = cb_Printer.SelectedIndex;
            Global.printerInfoModel.checkPrinterNum = product.productSn;
            Global.printerInfoModel.supportHeatSensitive = product.supportHeatSensitive;
            // TransfEvent is called without a null check, so a handler must be attached before
            // submit or cancel.
            TransfEvent(new NewLableModel
            {
                SupportHeatSensitive = product.supportHeatSensitive,
                LableWidth = num_Width.Value.Value,
                LableHeigth = num_Height.Value.Value,
                bCreate = true
            });
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // bCreate false tells the handler the user cancelled. No sizes are sent.
            TransfEvent(new NewLableModel { bCreate = false });
        }
    }
}
