/*
 * A WPF print-settings dialog that fills its combo boxes and, when given an existing PrinterModel,
 * restores that model's values into the controls. Printer entries are built from a product list
 * file, each shown as an icon and name whose Tag packs the product number and heat-sensitive flag.
 * Changing the printer selection copies those values into Global.printerInfoModel, which also lets
 * the dialog reselect the same printer the next time it opens. On submit the control values are
 * copied into a PrinterModel, passed to TransfEvent subscribers, and the window closes.
 */
using RenviRo.Tools;
using TorveRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace RenviRo
{
    /// <summary>
    /// PrintSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrintSetWindow : Window
    {
        /// <summary>
        /// Raised once per submit with the filled model, just before the window closes.
        /// </summary>
        public event TransfDelegate TransfEvent;
        public delegate void TransfDelegate(PrinterModel printerModel);

        /// <summary>
        /// Stays null with the parameterless constructor; btn_submit_Click creates a new model in
        /// that case.
        /// </summary>
        private PrinterModel printerModel = null;

        public PrintSetWindow()
        {
            InitializeComponent();
            SetPrintNameSource();
            SetPrinterOutput();
        }

        public PrintSetWindow(PrinterModel _printerModel)
        {
            InitializeComponent();
            printerModel = _printerModel;
            SetPrintNameSource();
            SetPrinterOutput();
            // Runs after the printer and output lists are filled so the restored values go into
            // populated controls.
            SetBackFill();
        }

        private void SetBackFill()
        {
            // The paper-width list is filled here, before the saved values are applied, so that
            // selecting PageSize finds a matching item.
            SetLableWidth();
            lbl_lableWidth.Content = printerModel.PageSize;
            num_labelLength.Value = printerModel.LableLength;
            // Mirrors cb_AutoLength_Click: when auto length is on, the manual length box is
            // disabled.
            if (printerModel.IsAutoLenth)
            {
                cb_AutoLength.IsChecked = true;
                num_labelLength.IsEnabled = false;
            }
            num_pageMargin.Value = printerModel.PageMargins;
            if (printerModel.LabelHorizontal == true)
            {
                rb_Horizontal.IsChecked = true;
            }
            else
            {
                rb_Vertical.IsChecked = true;
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// 设置纸宽
        /// </summary>
        private void SetLableWidth()
        {
            List<string> comboxList = new List<string>();
            comboxList.Add("3.5mm");
            comboxList.Add("6mm");
            comboxList.Add("9mm");
            comboxList.Add("12mm");
            comboxList.Add("18mm");
            comboxList.Add("24mm");
            cb_pageSize.ItemsSource = comboxList;
            // Setting SelectedValue raises cb_pageSize_SelectionChanged, which rewrites the width
            // label from the chosen text.
            cb_pageSize.SelectedValue = printerModel.PageSize;
        }

        /// <summary>
        /// 设置打印机名称数据
        /// </summary>
        private void SetPrintNameSource()
        {
            PrinterTypeSetHelper helper = new PrinterTypeSetHelper();
            // If the file yields null or an empty list, no printer items are added and no printer
            // gets selected.
            List<ProductModel> productList = helper.StreamReaderFile(Global.PrinterTypePath);
            if (productList != null && productList.Count > 0)
            {
                foreach (var product in productList)
                {
                    var comboxItem = new ComboBoxItem();
                    cb_printerName.Items.Add(comboxItem);

                    var stackPanel = new StackPanel() { Orientation = Orientation.Horizontal };
                    comboxItem.Content = stackPanel;
                    // Icons are looked up as PTI/<productName>.png under the application
                    // directory, with a packaged default image used when that file is absent.
                    string path = AppDomain.CurrentDomain.BaseDirectory + "PTI/" + product.productName + ".png";
                    if (!File.Exists(path))
                    {
                        path = "pack://application:,,,/Image/Printing.png";
                    }
                    BitmapImage toUseImg = new BitmapImage();
                    toUseImg.BeginInit();
                    toUseImg.UriSource = new Uri(path);
                    toUseImg.EndInit();
                    Image image = new Image() { Width = 20, Height = 20, Source = toUseImg };

                    stackPanel.Children.Add(image);

                    // The Tag packs the number and flag as "num&flag"; for example product number
                    // A1 with support gives "A1&True", which cb_printerName_SelectionChanged
                    // splits apart again.
                    TextBlock textBlock = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 0, 0), Text = product.productName, Tag = product.productNum + "&" + product.supportHeatSensitive.ToString() };
                    stackPanel.Children.Add(textBlock);
                }
            }
            // A stored printer name means a selection was made earlier, so its stored index is
            // reused; this assignment triggers SelectionChanged, which rewrites the global fields
            // for the item now at that index.
            if (!string.IsNullOrEmpty(Global.printerInfoModel.checkPrinterName))
            {
                cb_printerName.SelectedIndex = Global.printerInfoModel.checkPrinterIndex;
            }
            else
            {
                if (cb_printerName.Items.Count > 0)
                {
                    cb_printerName.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// 设置打印类型
        /// </summary>
        private void SetPrinterOutput()
        {
            List<String> comboxList = new List<String>();
            // The entries are localized strings from application resources, so OutputType later
            // holds the displayed text rather than an index.
            comboxList.Add(Application.Current.FindResource("str_Standard").ToString());
            comboxList.Add(Application.Current.FindResource("str_HighSpeed").ToString());
            comboxList.Add(Application.Current.FindResource("str_HighResolution").ToString());
            cb_Output.ItemsSource = comboxList;
            if (cb_Output.Items.Count > 0)
            {
                cb_Output.SelectedIndex = 0;
            }
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            if (printerModel == null)
            {
                printerModel = new PrinterModel();
            }
            // The name is taken from the first TextBlock inside the selected item's StackPanel; it
            // is null when no item is selected.
            printerModel.PrinterName = ((cb_printerName.SelectedItem as ComboBoxItem)?.Content as StackPanel)?.Children.OfType<TextBlock>().FirstOrDefault()?.Text;
            printerModel.OutputType = cb_Output.SelectedValue.ToString();
            printerModel.CopyNumber = (int)num_CopyNum.Value;
            printerModel.PageSize = cb_pageSize.SelectedValue?.ToString();
            printerModel.LableLength = (double)num_labelLength.Value;
            printerModel.PageMargins = (int)num_pageMargin.Value;
            printerModel.IsAutoLenth = cb_AutoLength.IsChecked == true ? true : false;
            printerModel.PageMargins = (int)num_pageMargin.Value;
            printerModel.LabelHorizontal = rb_Horizontal.IsChecked == true ? true : false;

            // When the window was opened with a model, subscribers receive that same instance, now
            // updated in place.
            TransfEvent(printerModel);

            this.Close();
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
        /// 打印机名称选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_printerName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cb_printerName.SelectedValue != null)
            {
                // With items added directly to Items and no value path set, SelectedValue is the
                // ComboBoxItem itself.
                var sItem = (cb_printerName.SelectedValue) as ComboBoxItem;
                if (sItem != null)
                {
                    var stackPanel = (sItem.Content as StackPanel);
                    if (stackPanel != null)
                    {
                        foreach (FrameworkElement item in stackPanel.Children)
                        {
                            if (item is TextBlock)
                            {
                                TextBlock textBlock = item as TextBlock;
                                Global.printerInfoModel.checkPrinterName = textBlock.Text;
                                Global.printerInfoModel.checkPrinterIndex = cb_printerName.SelectedIndex;
                                // Splits the "num&flag" Tag from SetPrintNameSource; index 0 is
                                // the product number and index 1 is the flag text.
                                string tagStr = textBlock.Tag.ToString();
                                string[] productNum_hs = tagStr.Split('&');
                                Global.printerInfoModel.checkPrinterNum = productNum_hs[0];
                                // bool.ToString yields "True" or "False", so the text is
                                // lowercased before comparing.
                                Global.printerInfoModel.supportHeatSensitive = productNum_hs[1].ToLower() == "true" ? true : false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自动长度选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_AutoLength_Click(object sender, RoutedEventArgs e)
        {
            if(cb_AutoLength.IsChecked == true)
            {
                num_labelLength.IsEnabled = false;
            }
            else
            {
                num_labelLength.IsEnabled = true;
            }
        }

        /// <summary>
        /// 纸宽选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_pageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cb_pageSize.SelectedValue != null)
            {
                string selectText = cb_pageSize.SelectedValue.ToString();
                // Keeps the part before the first 'm' and appends "mm"; for example "3.5mm" splits
                // into "3.5", "", "", so the label shows "3.5mm".
                if (!string.IsNullOrEmpty(selectText) && selectText.Contains("m"))
                {
                    string[] splitSZ = selectText.Split('m');
                    lbl_lableWidth.Content = splitSZ[0] + "mm";
                }
            }
        }

        /// <summary>
        /// 数值不能为空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            // Shared handler for the numeric spinners: a cleared box reports a null Value, and the
            // previous value is written back so the cast reads in btn_submit_Click get a number.
            var doubleUpDown = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if(doubleUpDown != null)
            {
                if(doubleUpDown.Value == null)
                {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
            var integerUpDown = sender as Xceed.Wpf.Toolkit.IntegerUpDown;
            // The integer branch restores only when the old value was an int, so a null old value
            // is left as it is.
            if (integerUpDown != null && integerUpDown.Value == null && e.OldValue is int)
            {
                integerUpDown.Value = (int)e.OldValue;
            }
        }
    }
}
