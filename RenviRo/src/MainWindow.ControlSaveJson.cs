/*
 * Turns the label designer's current canvas into a TemplateModel that can be serialized as JSON,
 * or returns null when GetPrintGrid finds no canvas. Label-level settings come from
 * Global.printerInfoModel, the selected tab and several UI inputs. A screenshot and the first
 * Image child become the preview and background images. Each ContentControl on the grid becomes
 * one ControlsModel with a type-specific info block and a location, and all of them sit inside a
 * single mergeControls wrapper. Whether btn_Upload, btn_SaveJson or btn_FlowerUpload has keyboard
 * focus decides if images go out as raw bytes, as Base64, or not at all.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Drawing;
using Newtonsoft.Json;
using Cyveza.Printer;
using Cyveza.Common;
using System.Text;
using RenviRo.UserControlDemo;
using System.Printing;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;
using FontStyle = System.Windows.FontStyle;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the template model from the grid returned by GetPrintGrid. It reads the selected
        /// tab, the printer info and the Excel state (dsSource, dtSource, importDic, tobaccoDic)
        /// without changing them. It does write back to the UI in one place: a table ContentControl
        /// whose Tag is null gets the Tag "1". The caller gets null when there is no grid, so it
        /// must handle a null result.
        /// </summary>
        private TemplateModel ControlSaveJson()
        {
            // Everything below works only on this grid's direct children. Nested elements are
            // reached only through the ContentControl and Grid unpacking further down.
            Grid g = GetPrintGrid();
            StringBuilder sb = new StringBuilder();
            // Stays null when there is no grid, and the method then returns null without reading
            // any UI state.
            TemplateModel command = null;
            if (g != null)
            {
                #region 模板基本配置
                // The cast assumes the selected tab item is a UCTabItemWithClose. Its Header text
                // becomes the label name, so a null selection would fail on the next lines.
                TabControlWithClose.UCTabItemWithClose tab = (TabControlWithClose.UCTabItemWithClose)this.tabControl_1.SelectedItem;

                // version is fixed at 1, and newVersion marks the data as using the newer layout.
                command = new TemplateModel();
                command.version = 1;
                command.newVersion = true; //标记数据版本
                command.labelName = tab.Header.ToString();
                //纸张类型
                if (Global.printerInfoModel.PaperSpacing == 1) //连续
                {
                    // The printer's PaperSpacing codes are remapped to template paperType codes: 1
                    // becomes 2, 2 becomes 3 and 3 becomes 1. Any other value leaves paperType at
                    // the model's default.
                    command.paperType = 2;
                }
                else if (Global.printerInfoModel.PaperSpacing == 2) //黑标
                {
                    command.paperType = 3;
                }
                else if (Global.printerInfoModel.PaperSpacing == 3)
                {
                    command.paperType = 1;
                }
                //打印头分辨率
                command.dpi = Global.dpiDic[Global.printerInfoModel.checkPrinterName];
                //标签宽
                command.labelWidth = Global.printerInfoModel.PaperWidth;
                //标签高
                command.labelHeight = Global.printerInfoModel.PaperHeight;
                //连续纸长度
                if(!Global.printerInfoModel.supportHeatSensitive)
                {
                    // Printers without heat-sensitive support override the width and height with
                    // the UI inputs. The width combo value is cut at the first 'm', so a value
                    // such as "50mm" gives "50", which parses as 50.0. Any text before an 'm' that
                    // is not a number makes double.Parse throw.
                    string selectedLabelWidth = this.cb_lableWidth.SelectedValue.ToString();
                    double value = double.Parse(selectedLabelWidth.Split('m')[0]);
                    command.labelWidth = value;
                    // LableLenth.Value is turned into a string and parsed back into a double. A
                    // null Value gives an empty string, and that makes the parse throw.
                    command.labelHeight = double.Parse(this.LableLenth.Value.ToString());
                }
                //标签打印方向（标签旋转角度，逆时针）
                int printDirection = 0;
                // Maps the printer's direction code to a counter-clockwise canvas rotation in
                // degrees: 0 gives 0, 1 gives 270, 2 gives 90 and 3 gives 180. Unknown codes keep
                // 0.
                if (Global.printerInfoModel.PrintDirection == 0)
                {
                    printDirection = 0;
                }
                else if (Global.printerInfoModel.PrintDirection == 1) //画布逆时针旋转90度
                {
                    printDirection = 270;
                }
                else if (Global.printerInfoModel.PrintDirection == 2)
                {
                    printDirection = 90;
                }
                else if (Global.printerInfoModel.PrintDirection == 3)
                {
                    printDirection = 180;
                }
                // Only the four angles above can reach the model, so a consumer of printDirection
                // sees one of 0, 90, 180 or 270.
                command.printDirection = printDirection;
                #endregion

                RenviRo.Tools.QuinBackstageSelectHelper helper = new RenviRo.Tools.QuinBackstageSelectHelper();
                // Renders the grid into a System.Drawing bitmap, including elements that have not
                // been laid out on screen. If the render fails and returns null, no preview bytes
                // are stored.
                Bitmap screenBitmap = RenviRo.Tools.ControlToImageConverter.CreateNotRanderElementScreenshot(g, false, 1);
                string previewImageBase64 = "";

                //图片字节流
                if (screenBitmap != null)
                {
                    // Preview bytes go into previewImageBT only when the upload or save-JSON
                    // button holds focus. In other words, only a save or upload triggered from
                    // those buttons carries the screenshot.
                    if (this.btn_Upload.IsFocused || this.btn_SaveJson.IsFocused)
                    {
                        byte[] previewImageByte = RenviRo.Tools.ControlToImageConverter.Bitmap2Byte(screenBitmap);
                        command.previewImageBT = previewImageByte;
                    }

                }

                #region 控件
                //整个画布的背景图片
                string backgroundImageBase64 = "";
                // Stays null when the grid has no Image child. The later backgroundImageBT
                // assignment relies on that to skip the background.
                byte[] backgroundImageByte = null;
                // Only the first Image child of the grid counts as the canvas background. The
                // break at the end of the branch stops the loop after it.
                foreach (UIElement element in g.Children)
                {
                    if (element is System.Windows.Controls.Image)
                    {
                        Image im = element as System.Windows.Controls.Image;
                        if (im.Source is BitmapImage)
                        {
                            // A BitmapImage source goes through ImageHelper, which returns JPG
                            // bytes.
                            backgroundImageByte = RenviRo.Tools.ImageHelper.GetJPGFromImageControl(im.Source as BitmapImage);
                            backgroundImageBase64 = Convert.ToBase64String(backgroundImageByte);
                        }
                        else
                        {
                            // Any other BitmapSource, such as a rendered or converted bitmap, is
                            // encoded as a single-frame PNG into memory. A source that is not a
                            // BitmapSource makes the cast throw.
                            MemoryStream stream = new MemoryStream();
                            PngBitmapEncoder encoder1 = new PngBitmapEncoder();
                            encoder1.Frames.Add(BitmapFrame.Create((BitmapSource)im.Source));
                            encoder1.Save(stream);

                            backgroundImageByte = stream.ToArray();
                            backgroundImageBase64 = Convert.ToBase64String(backgroundImageByte);

                            stream.Close();
                        }

                        // The same PNG data-URI prefix is put on both the JPG and the PNG
                        // encodings. Downstream code sees one format marker, whatever encoder
                        // produced the bytes.
                        backgroundImageBase64 = "data:image/png;base64," + backgroundImageBase64;
                        break;
                    }
                }

                string backgroundImage = "";
                // The raw background bytes are attached only when a background was found and the
                // upload or save-JSON button has focus. This matches the rule for the preview
                // image.
                if(backgroundImageByte != null)
                {
                    if (this.btn_Upload.IsFocused || this.btn_SaveJson.IsFocused)
                    {
                        command.backgroundImageBT = backgroundImageByte;
                    }
                }
                // Both URL fields are set to empty strings here. The images travel only as bytes
                // or as the Base64 set in the branch below.
                command.backgroundImageUrl = backgroundImage;
                command.previewImageUrl = previewImageBase64;

                //是否是热敏打印机
                command.thermalPrinter = Global.printerInfoModel.supportHeatSensitive;
                //标签方向（横向or纵向）
                command.labelDirection = this.isHorizontal;

                //纸张边距
                command.pageMargins = new int[] { Convert.ToInt32(this.num_Blank.Value.Value * Global.dpiPara), Convert.ToInt32(this.PaperMargin) };

                // This branch runs when neither the save-JSON nor the upload button has focus. The
                // Base64 background goes inline, and the template is tied to the currently checked
                // printer name through adaptDevices.
                if (!btn_SaveJson.IsFocused && !btn_Upload.IsFocused)
                {
                    //整个画布的背景图片
                    command.backgroundImageBase64 = backgroundImageBase64;
                    command.adaptDevices = new string[] { Global.printerInfoModel.checkPrinterName };
                }

                //EXCEL => 配置数据
                if (this.dsSource != null && this.dsSource.Tables.Count > 0)
                {
                    ExcelDataModel excelData = new ExcelDataModel();
                    byte[] excelArray = File2Bytes(this.txt_ExcelFilePath.Text);
                    string fileName = System.IO.Path.GetFileName(this.txt_ExcelFilePath.Text);
                    excelData.excelName = fileName;
                    excelData.excelBT = excelArray;
                    // Stores the selected sheet index and the selected data grid row. With no
                    // selection, each is -1.
                    excelData.sheet = this.cb_CheckSheet.SelectedIndex;
                    excelData.selectRow = this.dataGrid1.SelectedIndex;
                    command.excelData = excelData;
                }

                //控件
                List<ControlInfosModel> controlInfos = new List<ControlInfosModel>();
                // One wrapper entry covers the whole label. Its location is the paper size times
                // dpiPara, for example 50 × 8 = 400 wide, at 0,0 with no rotation. Every canvas
                // control is placed in its controls array.
                ControlInfosModel controlInfosModel = new ControlInfosModel();
                controlInfosModel.type = ControlNameEnum.mergeControls.ToString();
                LocationModel locationModel = new LocationModel();
                locationModel.x = 0;
                locationModel.y = 0;
                locationModel.width = Convert.ToInt32(Global.printerInfoModel.PaperWidth * Global.dpiPara);
                locationModel.height = Convert.ToInt32(Global.printerInfoModel.PaperHeight * Global.dpiPara);
                locationModel.rotateAngle = 0;
                controlInfosModel.location = locationModel;
                MergeControlsModel mergeControls = new MergeControlsModel();
                mergeControls.groupID = "";
                mergeControls.controlID = "";
                mergeControls.backgroundImageUrl = "";
                mergeControls.backgroundImageId = "";
                mergeControls.previewImageUrl = "";
                mergeControls.previewImageId = "";
                controlInfosModel.mergeControls = mergeControls;

                // A fresh ControlsModel is created for each ContentControl. The variable is reused
                // across loop iterations.
                ControlsModel controls = null;
                List<ControlsModel> list_Controls = new List<ControlsModel>();
                // Walks the grid children in their collection order, so the output list follows
                // that order. Stacking is recorded separately through the ZIndex read below.
                foreach (UIElement element in g.Children)
                {
                    if (element is System.Windows.Controls.ContentControl)
                    {
                        // Every ContentControl child is added to the output with a location. This
                        // holds even when its name matches no known type, in which case only the
                        // location is filled in.
                        controls = new ControlsModel();
                        System.Windows.Controls.ContentControl content = (System.Windows.Controls.ContentControl)element;
                        if (content != null)
                        {
                            int zindex = System.Windows.Controls.Panel.GetZIndex(content); //层级控制
                            // The control's top-left corner in grid coordinates. Layout transforms
                            // on the control are already reflected in this point.
                            Point p = content.TranslatePoint(new Point(), g);
                            // The angle starts from the ContentControl's own RotateTransform.
                            // Inner Image, Grid or text box transforms found later replace it, so
                            // the innermost RotateTransform wins.
                            RotateTransform rotate = content.LayoutTransform as RotateTransform;
                            double angle = 0;
                            if (rotate != null)
                            {
                                angle = rotate.Angle;
                            }
                            // The canvas offsets are swapped by orientation. Horizontal labels add
                            // the blank margin dBlankPX to X and PaperMargin to Y, and vertical
                            // labels do the reverse. For example, p=(10,20) with dBlankPX 16 and
                            // PaperMargin 4 gives (26,24) horizontally and (14,36) vertically.
                            double _X = this.isHorizontal ? p.X + this.dBlankPX : p.X + this.PaperMargin;
                            double _Y = this.isHorizontal ? p.Y + this.PaperMargin : p.Y + this.dBlankPX;
                            // Sizes are rounded up, so 40.2 becomes 41. The table branch below
                            // replaces these with the unrounded actual sizes.
                            double _W = Math.Ceiling(content.ActualWidth);
                            double _H = Math.Ceiling(content.ActualHeight);
                            // Image content covers QR codes, emoji icons, photos and frames. Which
                            // one it is depends on the control's Name containing the matching
                            // ControlNameEnum text.
                            if (content.Content is Image)
                            {
                                Image im = (Image)content.Content;
                                if (im != null)
                                {
                                    rotate = im.LayoutTransform as RotateTransform;
                                    if (rotate != null)
                                        angle = rotate.Angle;

                                    // Every image-backed control is encoded the same way as the
                                    // background: JPG for a BitmapImage, PNG for any other
                                    // BitmapSource. The resulting Base64 is used only by the
                                    // facial and photo branches.
                                    BitmapImage bitmapImage = im.Source as BitmapImage;
                                    string base64String = "";
                                    byte[] imageBytes = null;
                                    if(bitmapImage != null)
                                    {
                                        imageBytes = RenviRo.Tools.ImageHelper.GetJPGFromImageControl(im.Source as BitmapImage);
                                        base64String = Convert.ToBase64String(imageBytes);
                                    }
                                    else
                                    {
                                        MemoryStream stream = new MemoryStream();
                                        PngBitmapEncoder encoder1 = new PngBitmapEncoder();
                                        encoder1.Frames.Add(BitmapFrame.Create((BitmapSource)im.Source));
                                        encoder1.Save(stream);

                                        imageBytes = stream.ToArray();
                                        base64String = Convert.ToBase64String(imageBytes);
                                        stream.Close();
                                    }
                                    // Name matching uses Contains, and the branches are tested in
                                    // order. A name containing both "QRCode" and "photo" is
                                    // treated as a QR code.
                                    if (content.Name.Contains(ControlNameEnum.QRCode.ToString()))
                                    {
                                        //二维码
                                        controls.type = ControlNameEnum.QRCode.ToString();
                                        // QR settings come from the control's Tag. A Tag that is
                                        // not a QRCodeModel gives null, and reading Content from
                                        // it throws.
                                        QRCodeModel tagModel = content.Tag as QRCodeModel;
                                        QRCodeInfoModel infoModel = new QRCodeInfoModel();
                                        infoModel.text = tagModel.Content;
                                        infoModel.QRCodeType = tagModel.BarType;

                                        // CheckType codes "0" to "3" map to the QR
                                        // error-correction levels L, M, Q and H. Any other code
                                        // keeps L.
                                        string level = "L";
                                        if (tagModel.CheckType == "0")
                                            level = "L";
                                        else if (tagModel.CheckType == "1")
                                            level = "M";
                                        else if (tagModel.CheckType == "2")
                                            level = "Q";
                                        else if (tagModel.CheckType == "3")
                                            level = "H";
                                        infoModel.errorCorrectionLevel = level;
                                        // When Excel data is bound and this control has a column
                                        // mapping, excelColumn holds the zero-based index of the
                                        // DataTable column with the mapped name, as a string. For
                                        // example, columns Name and Code with the mapping "Code"
                                        // give "1". With no match, the field is left unset.
                                        if (dsSource != null && dtSource != null && importDic != null)
                                        {
                                            if (importDic.ContainsKey(content.Name))
                                            {
                                                for (int i = 0; i < dtSource.Columns.Count; i++)
                                                {
                                                    if (dtSource.Columns[i].ColumnName.Equals(importDic[content.Name]))
                                                    {
                                                        infoModel.excelColumn = i.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        controls.QRCodeInfo = infoModel;
                                    }
                                    else if(content.Name.Contains(ControlNameEnum.facial.ToString()))
                                    {
                                        // Emoji/icon controls always record iconID from the Tag's
                                        // FacialId.
                                        InsertIconModel tagModel = content.Tag as InsertIconModel;
                                        //表情符
                                        controls.type = ControlNameEnum.facial.ToString();
                                        FacialInfoModel infoModel = new FacialInfoModel();
                                        infoModel.iconID = tagModel.FacialId;
                                        //保存配置、单张上传时，输出图片Base64
                                        if (!btn_Upload.IsFocused && !btn_SaveJson.IsFocused && !btn_FlowerUpload.IsFocused)
                                        {
                                            infoModel.iconBase64 = base64String;
                                            infoModel.FacialId = tagModel.FacialId;
                                            infoModel.classA = tagModel.ClassA;
                                            infoModel.classB = tagModel.ClassB;
                                        }
                                        // Focus on the flower upload button adds the group
                                        // (ClassB) and the icon name.
                                        if(btn_FlowerUpload.IsFocused)
                                        {
                                            infoModel.groupID = tagModel.ClassB;
                                            infoModel.iconName = tagModel.IconName;
                                        }
                                        controls.facialInfo = infoModel;
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.photo.ToString()) || content.Name.Contains(ControlNameEnum.frame.ToString()))
                                    {
                                        // Photos and frames are both written with type photo.
                                        // Brightness and contrast default to 0 when the Tag is not
                                        // an InsertImageModel.
                                        double light = 0;
                                        double imageContrast = 0;
                                        InsertImageModel tagModel = content.Tag as InsertImageModel;
                                        if(tagModel != null)
                                        {
                                            light = tagModel.Light;
                                            imageContrast = tagModel.Contrast;
                                        }
                                        controls.type = ControlNameEnum.photo.ToString();
                                        PhotoInfoModel infoModel = new PhotoInfoModel();
                                        // Convert.ToInt32 rounds to the nearest integer, with
                                        // halves going to the even value. For example, 12.5
                                        // becomes 12 and 13.5 becomes 14.
                                        infoModel.brightness = Convert.ToInt32(light); //亮度大看起来图片边变得模糊，暗部细节变得清晰,负数可以让图片变黑看起来过曝，不均匀时采用
                                        infoModel.contrast = Convert.ToInt32(imageContrast); //对比度大看起来图片细节之间的过渡讲变得明显，暗部与亮部的变化幅度大
                                        // The PNG data-URI prefix is added even when the bytes
                                        // came from the JPG path.
                                        infoModel.base64String = "data:image/png;base64," + base64String;
                                        controls.photoInfo = infoModel;
                                    }
                                }
                            }
                            else if (content.Content is System.Windows.Controls.Grid)
                            {
                                // Grid content is used by text, timestamp, table, barcode, line,
                                // shape and bordered-table controls. The grid's own
                                // RotateTransform replaces the angle first.
                                Grid grid = (System.Windows.Controls.Grid)content.Content;
                                if (grid != null)
                                {
                                    rotate = grid.LayoutTransform as RotateTransform;
                                    if (rotate != null)
                                        angle = rotate.Angle;
                                    // This first pass over text, timestamp and table only adjusts
                                    // geometry and angle. Their info blocks are built in the
                                    // second chain below.
                                    if (content.Name.Contains(ControlNameEnum.text.ToString()))
                                    {
                                        // border and addBorder are both 0. With those values, all
                                        // four angle cases give the same offsets and rounded-up
                                        // sizes as the defaults above.
                                        int border = 0;
                                        int addBorder = 0;
                                        // The text control is expected as the first child of the
                                        // inner grid. If it is another type, the angle and
                                        // geometry stay as already computed.
                                        QuinTextBox tbox = grid.Children[0] as QuinTextBox;
                                        if (tbox != null)
                                        {
                                            rotate = tbox.LayoutTransform as RotateTransform;
                                            if (rotate != null)
                                            {
                                                angle = rotate.Angle;
                                            }
                                            if (angle == 0)
                                            {
                                                _X = this.isHorizontal ? p.X + this.dBlankPX + border : p.X + this.PaperMargin + border;
                                                _Y = this.isHorizontal ? p.Y + this.PaperMargin + border : p.Y + this.dBlankPX + border;
                                                _W = Math.Ceiling(content.ActualWidth) - 2 * border + addBorder;
                                                _H = Math.Ceiling(content.ActualHeight) - 2 * border;
                                            }
                                            else if (angle == 90)
                                            {
                                                _X = this.isHorizontal ? p.X + this.dBlankPX + border : p.X + this.PaperMargin + border;
                                                _Y = this.isHorizontal ? p.Y + this.PaperMargin + border : p.Y + this.dBlankPX + border;
                                                _W = Math.Ceiling(content.ActualWidth) - 2 * border;
                                                _H = Math.Ceiling(content.ActualHeight) - 2 * border + addBorder;
                                            }
                                            else if (angle == 180)
                                            {
                                                _X = this.isHorizontal ? p.X + this.dBlankPX + border - addBorder : p.X + this.PaperMargin + border - addBorder;
                                                _Y = this.isHorizontal ? p.Y + this.PaperMargin + border : p.Y + this.dBlankPX + border;
                                                _W = Math.Ceiling(content.ActualWidth) - 2 * border + addBorder;
                                                _H = Math.Ceiling(content.ActualHeight) - 2 * border;
                                            }
                                            else if (angle == 270)
                                            {
                                                _X = this.isHorizontal ? p.X + this.dBlankPX + border : p.X + this.PaperMargin + border;
                                                _Y = this.isHorizontal ? p.Y + this.PaperMargin + border - addBorder : p.Y + this.dBlankPX + border- addBorder;
                                                _W = Math.Ceiling(content.ActualWidth) - 2 * border;
                                                _H = Math.Ceiling(content.ActualHeight) - 2 * border + addBorder;
                                            }
                                            // Reads the ZIndex again. The value is not stored in
                                            // the output model.
                                            zindex = System.Windows.Controls.Panel.GetZIndex(content); //层级控制
                                        }
                                       
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                    {
                                        // A timestamp's angle comes from the TextBlock that is the
                                        // grid's first child, when that TextBlock has a
                                        // RotateTransform.
                                        TextBlock tbox = grid.Children[0] as TextBlock;
                                        if (tbox != null)
                                        {
                                            rotate = tbox.LayoutTransform as RotateTransform;
                                            if (rotate != null)
                                                angle = rotate.Angle;
                                        }
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.table.ToString()))
                                    {
                                        // Both angle groups use the same unpadded offsets. The
                                        // table's width and height are then taken unrounded from
                                        // ActualWidth and ActualHeight.
                                        if (angle == 0 || angle == 180)
                                        {
                                            _X = this.isHorizontal ? p.X + this.dBlankPX : p.X + this.PaperMargin;
                                            _Y = this.isHorizontal ? p.Y + this.PaperMargin : p.Y + this.dBlankPX;
                                        }
                                        else if (angle == 90 || angle == 270)
                                        {
                                            _X = this.isHorizontal ? p.X + this.dBlankPX : p.X + this.PaperMargin;
                                            _Y = this.isHorizontal ? p.Y + this.PaperMargin : p.Y + this.dBlankPX;
                                        }
                                        _W = content.ActualWidth;
                                        _H = content.ActualHeight;
                                    }

                                    // Second pass, which fills the type-specific info. This chain
                                    // starts with barcode, so a name containing both "barCode" and
                                    // "text" is treated as a barcode here.
                                    Image imageControl = null;
                                    //条码
                                    if (content.Name.Contains(ControlNameEnum.barCode.ToString()))
                                    {
                                        BarCodeModel tagModel = content.Tag as BarCodeModel;
                                        // The last Image child of the barcode grid ends up in
                                        // imageControl. It is not used further in this method.
                                        foreach (UIElement element1 in grid.Children)
                                        {
                                            if (element1 is Image)
                                            {
                                                imageControl = element1 as Image;
                                            }
                                        }
                                        // Barcode text alignment codes "0" to "3" map to 1 to 4. A
                                        // missing Tag or an unknown code keeps 1.
                                        int alignment = 1;
                                        if (tagModel != null)
                                        {
                                            if (tagModel.textAlign == "0")
                                            {
                                                alignment = 1;
                                            }
                                            else if (tagModel.textAlign == "1")
                                            {
                                                alignment = 2;
                                            }
                                            else if (tagModel.textAlign == "2")
                                            {
                                                alignment = 3;
                                            }
                                            else if (tagModel.textAlign == "3")
                                            {
                                                alignment = 4;
                                            }
                                        }
                                        // The barcode type is looked up from Global.barCodeTypeDic
                                        // by the Tag's BarType. A BarType that is not in the
                                        // dictionary throws KeyNotFoundException.
                                        string barCodeType = Global.barCodeTypeDic[tagModel.BarType];
                                        controls.type = ControlNameEnum.barCode.ToString();
                                        BarCodeInfoModel infoModel = new BarCodeInfoModel();
                                        infoModel.barcodeType = barCodeType;
                                        // textPosition is 1 when the human-readable text is shown
                                        // and 0 when it is hidden.
                                        if (tagModel.DisplayText)
                                        {
                                            infoModel.textPosition = 1;
                                        }
                                        else
                                        {
                                            infoModel.textPosition = 0;
                                        }
                                       
                                        infoModel.multiple = tagModel.Multiple;
                                        infoModel.starOrEndCode = tagModel.StarCode;
                                        infoModel.margin = 0; //条码上下内边距
                                        infoModel.showArrow = tagModel.showArrow;
                                        infoModel.showAsterisk = tagModel.showAsterisk;
                                        infoModel.showLongline = tagModel.showLongline;
                                        controls.barCodeInfo = infoModel;

                                        // The barcode's text is sent as a TextInfoModel with the
                                        // Tag's font settings. Strikethrough, leading and kerning
                                        // are fixed at false or 0, and line spacing at 1.
                                        TextInfoModel txtInfoModel = new TextInfoModel();
                                        txtInfoModel.text = tagModel.Content;
                                        txtInfoModel.fontID = ""; //服务器系统中字体对象的id
                                        txtInfoModel.fontName = tagModel.fontFamily;
                                        txtInfoModel.fontSize = tagModel.fontSizeZH;
                                        txtInfoModel.fontIntSize = tagModel.fontSize; //整形字号
                                        txtInfoModel.aligment = alignment; //1左对齐 2居中对齐 3右对齐
                                        txtInfoModel.bold = tagModel.bBlod; //是否粗体
                                        txtInfoModel.italic = tagModel.bItalic; //是否斜体
                                        txtInfoModel.underline = tagModel.bUnderline; //是否下划线
                                        txtInfoModel.strikethrough = false; //是否加中横线
                                        txtInfoModel.leading = 0.0f; //文字偏离基线的距离
                                        txtInfoModel.kerning = 0.0f; //字距
                                        txtInfoModel.lineSpace = 1f;
                                        // Auto-increment and Excel binding are exclusive. Without
                                        // a loaded DataSet, a positive SelfGrowth sets the start
                                        // value, the count and the step. With Excel data, the
                                        // Excel column mapping is used instead.
                                        if (dsSource == null)
                                        {
                                            //文本自增长
                                            if (tagModel != null)
                                            {
                                                if (tagModel.SelfGrowth > 0)
                                                {
                                                    txtInfoModel.number = tagModel.GoalText;
                                                    txtInfoModel.autoAddCount = tagModel.SelfGrowthCount;
                                                    txtInfoModel.autoAddNumber = tagModel.SelfGrowth;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (dsSource != null && dtSource != null && importDic != null)
                                            {
                                                if (importDic.ContainsKey(content.Name))
                                                {
                                                    for (int i = 0; i < dtSource.Columns.Count; i++)
                                                    {
                                                        if (dtSource.Columns[i].ColumnName.Equals(importDic[content.Name]))
                                                        {
                                                            txtInfoModel.excelColumn = i.ToString();
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        controls.textInfo = txtInfoModel;
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.text.ToString()))
                                    {
                                        // The plain text branch reads its styling from the inner
                                        // TextBox named CustomTextBox inside the QuinTextBox. The
                                        // TextPropertyModel Tag is used only for auto-increment.
                                        TextPropertyModel tagModel = content.Tag as TextPropertyModel;
                                        //文本属性
                                        QuinTextBox tbox = grid.Children[0] as QuinTextBox;
                                        if (tbox != null)
                                        {
                                            System.Windows.Controls.TextBox texBox = tbox.FindName(CustomNameEnum.CustomTextBox.ToString()) as System.Windows.Controls.TextBox;
                                            bool bblod = false;
                                            bool bitalic = false;
                                            bool bunderline = false;
                                            bool bTextblackgrund = false;
                                            if (texBox != null)
                                            {
                                                //字体是否粗体
                                                var fontWeightValue = texBox.GetValue(System.Windows.Controls.Control.FontWeightProperty);
                                                // GetValue returns UnsetValue only when no value can
                                                // be found. Bold is true only for exactly
                                                // FontWeights.Bold, so SemiBold or ExtraBold counts
                                                // as not bold.
                                                if (fontWeightValue == DependencyProperty.UnsetValue)
                                                    bblod = false;
                                                else
                                                {
                                                    if (FontWeights.Bold == (FontWeight)fontWeightValue)
                                                        bblod = true;
                                                    else
                                                        bblod = false;
                                                }
                                                //字体是否斜体
                                                var fontStyleValue = texBox.GetValue(System.Windows.Controls.Control.FontStyleProperty);
                                                if (fontStyleValue == DependencyProperty.UnsetValue)
                                                    bblod = false;
                                                else
                                                {
                                                    if ((FontStyle)fontStyleValue == FontStyles.Italic)
                                                        bitalic = true;
                                                    else
                                                        bitalic = false;
                                                }
                                                //字体是否下划线
                                                if (texBox.GetValue(System.Windows.Documents.Inline.TextDecorationsProperty) == (object)TextDecorations.Underline)
                                                    bunderline = true;
                                                else
                                                    bunderline = false;
                                                //字体是否背景黑色
                                                if (texBox.Background.ToString() == Brushes.Black.ToString())
                                                {
                                                    bTextblackgrund = true;
                                                }
                                                else
                                                {
                                                    bTextblackgrund = false;
                                                }
                                            }


                                            string headerValue = "";
                                            // headerValue takes the field name from tobaccoDic for
                                            // this control's name when it is present. It is not
                                            // written into the output model.
                                            if (tobaccoDic != null)
                                            {
                                                if (tobaccoDic.ContainsKey(content.Name))
                                                {
                                                    TobaccoModel model = tobaccoDic[content.Name];
                                                    headerValue = model.FieldName;
                                                }
                                            }

                                            controls.type = ControlNameEnum.text.ToString();
                                            TextInfoModel infoModel = new TextInfoModel();

                                            // This dereferences texBox without a null check, so
                                            // the CustomTextBox lookup must succeed for text
                                            // controls.
                                            infoModel.text = texBox.Text;
                                            infoModel.fontID = ""; //服务器系统中字体对象的id
                                            infoModel.fontName = texBox.FontFamily.ToString();
                                            infoModel.fontSize = texBox.FontSize.ToString();
                                            infoModel.fontIntSize = texBox.FontSize; //整形字号
                                            // Alignment is compared by its lower-cased enum name.
                                            // Left, Center and Right map to their TextAlignEnum
                                            // values, and anything else, such as Justify, falls
                                            // back to left.
                                            if (texBox.TextAlignment.ToString().ToLower() == "left")
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字左对齐; //1左对齐 2居中对齐 3右对齐
                                            }
                                            else if (texBox.TextAlignment.ToString().ToLower() == "center")
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字居中;
                                            }
                                            else if (texBox.TextAlignment.ToString().ToLower() == "right")
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字右对齐;
                                            }
                                            else
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字左对齐;
                                            }
                                            infoModel.bold = bblod; //是否粗体
                                            infoModel.italic = bitalic; //是否斜体
                                            infoModel.underline = bunderline; //是否下划线
                                            infoModel.strikethrough = false; //是否加中横线
                                            infoModel.leading = 0.0f; //文字偏离基线的距离
                                            infoModel.kerning = 0.0f; //字距
                                            infoModel.lineSpace = 1;

                                            if (dsSource == null)
                                            {
                                                //文本自增长
                                                if (tagModel != null)
                                                {
                                                    if (tagModel.SelfGrowth > 0)
                                                    {
                                                        infoModel.number = tagModel.GoalText; //需要自增长的数
                                                        infoModel.autoAddCount = tagModel.SelfGrowthCount; //自增的数量 
                                                        infoModel.autoAddNumber = tagModel.SelfGrowth; //每次自增的数值
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (dsSource != null && dtSource != null && importDic != null)
                                                {
                                                    if (importDic.ContainsKey(content.Name))
                                                    {
                                                        for (int i = 0; i < dtSource.Columns.Count; i++)
                                                        {
                                                            if (dtSource.Columns[i].ColumnName.Equals(importDic[content.Name]))
                                                            {
                                                                infoModel.excelColumn = i.ToString();
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            infoModel.blackBackground = bTextblackgrund;

                                            controls.textInfo = infoModel;
                                        }
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                    {
                                        // A timestamp uses the same font-flag detection as text,
                                        // but reads it from the TextBlock. Its own TimeStampModel
                                        // Tag supplies the time value and the format.
                                        TimeStampModel tagModel = content.Tag as TimeStampModel;
                                        //时间戳文字属性
                                        TextPropertyModel textProperty = null;
                                        TextBlock tbox = grid.Children[0] as TextBlock;
                                        if (tbox != null)
                                        {
                                            // The TextBlock's Tag is read into textProperty. It is
                                            // not used afterwards.
                                            textProperty = tbox.Tag as TextPropertyModel;
                                            bool bblod = false;
                                            bool bitalic = false;
                                            bool bunderline = false;
                                            bool bTextblackgrund = false;
                                            //字体是否粗体
                                            var fontWeightValue = tbox.GetValue(System.Windows.Controls.Control.FontWeightProperty);
                                            if (fontWeightValue == DependencyProperty.UnsetValue)
                                                bblod = false;
                                            else
                                            {
                                                if (FontWeights.Bold == (FontWeight)fontWeightValue)
                                                    bblod = true;
                                                else
                                                    bblod = false;
                                            }
                                            //字体是否斜体
                                            var fontStyleValue = tbox.GetValue(System.Windows.Controls.Control.FontStyleProperty);
                                            if (fontStyleValue == DependencyProperty.UnsetValue)
                                                bblod = false;
                                            else
                                            {
                                                if ((FontStyle)fontStyleValue == FontStyles.Italic)
                                                    bitalic = true;
                                                else
                                                    bitalic = false;
                                            }
                                            //字体是否下划线
                                            if (tbox.GetValue(System.Windows.Documents.Inline.TextDecorationsProperty) == (object)TextDecorations.Underline)
                                                bunderline = true;
                                            else
                                                bunderline = false;
                                            //字体是否背景黑色
                                            if (tbox.Background.ToString() == Brushes.Black.ToString())
                                            {
                                                bTextblackgrund = true;
                                            }
                                            else
                                            {
                                                bTextblackgrund = false;
                                            }
                                            controls.type = ControlNameEnum.timeStamp.ToString();
                                            TextInfoModel infoModel = new TextInfoModel();
                                            infoModel.text = tbox.Text;
                                            infoModel.fontID = ""; //服务器系统中字体对象的id
                                            infoModel.fontName = tbox.FontFamily.ToString();
                                            // fontSize is not set for timestamps. Only the numeric
                                            // fontIntSize is written.
                                            infoModel.fontIntSize = tbox.FontSize; //整形字号
                                            if (tbox.TextAlignment.ToString().ToLower() == "left")
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字左对齐; //1左对齐 2居中对齐 3右对齐
                                            }
                                            else if (tbox.TextAlignment.ToString().ToLower() == "center")
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字居中;
                                            }
                                            else if (tbox.TextAlignment.ToString().ToLower() == "right")
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字右对齐;
                                            }
                                            else
                                            {
                                                infoModel.aligment = (int)TextAlignEnum.文字左对齐;
                                            }
                                            infoModel.bold = bblod; //是否粗体
                                            infoModel.italic = bitalic; //是否斜体
                                            infoModel.underline = bunderline; //是否下划线
                                            infoModel.strikethrough = false; //是否加中横线
                                            infoModel.leading = 0.0f; //文字偏离基线的距离
                                            infoModel.kerning = 0.0f; //字距
                                            infoModel.lineSpace = 1;
                                            infoModel.blackBackground = bTextblackgrund;

                                            controls.textInfo = infoModel;
                                            TimeStampInfoModel timeInfo = new TimeStampInfoModel();
                                            // The timestamp is converted to a 32-bit int. A value
                                            // that is not numeric or is out of range throws.
                                            timeInfo.timestamp = Convert.ToInt32(tagModel.TimeStamp);
                                            timeInfo.dateFormat = tagModel.TimeStampFormat;
                                            controls.timeStampInfo = timeInfo;
                                            // When this condition holds, the dropdown selection
                                            // index is added to the timestamp info as a string.
                                            if (!btn_Upload.IsFocused || !btn_SaveJson.IsFocused)
                                            {
                                                timeInfo.timestampSelectIndex = tagModel.SelectIndex.ToString();
                                            }
                                        }
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.line.ToString()))
                                    {
                                        // For lines, lineType is the Tag's LineType as an int. The
                                        // dot interval is scaled to device units by dpiPara, for
                                        // example 2 × 8 = 16.
                                        LineModel tagModel = content.Tag as LineModel;
                                        //线样式
                                        controls.type = ControlNameEnum.line.ToString();
                                        LineInfoModel infoModel = new LineInfoModel();
                                        infoModel.lineType = Convert.ToInt32(tagModel.LineType);
                                        infoModel.interval = tagModel.DotLineInterval * Global.dpiPara; //间距
                                        controls.lineInfo = infoModel;
                                    }
                                    else if (content.Name.Contains(ControlNameEnum.shape.ToString()))
                                    {
                                        ShapeModel tagModel = content.Tag as ShapeModel;
                                        //方框
                                        controls.type = ControlNameEnum.shape.ToString();
                                        ShapeInfoModel infoModel = new ShapeInfoModel();
                                        infoModel.shapeType = Convert.ToInt32(tagModel.ShapeType);

                                        // The shape's line width is scaled by dpiPara and rounded
                                        // up, for example 0.3 × 8 = 2.4, which becomes 3.
                                        infoModel.lineWidth = Math.Ceiling(tagModel.LineWidth * Global.dpiPara); //线宽
                                        infoModel.fill = tagModel.IsFill;
                                        controls.shapeInfo = infoModel;
                                    }
                                    else if (grid.Name.Contains("gridBorder"))
                                    {
                                        controlInfosModel.type = ControlNameEnum.table.ToString(); //"table"
                                        TableInfoModel _ModelTable = null;
                                        // Only the first nested Grid child is converted. The break
                                        // at the end stops the loop after it, and the models
                                        // created for earlier non-Grid children are discarded.
                                        foreach (object gd in grid.Children)
                                        {
                                            _ModelTable = new TableInfoModel();
                                            if (gd is System.Windows.Controls.Grid)
                                            {
                                                System.Windows.Controls.Grid tableGrid = (System.Windows.Controls.Grid)gd;
                                                _ModelTable.lineWidth = 3; //线宽
                                                // lineStyle comes from the ContentControl's Tag. A
                                                // null Tag converts to 0 here, and further down such
                                                // a Tag is set to "1" for later saves.
                                                _ModelTable.lineStyle = Convert.ToInt32(content.Tag);
                                                if (tableGrid != null)
                                                {
                                                    List<double> list_rowHeight = new List<double>();
                                                    List<RowDefinition> list_row = tableGrid.RowDefinitions.ToList<RowDefinition>();
                                                    // Cell rows sit at even indices, with separator rows
                                                    // between them. Only even rows count. For example,
                                                    // five definitions give three cells whose heights
                                                    // come from rows 0, 2 and 4.
                                                    for (int i = 0; i < list_row.Count; i++)
                                                    {
                                                        if (i % 2 == 0)
                                                        {
                                                            list_rowHeight.Add(list_row[i].ActualHeight);
                                                        }
                                                    }
                                                    _ModelTable.rowHeight = list_rowHeight.ToArray();

                                                    List<double> list_columnWidth = new List<double>();
                                                    List<ColumnDefinition> list_column = tableGrid.ColumnDefinitions.ToList();
                                                    // Columns follow the same even-index rule as rows.
                                                    // Widths are the laid-out ActualWidth values.
                                                    for (int i = 0; i < list_column.Count; i++)
                                                    {
                                                        if (i % 2 == 0)
                                                        {
                                                            list_columnWidth.Add(list_column[i].ActualWidth);
                                                        }
                                                    }
                                                    _ModelTable.columnWidth = list_columnWidth.ToArray();

                                                    List<int[]> list_merge = new List<int[]>();
                                                    List<TextInfosModel> list_text = new List<TextInfosModel>();
                                                    TextInfosModel textInfo = null;
                                                    foreach (UIElement element1 in tableGrid.Children)
                                                    {
                                                        //文本属性
                                                        if (element1 is RenviRo.UserControlDemo.QuinTextBox)
                                                        {
                                                            RenviRo.UserControlDemo.QuinTextBox imagetext = element1 as RenviRo.UserControlDemo.QuinTextBox;
                                                            bool bblod = false;
                                                            bool bitalic = false;
                                                            bool bunderline = false;
                                                            bool bTextblackgrund = false;
                                                            if (imagetext != null)
                                                            {
                                                                var texBox = imagetext.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                                if (texBox != null)
                                                                {
                                                                    var textAlignment = texBox.TextAlignment;
                                                                    //字体是否粗体
                                                                    var fontWeightValue = texBox.GetValue(System.Windows.Controls.Control.FontWeightProperty);
                                                                    if (fontWeightValue == DependencyProperty.UnsetValue)
                                                                        bblod = false;
                                                                    else
                                                                    {
                                                                        if (FontWeights.Bold == (FontWeight)fontWeightValue)
                                                                            bblod = true;
                                                                        else
                                                                            bblod = false;
                                                                    }
                                                                    //字体是否斜体
                                                                    var fontStyleValue = texBox.GetValue(System.Windows.Controls.Control.FontStyleProperty);
                                                                    if (fontStyleValue == DependencyProperty.UnsetValue)
                                                                        bblod = false;
                                                                    else
                                                                    {
                                                                        if ((FontStyle)fontStyleValue == FontStyles.Italic)
                                                                            bitalic = true;
                                                                        else
                                                                            bitalic = false;
                                                                    }
                                                                    //字体是否下划线
                                                                    if (texBox.GetValue(System.Windows.Documents.Inline.TextDecorationsProperty) == (object)TextDecorations.Underline)
                                                                        bunderline = true;
                                                                    else
                                                                        bunderline = false;
                                                                    //字体是否背景黑色
                                                                    if (texBox.Background.ToString() == Brushes.Black.ToString())
                                                                    {
                                                                        bTextblackgrund = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        bTextblackgrund = false;
                                                                    }

                                                                    // Grid positions are halved to logical cell indices.
                                                                    // For example, a box in Grid.Row 4 and Grid.Column 2
                                                                    // is cell (2,1).
                                                                    int r = Convert.ToInt32(imagetext.GetValue(Grid.RowProperty)) / 2;
                                                                    int c = Convert.ToInt32(imagetext.GetValue(Grid.ColumnProperty)) / 2;
                                                                    //-1/2 + 整除
                                                                    int c1 = (Grid.GetColumnSpan(imagetext) + 1) / 2;
                                                                    int r1 = (Grid.GetRowSpan(imagetext) + 1) / 2;
                                                                    double fontSize = 1;
                                                                    TextPropertyModel tp = imagetext.Tag as TextPropertyModel;
                                                                    if (tp != null)
                                                                    {
                                                                        // fontSize is parsed from the Tag's FontSize, which
                                                                        // throws on a non-numeric string. The value is not
                                                                        // used later.
                                                                        fontSize = double.Parse(tp.FontSize);
                                                                    }
                                                                    else
                                                                    {
                                                                        fontSize = texBox.FontSize;
                                                                    }
                                                                    // A merge entry {row, column, rowSpan, columnSpan}
                                                                    // in cell units is recorded only when a cell spans
                                                                    // more than one logical row or column.
                                                                    if (c1 > 1 || r1 > 1)
                                                                    {
                                                                        int[] mergeItem = { r, c, r1, c1 };
                                                                        list_merge.Add(mergeItem);
                                                                    }
                                                                    // Cells with empty or whitespace-only text get no
                                                                    // text entry. Their merge, if any, is still recorded
                                                                    // above.
                                                                    if (!string.IsNullOrWhiteSpace(texBox.Text.ToString()))
                                                                    {
                                                                        textInfo = new TextInfosModel();
                                                                        textInfo.row = r;
                                                                        textInfo.column = c;

                                                                        TextInfoModel cell = new TextInfoModel();


                                                                        cell.text = texBox.Text;
                                                                        cell.fontID = ""; //服务器系统中字体对象的id
                                                                        cell.fontName = texBox.FontFamily.ToString();
                                                                        cell.fontSize = tp != null ? tp.FontSizeZH : "";
                                                                        cell.fontIntSize = texBox.FontSize; //整形字号
                                                                        if (tp != null)
                                                                        {
                                                                            // Point-style sizes containing "pt" are replaced by
                                                                            // the matching string from Global.fontSizeDic. A
                                                                            // missing key throws. Other size names are passed
                                                                            // through unchanged.
                                                                            if (tp.FontSizeZH.Contains("pt"))
                                                                            {
                                                                                cell.fontSize = Global.fontSizeDic[tp.FontSizeZH]; //服务器系统中字号对应的字符
                                                                            }
                                                                        }
                                                                        if (texBox.TextAlignment.ToString().ToLower() == "left")
                                                                        {
                                                                            cell.aligment = (int)TextAlignEnum.文字左对齐; //1左对齐 2居中对齐 3右对齐
                                                                        }
                                                                        else if (texBox.TextAlignment.ToString().ToLower() == "center")
                                                                        {
                                                                            cell.aligment = (int)TextAlignEnum.文字居中;
                                                                        }
                                                                        else if (texBox.TextAlignment.ToString().ToLower() == "right")
                                                                        {
                                                                            cell.aligment = (int)TextAlignEnum.文字右对齐;
                                                                        }
                                                                        else
                                                                        {
                                                                            cell.aligment = (int)TextAlignEnum.文字左对齐;
                                                                        }
                                                                        cell.bold = bblod; //是否粗体
                                                                        cell.italic = bitalic; //是否斜体
                                                                        cell.underline = bunderline; //是否下划线
                                                                        cell.strikethrough = false; //是否加中横线
                                                                        cell.leading = 0.0f; //文字偏离基线的距离
                                                                        cell.kerning = 0.0f; //字距
                                                                        cell.lineSpace = 1;

                                                                        if (dsSource == null)
                                                                        {
                                                                            //文本自增长
                                                                            if (tp != null)
                                                                            {
                                                                                if (tp.SelfGrowth > 0)
                                                                                {
                                                                                    cell.number = tp.GoalText; //需要自增长的数
                                                                                    cell.autoAddCount = tp.SelfGrowthCount; //自增的数量 
                                                                                    cell.autoAddNumber = tp.SelfGrowth; //每次自增的数值
                                                                                }
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // The Excel column lookup uses the table
                                                                            // ContentControl's name, not each cell's name. Every
                                                                            // cell of one table therefore gets the same column
                                                                            // index.
                                                                            if (dsSource != null && dtSource != null && importDic != null)
                                                                            {
                                                                                if (importDic.ContainsKey(content.Name))
                                                                                {
                                                                                    for (int i = 0; i < dtSource.Columns.Count; i++)
                                                                                    {
                                                                                        if (dtSource.Columns[i].ColumnName.Equals(importDic[content.Name]))
                                                                                        {
                                                                                            cell.excelColumn = i.ToString();
                                                                                            break;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        cell.blackBackground = bTextblackgrund;

                                                                        textInfo.cellText = cell;
                                                                        list_text.Add(textInfo);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // merges and textInfos are left unset rather than
                                                    // empty when the table has no merged cells or no
                                                    // text.
                                                    if (list_merge.Count > 0)
                                                    {
                                                        _ModelTable.merges = list_merge.ToArray();
                                                    }
                                                    if (list_text.Count > 0)
                                                    {
                                                        _ModelTable.textInfos = list_text.ToArray();
                                                    }
                                                    controlInfosModel.tableInfo = _ModelTable;

                                                }
                                                if (content.Tag == null)
                                                {
                                                    // Writes back into the live UI, so a table whose Tag
                                                    // was null keeps the line style "1" from now on.
                                                    content.Tag = "1";
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // Final coordinates are rounded to integers, with halves going to the
                            // even value. The angle is rounded the same way, so 90.4 becomes 90.
                            LocationModel location = new LocationModel();
                            location.x = Convert.ToInt32(_X);
                            location.y = Convert.ToInt32(_Y);
                            location.width = Convert.ToInt32(_W);
                            location.height = Convert.ToInt32(_H);
                            location.rotateAngle = Convert.ToInt32(angle);
                            controls.location = location;
                            list_Controls.Add(controls);
                        }
                    }
                }
                // With no ContentControl children, mergeControls.controls stays unset rather than
                // holding an empty array.
                if (list_Controls.Count > 0)
                {
                    mergeControls.controls = list_Controls.ToArray();
                }
                // controlInfos always holds exactly this one wrapper entry. The controlInfos array
                // therefore always has length one when a grid exists.
                controlInfos.Add(controlInfosModel);
                if (controlInfos.Count > 0)
                {
                    command.controlInfos = controlInfos.ToArray();
                }
                #endregion
            }
            // Null only when there was no print grid. Otherwise the model is fully populated, and
            // any exception above ends the method before this return.
            return command;
        }

        
    }
}
