/*
 * Builds a new editor tab from a version-1 label template and fills it with the label page, an
 * optional background image, spreadsheet data and the placed controls. SetNewForV1 first creates
 * the tab and a nested chain of grids: a gray canvas, a white page, a dashed frame, an editable
 * area and the design grid. It registers each grid under a timestamped name so that later lookups
 * by name find this tab's elements. It then writes printer settings, margins and label size into
 * Global.printerInfoModel and into window fields such as PaperMargin, dBlankPX, FontSizeScale and
 * ScreenZoom, and the sizing steps after that read them, so the order of steps matters. Last, it
 * loads spreadsheet data into dsSource and dtSource and passes the control list, with a map from
 * column index to column name, to SetControlInfos, which sends each entry to the builder for its
 * type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        #region 解析V1.0模板

        /// <summary>
        /// Takes the parsed template and the path it was read from, which may be empty for a new
        /// label. The model is changed in place: the label width or height can be clamped, and for
        /// non-thermal landscape labels the two are swapped, so anyone holding the model afterwards
        /// sees the changed values.
        /// </summary>
        private void SetNewForV1(TorveRex.TemplateModel templateModel, string filePath)
        {
            TabControlWithClose.UCTabItemWithClose _tabitem = new TabControlWithClose.UCTabItemWithClose();
            if (templateModel != null)
            {
                // The tab header uses the template's own label name when it has one.
                if (!string.IsNullOrWhiteSpace(templateModel.labelName))
                {
                    _tabitem.Header = templateModel.labelName;
                }
                else
                {
                    // The fallback header is numbered by the current tab count plus one, so with
                    // two tabs already open the new one is titled 布局3.
                    _tabitem.Header = string.Format("布局{0}", tabControl_1.Items.Count + 1);
                }
                // For one specific printer name, the label dimension across the print head is
                // capped at 46. That is the width for directions 0 and 180 and the height
                // otherwise, so a 60-wide label at direction 0 becomes 46 while a 40-wide one
                // stays 40.
                if (!string.IsNullOrWhiteSpace(Global.printerInfoModel.checkPrinterName))
                {
                    if (Global.printerInfoModel.checkPrinterName.Equals("E6000"))
                    {
                        if (templateModel.printDirection == 0 || templateModel.printDirection == 180)
                        {
                            templateModel.labelWidth = templateModel.labelWidth > 46 ? 46 : templateModel.labelWidth;
                        }
                        else
                        {
                            templateModel.labelHeight = templateModel.labelHeight > 46 ? 46 : templateModel.labelHeight;
                        }
                    }
                }

            }
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // The file path is stored in Tag only when it is not blank, so a new unsaved label
                // leaves Tag unset.
                _tabitem.Tag = filePath;
            }
            _tabitem.Margin = new Thickness(0, 0, 1, 0);
            _tabitem.Height = 28;
            _tabitem.TransfEvent += Item_TransfEvent;


            // This timestamp, precise to ten-thousandths of a second, is added to every registered
            // element name in this tab so that names from different tabs do not collide when
            // RegisterName is called.
            string timeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
            UserControlDemo.UC_AddLable addLable = new UserControlDemo.UC_AddLable()
            {
                Name = "addLable" + timeStamp,
                Margin = new Thickness(-3),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };

            _tabitem.Content = addLable;
            tabControl_1.Items.Add(_tabitem);
            tabControl_1.SelectedItem = _tabitem;
            // Registering the user control on the tab control lets FindName locate it later by its
            // timestamped name.
            tabControl_1.RegisterName(addLable.Name, addLable);
            // These casts walk the fixed layout inside UC_AddLable: a Grid, its first child Grid,
            // that grid's first child ScrollViewer, and the ScrollViewer's Grid content. If that
            // layout changes, an "as" cast yields null and the next member access throws.
            var g_Content = addLable.Content as Grid;
            var g = g_Content.Children[0] as Grid;
            var ss = g.Children[0] as ScrollViewer;
            Grid g_ = ss.Content as Grid;

            Grid gridContent = new Grid()
            {
                Name = "printP" + timeStamp,
                Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#aaaab1"),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            gridContent.PreviewMouseLeftButtonDown += GridContent_PreviewMouseLeftButtonDown;
            gridContent.MouseWheel += GridP_MouseWheel;
            // gridContent is the gray canvas, so its mouse-down and wheel handlers respond
            // anywhere around the page as well as on it.
            g_.Children.Add(gridContent);
            g_.RegisterName(gridContent.Name, gridContent);

            #region 新版数据解析
            //200dpi，1mm≈8px；180dpi，1mm≈7px
            if (templateModel.dpi == 200)
            {
                // dpiPara is the dots-per-millimetre factor behind every size below. Any dpi other
                // than 200 or 180 leaves Global.dpiPara at the value it held before.
                Global.dpiPara = 8;
            }
            else if (templateModel.dpi == 180)
            {
                Global.dpiPara = 7;
            }
            // Thermal labels are laid out edge to edge. The margins and blank are zeroed, the
            // label length becomes editable, the attribute button is shown, and the left and
            // center panels are hidden while the right panel spans all three columns.
            if (templateModel.thermalPrinter)
            {
                btn_Attribute.Visibility = Visibility.Visible;
                PaperMargin = 0;
                num_Blank.Value = 0;
                dBlankPX = 0;
                LableLenth.IsEnabled = true;
                g_Left.Visibility = Visibility.Hidden;
                g_Center.Visibility = Visibility.Hidden;
                Grid.SetColumnSpan(g_Right, 3);
                Grid.SetColumn(g_Right, 0);
                Global.printerInfoModel.supportHeatSensitive = true;
                // The paper size is recorded from the template's width and height as given,
                // because the thermal branch never swaps them.
                Global.printerInfoModel.PaperWidth = templateModel.labelWidth;  //宽
                Global.printerInfoModel.PaperHeight = templateModel.labelHeight; //高
                // Maps degrees to the printer model's direction codes: 0→0, 90→2, 180→3, 270→1.
                // Any other angle keeps the previous direction.
                if (templateModel.printDirection == 0)
                    Global.printerInfoModel.PrintDirection = 0;
                else if (templateModel.printDirection == 90) Global.printerInfoModel.PrintDirection = 2;
                else if (templateModel.printDirection == 180) Global.printerInfoModel.PrintDirection = 3;
                else if (templateModel.printDirection == 270) Global.printerInfoModel.PrintDirection = 1;
                // Paper type codes map to spacing codes 1→3, 2→1, 3→2 and 0→0. An unknown type
                // keeps the old spacing.
                if (templateModel.paperType == 1)
                {
                    Global.printerInfoModel.PaperSpacing = 3;
                }
                else if (templateModel.paperType == 2)
                {
                    Global.printerInfoModel.PaperSpacing = 1;
                }
                else if (templateModel.paperType == 3)
                {
                    Global.printerInfoModel.PaperSpacing = 2;
                }
                else if (templateModel.paperType == 0)
                {
                    Global.printerInfoModel.PaperSpacing = 0;
                }
            }
            else //非热敏打印机
            {
                // Non-thermal labels hide the attribute button, fix the label length and take
                // their margins from the template.
                btn_Attribute.Visibility = Visibility.Hidden;

                LableLenth.IsEnabled = false;
                Global.printerInfoModel.supportHeatSensitive = false;
                // In landscape the two pageMargins entries swap roles: index 1 becomes the top and
                // bottom paper margin and index 0 the left and right blank, the reverse of the
                // portrait branch.
                if (templateModel.labelDirection)
                {
                    PaperMargin = templateModel.pageMargins[1];
                    // The margin is divided by dpiPara and made a whole number for the spin box,
                    // so 16 at dpiPara 8 gives 2. dBlankPX later multiplies this value back.
                    num_Blank.Value = Convert.ToInt32(templateModel.pageMargins[0] / Global.dpiPara);
                    // The width combo value is the width followed by "mm". It also serves as the
                    // key into the device tables below, so it is set before the landscape swap and
                    // uses the template's original width.
                    cb_lableWidth.SelectedValue = templateModel.labelWidth.ToString() + "mm";
                    /*适配设备计算*/
                    if (templateModel.adaptDevices != null)
                    {
                        // When the template names a matching adapted device, the printer name is
                        // set and the margin is replaced by half the gap between that paper size's
                        // display and print widths, so 50 and 48 give 1. The dictionary indexer
                        // throws if the combo value is not one of its keys.
                        if (templateModel.adaptDevices.Contains("P1000"))
                        {
                            Global.printerInfoModel.checkPrinterName = "P1000";
                            TorveRex.PrinterP3100 printerP3100 = new TorveRex.PrinterP3100();
                            var dic = printerP3100.dic;
                            var m = dic[cb_lableWidth.SelectedValue.ToString()];
                            PaperMargin = (m.DisplayWidth - m.PrintWidth) / 2;
                        }
                        else if (templateModel.adaptDevices.Contains("P3000"))
                        {
                            Global.printerInfoModel.checkPrinterName = "P3000";
                            TorveRex.PrinterP3000 printerP3000 = new TorveRex.PrinterP3000();
                            var dic = printerP3000.dic;
                            var m = dic[cb_lableWidth.SelectedValue.ToString()];
                            PaperMargin = (m.DisplayWidth - m.PrintWidth) / 2;
                        }
                    }
                    // Swaps width and height so that the rest of the method can treat labelHeight
                    // as the dimension across the page in landscape. Every later read uses the
                    // swapped values.
                    double tem = templateModel.labelHeight;
                    templateModel.labelHeight = templateModel.labelWidth;
                    templateModel.labelWidth = tem;
                }
                else
                {
                    // Portrait uses the opposite pair: index 0 is the paper margin and index 1 the
                    // blank. The device lookup is the same as in landscape.
                    PaperMargin = templateModel.pageMargins[0];
                    num_Blank.Value = Convert.ToInt32(templateModel.pageMargins[1] / Global.dpiPara);
                    cb_lableWidth.SelectedValue = templateModel.labelWidth.ToString() + "mm";
                    if (templateModel.adaptDevices != null)
                    {
                        if (templateModel.adaptDevices.Contains("P1000"))
                        {
                            Global.printerInfoModel.checkPrinterName = "P1000";
                            TorveRex.PrinterP3100 printerP3100 = new TorveRex.PrinterP3100();
                            var dic = printerP3100.dic;
                            var m = dic[cb_lableWidth.SelectedValue.ToString()];
                            PaperMargin = (m.DisplayWidth - m.PrintWidth) / 2;
                        }
                        else if (templateModel.adaptDevices.Contains("P3000"))
                        {
                            Global.printerInfoModel.checkPrinterName = "P3000";
                            TorveRex.PrinterP3000 printerP3000 = new TorveRex.PrinterP3000();
                            var dic = printerP3000.dic;
                            var m = dic[cb_lableWidth.SelectedValue.ToString()];
                            PaperMargin = (m.DisplayWidth - m.PrintWidth) / 2;
                        }
                    }
                }
                // Converts the blank back to pixels from the spin box value, so any rounding done
                // there carries over; 2 × 8 gives 16 px on each side.
                dBlankPX = num_Blank.Value.Value * Global.dpiPara;

                // Restores the three-column layout that the thermal branch collapses.
                g_Left.Visibility = Visibility.Visible;
                g_Center.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(g_Right, 1);
                Grid.SetColumn(g_Right, 2);
            }
            #endregion
            //标签长度：页面建好前设置（新建、打开都经过这里），LableLenth_ValueChanged 不改动页面
            LableLenth.Value = templateModel.labelDirection ? templateModel.labelWidth : templateModel.labelHeight;

            DPI dPI = new DPI();
            // This is the upper bound for the dimension that grows with content: 10000 mm
            // converted to pixels by DPI.GetMmToPx.
            double uiMaxH = dPI.GetMmToPx(10000);

            //页面
            Grid gridPageSize = new Grid()
            {
                Name = "printPreview" + timeStamp,
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new System.Windows.Thickness(70, 70, 0, 0),
                Visibility = Visibility.Visible
            };
            // gridPageSize is the white page, offset 70 px from the canvas's top-left corner.
            gridContent.Children.Add(gridPageSize);
            gridContent.RegisterName(gridPageSize.Name, gridPageSize);
            //外部虚线框（热敏useless）
            var rec = new Rectangle()
            {
                Name = "rec_" + timeStamp,
                Margin = new System.Windows.Thickness(dBlankPX - 1, this.PaperMargin - 1, dBlankPX - 1, this.PaperMargin - 1),
                Stroke = Brushes.Gray,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection() { 2 },
                Width = double.NaN,
                Height = double.NaN,

            };
            // The dashed frame's margin is one pixel smaller than gridRec's and its fixed size two
            // pixels larger, so the dashes sit just outside the editable area.
            gridPageSize.Children.Add(rec);
            gridPageSize.RegisterName(rec.Name, rec);
            // Thermal labels have no margins, so the frame is hidden.
            if (Global.printerInfoModel.supportHeatSensitive)
            {
                rec.Visibility = Visibility.Hidden;
            }
            else
            {
                rec.Visibility = Visibility.Visible;
            }
            // gridRec is the editable area, inset by the blank on the left and right and by the
            // paper margin at the top and bottom.
            Grid gridRec = new Grid()
            {
                Name = "gridRec_" + timeStamp,
                Margin = new System.Windows.Thickness(dBlankPX, PaperMargin, dBlankPX, PaperMargin),
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
            };
            gridPageSize.Children.Add(gridRec);
            gridPageSize.RegisterName(gridRec.Name, gridRec);
            //页面
            string gridName = "grid_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // The design grid's name uses a seconds-only timestamp, separate from timeStamp.
            // Controls and the background image are added to this grid.
            Grid grid = new Grid()
            {
                Name = gridName,
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            grid.SnapsToDevicePixels = false;
            grid.PreviewMouseLeftButtonDown += Grid_PreviewMouseLeftButtonDown;
            grid.SizeChanged += Grid_SizeChanged;
            //ContextMenu标尺
            System.Windows.Controls.ContextMenu cMenuRuler = this.FindResource("ContextMenuGrid") as System.Windows.Controls.ContextMenu;
            // FindResource throws if the ContextMenuGrid resource is missing, and the "as" cast
            // gives null if the resource is some other type.
            grid.ContextMenu = cMenuRuler;

            gridRec.Children.Add(grid);
            gridRec.RegisterName(grid.Name, grid);

            //横版打印
            if (templateModel.labelDirection)
            {
                //页面宽
                grid.Height = templateModel.labelHeight * Global.dpiPara - PaperMargin * 2;
                // In landscape the height is fixed, and the width grows with content from a
                // minimum of the label width minus both blanks up to uiMaxH. For example,
                // labelHeight 40, dpiPara 8 and PaperMargin 4 give a grid 312 px high.
                grid.Width = Double.NaN;
                grid.MinWidth = templateModel.labelWidth * Global.dpiPara - dBlankPX * 2;
                grid.MaxWidth = uiMaxH;
                //整个页面高，包括边距
                gridPageSize.Height = templateModel.labelHeight * Global.dpiPara;
                gridPageSize.Width = Double.NaN;

                //标签虚框
                rec.Height = templateModel.labelHeight * Global.dpiPara - PaperMargin * 2 + 2;
                rec.Width = Double.NaN;
                rec.MaxWidth = uiMaxH;
                //可编辑区域
                gridRec.Height = templateModel.labelHeight * Global.dpiPara - PaperMargin * 2;
                gridRec.Width = Double.NaN;
                gridRec.MaxWidth = uiMaxH;
                // On thermal printers the width is pinned to the full label width, since the
                // blanks are zero.
                if (templateModel.thermalPrinter)
                {
                    grid.Width = templateModel.labelWidth * Global.dpiPara;
                }
                // The font scale is the template width divided by the printer paper width, and for
                // thermal labels PaperWidth was just set to labelWidth, giving 1. The portrait
                // branch does not set FontSizeScale, so its earlier value is what gets copied to
                // Global.
                FontSizeScale = templateModel.labelWidth / Global.printerInfoModel.PaperWidth;
            }
            else//竖版打印
            {
                // Portrait mirrors landscape: the width is fixed at the label width minus both
                // paper margins, and the height grows from the label height minus both blanks.
                grid.MinWidth = 0;
                grid.Width = templateModel.labelWidth * Global.dpiPara - PaperMargin * 2;
                grid.Height = Double.NaN;
                grid.MinHeight = templateModel.labelHeight * Global.dpiPara - dBlankPX * 2;
                if (templateModel.thermalPrinter)
                {
                    grid.Height = templateModel.labelHeight * Global.dpiPara;
                }
                gridPageSize.MinWidth = 0;
                gridPageSize.Width = templateModel.labelWidth * Global.dpiPara;
                gridPageSize.Height = Double.NaN;

                rec.Width = templateModel.labelWidth * Global.dpiPara - PaperMargin * 2 + 2;
                rec.Height = Double.NaN;
                rec.MaxHeight = uiMaxH;
                gridRec.Width = templateModel.labelWidth * Global.dpiPara - PaperMargin * 2;
                gridRec.Height = Double.NaN;
                gridRec.MaxHeight = uiMaxH;
                // Calls the portrait button's click handler directly with a null sender and null
                // arguments, so that handler must not depend on either.
                btn_Vertical_Click(null, null);
            }

            // Copies the scale into the global value used by code outside this method.
            Global.FontSizeScale = FontSizeScale;

            //底图模式不能编辑
            if (!string.IsNullOrEmpty(templateModel.backgroundImageBase64))
            {
                // A background image decoded from base64 fills the design grid and is disabled so
                // that it takes no mouse input.
                System.Windows.Controls.Image img = new System.Windows.Controls.Image()
                {
                    Stretch = Stretch.Fill,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    IsEnabled = false,
                    Margin = new Thickness(1),
                    SnapsToDevicePixels = false
                };
                // Keeps only the text after the first comma, which drops a data-URI prefix. With
                // no comma, IndexOf returns -1 and the whole string is decoded.
                string base64 = templateModel.backgroundImageBase64.Substring(templateModel.backgroundImageBase64.IndexOf(",") + 1);
                // A decode failure is ignored and the image is still added, with no source.
                try
                {
                    byte[] bytes = Convert.FromBase64String(base64);
                    img.Source = Tools.ImageHelper.BytesToBitmapImage(bytes, false, false);
                }
                catch (Exception)
                {
                }
                grid.Children.Add(img);
            }
            else if (!string.IsNullOrWhiteSpace(templateModel.backgroundImageUrl))
            {
                System.Windows.Controls.Image img = new System.Windows.Controls.Image()
                {
                    Stretch = Stretch.Fill,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    IsEnabled = false
                };
                try
                {
                    // The image is read synchronously from the URL. Any failure is logged and the
                    // image is still added, with no source.
                    System.IO.Stream s1 = new System.Net.WebClient().OpenRead(templateModel.backgroundImageUrl);
                    //生成Image
                    System.Drawing.Bitmap dImage = new System.Drawing.Bitmap(s1);
                    s1.Dispose();
                    s1.Close();
                    img.Source = Tools.ImageHelper.BitmapToImageSource(dImage);
                }
                catch (Exception ee1)
                {
                    string errContent = ExceptionClass.GetExceptionMsg(ee1, "数据异常\r\n");
                    ExceptionClass.WriteException(errContent);
                }
                grid.Children.Add(img);
            }

            //缩放
            ScreenZoom = dPI.GetMmToPx(templateModel.labelWidth) / (templateModel.labelWidth * Global.dpiPara);
            // ScreenZoom is the screen pixels for the label width divided by that width in printer
            // dots, so the design grid, which is sized in dots, shows at its on-screen millimetre
            // size. For example, if GetMmToPx returned 378 for 100 mm at dpiPara 8, the zoom would
            // be 378/800 ≈ 0.47.
            ScaleTransform scaleTransform = new ScaleTransform();
            scaleTransform.ScaleX = ScreenZoom;
            scaleTransform.ScaleY = ScreenZoom;
            SetPanelZoom(scaleTransform);
            //模板缩放
            slider.Value = 3; //每个新建、打开的标签都从默认级别（100%）放大一级，同启动时
            // Runs the zoom-in handler directly, starting from the slider level set on the line
            // above.
            btn_plus_Click(null, null);

            #region 初始化Excel数据
            // dicTabHeader stays null when the template has no spreadsheet data, and that null is
            // what SetControlInfos receives.
            Dictionary<int, string> dicTabHeader = null;
            if (templateModel.excelData != null)
            {
                string xlsExtension = "";
                string fileName = "";
                // Spreadsheet files are staged in a Temporary folder under the application
                // directory, which is created on first use.
                string SaveFilePath = AppDomain.CurrentDomain.BaseDirectory + "Temporary\\";
                if (!System.IO.Directory.Exists(SaveFilePath))
                {
                    System.IO.Directory.CreateDirectory(SaveFilePath);
                }
                //存在Excel数据链接，下载Excel数据
                if (!string.IsNullOrWhiteSpace(templateModel.excelData.excelUrl))
                {
                    //判断文件类型,默认先缓存一份
                    xlsExtension = System.IO.Path.GetExtension(templateModel.excelData.excelUrl);
                    fileName = xlsExtension;
                    // The download is synchronous and writes over any file of the same name in the
                    // folder.
                    using (System.Net.WebClient client = new System.Net.WebClient())
                    {
                        client.DownloadFile(new Uri(templateModel.excelData.excelUrl), SaveFilePath + fileName);
                    }
                    // When online data is used, the shared DataSet is emptied, or created, before
                    // the reload.
                    if (dsSource != null)
                    {
                        dsSource.Tables.Clear();
                    }
                    else
                        dsSource = new DataSet();
                }
                //没有Excel在线数据，但是有Excel数据缓存，创建缓存数据的副本
                else
                {
                    // Otherwise the embedded bytes are written to a file named after the stored
                    // Excel name. With neither a URL nor bytes, the extension stays empty and the
                    // switch loads nothing.
                    if (templateModel.excelData.excelBT != null)
                    {
                        xlsExtension = System.IO.Path.GetExtension(templateModel.excelData.excelName);
                        fileName = System.IO.Path.GetFileName(templateModel.excelData.excelName);
                        Bytes2File(templateModel.excelData.excelBT, SaveFilePath + fileName);
                    }
                }
                // The extension match ignores case through ToLower. Any extension other than .xls,
                // .xlsx or .csv loads nothing.
                switch (xlsExtension.ToLower())
                {
                    case ".xls":
                    case ".xlsx":
                        // Imports every sheet into dsSource and then copies the one at
                        // excelData.sheet, so that index must exist in Tables.
                        dsSource = Tools.AsposeExcelHelper.ImportExcel(SaveFilePath + fileName, true);
                        if (!(dsSource.Tables.Count > 0))
                        {
                            System.Windows.MessageBox.Show("表中没有任何数据，请检查后再试");
                        }
                        else
                        {
                            dtSource = dsSource.Tables[templateModel.excelData.sheet].Copy();
                        }
                        break;
                    case ".csv":
                        // A CSV yields a single table, named after the file without its extension
                        // and appended to dsSource.
                        DataTable dt2 = Tools.ReadFileHelper.OpenCSV(SaveFilePath + fileName, true);
                        if (!(dt2.Rows.Count > 0))
                        {
                            System.Windows.MessageBox.Show("表中没有任何数据，请检查后再试");
                        }
                        else
                        {
                            dtSource = dt2.Copy();
                            dtSource.TableName = System.IO.Path.GetFileNameWithoutExtension(SaveFilePath + fileName);
                            if (dsSource == null)
                            {
                                dsSource = new System.Data.DataSet();
                            }
                            dsSource.Tables.Add(dtSource);
                        }
                        break;
                    default:
                        break;
                }
                #region  绑定DataGrid  格式：用于数据绑定的控件名称组合：Excel表中的列头名称
                if (dtSource != null)
                {
                    dicTabHeader = new Dictionary<int, string>();
                    // Maps column position to header name, so columns "Name" and "Code" give
                    // 0→Name and 1→Code. SetControlInfos passes this map on to the controls that
                    // can be bound.
                    for (int i = 0; i < dtSource.Columns.Count; i++)
                    {
                        dicTabHeader.Add(i, dtSource.Columns[i].ColumnName);
                    }
                    SetDataGridBinding(dtSource);
                    txt_ExcelFilePath.Text = SaveFilePath + fileName;
                    txt_CheckTab.Text = fileName;
                    // The row indicator starts on the first row; it is corrected further down if
                    // the template saved a selected row.
                    tb_Row.Text = "1/" + dtSource.Rows.Count.ToString();
                    List<string> sheets = new List<string>();
                    for (int i = 0; i < dsSource.Tables.Count; i++)
                    {
                        sheets.Add(dsSource.Tables[i].TableName);
                    }
                    cb_CheckSheet.ItemsSource = sheets;
                    // Selects the saved sheet index in the sheet picker, matching the table that
                    // was copied into dtSource.
                    cb_CheckSheet.SelectedIndex = templateModel.excelData.sheet;
                    txt_CheckTab.Visibility = Visibility.Visible;
                    cb_CheckSheet.Visibility = Visibility.Visible;
                    btn_Bind.Visibility = Visibility.Visible;
                    btn_Find.Visibility = Visibility.Visible;
                    btn_SetPrintNumber.Visibility = Visibility.Visible;
                }
                #endregion
            }
            #endregion

            //控件添加
            if (templateModel.controlInfos != null)
            {
                // Controls are built after the data has been loaded and the column map built, so
                // that bound controls can resolve their columns.
                SetControlInfos(templateModel.controlInfos, dicTabHeader);
            }

            if (dtSource != null && templateModel.excelData != null)
            {
                // Restores the saved selected row. The indicator counts from one, so selectRow 4
                // with 20 rows shows 5/20.
                dataGrid1.SelectedIndex = templateModel.excelData.selectRow;
                tb_Row.Text = (templateModel.excelData.selectRow + 1).ToString() + "/" + dtSource.Rows.Count.ToString();
            }
            // When there is a table but no DataSet, the grid is bound while the sheet picker and
            // the binding and search buttons are hidden.
            if (dsSource == null && dtSource != null)
            {
                SetDataGridBinding(dtSource);
                txt_CheckTab.Visibility = Visibility.Hidden;
                cb_CheckSheet.Visibility = Visibility.Hidden;
                btn_Bind.Visibility = Visibility.Hidden;
                btn_Find.Visibility = Visibility.Hidden;
            }

        }
        /// <summary>
        /// Sends each control entry to its builder by comparing the type string with the
        /// ControlNameEnum names, skipping any type that matches none. isParse goes to every
        /// builder, but columnsDic only to the text, barcode, QR code and table builders. The array
        /// must not be null, because foreach would throw.
        /// </summary>
        private void SetControlInfos(TorveRex.ControlInfosModel[] controlInfosModels, Dictionary<int, string> columnsDic = null, bool isParse = false)
        {
            foreach (var controlInfosModel in controlInfosModels)
            {
                if (controlInfosModel.type == ControlNameEnum.text.ToString())
                {
                    SetWordForV1(controlInfosModel.location, controlInfosModel.textInfo, isParse, columnsDic);
                }
                else if (controlInfosModel.type == ControlNameEnum.barCode.ToString())
                {
                    SetBarCodeForV1(controlInfosModel.location, controlInfosModel.textInfo, controlInfosModel.barCodeInfo, isParse, columnsDic);
                }
                else if (controlInfosModel.type == ControlNameEnum.QRCode.ToString())
                {
                    SetQRCodeForV1(controlInfosModel.location, controlInfosModel.QRCodeInfo, isParse, columnsDic);
                }
                else if (controlInfosModel.type == ControlNameEnum.facial.ToString())
                {
                    SetFacialForV1(controlInfosModel.location, controlInfosModel.facialInfo, isParse);
                }
                else if (controlInfosModel.type == ControlNameEnum.photo.ToString())
                {
                    SetPhotoForV1(controlInfosModel.location, controlInfosModel.photoInfo, isParse);
                }
                else if (controlInfosModel.type == ControlNameEnum.line.ToString())
                {
                    SetLineForV1(controlInfosModel.location, controlInfosModel.lineInfo, isParse);
                }
                else if (controlInfosModel.type == ControlNameEnum.shape.ToString())
                {
                    SetShapeForV1(controlInfosModel.location, controlInfosModel.shapeInfo, isParse);
                }
                else if (controlInfosModel.type == ControlNameEnum.timeStamp.ToString())
                {
                    // The time-stamp builder also receives the entry's textInfo along with its
                    // time-stamp settings.
                    SetDateTimeForV1(controlInfosModel.location, controlInfosModel.timeStampInfo, controlInfosModel.textInfo, isParse);
                }
                else if (controlInfosModel.type == ControlNameEnum.table.ToString())
                {
                    SetTableForV1(controlInfosModel.location, controlInfosModel.tableInfo, isParse, columnsDic);
                }
            }
        }
        #endregion
    }
}
