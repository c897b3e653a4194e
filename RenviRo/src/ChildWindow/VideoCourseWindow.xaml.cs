/*
 * Shows video tutorials grouped by printer model. SetPrinter fills the printer combo box from the
 * printer-type file, each entry an icon plus a text block whose Tag is the product serial, and
 * restores the last choice from Global.printerInfoModel. Changing the printer writes the choice
 * back to that global model, fetches the video groups for that printer and lists them in the tree.
 * Selecting a group lays out one thumbnail button per video on the right. Clicking a button opens
 * its URL in Windows Media Player.
 */
using RenviRo.Tools;
using TorveRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using RenviRo.ChildWindow;

namespace RenviRo.ChildWindow
{
    /// <summary>
    /// VideoCourseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoCourseWindow : Window
    {
        public VideoCourseWindow()
        {
            InitializeComponent();
            // The printer combo box is filled as soon as the window is created, before it is
            // shown.
            SetPrinter();
        }
        #region 界面加载

        /// <summary>
        /// 移除窗口图标
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region 页面按钮点击

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion


        #region 其他方法

        #region 下拉框加载

        /// <summary>
        /// 设置打印机下拉菜单
        /// </summary>
        private void SetPrinter()
        {
            // Clears the items first so that repeated calls do not duplicate printers.
            this.cb_LocalPrint.Items.Clear();
            PrinterTypeSetHelper ptsHelper = new PrinterTypeSetHelper();

            // A null or empty list leaves the combo box empty, and then only the stored index, if
            // any, is applied.
            List<ProductModel> list = ptsHelper.StreamReaderFile(Global.PrinterTypePath);
            if (list != null && list.Count > 0)
            {
                foreach (ProductModel item in list)
                {
                    ComboBoxItem newitem = new ComboBoxItem();
                    cb_LocalPrint.Items.Add(newitem);
                    StackPanel sp = new StackPanel()
                    {
                        Orientation = System.Windows.Controls.Orientation.Horizontal,
                    };
                    newitem.Content = sp;
                    // Icons are looked up as PTI/<productName>.png under the application
                    // directory, except for the D68 serial, which uses PTI/D68.png; a missing file
                    // falls back to the image packaged with the application.
                    string productImagePath = AppDomain.CurrentDomain.BaseDirectory + "PTI/" + item.productName + ".png";
                    if (item.productSn.Equals("D68"))
                    {
                        productImagePath = AppDomain.CurrentDomain.BaseDirectory + "PTI/" + item.productSn + ".png";
                    }
                    BitmapImage bi3 = null;
                    if (!File.Exists(productImagePath))
                    {
                        productImagePath = "pack://application:,,,/Image/Printing.png";
                        bi3 = new BitmapImage();
                        bi3.BeginInit();
                        bi3.UriSource = new Uri(productImagePath);
                        bi3.EndInit();
                    }
                    else
                    {
                        // The file is read into bytes first, so the image is built from memory
                        // rather than from the path.
                        byte[] bytes = System.IO.File.ReadAllBytes(productImagePath);
                        bi3 = ImageHelper.BytesToBitmapImage(bytes, false, false);
                    }
                    Image image = new Image()
                    {
                        Width = 20,
                        Height = 20,
                        Source = bi3,
                    };
                    sp.Children.Add(image);
                    // The TextBlock carries both the display name and, in Tag, the serial that
                    // cb_LocalPrint_SelectionChanged reads back.
                    TextBlock txt = new TextBlock()
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        Margin = new System.Windows.Thickness(5, 0, 0, 0),
                        Text = item.productName,
                        Tag = item.productSn,
                    };
                    sp.Children.Add(txt);
                }
            }
            // Restores the stored index when a printer name was saved earlier; for example, an
            // index of 5 with only 3 items is reset to 0, both in the combo box and in the global
            // model, but only when supportHeatSensitive is true.
            if (!string.IsNullOrEmpty(Global.printerInfoModel.checkPrinterName))
            {
                cb_LocalPrint.SelectedIndex = Global.printerInfoModel.checkPrinterIndex;
                if (Global.printerInfoModel.supportHeatSensitive && Global.printerInfoModel.checkPrinterIndex > cb_LocalPrint.Items.Count - 1)
                {
                    cb_LocalPrint.SelectedIndex = 0;
                    Global.printerInfoModel.checkPrinterIndex = 0;
                }
            }
            else
            {
                // With nothing stored, the first printer is chosen if the list is non-empty.
                if (cb_LocalPrint.Items.Count > 0)
                {
                    cb_LocalPrint.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The items are ComboBoxItem objects and no SelectedValuePath is set, so SelectedValue is
        /// the selected ComboBoxItem itself; its StackPanel's TextBlock supplies the name and
        /// serial that are stored globally before the videos for that serial are requested.
        /// </summary>
        private void cb_LocalPrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_LocalPrint.SelectedValue != null)
            {
                ComboBoxItem cbbi = cb_LocalPrint.SelectedValue as ComboBoxItem;
                if (cbbi != null)
                {
                    StackPanel sp = cbbi.Content as StackPanel;
                    if (sp != null)
                    {
                        foreach (FrameworkElement fe in sp.Children)
                        {
                            if (fe is TextBlock)
                            {
                                TextBlock stb = fe as TextBlock;
                                Global.printerInfoModel.checkPrinterName = stb.Text;
                                Global.printerInfoModel.checkPrinterIndex = cb_LocalPrint.SelectedIndex;
                                Global.printerInfoModel.checkPrinterNum = stb.Tag.ToString();
                            }
                        }
                    }
                    // The request uses whatever serial is in the global model, which is the one
                    // just stored when the item has a text block.
                    QuinBackstageSelectHelper qbsHelper = new QuinBackstageSelectHelper();
                    List<VideoInfoModel> videoInfoList = qbsHelper.GetVideoInfo(Global.printerInfoModel.checkPrinterNum);
                    SetTreeViewItem(videoInfoList);
                }
            }
        }
        private void cb_LocalPrint_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marking every key as handled stops the keyboard from changing the printer, so only
            // mouse selection reaches the selection handler.
            e.Handled = true;
        }
        #endregion

        #region 左侧菜单内容加载

        /// <summary>
        /// Builds one tree node per video group, storing the group's videos in Tag for
        /// TreeView_SelectedItemChanged; with no groups it clears both panels and shows the
        /// no-content image across both columns.
        /// </summary>
        private void SetTreeViewItem(List<VideoInfoModel> videoInfoList)
        {
            if (videoInfoList != null && videoInfoList.Count > 0)
            {
                // The video area moves to column 1 to make room for the tree; the empty branch
                // moves it back to column 0 with a span of 2.
                this.grid_video.SetValue(Grid.ColumnSpanProperty, 1);
                this.grid_video.SetValue(Grid.ColumnProperty, 1);
                this.img_noContent.Visibility = Visibility.Collapsed;
                bool firstItem = true;
                tv_Menu.Items.Clear();
                foreach (var item in videoInfoList)
                {
                    TreeViewItem tvi = new TreeViewItem()
                    {
                        Header = item.videoTagName,
                        Tag = item.videos,
                    };
                    // Only the first node is selected, so the tree opens on the first group.
                    if (firstItem)
                    {
                        tvi.IsSelected = true;
                        firstItem = false;
                    }
                    tv_Menu.Items.Add(tvi);
                }
            }
            else
            {
                this.tv_Menu.Items.Clear();
                this.wp_demo.Children.Clear();
                this.grid_video.SetValue(Grid.ColumnSpanProperty, 2);
                this.grid_video.SetValue(Grid.ColumnProperty, 0);
                this.img_noContent.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region 右侧内容加载

        private void btn_VideoDemo_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // A new Windows Media Player object is created on each click, and the URL held in
                // the button's Tag is opened in it.
                WMPLib.WindowsMediaPlayer axWindowsMediaPlayer1 = new WMPLib.WindowsMediaPlayer();
                axWindowsMediaPlayer1.openPlayer(btn.Tag.ToString());
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            if (tv != null)
            {
                var text = tv.SelectedValue;
                TreeViewItem selected = (TreeViewItem)tv.SelectedItem;
                if (selected != null)
                {
                    // Tag holds the group's video list set in SetTreeViewItem; if it is not a
                    // List<VideoInfoModel>, the cast gives null and LoadVideoDemo only clears the
                    // panel.
                    List<VideoInfoModel> imgsList = selected.Tag as List<VideoInfoModel>;
                    LoadVideoDemo(imgsList);
                }
            }
        }

        /// <summary>
        /// 加载视频列表
        /// </summary>
        /// <param name="list"></param>
        private void LoadVideoDemo(List<VideoInfoModel> list)
        {
            // Rebuilds the right panel with one 300 by 200 button per video, each holding its URL
            // in Tag, a thumbnail and the video name; an empty or null list only clears the panel.
            if (list != null && list.Count > 0)
            {
                this.wp_demo.Children.Clear();
                foreach (var item in list)
                {
                    Button btn = new Button
                    {
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Margin = new Thickness(45, 20, 0, 0),
                        Width = 300,
                        Height = 200,
                        Tag = item.videoUrl
                    };
                    Style style = (Style)this.FindResource("mianButton9");
                    btn.Style = style;
                    btn.Click += btn_VideoDemo_Click;
                    // A lone video gets a larger margin of 215 by 125 in place of the 45 by 20
                    // used when there are several videos.
                    if (list.Count < 2)
                    {
                        btn.Margin = new Thickness(215, 125, 0, 0);
                    }
                    this.wp_demo.Children.Add(btn);

                    StackPanel sp = new StackPanel()
                    {
                        Width = 300,
                        Height = 200,
                    };
                    btn.Content = sp;

                    Image image = new Image
                    {
                        Margin = new Thickness(0, 0, 0, 0),
                        Height = 170,
                        Width = 300,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        Stretch = System.Windows.Media.Stretch.Fill,
                    };
                    if (!string.IsNullOrEmpty(item.videoPic))
                    {

                        System.Windows.Media.ImageSource imgs = null;
                        
                        // Only http and https thumbnails are downloaded, synchronously on the UI
                        // thread; any other scheme, an invalid URI or a failed download leaves the
                        // image empty instead of failing the whole list.
                        try
                        {
                            Uri uri = new Uri(item.videoPic);
                            if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase)
                               || "https".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                            {
                                WebClient myWebClient = new WebClient();
                                var imgBytes = myWebClient.DownloadData(uri);
                                imgs = ImageHelper.BytesToImageSource(imgBytes);
                            }
                        }

                        catch (Exception)
                        {
                            imgs = null;
                        }

                        image.Source = imgs;
                        GC.Collect();
                    }
                    sp.Children.Add(image);
                    // Long names are cut with an ellipsis, and the tooltip shows the full name.
                    TextBlock tb = new TextBlock
                    {
                        Margin = new Thickness(0, 5, 0, 5),
                        Text = item.videoName,
                        FontSize = 14,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        TextTrimming = System.Windows.TextTrimming.CharacterEllipsis,
                        ToolTip = item.videoName
                    };
                    sp.Children.Add(tb);
                }
            }
            else
            {
                this.wp_demo.Children.Clear();
            }
        }

        /// <summary>
        /// 根据文件路径转换成图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string fileName)
        {
            StringAndBinaryHelper strHelper = new StringAndBinaryHelper();
            byte[] fileBytes = strHelper.File2Bytes(fileName);
            string base64Str = Convert.ToBase64String(fileBytes);
            string json = strHelper.Decode(base64Str);
            if (!string.IsNullOrEmpty(json))
            {
                JsonPageModel jpm = new JsonPageModel();
                JObject _child = (JObject)JsonConvert.DeserializeObject(json);
                string demoDataStr = JsonHelper.GetFirstJsonValue(_child, "data");
                JObject demoJson1 = JObject.Parse(demoDataStr);
                jpm.Screenshot = demoJson1.Property("screenshot").Value.ToString().Trim('\"');
                if (!string.IsNullOrEmpty(jpm.Screenshot))
                {
                    String base64 = jpm.Screenshot.Substring(jpm.Screenshot.IndexOf(",") + 1);
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(base64);

                        BitmapImage image = null;
                        image = ImageHelper.BytesToBitmapImage(bytes, false, false);
                        return image;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #endregion
    }
}
