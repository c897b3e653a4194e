/*
 * Builds the font, font-size and printer pickers. Handles new, open and save of label files, plus
 * closing tabs, orientation, deselect clicks, zoom, upload and the tutorial window. The printer
 * choice lives in Global.printerInfoModel: SetPrinter rebuilds cb_LocalPrint from the printer type
 * file, and its selection handler writes the name, index and serial back. New and opened labels
 * both become a TemplateModel passed to SetNewForV1. Saving writes SetControlSaveJson2's template
 * to a .lbl file whose path is kept in the tab's Tag, and Global.isEdit gates closing a tab with
 * unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenviRo.ChildWindow;
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TabControlWithClose;
using TorveRex;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：启动、新建/打开/保存标签、标签页
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 字体、字号、打印机下拉框

        /// <summary>
        /// 字体下拉框：系统字体（中文名优先），默认黑体
        /// </summary>
        private void SetFontFamily()
        {
            List<string> fontList = new List<string>();
            // FamilyNames is keyed by XmlLanguage; fonts with no zh-cn name fall back to their
            // Source name.
            XmlLanguage zhLanguage = XmlLanguage.GetLanguage("zh-cn");
            foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
            {
                string fontName;
                if (!fontFamily.FamilyNames.TryGetValue(zhLanguage, out fontName))
                {
                    fontName = fontFamily.Source;
                }
                fontList.Add(fontName);
            }
            fontList.Sort();
            cb_FontFamily.IsEditable = true;
            cb_FontFamily.ItemsSource = fontList;
            // Setting SelectedItem to a name not in the list leaves SelectedIndex at -1, so the
            // first font is chosen instead.
            cb_FontFamily.SelectedItem = "黑体";
            if (cb_FontFamily.SelectedIndex < 0)
            {
                cb_FontFamily.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 字号下拉框：中文字号表（Global.fontSizeDic 按字号从大到小），fontSize 为毫米，fontSizePx 为像素
        /// </summary>
        private void SetFontSize()
        {
            // fsList is rebuilt on each call, and each entry's index is its position in the list.
            fsList = new List<FontSizeModel>();
            foreach (KeyValuePair<string, string> item in Global.fontSizeDic)
            {
                // Each key's point size is converted to millimetres at 25.4 / 72 mm per point,
                // then to pixels by Global.dpiPara. Example: "12pt" gives 4.233 mm, and with a
                // dpiPara of 8, Convert.ToInt32(33.87) gives 34.
                double mm = double.Parse(item.Key.Replace("pt", ""), System.Globalization.CultureInfo.InvariantCulture) * 25.4 / 72;
                fsList.Add(new FontSizeModel { index = fsList.Count, fontSizeZH = item.Value, fontSize = mm, fontSizePx = Convert.ToInt32(mm * Global.dpiPara) });
            }
            cb_FontSize.IsEditable = true;
            cb_FontSize.ItemsSource = fsList;
            // The combo shows fontSizePx values, so the initial text "18" below is a pixel size,
            // not a point size.
            cb_FontSize.DisplayMemberPath = "fontSizePx";
            cb_FontSize.SelectedValuePath = "fontSizePx";
            cb_FontSize.Text = "18";
        }

        /// <summary>
        /// 设置打印机下拉菜单
        /// </summary>
        private void SetPrinter()
        {
            // The list is rebuilt from scratch with one item per ProductModel. Each item is a
            // StackPanel holding a 20×20 icon and a TextBlock whose Text is productName and whose
            // Tag is productSn; cb_LocalPrint_SelectionChanged reads both back.
            this.cb_LocalPrint.Items.Clear();
            PrinterTypeSetHelper ptsHelper = new PrinterTypeSetHelper();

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
                    // Icons come from PTI/<productName>.png under the app folder, except D68,
                    // which uses its serial as the file name. A missing file falls back to the
                    // built-in Printing.png.
                    string productImagePath = AppDomain.CurrentDomain.BaseDirectory + "PTI/" + item.productName + ".png";
                    if (item.productSn.Equals("D68"))
                    {
                        productImagePath = AppDomain.CurrentDomain.BaseDirectory + "PTI/" + item.productSn + ".png";
                    }
                    BitmapImage productImage = null;
                    if (!File.Exists(productImagePath))
                    {
                        productImage = new BitmapImage(new Uri("pack://application:,,,/Image/Printing.png"));
                    }
                    else
                    {
                        productImage = ImageHelper.BytesToBitmapImage(File.ReadAllBytes(productImagePath), false, false);
                    }
                    sp.Children.Add(new Image() { Width = 20, Height = 20, Source = productImage });
                    sp.Children.Add(new TextBlock()
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        Margin = new System.Windows.Thickness(5, 0, 0, 0),
                        Text = item.productName,
                        Tag = item.productSn,
                    });
                    //打开的标签已定打印机（SetNewForV1 按适配设备设置）时选中它
                    if (item.productName == Global.printerInfoModel.checkPrinterName)
                    {
                        // If several products share the name, the index of the last one is kept.
                        Global.printerInfoModel.checkPrinterIndex = cb_LocalPrint.Items.Count - 1;
                    }
                }
            }
            // With a printer name set, the stored index is selected; with none, the first item is
            // selected.
            if (!string.IsNullOrEmpty(Global.printerInfoModel.checkPrinterName))
            {
                cb_LocalPrint.SelectedIndex = Global.printerInfoModel.checkPrinterIndex;
            }
            else if (cb_LocalPrint.Items.Count > 0)
            {
                cb_LocalPrint.SelectedIndex = 0;
            }
        }

        private void cb_LocalPrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is the ComboBoxItem itself, since no SelectedValuePath is set.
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
                            // Tag was set from productSn in SetPrinter, so this recovers the
                            // serial.
                            Global.printerInfoModel.checkPrinterNum = stb.Tag.ToString();
                        }
                    }
                }
            }
        }

        private void cb_LocalPrint_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is swallowed, so only the mouse can change the printer.
            e.Handled = true;
        }

        #endregion

        #region 新建、打开、保存

        /// <summary>
        /// 新建：显示选择打印机和标签尺寸的面板
        /// </summary>
        private void btn_New_Click(object sender, RoutedEventArgs e)
        {
            UC_NewLable ucNewLable = grid_newLabel.Children[0] as UC_NewLable;
            ucNewLable.LoadUc("");
            grid_newLabel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 新建面板回调：按所选打印机和尺寸新建标签页
        /// </summary>
        private void NewLable_TransfEvent(NewLableModel newLableModel)
        {
            // The panel hides on both create and cancel; a false bCreate stops here.
            grid_newLabel.Visibility = Visibility.Collapsed;
            if (!newLableModel.bCreate)
            {
                return;
            }
            // SetPrinter runs first so the combo matches the current printer. A printer name
            // missing from Global.dpiDic leaves dpi at 0.
            SetPrinter();
            int dpi;
            Global.dpiDic.TryGetValue(Global.printerInfoModel.checkPrinterName, out dpi);
            // pageMargins holds the num_Blank value scaled by Global.dpiPara, with null counted as
            // 0, and PaperMargin, both rounded to int.
            TemplateModel templateModel = new TemplateModel
            {
                version = 1,
                newVersion = true,
                dpi = dpi,
                thermalPrinter = newLableModel.SupportHeatSensitive,
                labelDirection = true,
                labelWidth = newLableModel.LableWidth,
                labelHeight = newLableModel.LableHeigth,
                pageMargins = new int[] { Convert.ToInt32((num_Blank.Value ?? 0) * Global.dpiPara), Convert.ToInt32(PaperMargin) }
            };
            if (!newLableModel.SupportHeatSensitive)
            {
                //非热敏：宽度取纸宽下拉框，长度横向排列
                templateModel.labelWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                // The combo text is cut at its first 'm', e.g. "12mm" gives 12. The paper's width
                // then becomes the label length and its height the label width, per the lengthwise
                // layout.
                Global.printerInfoModel.PaperWidth = newLableModel.LableHeigth;
                Global.printerInfoModel.PaperHeight = templateModel.labelWidth;
            }
            SetNewForV1(templateModel, null);
        }

        /// <summary>
        /// 打开标签文件
        /// </summary>
        private void MI_Open_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = Global.AppName + " File (.lbl;.json)|*.lbl;*.json";
            if (ofd.ShowDialog() == true)
            {
                // SetPrinter follows OpenLbl, so the printer combo picks up any printer name the
                // opened label put into Global.printerInfoModel.
                Global.lblFilePath = ofd.FileName;
                OpenLbl();
                SetPrinter();
            }
        }

        /// <summary>
        /// 解析模板：新版（TemplateModel）交给 SetNewForV1，旧版（JsonDemoModel 列表）在新标签页上逐个还原控件
        /// </summary>
        private void SetJsonToControl(string json, string filePath, string version)
        {
            JObject jo = JObject.Parse(json);
            // A top-level newVersion or controlInfos key marks the new format; anything else is
            // read as the old control list.
            if (jo["newVersion"] != null || jo["controlInfos"] != null)
            {
                SetNewForV1(jo.ToObject<TemplateModel>(), filePath);
                return;
            }
            ControlToJsonModel ctjModel = ControlToJsonHelper.SetJsonToControl(json);
            if (ctjModel == null)
            {
                return;
            }
            //旧版页面尺寸为像素：大于 0 时按文件的页面（横向标签的长度为页面宽）
            double pageWidth = (ctjModel.jsonPageModel?.Width ?? 0) / Global.dpiPara;
            double pageHeight = (ctjModel.jsonPageModel?.Height ?? 0) / Global.dpiPara;
            // Example with a dpiPara of 8 and a 400 × 240 px page: a thermal label becomes 50 ×
            // 30, while a non-thermal one takes its width from cb_lableWidth and its length of 50
            // from the page width. A missing page size falls back to the paper size or to
            // LableLenth.
            SetNewForV1(new TemplateModel
            {
                labelName = Path.GetFileNameWithoutExtension(filePath),
                thermalPrinter = Global.printerInfoModel.supportHeatSensitive,
                labelDirection = true,
                labelWidth = Global.printerInfoModel.supportHeatSensitive ? (pageWidth > 0 ? pageWidth : Global.printerInfoModel.PaperWidth) : double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]),
                labelHeight = Global.printerInfoModel.supportHeatSensitive ? (pageHeight > 0 ? pageHeight : Global.printerInfoModel.PaperHeight) : (pageWidth > 0 ? pageWidth : (LableLenth.Value ?? 0)),
                pageMargins = new int[] { Convert.ToInt32((num_Blank.Value ?? 0) * Global.dpiPara), Convert.ToInt32(PaperMargin) }
            }, filePath);
            // The version argument wins. The page model's version is used only when that argument
            // is empty, and tables get "" if both are null.
            string demoVersion = string.IsNullOrEmpty(version) && ctjModel.jsonPageModel != null ? ctjModel.jsonPageModel.version : version;
            foreach (JsonDemoModel model in ctjModel.jdmList ?? new List<JsonDemoModel>())
            {
                ControlNameEnum type;
                // Type names must match ControlNameEnum exactly, case included; unknown names are
                // skipped.
                if (!Enum.TryParse(model.Type, out type))
                {
                    continue;
                }
                switch (type)
                {
                    case ControlNameEnum.text:
                    case ControlNameEnum.timeStamp:
                        SetDateTime(model, model.Type);
                        break;
                    case ControlNameEnum.QRCode:
                    case ControlNameEnum.photo:
                    case ControlNameEnum.facial:
                        SetAllImage(model);
                        break;
                    case ControlNameEnum.barCode:
                        SetNewBarCode(model);
                        break;
                    case ControlNameEnum.line:
                        SetLine(model);
                        break;
                    case ControlNameEnum.shape:
                        SetShape(model);
                        break;
                    case ControlNameEnum.table:
                        // Each table gets only the jtList entries that carry its TableId.
                        SetTableByJson(model, ctjModel.jtList.FindAll(o => o.TableId == model.TableId), false, 0, demoVersion ?? "");
                        break;
                }
            }
        }

        /// <summary>
        /// 保存：已有标签文件时保存到原文件，否则另存为
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            UCTabItemWithClose tabItem = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (tabItem == null)
            {
                return;
            }
            // Tag holds the file path. Only a .lbl path, in any case, is overwritten; tabs opened
            // from .json or never saved go through Save As.
            if (tabItem.Tag != null && tabItem.Tag.ToString().EndsWith(".lbl", StringComparison.OrdinalIgnoreCase))
            {
                SaveLbl(tabItem, tabItem.Tag.ToString());
            }
            else
            {
                SaveAs();
            }
        }

        private void MI_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveAs();
        }

        /// <summary>
        /// 另存为标签文件
        /// </summary>
        private void SaveAs()
        {
            UCTabItemWithClose tabItem = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (tabItem == null)
            {
                return;
            }
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            // The tab title is suggested as the file name.
            sfd.FileName = tabItem.Header.ToString();
            sfd.DefaultExt = ".lbl";
            sfd.Filter = Global.AppName + " File (.lbl)|*.lbl";
            if (sfd.ShowDialog() == true)
            {
                SaveLbl(tabItem, sfd.FileName);
            }
        }

        /// <summary>
        /// 标签文件：TemplateModel 的 JSON（UTF-8），OpenLbl 读回；标签页记住路径
        /// </summary>
        private void SaveLbl(UCTabItemWithClose tabItem, string fileName)
        {
            try
            {
                TemplateModel templateModel = SetControlSaveJson2();
                // The label name stored in the file is the file name without its extension, and it
                // also becomes the tab title.
                templateModel.labelName = Path.GetFileNameWithoutExtension(fileName);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.NullValueHandling = NullValueHandling.Ignore;
                // The JSON is written compact, with nulls omitted.
                File.WriteAllText(fileName, JsonConvert.SerializeObject(templateModel, Formatting.None, settings));
                // isEdit is cleared and Tag set only after the write succeeds. This lets
                // Item_TransfEvent detect a failed or cancelled save, and makes later Save calls
                // overwrite this file.
                Global.isEdit = false;
                tabItem.Header = templateModel.labelName;
                tabItem.Tag = fileName;
                //保存成功
                MessageBox.Show(Application.Current.FindResource("str_Tip4").ToString());
            }
            catch (Exception ex)
            {
                // Errors are logged with no message box, and isEdit stays set.
                string str = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(str);
            }
        }

        #endregion

        #region 标签页、页面

        /// <summary>
        /// 关闭标签页：有修改时询问是否保存
        /// </summary>
        private void Item_TransfEvent(UCTabItemWithClose item)
        {
            // Global.isEdit is a single flag, not one per tab, and it alone decides whether to
            // ask.
            if (Global.isEdit)
            {
                // The tab is selected first because btn_Save_Click saves the selected tab.
                tabControl_1.SelectedItem = item;
                MessageBoxResult result = MessageBox.Show(Application.Current.FindResource("str_bSaveFile").ToString(), Application.Current.FindResource("str_Tip").ToString(), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
                if (result == MessageBoxResult.Yes)
                {
                    btn_Save_Click(null, null);
                    //没有保存（另存为已取消）时不关闭
                    if (Global.isEdit)
                    {
                        return;
                    }
                }
            }
            tabControl_1.Items.Remove(item);
            // The flag is reset once the tab is gone, so the next close does not ask because of
            // this tab's edits.
            Global.isEdit = false;
        }

        /// <summary>
        /// 竖向标签（与 btn_Horizontal_Click 对应）
        /// </summary>
        private void btn_Vertical_Click(object sender, RoutedEventArgs e)
        {
            // Only a switch from horizontal does anything; clicking again while vertical has no
            // effect.
            if (isHorizontal)
            {
                isHorizontal = false;
                img_Vertical.Source = new BitmapImage(new Uri("pack://application:,,,/Image/NewImage/Label_1.png"));
                img_Horizontal.Source = new BitmapImage(new Uri("pack://application:,,,/Image/NewImage/Label_2.png"));
                SetLableOrient();
            }
        }

        /// <summary>
        /// 点击页面空白处：取消选中
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            // OriginalSource equal to the grid means the click hit the page itself, not one of its
            // controls. Selection is cleared without refreshing the align buttons.
            if (grid != null && e.OriginalSource == grid)
            {
                GetClearSelect(grid, false);
            }
        }

        /// <summary>
        /// 自动长度时，标签长度随页面大小变化
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (cb_Auto.IsChecked == true)
            {
                // Label length in mm = (canvas length in px + twice dBlankPX) / dpiPara, rounded
                // to one decimal. Example with a dpiPara of 8: 400 px and a 16 px dBlankPX give
                // (400 + 32) / 8 = 54.
                double lengthPX = isHorizontal ? e.NewSize.Width : e.NewSize.Height;
                LableLenth.Value = Math.Round((lengthPX + dBlankPX * 2) / Global.dpiPara, 1);
            }
        }

        /// <summary>
        /// 点击页面外的灰色区域：取消选中
        /// </summary>
        private void GridContent_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid printGrid = GetPrintGrid();
            // Clicks on the page or its controls have a different OriginalSource and are ignored
            // here.
            if (printGrid != null && e.OriginalSource == sender)
            {
                GetClearSelect(printGrid, false);
            }
        }

        /// <summary>
        /// Ctrl + 滚轮缩放
        /// </summary>
        private void GridP_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Control must be the only modifier. Each wheel event zooms one step whatever its
            // Delta, and Handled stops the wheel from scrolling.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Delta > 0)
                {
                    btn_plus_Click(null, null);
                }
                else
                {
                    btn_reduce_Click(null, null);
                }
                e.Handled = true;
            }
        }

        #endregion

        #region 上传、视频教程

        /// <summary>
        /// 上传模板
        /// </summary>
        private void btn_Upload_Click(object sender, RoutedEventArgs e)
        {
            UCTabItemWithClose select = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (select == null)
            {
                return;
            }
            // Selection is cleared, without refreshing the align buttons, before the template is
            // built from the canvas.
            GetClearSelect(GetPrintGrid(), false);
            TemplateModel templateModel = SetControlSaveJson2();
            // The tab title is passed along with the template, and the upload dialog is modal and
            // owned by this window.
            UploadWindow uploadWindow = new UploadWindow(templateModel, select.Header.ToString());
            uploadWindow.Owner = this;
            uploadWindow.ShowInTaskbar = false;
            uploadWindow.ShowDialog();
        }

        /// <summary>
        /// 视频教程
        /// </summary>
        private void MI_VideoCourse_Click(object sender, RoutedEventArgs e)
        {
            VideoCourseWindow videoCourseWindow = new VideoCourseWindow();
            videoCourseWindow.Owner = this;
            videoCourseWindow.ShowInTaskbar = false;
            videoCourseWindow.ShowDialog();
        }

        #endregion
    }
}
