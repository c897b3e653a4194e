/*
 * Builds a template description of the label laid out on the print grid, and adds new text
 * elements to that grid. The flower-upload handler resets selection visuals and the last-edited
 * control names, then calls SetControlSaveJson2 and passes the result to a modal upload window.
 * SetControlSaveJson2 reads printer and paper settings from Global.printerInfoModel. It then
 * captures a screenshot and the first Image child, attaches any loaded Excel file, and converts
 * each ContentControl through GetControl2Model. Which of btn_Upload, btn_SaveJson,
 * btn_FlowerUpload or btn_SaveAML has keyboard focus decides whether images travel as raw bytes,
 * as a base64 data URI, or as server URLs set by SetUploadBackImage. The text-insert handler works
 * out margins from the label orientation and calls InsertCyvezaLabel, which builds, names, sizes,
 * selects and records a new text element.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using RenviRo.ChildWindow;
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace RenviRo {
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window {
        #region 添加打印机内容
        private void btn_FlowerUpload_Click(object sender, RoutedEventArgs e) {
            // Returns without doing anything when no tab is selected; otherwise the tab header
            // becomes the title handed to the upload window.
            TabControlWithClose.UCTabItemWithClose select = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            string title = "";
            if (select != null) {
                title = ((TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem).Header.ToString();
            } else {
                return;
            }
            Grid grid = GetPrintGrid();
            //清空当前选中样式
            foreach (UIElement item in grid.Children) {
                if (item != null) {
                    Selector.SetIsSelected(item, false);
                    if (item is RichTextBox) {
                        RichTextBox richtextBox = item as RichTextBox;
                        richtextBox.BorderThickness = new Thickness(1);
                    } else if (item is DockPanel) {
                        DockPanel dockPanel = item as DockPanel;
                        dockPanel.Background = Brushes.Transparent;
                    }
                }
            }
            //清空最近修改过的控件名称
            checkControlName = "";
            checkRichTextBoxName = "";
            // The focus checks inside SetControlSaveJson2 decide the content: while
            // btn_FlowerUpload holds focus, preview and background bytes are kept, and no base64
            // background or adaptDevices is set.
            TemplateModel templateModel = SetControlSaveJson2();
            D30UploadWindow d30UploadWindow = new D30UploadWindow(templateModel, title);
            d30UploadWindow.Owner = this;
            d30UploadWindow.ShowInTaskbar = false;
            d30UploadWindow.ShowDialog();
        }
        #region 保存/预览文件
        /// <summary>
        /// 获取json对象
        /// </summary>
        /// <returns></returns>
        private TemplateModel SetControlSaveJson2() {
            // Returns null when there is no print grid; every field below is filled only when a
            // grid exists.
            Grid grid = GetPrintGrid();
            StringBuilder sb = new StringBuilder();
            TemplateModel templateModel = null;
            if (grid != null) {
                #region 组装json对象
                // Requires a selected tab, because its header text becomes labelName.
                TabControlWithClose.UCTabItemWithClose select = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
                templateModel = new TemplateModel();
                templateModel.version = 1;
                templateModel.newVersion = true;
                templateModel.labelName = select.Header.ToString();
                //设置标签类型
                if (Global.printerInfoModel.PaperSpacing == 1) {
                    templateModel.paperType = 2;
                } else if (Global.printerInfoModel.PaperSpacing == 2) {
                    templateModel.paperType = 3;
                } else if (Global.printerInfoModel.PaperSpacing == 3) {
                    templateModel.paperType = 1;
                }
                // The dpi is looked up by the selected printer name, so that name must be a key of
                // Global.dpiDic.
                templateModel.dpi = Global.dpiDic[Global.printerInfoModel.checkPrinterName];
                templateModel.labelWidth = Global.printerInfoModel.PaperWidth;
                templateModel.labelHeight = Global.printerInfoModel.PaperHeight;
                // Printers without heat-sensitive support take the label size from the UI instead.
                // The width is the text of cb_lableWidth before the first 'm', so a value such as
                // "50mm" splits to "50" and parses to 50. The height comes from LableLenth.
                if (!Global.printerInfoModel.supportHeatSensitive) {
                    string val = cb_lableWidth.SelectedValue.ToString();
                    double labelWidth = double.Parse(val.Split('m')[0]);
                    templateModel.labelWidth = labelWidth;
                    templateModel.labelHeight = double.Parse(LableLenth.Value.ToString());
                }
                // Converts the PrintDirection code to degrees: 0→0, 1→270, 2→90, 3→180. Any other
                // code stays 0.
                int printDirection = 0;
                if (Global.printerInfoModel.PrintDirection == 0) {
                    printDirection = 0;
                } else if (Global.printerInfoModel.PrintDirection == 1) {
                    printDirection = 270;
                } else if (Global.printerInfoModel.PrintDirection == 2) {
                    printDirection = 90;
                } else if (Global.printerInfoModel.PrintDirection == 3) {
                    printDirection = 180;
                }
                templateModel.printDirection = printDirection;
                DPI dpi = new DPI();
                QuinBackstageSelectHelper quinBackstageSelectHelper = new QuinBackstageSelectHelper();
                //截取画面保存菜单图标
                System.Drawing.Bitmap screenBitmap = ControlToImageConverter.CreateNotRanderElementScreenshot(grid, false, 1);
                string PreviewImageUrl = "";
                if (screenBitmap != null) {
                    // The preview bytes are stored only while one of the three upload or save-JSON
                    // buttons has focus.
                    if (btn_Upload.IsFocused || btn_SaveJson.IsFocused || btn_FlowerUpload.IsFocused) {
                        byte[] picArray = ControlToImageConverter.Bitmap2Byte(screenBitmap);
                        templateModel.previewImageBT = picArray;
                    }
                }
                string backgroundImageUrl = "";
                byte[] backgroundImageByte = null;
                // Only the first Image child is used, because the loop breaks after handling it. A
                // BitmapImage source is converted through GetJPGFromImageControl; any other source
                // is encoded with PngBitmapEncoder.
                foreach (UIElement item in grid.Children) {
                    if (item is Image) {
                        Image img = item as Image;
                        BitmapImage bitmapImage = img.Source as BitmapImage;
                        if (bitmapImage != null) {
                            backgroundImageByte = ImageHelper.GetJPGFromImageControl(img.Source as BitmapImage);
                            // When btn_SaveAML has focus, the bitmap is rotated with the same
                            // direction codes as printDirection (1→270, 2→90, 3→180) and
                            // re-encoded, replacing the bytes taken above.
                            if (btn_SaveAML.IsFocused) {
                                using (MemoryStream stream = new MemoryStream()) {
                                    System.Drawing.Bitmap bitmap = ImageHelper.ImageSourceToBitmap(img.Source);
                                    if (Global.printerInfoModel.PrintDirection == 1) {
                                        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                                    } else if (Global.printerInfoModel.PrintDirection == 2) {
                                        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                                    } else if (Global.printerInfoModel.PrintDirection == 3) {
                                        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                                    }
                                    backgroundImageByte = ImageHelper.BitmapToBytes(bitmap);
                                }
                            }
                            backgroundImageUrl = Convert.ToBase64String(backgroundImageByte);
                        } else {
                            System.IO.MemoryStream m = new MemoryStream();
                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)img.Source));
                            encoder.Save(m);
                            backgroundImageByte = m.ToArray();
                            // Same rotation rule as the BitmapImage branch, applied to the
                            // PNG-encoded source.
                            if (btn_SaveAML.IsFocused) {
                                using (MemoryStream stream = new MemoryStream()) {
                                    System.Drawing.Bitmap bitmap = ImageHelper.ImageSourceToBitmap(img.Source);
                                    if (Global.printerInfoModel.PrintDirection == 1) {
                                        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                                    } else if (Global.printerInfoModel.PrintDirection == 2) {
                                        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                                    } else if (Global.printerInfoModel.PrintDirection == 3) {
                                        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                                    }
                                    backgroundImageByte = ImageHelper.BitmapToBytes(bitmap);
                                }
                            }
                            backgroundImageUrl = Convert.ToBase64String(backgroundImageByte);
                            m.Close();
                        }
                        // Both branches end with the same data-URI prefix, whichever encoder
                        // produced the bytes.
                        backgroundImageUrl = "data:image/png;base64," + backgroundImageUrl;
                        break;
                    }
                }
                // The raw background bytes go into the model only for the upload and save-JSON
                // buttons; the AML and preview paths use the base64 form set further down.
                if (backgroundImageByte != null) {
                    if (btn_Upload.IsFocused || btn_SaveJson.IsFocused || btn_FlowerUpload.IsFocused) {
                        templateModel.backgroundImageBT = backgroundImageByte;
                    }
                }
                // Left empty here; only SetUploadBackImage fills backgroundImageUrl, after an
                // upload succeeds.
                templateModel.backgroundImageUrl = "";
                templateModel.previewImageUrl = PreviewImageUrl;
                templateModel.thermalPrinter = Global.printerInfoModel.supportHeatSensitive;
                templateModel.labelDirection = isHorizontal;
                // The first margin is num_Blank in the UI unit times Global.dpiPara, rounded by
                // Convert.ToInt32 (to even on .5); for example, 3 × 8 gives 24. num_Blank must
                // have a value, since .Value on an empty nullable throws.
                templateModel.pageMargins = new int[] { Convert.ToInt32(num_Blank.Value.Value * Global.dpiPara), Convert.ToInt32(PaperMargin) };
                // When none of the three upload or save-JSON buttons has focus, the background
                // travels inline as the data URI. The template is then bound to the selected
                // printer name alone.
                if (!btn_SaveJson.IsFocused && !btn_Upload.IsFocused && !btn_FlowerUpload.IsFocused) {
                    templateModel.backgroundImageBase64 = backgroundImageUrl;
                    templateModel.adaptDevices = new string[] { Global.printerInfoModel.checkPrinterName };
                }
                #endregion
                #region Excel表格数据
                // The Excel file is read again from the path in txt_ExcelFilePath. The sheet and
                // row are stored as indexes, and SelectedIndex is -1 when no row is selected.
                if (dsSource != null && dsSource.Tables.Count > 0) {
                    ExcelDataModel excelData = new ExcelDataModel();
                    byte[] excelBT = File2Bytes(txt_ExcelFilePath.Text);
                    // 获取选中的文件的名字
                    string excelName = System.IO.Path.GetFileName(txt_ExcelFilePath.Text);
                    excelData.excelName =excelName;
                    excelData.excelBT = excelBT;
                    excelData.sheet = cb_CheckSheet.SelectedIndex;
                    excelData.selectRow = dataGrid1.SelectedIndex;
                    templateModel.excelData = excelData;
                }
                #endregion
                #region 控件
                List<ControlInfosModel> controlInfosList = new List<ControlInfosModel>();
                ControlInfosModel infosModel = null;
                List<ControlsModel> controlList = new List<ControlsModel>();
                ControlsModel controlsModel = null;
                // Remembers which control keys carry the "subName" and "name" fields; when several
                // keys match, the later one overwrites the earlier. These fields are not reset
                // here, so a key found in an earlier call stays in effect.
                if (tobaccoDic != null && tobaccoDic.Count > 0) {
                    foreach (string key in tobaccoDic.Keys) {
                        TobaccoModel tobModel = tobaccoDic[key];
                        if (tobModel != null) {
                            if (tobModel.FieldName == "subName") {
                                tobacc_subName_controlname = key;
                            } else if (tobModel.FieldName == "name") {
                                tobacc_name_controlname = key;
                            }
                        }
                    }
                }
                // Each ContentControl is converted by GetControl2Model, which receives both lists
                // to append to; the control registered as the subName field is left out.
                foreach (UIElement item in grid.Children) {
                    if (item is ContentControl) {
                        infosModel = new ControlInfosModel();
                        controlsModel = new ControlsModel();
                        ContentControl it = (ContentControl)item;
                        if (it != null) {
                            if (tobaccoDic != null && !string.IsNullOrWhiteSpace(tobacc_subName_controlname) && it.Name.Equals(tobacc_subName_controlname)) {
                                continue;
                            }
                            GetControl2Model(it, grid, controlInfosList, controlList);
                        }

                    }

                }
                // Everything GetControl2Model put into controlList is wrapped in one mergeControls
                // entry that spans the whole paper. For example, a PaperWidth of 40 with a dpiPara
                // of 8 gives a width of 320. Its ID and URL fields are empty strings.
                if (controlList != null && controlList.Count > 0) {
                    infosModel = new ControlInfosModel();
                    infosModel.type = ControlNameEnum.mergeControls.ToString();
                    LocationModel location = new LocationModel();
                    location.x = 0;
                    location.y = 0;
                    location.width = Convert.ToInt32(Global.printerInfoModel.PaperWidth * Global.dpiPara);
                    location.height = Convert.ToInt32(Global.printerInfoModel.PaperHeight * Global.dpiPara);
                    location.rotateAngle = 0;
                    infosModel.location = location;
                    MergeControlsModel mergeControlsModel = new MergeControlsModel();
                    mergeControlsModel.groupID = "";
                    mergeControlsModel.controlID = "";
                    mergeControlsModel.backgroundImageUrl = "";
                    mergeControlsModel.backgroundImageId = "";
                    mergeControlsModel.previewImageUrl = "";
                    mergeControlsModel.previewImageId = "";
                    mergeControlsModel.controls = controlList.ToArray();
                    infosModel.mergeControls = mergeControlsModel;
                    controlInfosList.Add(infosModel);
                }
                // In folded mode, text entries with the same text are paired by location. Example:
                // A reads "x" at (0,0) and B reads "x" at (0,100). A sets tempText to "x",
                // GetEqualControl returns B's location, and one entry [A, B] is written. B then
                // matches tempText, so tempText is cleared and B is skipped instead of producing a
                // second pair.
                if (cb_FlodedDemo.IsChecked.Value) {
                    List<EqualControlsModel> equalControlsModels = new List<EqualControlsModel>();
                    if (controlInfosList.Count > 0) {
                        EqualControlsModel equalControlsModel;
                        List<LocationModel> locations = new List<LocationModel>();
                        string tempText = "";
                        foreach (ControlInfosModel item in controlInfosList) {
                            equalControlsModel = new EqualControlsModel();
                            locations = new List<LocationModel>();
                            if (item.type == ControlNameEnum.text.ToString()) {
                                if (!string.IsNullOrWhiteSpace(tempText)) {
                                    //如果内容和名字相同，表示重复，不再写入
                                    if (item.textInfo.text.Equals(tempText) || item.textInfo.placeholderText.Equals(tempText)) {
                                        tempText = "";
                                        continue;
                                    }

                                }
                                equalControlsModel.type = item.type;
                                LocationModel location1 = item.location;
                                locations.Add(location1);
                                equalControlsModel.textInfo = item.textInfo;
                                if (string.IsNullOrWhiteSpace(tempText)) {
                                    tempText = item.textInfo.text == "" ? item.textInfo.placeholderText : item.textInfo.text;
                                }
                                // When no other text entry with that text exists at a different
                                // position, the second location is null.
                                LocationModel location2 = GetEqualControl(controlInfosList, tempText, item.location.x, item.location.y);

                                locations.Add(location2);
                                equalControlsModel.locations = locations.ToArray();
                                equalControlsModels.Add(equalControlsModel);
                            }
                        }
                        // The equal-control pairs are written only when controlInfosList has
                        // entries.
                        templateModel.equalControls = equalControlsModels.ToArray();
                    }
                }
                // Folded templates carry equalControls instead of controlInfos; an unfolded
                // template carries controlInfos only when at least one entry exists.
                if (controlInfosList.Count > 0 && !cb_FlodedDemo.IsChecked.Value) {
                    templateModel.controlInfos = controlInfosList.ToArray();
                }
                // Only the save-JSON path uploads its files and swaps the embedded bytes for URLs.
                if (btn_SaveJson.IsFocused) {
                    SetUploadBackImage(templateModel);
                }
                #endregion
            }
            return templateModel;
        }
        /// <summary>
        /// 要上传图片
        /// </summary>
        /// <param name="templateModel"></param>
        private void SetUploadBackImage(TemplateModel templateModel) {
            // Does nothing for a null model. Bytes that are missing are passed to UploadFile as
            // null.
            if (templateModel != null) {
                #region 背景图片和预览图片
                byte[] BackgroundImageFile = null;
                byte[] ResultImageFile = null;
                byte[] ExcelFile = null;
                string ExcelName = "";
                if (templateModel.backgroundImageBT != null) {
                    BackgroundImageFile = templateModel.backgroundImageBT;
                }
                if (templateModel.previewImageBT != null) {
                    ResultImageFile = templateModel.previewImageBT;
                }
                if (templateModel.excelData != null) {
                    ExcelFile = templateModel.excelData.excelBT;
                    ExcelName = templateModel.excelData.excelName;
                }
                QuinBackstageSelectHelper quinBackstageSelectHelper = new QuinBackstageSelectHelper();
                // Each upload name is a yyyyMMddHHmmssffff timestamp followed by "bg.png" or
                // "s.png". The two DateTime.Now calls are separate, so their digits can differ.
                UploadData uploadData = quinBackstageSelectHelper.UploadFile(BackgroundImageFile, DateTime.Now.ToString("yyyyMMddHHmmssffff") + "bg.png", ResultImageFile, DateTime.Now.ToString("yyyyMMddHHmmssffff") + "s.png",
                    ExcelFile, ExcelName, false);
                // For each file the server returned a URL for, the model switches from embedded
                // bytes to URL and id, and the bytes are set to null. If uploadData is null, every
                // byte array stays in the model.
                if (uploadData != null) {
                    if (!string.IsNullOrWhiteSpace(uploadData.bgImageUrl)) {
                        templateModel.backgroundImageUrl = uploadData.bgImageUrl;
                        templateModel.backgroundImageId = uploadData.bgImageId;
                        templateModel.backgroundImageBT = null;
                    }
                    if (!string.IsNullOrWhiteSpace(uploadData.sImageUrl)) {
                        templateModel.previewImageUrl = uploadData.sImageUrl;
                        templateModel.previewImageId = uploadData.sImageId;
                        templateModel.previewImageBT = null;
                    }
                    if (!string.IsNullOrWhiteSpace(uploadData.excelUrl)) {
                        templateModel.excelData.excelUrl = uploadData.excelUrl;
                        templateModel.excelData.excelId = uploadData.excelId;
                        templateModel.excelData.excelBT = null;
                        templateModel.excelData.excelName = null;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Returns the location of the first text entry whose text or placeholder equals tempText
        /// and whose x or y differs from the given point; it returns null if none matches.
        /// Excluding the given point keeps the entry from matching itself, but it also skips any
        /// other entry at exactly the same coordinates.
        /// </summary>
        private LocationModel GetEqualControl(List<ControlInfosModel> controlInfosList, string tempText, int x, int y) {
            LocationModel location = null;
            foreach (ControlInfosModel item in controlInfosList) {
                if (item.type == ControlNameEnum.text.ToString()) {
                    if ((item.textInfo.text.Equals(tempText) || item.textInfo.placeholderText.Equals(tempText)) && (item.location.x != x || item.location.y != y)) {
                        location = item.location;
                        break;
                    }
                }
            }
            return location;
        }
        #endregion
        private void btn_CyvezaText_Click(object sender, RoutedEventArgs e) {
            Grid GridPrint = GetPrintGrid();
            if (GridPrint == null) {
                return;
            }
            double PLeft = 0;
            double PTop = 0;
            double margTop = 0;
            double margLeft = 0;
            // cb_lableWidth must hold a value whose text before the first 'm' parses as a number,
            // or double.Parse throws here.
            double printWidthd = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
            DPI dpi = new DPI();
            double addLength = dpi.GetMmToPx(printWidthd);
            // Horizontal labels get margLeft = -maxContrSize, and margTop = +maxContrSize when
            // LableLenth is enabled. Vertical labels get margTop = -maxContrSize, and margLeft =
            // -maxContrSize only when LableLenth is enabled.
            if (isHorizontal) {
                margLeft = -maxContrSize;
                if (LableLenth.IsEnabled) {
                    margTop = maxContrSize;
                }
            } else {
                margTop = -maxContrSize;
                if (LableLenth.IsEnabled)
                    margLeft = -maxContrSize;
            }
            // Arguments bind by position: PLeft goes to top, PTop to left, margTop to right and
            // margLeft to bottom. All of top and left are 0 here.
            InsertCyvezaLabel("", "", PLeft, PTop, true, margTop, margLeft);
        }
        /// <summary>
        /// 添加文本
        /// </summary>
        /// <param name="colText"></param>
        /// <param name="colName"></param>
        private void InsertCyvezaLabel(string colText, string colName, double top, double left, bool isColName, double right = 0, double bottom = 0) {
            // Marks the design as edited and flags that a new text element is being added.
            Global.isEdit = true;
            isNewWord = true;
            Grid GridPrint = GetPrintGrid();
            if (GridPrint == null) {
                return;
            }
            //先清除选中，然后再创建数据
            GetClearSelect(GridPrint, false);
            System.Threading.Thread.Sleep(1);
            // The time, down to ten-thousandths of a second, forms the suffix of the three names
            // cc_text_, gridText_text_ and text_text_. Names must be unique within a name scope,
            // because RegisterName throws on a duplicate.
            string time = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            ContentControl designItem = new ContentControl() {
                Name = "cc_" + ControlNameEnum.text.ToString() + "_" + time,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Padding = new Thickness(0),
            };
            Style st = (Style)FindResource("DesignerItemStyle");
            designItem.Style = st;
            // Right-button presses and left-button presses reach the same handler. The true
            // argument makes the left-button handler run even after another handler has marked the
            // event handled.
            designItem.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown);
            designItem.AddHandler(ContentControl.MouseLeftButtonDownEvent, new MouseButtonEventHandler(ContentControl_PreviewMouseLeftButtonDown), true);
            GridPrint.Children.Add(designItem);
            GridPrint.RegisterName(designItem.Name, designItem);
            // The right and bottom margins are the negative of the space left up to maxContrSize.
            // The element has not been measured yet, so ActualWidth and ActualHeight are 0: with
            // maxContrSize 1000 and a left margin of 0, the right margin is -1000. Both margins
            // are set again below.
            designItem.Margin = new Thickness(designItem.Margin.Left, designItem.Margin.Top, -(maxContrSize - designItem.Margin.Left - designItem.ActualWidth), -(maxContrSize - designItem.Margin.Top - designItem.ActualHeight));
            Grid gridText = new Grid() {
                Name = "gridText_" + ControlNameEnum.text.ToString() + "_" + time,
                Margin = new Thickness(0),
                Background = Brushes.Transparent,
            };
            gridText.ContextMenu = (ContextMenu)FindResource("ContextMenu"); ;
            gridText.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(GridText_PreviewMouseLeftButtonDown);
            designItem.Content = gridText;
            designItem.RegisterName(gridText.Name, gridText);
            // cb_FontSize.Text must be an integer string, or Convert.ToInt32 throws.
            int fontSize = Convert.ToInt32(cb_FontSize.Text);
            TextModel textModel = new TextModel {
                Hlength = left,
                Vlength = top,
                fontSize = fontSize,
                bFixedText = true,
                bPlaceholder = (bool)cb_placeholderText.IsChecked,
            };
            CyvezaLabel cyvezaLabel = new CyvezaLabel(textModel) {
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Name = "text_" + ControlNameEnum.text.ToString() + "_" + time,
                FontSize = fontSize,
                FontFamily = new FontFamily(this.cb_FontFamily.SelectedValue.ToString())
            };
            designItem.RegisterName(cyvezaLabel.Name, cyvezaLabel);
            cyvezaLabel.ContextMenu = (ContextMenu)FindResource("ContextMenu");
            cyvezaLabel.PreviewMouseRightButtonDown += new MouseButtonEventHandler(QuinText_PreviewMouseRightButtonDown);
            TextPropertyModel textPropertyModel = new TextPropertyModel {
                FontSize = fontSize.ToString(),
                FontSizeZH = cb_FontSize.Text,
            };
            // The Tag holds the element's text properties for later property editing.
            designItem.Tag = textPropertyModel;//传值参数
            gridText.Children.Add(cyvezaLabel);
            gridText.RegisterName(cyvezaLabel.Name, cyvezaLabel);
            //判断添加的值是否为空，如果为空，设置为默认值
            if (string.IsNullOrEmpty(colText) && string.IsNullOrWhiteSpace(colName)) {
                colText = Application.Current.FindResource("str_ClickInput").ToString();
            }
            //测量文字的宽高
            FormattedText ft = new FormattedText(
                       colText,//要测量的文字
                       System.Globalization.CultureInfo.CurrentUICulture,//当前UI文字的信息
                       FlowDirection.LeftToRight,//文字的方向
                       new Typeface(cyvezaLabel.FontFamily, cyvezaLabel.FontStyle, cyvezaLabel.FontWeight, cyvezaLabel.FontStretch),//字号格式
                       cyvezaLabel.FontSize,
                       Brushes.Black);
            Size theSize = new Size(ft.Width, ft.Height);
            // An empty text, which happens when only a column name is given, gets a fixed width of
            // 100.
            if (string.IsNullOrEmpty(colText)) {
                theSize = new Size(100, ft.Height);
            }
            // The inner TextBox and the watermark TextBlock are looked up by name inside the
            // CyvezaLabel; if either is missing, that part is skipped.
            TextBox textBox = cyvezaLabel.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
            if (textBox != null) {
                textBox.Text = colText;
                textBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
                textBox.GotFocus += new RoutedEventHandler(TextBox_GotFocus);
                textBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(TextBox_PreviewMouseLeftButtonDown);
            }
            TextBlock watermarkLabel = cyvezaLabel.FindName(CustomNameEnum.tb_test.ToString()) as TextBlock;
            if (watermarkLabel != null) {
                watermarkLabel.Text = colText;//水印文字
            }
            // Horizontal fixed text uses the measured width + 10 by the height + 2: an 80 × 16
            // text gives a 90 × 18 element. Non-fixed text keeps that width and auto height.
            if (isHorizontal) {
                if ((bool)cb_FixedText.IsChecked) {
                    designItem.Width = theSize.Width + 10;
                    designItem.Height = theSize.Height + 2;
                } else {
                    designItem.Width = theSize.Width + 10;
                    designItem.Height = double.NaN;
                }
                // The right margin is -5, or the bottom argument when LableLenth is enabled. The
                // bottom margin is always the bottom argument, which carries margLeft from the
                // click handler.
                designItem.Margin = new Thickness(left, top, -5, bottom);
                if (LableLenth.IsEnabled) {
                    designItem.Margin = new Thickness(left, top, bottom, bottom);
                }
            } else {
                // A 90° LayoutTransform turns the label, so the fixed size swaps the dimensions:
                // the width becomes the text height + 2 and the height the text width + 10.
                RotateTransform rotateTransform = new RotateTransform(90);
                cyvezaLabel.LayoutTransform = rotateTransform;
                if ((bool)cb_FixedText.IsChecked) {
                    designItem.Width = theSize.Height + 2;
                    designItem.Height = theSize.Width + 10;
                } else {
                    designItem.Height = designItem.Width;
                    designItem.Width = double.NaN;
                }
                designItem.Margin = new Thickness(left, top, -5, bottom);
                if (LableLenth.IsEnabled) {
                    designItem.Margin = new Thickness(left, top, bottom, bottom);
                }
            }
            // Only column-bound text is recorded in importDic, mapped from the element name to its
            // column name.
            if (!isColName) {
                importDic?.Add(designItem.Name, colName);//字典
            }
            // checkAllList is created on first use. The new element is recorded as the last-edited
            // control, selected, pushed onto the undo stack as an add, and then made draggable.
            if (checkAllList == null) {
                checkAllList = new List<string>();
            }
            checkAllList.Add(designItem.Name);
            checkControlName = designItem.Name;
            checkRichTextBoxName = cyvezaLabel.Name;
            Selector.SetIsSelected(designItem, true);//设置选中效果
            SetAlignIsEnabled();
            CommandStack.AddUndo(designItem, CommandTypes.Add);
            SetDrag();
        }
        #endregion
    }
}
