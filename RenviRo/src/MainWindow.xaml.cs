/*
 * Builds and edits the controls of a label design surface held in the current print grid: barcode
 * controls are created or re-rendered, a column-mapping context menu is filled, printer setup and
 * exit commands are handled, and placed controls are selected and dragged. Each placed item is a
 * ContentControl whose name ends in a timestamp and is registered in the print grid's name scope,
 * with its model kept in Tag. FindName, checkAllList and importDic all work through these names.
 * Selection state lives in checkControlName (the primary control) and checkAllList (all selected
 * names), which the drag handlers use to move every selected control together. A drag runs in a
 * fixed order: button-down records the start and captures the mouse, each move shifts margins by a
 * step, and button-up rounds positions and pushes one undo entry onto CommandStack.
 */
using Cyveza.Common;
using Cyveza.Printer;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;
using RenviRo.Tools;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using SDColors = System.Drawing.Color;
using WPFColors = System.Windows.Media.Colors;
using ListViewItem = System.Windows.Controls.ListViewItem;




namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 成员
        /// <summary>
        /// 条码图片
        /// </summary>
        /// <param name="barCodeModel">条码信息</param>
        /// <param name="isUndo">是否为撤销操作，true不记录撤销</param>
        private void  GetBarCodeNew(BarCodeModel barCodeModel,bool isUndo=false)
        {
            // A null model does nothing. Otherwise the method either re-renders an existing
            // barcode control (IsAgain, found through ControlName) or builds a new ContentControl
            // > Grid > Image tree on the current print grid. In both cases it records an undo
            // entry, except that a re-render skips it when isUndo is set.
            if (barCodeModel != null)
            {
                // Any barcode change marks the document as edited, which MI_Exit_Click checks
                // before offering to save.
                Global.isEdit = true;
                string imagePath = barCodeModel.FilePath;
                bool isChina = false;
                // Default height of a new barcode control, scaled by the DPI factor; when
                // re-rendering it is replaced below by the model's stored Elength.
                double maxY = 15 * Global.dpiPara;

                string barCodeContent = barCodeModel.Content; //条码显示内容
                // Matches characters in the CJK ideograph range U+4E00 to U+9FBB. Content holding
                // any of them is shown as typed, without the check digit or start/stop characters
                // that GetBarShowText would add.
                string pattern = @"[\u4e00-\u9fbb]";
                if (System.Text.RegularExpressions.Regex.IsMatch(barCodeModel.Content, pattern))
                {
                    isChina = true;
                }
                if (!isChina)
                {
                    barCodeContent = GetBarShowText(barCodeModel.BarType.ToString(), barCodeModel.Content, barCodeModel.StarCode);               
                }              
                double labelFontSize = 18;
                // The font size from the settings list is applied only when creating a barcode; a
                // re-render keeps the size already stored on the model.
                if (!barCodeModel.IsAgain)
                {
                    // FindLast takes the latest entry with index 13, so if fsList holds several
                    // the last one wins; with none, the default of 18 stays.
                    FontSizeModel fsm = fsList.FindLast(o => o.index == 13);//条码上面文字字体
                    if (fsm != null)
                    {
                        // Convert.ToInt32 rounds to a whole number, ties to even: a stored 9 with
                        // dpiPara 1.25 gives 11.25, which becomes 11.
                        double fontSize = Convert.ToInt32(fsm.fontSize * Global.dpiPara);
                        labelFontSize = fontSize;
                        barCodeModel.fontSize = float.Parse(labelFontSize.ToString());
                        barCodeModel.fontSizeZH = fsm.fontSizeZH;
                        
                    }
                }               
                Size size = GetFontSizeWidth(barCodeContent, new FontFamily("黑体"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, labelFontSize);
              
                double maxX = 1;
                int moduleSize = 1;
                double minX = 0;
                // When re-rendering, the control's stored width and height (Wlength, Elength)
                // replace the defaults.
                if (barCodeModel.IsAgain)
                {
                    minX = barCodeModel.Wlength ;
                    maxY = barCodeModel.Elength ;
                }
                BarCodeHelper barCodeHelper = new BarCodeHelper();
                // The rendered DrawingImage decides the control width for new barcodes and for 0
                // or 180 degree rotations, because maxX is taken from its Width.
                DrawingImage drawingImage = barCodeHelper.CreaterBarCode(barCodeModel);              
                DPI dPI = new DPI();
                Grid currentGrid = GetPrintGrid();
                moduleSize = barCodeModel.MinMultiple;
                // maxX holds the rendered image width; for a new control it becomes both the
                // control width and the PointWidth base.
                maxX = drawingImage.Width;
                if (barCodeModel.IsAgain) //条码已存在时
                {
                    // An empty ControlName means there is nothing to update, so nothing changes
                    // and no undo entry is made; a name not found in the grid's name scope is
                    // ignored the same way.
                    if (barCodeModel.ControlName != "")
                    {
                        double dLeft = 0;
                        double dTop = 0;
                        double dW = 0;
                        double dH = 0;
                        double dRotate = 0;
                        // The control is looked up in the print grid's name scope, where the
                        // creation branch below registers every barcode control.
                        ContentControl cc = currentGrid.FindName(barCodeModel.ControlName) as ContentControl;
                        if (cc != null)
                        {
                            bool bb = true;
                            string position = "0";
                            // The previous model is kept for the undo entry, while the new model
                            // replaces it in Tag further down.
                            BarCodeModel oldBarCodeModel = cc.Tag as BarCodeModel;
                            Grid grid = cc.Content as Grid;
                            Image image = null;
                            TextBlock tb = null;
                            if (grid != null)
                            {
                                // If the grid holds more than one Image or TextBlock, the last of
                                // each in child order is used.
                                foreach (var item in grid.Children)
                                {                             
                                    if (item is Image)
                                    {
                                        image = item as Image;
                                    }
                                    if (item is TextBlock)
                                    {
                                        tb = item as TextBlock;
                                    }
                                }
                            }
                            // The text block is removed and its name unregistered together, so
                            // that name can be registered again later without RegisterName
                            // rejecting it as a duplicate.
                            if (tb != null)
                            {
                                grid.Children.Remove(tb);
                                grid.UnregisterName(tb.Name);
                            }
                            // The old angle comes from the grid's LayoutTransform; without a
                            // RotateTransform there it stays 0.
                            RotateTransform rto = grid.LayoutTransform as RotateTransform;
                            if(rto != null)
                            {
                                dRotate = rto.Angle;
                            }
                            // Absolute difference between the old and new angle, for example 0 to
                            // 90 gives 90 and 270 to 90 gives 180. Only 0 and 180 keep the
                            // width/height orientation.
                            int diffAngle = (int)Math.Abs(dRotate - barCodeModel.Rotate);
                            if(image!=null)
                            {
                                image.Source = drawingImage;
                                image.Margin = new Thickness(0);
                            }
                            // Position deltas for the undo entry are taken before the margin
                            // moves; for example Hlength 50 with a current left margin of 30 gives
                            // dLeft 20.
                            dLeft = barCodeModel.Hlength - cc.Margin.Left;
                            dTop = barCodeModel.Vlength - cc.Margin.Top;
                            // The control is moved to the model's Hlength/Vlength, keeping its
                            // right and bottom margins, only when no import mapping exists; with
                            // importDic set the margin stays as it is.
                            if (importDic == null)
                            {
                                if (isHorizontal)
                                {
                                    cc.Margin = new Thickness(barCodeModel.Hlength, barCodeModel.Vlength, cc.Margin.Right, cc.Margin.Bottom);
                                }
                                else
                                {
                                    cc.Margin = new Thickness(barCodeModel.Hlength, barCodeModel.Vlength, cc.Margin.Right, cc.Margin.Bottom);
                                }
                            }
                            // The angle is applied as a LayoutTransform, so layout uses the
                            // rotated size, not only rendering.
                            RotateTransform rt = new RotateTransform(barCodeModel.Rotate);
                            grid.LayoutTransform = rt;
                            // For quarter turns both sides come from the stored model. For 0 or
                            // 180 degrees the width follows the freshly drawn image, so changed
                            // content resizes the control. Any other angle leaves the size
                            // untouched. dW and dH keep old minus new for undo.
                            if (barCodeModel.Rotate == 90 || barCodeModel.Rotate == 270)
                            {
                                dH = cc.Height - barCodeModel.Elength;
                                cc.Height = barCodeModel.Elength;                               
                                dW = cc.Width - barCodeModel.Wlength;
                                cc.Width = barCodeModel.Wlength;
                            }
                            else if (barCodeModel.Rotate == 0 || barCodeModel.Rotate == 180)
                            {
                                dH = cc.Height - barCodeModel.Elength;
                                cc.Height = barCodeModel.Elength;

                                dW = cc.Width - maxX;
                                cc.Width = maxX;
                            }
                            // Width per multiple, scaled by MinMultiple: image width 200, Multiple
                            // 2 and MinMultiple 1 give 100.
                            barCodeModel.PointWidth = barCodeModel.MinMultiple * (drawingImage.Width / barCodeModel.Multiple);
                            // Type 7 first removes 8 DPI-scaled units from the width: with dpiPara
                            // 1 the same numbers give (200 − 8) / 2 = 96. The creation branch
                            // applies the same 8-unit reduction.
                            if (barCodeModel.BarType == 7)
                            {
                                barCodeModel.PointWidth = barCodeModel.MinMultiple * ((maxX - 8 * Global.dpiPara) / barCodeModel.Multiple);
                            }
                              
                            cc.Tag = barCodeModel;
                            // A quarter-turn change swaps width and height. ActualWidth and
                            // ActualHeight still hold the sizes from the last layout pass, not the
                            // values assigned just above.
                            if (diffAngle != 180 && diffAngle != 0)
                            {
                                cc.Height = cc.ActualWidth;
                                cc.Width = cc.ActualHeight;
                            }
                            if (!isUndo)
                            {
                                // The entry carries the position and size deltas, both angles and
                                // both models, so an undo can restore the previous barcode.
                                CommandStack.AddUndo(grid, CommandTypes.EditBarCodeProperty, dLeft, dTop, dW, dH, dRotate, barCodeModel.Rotate, bb, barCodeModel.DisplayText, position, barCodeModel.textAlign, oldBarCodeModel, barCodeModel);
                            }
                        }
                    }

                }
                else
                {
                    // A new barcode stores the same font family name that the text measurement
                    // above used.
                    barCodeModel.fontFamily = "黑体";
                    GetClearSelect(currentGrid);
                    // The pause keeps the timestamp of this call apart from one made just before.
                    // The timestamp ends every element name, and RegisterName rejects a name that
                    // already exists in the scope.
                    Thread.Sleep(1);
                    // The format runs down to ten-thousandths of a second. The same value ends the
                    // names of the ContentControl, its Grid and its Image, which ties the three
                    // together.
                    string timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    ContentControl cc = new ContentControl()
                    {
                        Margin = new Thickness(barCodeModel.left, barCodeModel.top, 0, 0),
                        Width = maxX,
                        Height = maxY,
                        Name = "cc_" + ControlNameEnum.barCode + "_" + timestamp,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    /****设置ContentControl****/
                    //设置ContentControl模板
                    var findResource = this.FindResource("DesignerItemStyle");
                    // The DesignerItemStyle resource gives the control its designer template;
                    // FindResource throws if the key is not found.
                    System.Windows.Style myStyle = (System.Windows.Style)findResource;
                    cc.Style = myStyle;
                    cc.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    // The left and right preview button-down events both go to the same handler,
                    // so a right click is handled like a left click.
                    cc.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    barCodeModel.PointWidth = maxX;
                    if (barCodeModel.BarType == 7)
                    {
                        barCodeModel.PointWidth = maxX - 8 * Global.dpiPara;
                    }
                    // The generated name is written back to the model, so a later re-render with
                    // IsAgain can find this control through ControlName.
                    barCodeModel.ControlName = cc.Name;
                    cc.Tag = barCodeModel;
                    currentGrid.Children.Add(cc);
                    // Registering the name in the print grid's scope is what lets FindName,
                    // checkAllList and importDic reach this control later.
                    currentGrid.RegisterName(cc.Name, cc);
                    /****设置Grid元素****/
                    Grid grid = new Grid()
                    {
                        Name = "grid_" + ControlNameEnum.barCode + "_" + timestamp,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    cc.Content = grid;
                    // The inner Grid and the Image are also registered in the outer grid's scope,
                    // so all three names can be found from currentGrid.
                    currentGrid.RegisterName(grid.Name, grid);


                    Image image = new Image();
                    image.Name = "image_" + ControlNameEnum.barCode + "_" + timestamp;
                    image.HorizontalAlignment = HorizontalAlignment.Left;
                    image.VerticalAlignment = VerticalAlignment.Center;
                    // Stretch.Fill scales the barcode drawing to whatever size the ContentControl
                    // gets, including after a resize.
                    image.Stretch = System.Windows.Media.Stretch.Fill;
                    image.Source = drawingImage;
                    // The Image's Tag keeps the model's FilePath.
                    image.Tag = imagePath;
                    image.Margin = new Thickness(0, 0, 0, 0);
                    image.MouseLeftButtonDown += Image_MouseLeftButtonDown;
                    image.PreviewMouseRightButtonDown += Image_PreviewMouseRightButtonDown;
                    image.ContextMenu = (ContextMenu)FindResource("ContextMenu");

                    grid.Children.Add(image);
                    currentGrid.RegisterName(image.Name, image);

                    double margin_left = cc.Margin.Left;
                    double margin_top = cc.Margin.Top;
                    // The selected label size is read as the text before the first 'm', so "60mm"
                    // gives 60, which is then converted from millimetres to pixels. double.Parse
                    // throws if that text is not a number.
                    double lableWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                    double maxContr = dPI.GetMmToPx(lableWidth);              
                    if (isHorizontal)
                    {
                        double y = -((tabControl_1.ActualHeight - maxContr) / 2);
                        cc.Margin = new Thickness(margin_left, margin_top, 0, y);
                    }
                    else
                    {
                        double x = -((tabControl_1.ActualWidth - maxContr) / 2);
                        cc.Margin = new Thickness(margin_left, margin_top, x, 0);
                    }
                    // The right and bottom margins become left + width − maxContrSize and top +
                    // height − maxContrSize; left 10, width 100 and maxContrSize 1000 give a right
                    // margin of −890. These negative margins enlarge the control's layout slot.
                    cc.Margin = new Thickness(cc.Margin.Left, cc.Margin.Top, -(maxContrSize - cc.Margin.Left - cc.Width), -(maxContrSize - cc.Margin.Top - cc.Height));
                    // A barcode that is a merged column header is not mapped. Otherwise its column
                    // name is recorded against the control name and also kept in grid.Tag. The
                    // timestamped name keeps Dictionary.Add from meeting a duplicate key.
                    if (!barCodeModel.isColName)
                    {
                        if (importDic != null)
                        {
                            if (barCodeModel.colName != null)
                            {
                                importDic.Add(cc.Name, barCodeModel.colName);
                                grid.Tag = barCodeModel.colName;
                            }
                        }
                    }
                    // The new barcode becomes the only selected control: checkAllList is created
                    // or emptied and then holds just this name.
                    checkControlName = cc.Name;
                    if(checkAllList == null)
                    {
                        checkAllList = new List<string>();
                    }
                    else
                    {
                        checkAllList.Clear();
                    }
                    checkAllList.Add(cc.Name);
                    // Marks the new control as selected through the attached IsSelected property.
                    Selector.SetIsSelected(cc, true);

                    SetAlignIsEnabled();
                    // The Add entry is pushed only after the control is fully built and
                    // registered. SetDrag then hooks the drag handlers onto the grid's children,
                    // including this one.
                    CommandStack.AddUndo(cc, CommandTypes.Add);
                    SetDrag();
                }
            }
        }

        /// <summary> 
        /// 根据字体获文本各种大小 
        /// </summary> 
        /// <param name="text">要绘制的文本内容</param> 
        /// <param name="fontFamily">字体</param> 
        /// <param name="fontStyle">字体样式</param> 
        /// <param name="fontWeight">字体粗细</param> 
        /// <param name="fontStretch">字体拉伸效果</param> 
        /// <param name="fontSize">字体大小</param> 
        public Size GetFontSizeWidth(String text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {

            //常规的字体数据  
            FormattedText formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
                fontSize,
                System.Windows.Media.Brushes.Black);

            // FormattedText measures the text with no width limit, so it breaks lines only at
            // explicit line breaks. Width leaves out trailing whitespace, and Height covers all
            // lines at this typeface and size.
            return new Size(formattedText.Width, formattedText.Height);

        }

        /// <summary>
        /// 显示在条形码的文字
        /// </summary>
        /// <param name="barType">条码类型</param>
        /// <param name="content">条码内容</param>
        /// <param name="starCode">九宫码起始符，默认为*</param>
        private string GetBarShowText(string barType, string content, string starCode)
        {
            // Null, empty or whitespace-only content gives an empty string, whatever the bar type.
            if (!string.IsNullOrWhiteSpace(content))
            {
                string barCodeContent = content;
                // barType is the numeric BarType as text. Types 0, 1, 4 and 5 get the helper's
                // check digit appended after the content.
                if (barType.Equals("0") || barType.Equals("1") || barType.Equals("4") || barType.Equals("5"))
                {
                    string checkCode = GetBarCodeCheckBitHelper.GetCheckBit(content);
                    barCodeContent = barCodeContent + checkCode;
                }
                else if (barType.Equals("6"))
                {
                    // Type 6 is framed by the start/stop character at both ends: with starCode
                    // "*", ABC is shown as *ABC*.
                    barCodeContent = starCode + barCodeContent + starCode;
                }
                else if (barType.Equals("7"))
                {
                    string checkCode = GetBarCodeCheckBitHelper.GetCheckBit(content);
                    // Type 7 text always has an even length. The check digit is computed from the
                    // original content, and a leading 0 is added when the content length is
                    // already even: 1234 becomes 0 + 1234 + check (6 characters), and 123 becomes
                    // 123 + check (4 characters).
                    if (content.Length % 2 == 0)
                    {
                        barCodeContent = "0" + content + checkCode;
                    }
                    else
                    {
                        barCodeContent = content + checkCode;
                    }
                }

                // Types not listed above return the content unchanged.
                return barCodeContent;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 图片上右键
        /// </summary>
        private void Image_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The column menu is built only when a data source is loaded, so dsSource and dtSource
            // must both be set.
            if (dsSource != null && dtSource != null)
            {
                Image image = sender as Image;
                string name = "";
                if (image != null)
                {
                    name = image.Name;
                }
                else
                {
                    // When the sender is not an Image, the currently selected control name is used
                    // instead.
                    name = this.checkControlName;
                }
                string colName = "";
                // colName stays empty when there is no mapping or no entry for the name, so no
                // menu item gets a tick.
                if (importDic != null)
                {
                    if (importDic.ContainsKey(name))
                    {
                        colName = importDic[name];
                    }
                }
                ContextMenu cm = (ContextMenu)FindResource("ContextMenu");
                string uri = "pack://application:,,,/Image/C.png";
                BitmapImage bi3 = new BitmapImage();
                bi3.BeginInit();
                bi3.UriSource = new Uri(uri);
                bi3.EndInit();
                foreach (UIElement item in cm.Items)
                {
                    if (item is MenuItem)
                    {
                        MenuItem mi = item as MenuItem;
                        // The target item is found by comparing its header with the localized
                        // resource string, so it relies on the header being set from that same
                        // resource.
                        if (mi.Header.ToString() == Application.Current.FindResource("str_ChangeMergedFields").ToString())
                        {
                            mi.Visibility = Visibility.Visible;
                            // The sub-items are rebuilt on every right click, so they always
                            // reflect the current columns and mappings.
                            mi.Items.Clear();
                            string nll = Application.Current.FindResource("str_Null").ToString();
                            // The first sub-item is the no-field entry, handled by MiNull_Click.
                            MenuItem miNull = new MenuItem()
                            {
                                Header = nll
                            };
                            miNull.Click += MiNull_Click;
                            mi.Items.Add(miNull);
                            for (int i = 0; i < dtSource.Columns.Count; i++)
                            {
                                string columnName = dtSource.Columns[i].ColumnName;
                                // A column whose name equals a header already in the submenu is
                                // skipped, and the no-field entry's header counts too, so no
                                // header appears twice.
                                bool isAdd = true;
                                foreach (MenuItem itm in mi.Items)
                                {
                                    if (itm.Header.Equals(columnName))
                                    {
                                        isAdd = false;
                                    }
                                }
                                if (isAdd)
                                {
                                    MenuItem miColName = new MenuItem()
                                    {

                                        Header = dtSource.Columns[i].ColumnName,
                                    };
                                    // Column items are added only when importDic exists. A column
                                    // already mapped to any control is disabled so it cannot be
                                    // assigned twice, and the column mapped to this control gets a
                                    // tick icon.
                                    if (importDic != null)
                                    {
                                        if (importDic.ContainsValue(columnName))
                                        {
                                            miColName.IsEnabled = false;
                                        }
                                        if (colName != null)
                                        {
                                            if (colName.Equals(columnName))
                                            {
                                                miColName.Icon = "√";
                                            }
                                        }
                                        miColName.Click += miColName_Click;
                                        mi.Items.Add(miColName);
                                    }                                   
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取二维码(表格模式使用)
        /// </summary>
        /// <param name="text">内容</param> 
        /// <param name="version">二维码版本</param> 
        /// <param name="check">二维码纠错级别</param> 
        /// <param name="left">位置</param> 
        /// <param name="top">位置</param>        
        /// <param name="isColHeader">是否是合并列2016-04-05</param>
        private void SetQRCode(string text, string version, string check, 
            double rotate, bool isColHeader, string colName, bool isAgin, string oldName, double left,double top,double ccWidth,double ccHeight)
        {
            // oldName fills both PreImageName and ControlName, and ccWidth/ccHeight fill
            // Wlength/Elength. In GetBarCodeNew's barcode model these same fields name and size an
            // existing control when IsAgain is true.
            QRCodeModel qrCodeModel = new QRCodeModel();
            qrCodeModel.Content = text;
            qrCodeModel.BarType = version;
            qrCodeModel.CheckType = check;
            qrCodeModel.Rotate = rotate;
            qrCodeModel.isColName = isColHeader;
            qrCodeModel.colName = colName;
            qrCodeModel.left = left;
            qrCodeModel.top = top;
            qrCodeModel.IsAgain = isAgin;
            qrCodeModel.PreImageName = oldName;
            qrCodeModel.ControlName = oldName;
            qrCodeModel.Wlength = ccWidth;
            qrCodeModel.Elength = ccHeight;
            GetQRCode(qrCodeModel);
        }

        /// <summary>
        /// 标签参数设置
        /// </summary>
        private void MI_PrintSet_Click(object sender, RoutedEventArgs e)
        {
            Grid currentGrid = GetPrintGrid();
            if (currentGrid != null)
            {
                // Auto length is the inverse of the length box being enabled: an enabled
                // LableLenth means a fixed length.
                bool IsAutoLenth = true;
                if (LableLenth.IsEnabled)
                {
                    IsAutoLenth = false;
                }
                // The model is filled from the current toolbar state, so the dialog opens showing
                // the label's present settings.
                PrinterModel printerModel = new PrinterModel()
                {
                    PrinterName = Global.printerInfoModel.checkPrinterName,
                    OutputType = "标准",
                    PageSize = cb_lableWidth.SelectedValue.ToString(),
                    LableLength = (double)LableLenth.Value,
                    PageMargins = (int)num_Blank.Value,
                    LabelHorizontal = isHorizontal,
                    IsAutoLenth = IsAutoLenth
                };
                PrintSetWindow printSetWindow = new PrintSetWindow(printerModel);
                printSetWindow.Owner = this;
                printSetWindow.ShowInTaskbar = false;
                // The handler is subscribed before ShowDialog, so any result the dialog raises
                // through TransfEvent reaches PrintSetWindow_TransfEvent.
                printSetWindow.TransfEvent += PrintSetWindow_TransfEvent;
                printSetWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 标签参数设置窗体传值
        /// </summary>
        private void PrintSetWindow_TransfEvent(PrinterModel printerModel)
        {
            if (printerModel != null)
            {
                // An empty page size leaves both the size selection and the grid size unchanged.
                if (!string.IsNullOrEmpty(printerModel.PageSize))
                {
                    cb_lableWidth.SelectedValue=printerModel.PageSize;
                    SetPrintGridSize(printerModel.PageSize);
                }
                num_Blank.Value=printerModel.PageMargins;
                LableLenth.Value = printerModel.LableLength;
                // Reverses the mapping made in MI_PrintSet_Click: auto length disables the length
                // box, fixed length enables it, and the two check boxes are kept opposite.
                if (printerModel.IsAutoLenth)
                {
                    LableLenth.IsEnabled = false;
                    cb_Auto.IsChecked = true;
                    cb_FixedLength.IsChecked = false;
                }
                else
                {
                    LableLenth.IsEnabled = true;
                    cb_Auto.IsChecked = false;
                    cb_FixedLength.IsChecked = true;
                }
                // Orientation is applied by calling the toolbar button handlers directly with a
                // null sender and null arguments.
                if (printerModel.LabelHorizontal)
                {
                    btn_Horizontal_Click(null, null);
                }
                else
                {
                    btn_Vertical_Click(null, null);
                }
                // The printer drop-down follows the index stored in Global.printerInfoModel.
                cb_LocalPrint.SelectedIndex = Global.printerInfoModel.checkPrinterIndex;
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void MI_Exit_Click(object sender, RoutedEventArgs e)
        {
            // With unsaved edits the user picks Yes (save, then exit), No (exit without saving) or
            // Cancel, which leaves the window open.
            if (Global.isEdit)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show(Application.Current.FindResource("str_bSaveFile").ToString(), Application.Current.FindResource("str_Tip").ToString(), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    isClose = true;
                    // Saving comes first, then temporary files are deleted, then the window closes
                    // and the application shuts down.
                    SaveAs();//另存
                    DeleteTempFile();
                    Close();
                    Application.Current.Shutdown();
                }
                else if (result == MessageBoxResult.No)
                {
                    isClose = true;
                    DeleteTempFile();
                    Close();
                    Application.Current.Shutdown();
                }
            }
            else
            {
                // With no edits the application exits at once, still deleting temporary files
                // first.
                DeleteTempFile();
                Close();
                Application.Current.Shutdown();
            }
        }
        
        /// <summary>
        /// 全选
        /// </summary>
        private void MI_CheckAll_Click(object sender, RoutedEventArgs e)
        {
            Grid currentGrid = GetPrintGrid();
            if (currentGrid != null)
            {
                // A fresh list replaces the previous selection list, so earlier selections are not
                // carried over.
                checkAllList = new List<string>();
                int iNumber = 0;
                foreach (var item in currentGrid.Children)
                {
                    // Only ContentControl children are selected and counted, and the first one
                    // found becomes checkControlName, the primary control.
                    if (item is ContentControl)
                    {
                        ContentControl cc = item as ContentControl;
                        if (cc != null)
                        {
                            Selector.SetIsSelected((ContentControl)item, true);
                            checkAllList.Add(cc.Name);
                            if(iNumber == 0)
                            {
                                checkControlName = cc.Name;
                            }
                        }
                        iNumber += 1;
                    }
                }
                // SetAlignIsEnabled runs only after the selection list is complete.
                SetAlignIsEnabled();
            }
        }

        /// <summary>
        /// 图片
        /// </summary>
        private void MI_Picture_Click(object sender, RoutedEventArgs e)
        {
            TabControlWithClose.UCTabItemWithClose item = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            // Nothing happens when no tab is selected.
            if (item == null) return;
            // The document is marked as edited before the dialog opens, so this holds even if the
            // user cancels.
            Global.isEdit = true;
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = Application.Current.FindResource("str_ReadImageFile").ToString();
            // FilterIndex 1 below selects the first entry of this filter, the combined list of all
            // image formats.
            openFileDialog.Filter = Application.Current.FindResource("str_ImageFile").ToString() + "（*.BMP;*.WMF;*.EMF;*.JPG;*.TIF;*.PNG）|*.BMP;*.WMF;*.EMF;*.JPG;*.TIF;*.PNG|" + Application.Current.FindResource("str_Bitmap").ToString() + "(*.BMP)|*.BMP|" + Application.Current.FindResource("str_Metafile").ToString() + "(*.WMF;*.EMF)|*.WMF;*.EMF|JPEG(*.JPG)|*.JPG|TIFF(*.TIF)|*.TIF|PNG(*.PNG)|*.PNG";
            openFileDialog.FileName = String.Empty;
            openFileDialog.FilterIndex = 1;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            openFileDialog.RestoreDirectory = true;
            openFileDialog.DefaultExt = "BMP";
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
            // Only Cancel stops here; any other result goes on with the chosen file name.
            if (result == System.Windows.Forms.DialogResult.Cancel) return;
            string filePath = openFileDialog.FileName;
            SetInsertImage(filePath, ControlNameEnum.photo.ToString(),false);
        }

        /// <summary>
        /// This menu entry reuses the auto-text button's handler and passes on the same sender and
        /// arguments.
        /// </summary>
        private void MI_SetText_Click(object sender, RoutedEventArgs e)
        {
            btn_SetAutoText_Click(sender, e);
        }

        /// <summary>
        /// 设置控件可拖动
        /// </summary>
        private void SetDrag()
        {
            // Walks every child of the print grid and hooks drag and focus handlers. A control
            // added later gets them only when SetDrag runs again, as GetBarCodeNew does after
            // adding a barcode.
            Grid currentGrid = GetPrintGrid();
            foreach (var item in currentGrid.Children)
            {
                // Buttons, text boxes, rich text boxes and borders mark mouse events as handled
                // themselves, so their handlers are added with handledEventsToo set to true. Other
                // children use plain subscriptions, except that their button-down handler also
                // receives handled events when the child's name contains the text control marker.
                if (item is Button || item is TextBox || item is RichTextBox || item is Border)
                {
                    (item as UIElement).AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Element_MouseLeftButtonDown), true);
                    (item as UIElement).AddHandler(UIElement.MouseMoveEvent, new System.Windows.Input.MouseEventHandler(Element_MouseMove), true);
                    (item as UIElement).AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(Element_MouseLeftButtonUp), true);
                    (item as UIElement).GotFocus += Element_GotFocus;
                    (item as UIElement).LostFocus += Element_LostFocus;
                }
                else
                {
                    (item as UIElement).MouseMove += Element_MouseMove;
                    //文本里的TextBox先处理了鼠标按下，文本需接收已处理的事件才能拖动
                    (item as UIElement).AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Element_MouseLeftButtonDown), (item as FrameworkElement).Name.Contains(ControlNameEnum.text.ToString()));
                    (item as UIElement).MouseLeftButtonUp += Element_MouseLeftButtonUp;
                    (item as UIElement).GotFocus += Element_GotFocus;
                }               
            }
        }

        /// <summary>
        /// Resets the border of a text box or rich text box to 1 when it loses focus.
        /// SetCurrentValue changes the value without removing a binding or style setter on the
        /// property.
        /// </summary>
        private void Element_LostFocus(object sender, RoutedEventArgs e)
        {
            UIElement ui = sender as UIElement;
            if(ui is TextBox || ui is RichTextBox)
            {
                ui.SetCurrentValue(Border.BorderThicknessProperty, new Thickness(1));
            }            
        }

        /// <summary>
        /// When a text box or rich text box gets focus, SetAlignmentTag first resets every rich
        /// text box's Tag, and then the focused one is marked. The focused box holds the integer 1,
        /// while the others hold the string "0".
        /// </summary>
        private void Element_GotFocus(object sender, RoutedEventArgs e)
        {
            UIElement ui = sender as UIElement;
            if (ui is TextBox || ui is RichTextBox)
            {
                ui.SetCurrentValue(Border.BorderThicknessProperty, new Thickness(1, 1, 1, 1));
                SetAlignmentTag();
                RichTextBox rtb = ui as RichTextBox;
                if (rtb != null) rtb.Tag = 1;
            }           
        }

        /// <summary>
        /// Looks only one level down: at rich text boxes inside a Grid that is a direct child of
        /// the tab's grid. The casts expect the selected tab to hold a ScrollViewer whose content
        /// is a Grid, and they throw otherwise.
        /// </summary>
        private void SetAlignmentTag()
        {
            TabControlWithClose.UCTabItemWithClose item = (TabControlWithClose.UCTabItemWithClose)tabControl_1.SelectedItem;
            if (item != null)
            {
                ScrollViewer scrollViewer = (ScrollViewer)item.Content;
                Grid grid = (Grid)scrollViewer.Content;
                foreach (var itm in grid.Children)
                {
                    if (itm is Grid)
                    {
                        Grid gd = (Grid)itm;
                        foreach (var gditm in gd.Children)
                        {
                            if (gditm is RichTextBox)
                            {
                                RichTextBox rtb = (RichTextBox)gditm;
                                rtb.Tag = "0";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 控件拖动
        /// </summary>
        private void Element_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Runs only between Element_MouseLeftButtonDown and Element_MouseLeftButtonUp, while
            // isDragDropInEffect is set.
            if (this.isDragDropInEffect)
            {
                // Mouse positions are in window pixels, and dividing by the slider's zoom factor
                // times ScreenZoom turns them into design units. A factor of 2 and a 20-pixel move
                // shift the control by 10.
                double sliderPercent = sliderDic[Convert.ToInt32(slider.Value)];
                sliderPercent *= ScreenZoom;
                FrameworkElement fElement = sender as FrameworkElement;
                // moveX and moveY are the step since the previous move event and are applied to
                // the other selected controls; x and y are the dragged control's new left and top.
                double moveX = (e.GetPosition(this).X / sliderPercent) - (this.pos.X / sliderPercent);
                double moveY = (e.GetPosition(this).Y / sliderPercent) - (this.pos.Y / sliderPercent);
                double x = e.GetPosition(this).X / sliderPercent - (this.pos.X / sliderPercent) + fElement.Margin.Left;
                double y = e.GetPosition(this).Y / sliderPercent - (this.pos.Y / sliderPercent) + fElement.Margin.Top;
                double lableWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split('m')[0]);
                DPI dPI = new DPI();
                double maxContr = dPI.GetMmToPx(lableWidth);              
                // In horizontal layout the bottom margin is −maxContrSize and the right one 0 (−5
                // for a DockPanel); vertical layout swaps the two sides. With a fixed label length
                // (LableLenth enabled), both sides become −maxContrSize.
                if (isHorizontal)
                {
                    double y1 = -maxContrSize;
                    fElement.Margin = new Thickness(x, y, 0, y1);
                    if (fElement is DockPanel)
                    {
                        fElement.Margin = new Thickness(x, y, -5, y1);
                    }

                    if (LableLenth.IsEnabled)
                    {
                        double xx = -(tabControl_1.ActualWidth / 2);                      
                        fElement.Margin = new Thickness(x, y, -maxContrSize, -maxContrSize);
                    }
                }
                else
                {
                    double x1 = -maxContrSize;
                    fElement.Margin = new Thickness(x, y, x1, 0);
                    if (fElement is DockPanel)
                    {
                        fElement.Margin = new Thickness(x, y, x1, -5);
                    }

                    if (LableLenth.IsEnabled)
                    {
                        double yy = -(tabControl_1.ActualHeight / 2);
                        fElement.Margin = new Thickness(x, y, -maxContrSize,-maxContrSize);                      
                    }
                }

                // The reference point moves with each event, so each step is measured from the
                // last event and not from where the drag began.
                this.pos = e.GetPosition(this);
                Global.isEdit = true;
                // Every other selected control is shifted by the same step, which keeps its offset
                // from the dragged control. The dragged control is skipped by name because it has
                // already moved.
                if (checkAllList != null && checkAllList.Count > 0)
                {
                    Grid tGrid = GetPrintGrid();
                    foreach (string controlName in checkAllList)
                    {
                        FrameworkElement fe = tGrid.FindName(controlName) as FrameworkElement;
                        if (fe != null && !fe.Name.Equals(fElement.Name))
                        {
                            if (isHorizontal)
                            {
                                double y1 = -maxContrSize;
                                fe.Margin = new Thickness(moveX + fe.Margin.Left, moveY + fe.Margin.Top, -maxContrSize, -maxContrSize);
                            }
                            else
                            {
                                double x1 = -maxContrSize;
                                fe.Margin = new Thickness(moveX + fe.Margin.Left, moveY + fe.Margin.Top, x1, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取鼠标按下坐标及控件位置坐标
        /// </summary>
        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount 1 leaves out double clicks, and a Thumb holding the capture means a
            // resize handle is in use, so no drag starts then.
            if (e.ClickCount == 1 && !(Mouse.Captured is Thumb))//按在缩放手柄上时不拖动
            {
                FrameworkElement fElement = sender as FrameworkElement;
                // The starting margin is saved so the button-up handler can work out the total
                // move for undo.
                undoLeft = fElement.Margin.Left;
                undoTop = fElement.Margin.Top;
                this.pos = e.GetPosition(this);
                // Capturing the mouse keeps move and up events coming to this element even when
                // the pointer leaves it.
                fElement.CaptureMouse();
                this.isDragDropInEffect = true;
                fElement.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        /// <summary>
        /// 释放鼠标
        /// </summary>
        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Without an active drag, for example when the button went down on a resize handle,
            // the release is ignored.
            if (this.isDragDropInEffect)
            {
                if (checkAllList != null && checkAllList.Count > 0)
                {
                    List<RedoCommandInfoModel> listRedoCIM = new List<RedoCommandInfoModel>();
                    double moveX = 0;
                    double moveY = 0;
                    FrameworkElement fe = sender as FrameworkElement;
                    if (fe != null)
                    {
                        // Total move of the dragged control since the button went down.
                        moveX = fe.Margin.Left - undoLeft;
                        moveY = fe.Margin.Top - undoTop;
                        // When the dragged control is not part of a multi-selection, it is rounded
                        // and recorded first, and pushed as its own entry only if it moved on both
                        // axes.
                        if (!checkAllList.Contains(fe.Name)&&checkAllList.Count>1)
                        {
                            double left = Convert.ToInt32(fe.Margin.Left);
                            double top = Convert.ToInt32(fe.Margin.Top);
                            fe.Margin = new Thickness(left, top, fe.Margin.Right, fe.Margin.Bottom);

                            RedoCommandInfoModel redoCommandInfoModel = new RedoCommandInfoModel();
                            redoCommandInfoModel.ControlName = fe.Name;
                            redoCommandInfoModel.BeforeMoveX = fe.Margin.Left - moveX;
                            redoCommandInfoModel.BeforeMoveY = fe.Margin.Top - moveY;
                            listRedoCIM.Add(redoCommandInfoModel);
                            if (moveY != 0 && moveX != 0)
                            {
                                CommandStack.AddUndo(null, CommandTypes.ControlAlign, listRedoCIM);
                            }
                        }
                        fe.ReleaseMouseCapture();
                    }
                    Grid tGrid = GetPrintGrid();
                    foreach (string controlName in checkAllList)
                    {
                        FrameworkElement selectedElement = tGrid.FindName(controlName) as FrameworkElement;
                        if (selectedElement != null)
                        {
                            // Convert.ToInt32 rounds half to even, so 10.5 becomes 10 and 11.5
                            // becomes 12, and each selected control ends on whole units.
                            double left = Convert.ToInt32(selectedElement.Margin.Left);
                            double top = Convert.ToInt32(selectedElement.Margin.Top);
                            selectedElement.Margin = new Thickness(left, top, selectedElement.Margin.Right, selectedElement.Margin.Bottom);

                            RedoCommandInfoModel redoCommandInfoModel = new RedoCommandInfoModel();
                            redoCommandInfoModel.ControlName = selectedElement.Name;
                            // The position before the move is the rounded position minus the
                            // dragged control's total move: a rounded left of 120 with moveX 20
                            // gives 100.
                            redoCommandInfoModel.BeforeMoveX = selectedElement.Margin.Left - moveX;
                            redoCommandInfoModel.BeforeMoveY = selectedElement.Margin.Top - moveY;
                            listRedoCIM.Add(redoCommandInfoModel);
                            selectedElement.ReleaseMouseCapture();
                        }
                    }
                    // One ControlAlign entry covers all moved controls, so a single undo puts them
                    // all back. A drag with no net move adds nothing.
                    if (moveX != 0 || moveY != 0)
                    {
                         CommandStack.AddUndo(null, CommandTypes.ControlAlign, listRedoCIM);
                    }
                }
                else
                {
                    // With a single control, it is rounded to whole units, and a Move entry with
                    // the net offset is added only if it actually moved.
                    FrameworkElement fe = sender as FrameworkElement;
                    if (fe != null)
                    {
                        double left = Convert.ToInt32(fe.Margin.Left);
                        double top = Convert.ToInt32(fe.Margin.Top);
                        fe.Margin = new Thickness(left, top, fe.Margin.Right, fe.Margin.Bottom);
                    }
                    if (fe.Margin.Left - undoLeft != 0 || fe.Margin.Top - undoTop != 0)
                    {
                        CommandStack.AddUndo(fe, CommandTypes.Move, fe.Margin.Left - undoLeft, fe.Margin.Top - undoTop);
                    }
                    fe.ReleaseMouseCapture();
                }
                // Clearing the flag ends the drag, so later MouseMove events no longer move
                // anything.
                this.isDragDropInEffect = false;

            }
        }

        #endregion
    }
}
