/*
 * Startup window. After its content renders, it loads the server device list and the LandeVik
 * product list into Global on background threads. It then restores the last chosen printer from
 * the PrinterCheck setting, opens MainWindow and closes itself.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using RenviRo.Tools;
using TorveRex;

namespace RenviRo
{
    /// <summary>
    /// LoadWindow.xaml 的交互逻辑：启动时加载全局数据，然后打开主窗口
    /// </summary>
    public partial class LoadWindow : Window
    {
        public LoadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ContentRendered fires after this window is first drawn, so it stays visible while each
        /// Task.Run works; every await resumes on the UI thread before the next step.
        /// </summary>
        private async void Window_ContentRendered(object sender, EventArgs e)
        {
            //服务器的设备列表
            QuinBackstageSelectHelper qbsHelper = new QuinBackstageSelectHelper();
            Global.printerDataModel = await Task.Run(() => qbsHelper.GetAllDeviceList());
            //LandeVik 产品列表（带 Windows 驱动的标签打印机）
            Global.landeVikNetRoot = await Task.Run(() => qbsHelper.GetProductListByLandeVikNet());

            //上次选择的打印机型号序号
            int printerCheck = Convert.ToInt32(ConfigurationManager.AppSettings["PrinterCheck"]);
            PrinterTypeSetHelper ptsHelper = new PrinterTypeSetHelper();
            List<ProductModel> list = ptsHelper.StreamReaderFile(Global.PrinterTypePath);
            // Convert.ToInt32 turns a missing setting into 0, which restores the first listed
            // printer. With no list, or an index past its end, Global.printerInfoModel keeps its
            // defaults.
            if (list != null && printerCheck < list.Count)
            {
                Global.printerInfoModel.checkPrinterName = list[printerCheck].productName;
                Global.printerInfoModel.checkPrinterIndex = printerCheck;
                Global.printerInfoModel.checkPrinterNum = list[printerCheck].productSn;
                Global.printerInfoModel.supportHeatSensitive = list[printerCheck].supportHeatSensitive;
            }

            MainWindow mainWindow = new MainWindow();
            // The new window becomes Application.Current.MainWindow before this one closes.
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();
            this.Close();
        }
    }
}
