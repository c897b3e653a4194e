/*
 * Sets up the main label-designer window and handles the controls that size the printed label. The
 * constructor fills the label-width choices, default font sizes and fonts. Window_Loaded then
 * either opens the template whose path is in Global.lblFilePath or starts a new one. The remaining
 * handlers turn user input into pixel sizes on the print grid, multiplying values by
 * Global.dpiPara and adjusting for the blank margin kept in dBlankPX and for isHorizontal. They
 * also keep the auto-length, fixed-length, black-label and continuous-label options mutually
 * consistent, and save the width choice to the application config.
 */
namespace RenviRo {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.IO.Ports;
    using System.Management;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Xceed.Wpf.Toolkit;
    using Cyveza.Common;
    using Application = System.Windows.Application;
    using Button = System.Windows.Controls.Button;
    using ListBox = System.Windows.Controls.ListBox;
    using ListView = System.Windows.Controls.ListView;
    using MenuItem = System.Windows.Controls.MenuItem;
    using MessageBox = System.Windows.Forms.MessageBox;
    using Point = System.Windows.Point;
    using KeyEventHandler = System.Windows.Input.KeyEventHandler;
    using Rectangle = System.Windows.Shapes.Rectangle;
    using Selector = System.Windows.Controls.Primitives.Selector;
    using System.Configuration;
    using System.Net.Http;
    using TorveRex;
    using System.Drawing.Imaging;
    public partial class MainWindow : Window {
        private const int WM_CLOSE = 0x10;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool EndDialog(IntPtr hDlg, int nResult);

        [DllImport("user32.dll")]
        private static extern int MessageBoxTimeout(IntPtr hwnd, string txt, string caption, int wtype, int wlange,
                                                   int dwtimeout);

        public System.IO.Ports.SerialPort serialPort;
        private double ScreenZoom = 1;

        private string SerialPortValue = "";
        private List<FontSizeModel> fsList = null;

        private bool isMissPaper = false;

        private bool isOpenLid = false;

        private bool isPrintComplete = true;
        private List<byte> byteSourceSP = new List<byte>();

        private bool bSelectRFID = true;
        private ushort vid = 0x483, pid = 0x5740;
        private USB.USBDevice _usbDevice = null;
        private bool isClose = false;
        private string checkControlName;
        private string checkRichTextBoxName = "";
        /// <summary>
        /// Maps each width label shown in cb_lableWidth to the number later passed to GetMmToPx as
        /// the minimum print-grid size. Every handler that indexes it with the selected value
        /// relies on it being built first, in the constructor.
        /// </summary>
        private Dictionary<string, int> lableDic = null;
        private Dictionary<int, double> sliderDic = null;
        public OwnerValue ownerValue = null;

        /// <summary>
        /// Default font sizes keyed by BarCodeType or PrintTable values cast to int.
        /// </summary>
        private Dictionary<int, int> lableDefaultFontSizeDic = null;


        private bool isHorizontal = true;

        private bool isShift = false;
        /// <summary>
        /// Blank margin in pixels, num_Blank value times Global.dpiPara, applied on both ends of
        /// the label's length axis.
        /// </summary>
        private double dBlankPX = 0;
        /// <summary>
        /// Margin on the label's other axis, used as top/bottom when horizontal and left/right when
        /// vertical.
        /// </summary>
        private double PaperMargin = 0;
        private List<string> checkAllList = null;

        private bool isUndo = false;
        private bool isDataGrid = false;

        /// <summary>
        /// Text file under the application folder read by GetLableWidth and replaced by
        /// SetLableWidth(string).
        /// </summary>
        private string Url = AppDomain.CurrentDomain.BaseDirectory + @"OtherTools\LableWidth.txt";
        private bool isKeyboard = false;

        private double maxContrSize = 40000;
        private int PasteNum = 0;

        double FontSizeScale = 1;
        Dictionary<string, TobaccoModel> tobaccoDic = null;

        string tobacc_name_controlname = "";
        string tobacc_subName_controlname = "";

        RFIDModel rfidModel = null;
        SelectByRCModel selectByRCModel = null;

        Dictionary<string, string> importDic = null;

        private string rtbLastText = "";
        private bool isDragDropInEffect = false;
        private Point pos = default(Point);
        private double undoLeft = 0;
        private double undoTop = 0;
        private bool isNewWord = false;
        private int oldRows = 0;
        private int newRow = 0;
        private int oldCol = 0;
        private int newCol = 0;
        private int x1 = 0;
        private int y1 = 0;
        private int x2 = 0;
        private int y2 = 0;
        private string isFirstPoint = "";
        private int px1 = 0;
        private int py1 = 0;
        private int px2 = 0;
        private int py2 = 0;
        private DataTable dtSource = null;
        private DataSet dsSource = null;
        private PrinterModel myPrinterModel = null;
        /// <summary>
        /// Captured when the window is constructed on the UI thread, so tasks scheduled on it run
        /// back on that thread.
        /// </summary>
        private readonly TaskScheduler _syncContextTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
        private int dgSelectIndex = 0;
        /// <summary>
        /// WQL event queries polling every 2 seconds for serial-port devices being added or
        /// removed.
        /// </summary>
        private string _insertPrinterSql = "SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_SerialPort' ";
        private string _removePrinterSql = "SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_SerialPort' ";

        /// <summary>
        /// Order matters here: SetLableWidth reads Global.printerInfoModel and must fill lableDic
        /// before any size handler runs.
        /// </summary>
        public MainWindow() {

            this.InitializeComponent();

            this.SetDpiDisplay();

            Global.QuinLanguage = ConfigurationManager.AppSettings[@"GlobalLanguage"];
            SetLableDefaultFontSize();
            SetFontFamily();
            SetFontSize();

            // Assigning SelectedIndex here raises SelectionChanged with no removed items, so the
            // startup selection is not written back to the config.
            SetLableWidth();

            setSliderDic();

            Association a = new Association();
            a.SelfCreateAssociation();
        }

        /// <summary>
        /// Starts device watching, then loads the template path given at startup or, if there is
        /// none, runs the New command as a first load.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            WatcherInit();
            if (!string.IsNullOrWhiteSpace(Global.lblFilePath)) {
                // dpiPara is forced to 8 before the template is parsed, so sizes read from the
                // file are scaled with that factor.
                Global.dpiPara = 8;
                this.OpenLbl();
                this.SetPrinter();
            }
            else {
                Global.isFirstLoad = true;
                this.btn_New_Click(sender, e);
            }
            lbl_Version.Content += "  v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
           
            // Registered with handledEventsToo set to true so these handlers still run when the
            // slider or combo box has already marked the event handled.
            slider.AddHandler(KeyDownEvent, new KeyEventHandler(slider_KeyDown), true);
            slider.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(slider_MouseLeftButtonUp), true);

            cb_FontSize.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(cb_FontSize_SelectionChanged), true);
            cb_FontFamily.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(cb_FontFamily_SelectionChanged), true);
        }

        /// <summary>
        /// 打开模板
        /// </summary>
        private void OpenLbl() {
            // The file bytes are Base64-encoded and then passed to Decode to get the template
            // JSON. An empty result silently loads nothing.
            try {
                SetImportLayout();
                String fileName = Global.lblFilePath;
                RenviRo.Tools.StringAndBinaryHelper sabhelper = new Tools.StringAndBinaryHelper();
                byte[] binfilebytes = sabhelper.File2Bytes(fileName);
                string filestr = Convert.ToBase64String(binfilebytes);
                string jsonStr = sabhelper.Decode(filestr);
                if (!string.IsNullOrEmpty(jsonStr)) {
                    SetJsonToControl(jsonStr, fileName, "");
                }
            }
            catch (Exception err) {
                 // Any failure while reading or applying the template is shown to the user and
                 // also written to the exception log with a prefix.
                 System.Windows.MessageBox.Show(err.Message);
                string sErr = ExceptionClass.GetExceptionMsg(err, "模板读取异常\r\n");
                ExceptionClass.WriteException(sErr);
            }
        }
    
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e) {
        }

        /// <summary>
        /// 设置DPI显示
        /// </summary>
        private void SetDpiDisplay() {
            // Shrinks the window if its scaled height exceeds the work area; e.g. height 900 at
            // scale 1.25 gives 1125, and with a 1040 work area the new height is 1040/1.25-30 =
            // 802.
            Size workarea = DPI.WorkingArea;
            float dpiVaule = DpiScale.Default.Scale;
            if (this.Height * dpiVaule > workarea.Height) {
                this.Height =  workarea.Height / dpiVaule-30;
            }
        }

        /// <summary>
        /// Builds the width list and restores the saved selection index from the LableWidth app
        /// setting.
        /// </summary>
        private void SetLableWidth() {
            lableDic = new Dictionary<string, int>();
            lableDic.Add("3.5mm", 30);
            lableDic.Add("6mm", 30);
            lableDic.Add("9mm", 33);
            lableDic.Add("12mm", 36);
            // Only the printer named P3000 adds the two wider entries, so the list has 4 or 6
            // items.
            if (Global.printerInfoModel.checkPrinterName != null)
            {
                if (Global.printerInfoModel.checkPrinterName.Equals("P3000"))
                {
                    lableDic.Add("18mm", 40);
                    lableDic.Add("24mm", 48);
                }
            }
            List<String> lKey = new List<string>();
            List<int> lValue = new List<int>();
            foreach (var o in lableDic) {
                lKey.Add(o.Key);
                lValue.Add(o.Value);
            }

            cb_lableWidth.ItemsSource = lKey;
            string tabWidthIndex = ConfigurationManager.AppSettings[@"LableWidth"];
            // -1 in the config means no saved choice and selects index 3, the "12mm" entry.
            if (tabWidthIndex =="-1") {
                tabWidthIndex = "3";
            }

            // Saved indexes beyond the list are clamped to the last item; e.g. a saved 5 with only
            // 4 entries selects index 3. A non-numeric setting makes Convert.ToInt32 throw.
            if (Convert.ToInt32(tabWidthIndex) > lableDic.Count - 1) {

                cb_lableWidth.SelectedIndex = lableDic.Count - 1;
            }
            else {

                cb_lableWidth.SelectedIndex =
                    Convert.ToInt32(tabWidthIndex);

            }
        }

        /// <summary>
        /// Dictionary.Add throws if two of these enum values cast to the same int, so the
        /// BarCodeType and PrintTable values must not overlap.
        /// </summary>
        private void SetLableDefaultFontSize() {
            lableDefaultFontSizeDic = new Dictionary<int, int>();
            lableDefaultFontSizeDic.Add((int) BarCodeType.TTF_128, 8);
            lableDefaultFontSizeDic.Add((int) BarCodeType.TTF_128_H, 12);
            lableDefaultFontSizeDic.Add((int) BarCodeType.QRCODE, 20);
            lableDefaultFontSizeDic.Add((int) BarCodeType.PDF417, 28);
            lableDefaultFontSizeDic.Add((int) BarCodeType.DATAMATRIX, 48);
            lableDefaultFontSizeDic.Add((int) BarCodeType.MAXICODE, 64);

            lableDefaultFontSizeDic.Add((int)PrintTable.PrintTableSingleColumn, 10);
            lableDefaultFontSizeDic.Add((int)PrintTable.PrintTableDoubleColumn, 10);
            lableDefaultFontSizeDic.Add((int)PrintTable.PrintTableMultipleColumn, 10);
        }

        private void cb_lableWidth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null while no item is selected, e.g. while ItemsSource is being
            // replaced.
            if (cb_lableWidth.SelectedValue ==null)
            {
                return;
            }

            // Only a change away from a previous item is saved; the first selection made at
            // startup has no removed items.
            if (e.RemovedItems.Count>0)
            {
                string selectValue = cb_lableWidth.SelectedValue.ToString();

                SetPrintGridSize(selectValue);

                System.Configuration.Configuration cfa =
                    ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                // The LableWidth key must already exist in the exe config, otherwise the indexer
                // returns null and this line throws.
                cfa.AppSettings.Settings["LableWidth"].Value = cb_lableWidth.SelectedIndex.ToString();

                cfa.Save();
                // Without the refresh, later reads of ConfigurationManager.AppSettings would still
                // return the cached old value.
                ConfigurationManager.RefreshSection("appSettings");


            }

        }

        /// <summary>
        /// Returns the whole file text; the file must exist or StreamReader throws.
        /// </summary>
        public string GetLableWidth() {

            StreamReader sr = new StreamReader(Url, Encoding.UTF8);
            string LableWidth = sr.ReadToEnd();
            sr.Close();
            return LableWidth;
        }

        private void SetLableWidth(string selectIndex) {

            StreamReader sr = new StreamReader(Url, Encoding.UTF8);
            string LableWidth = sr.ReadToEnd();
            sr.Close();
            LableWidth = selectIndex;
            // Overwrites the file with selectIndex only, using Encoding.Default; the text read
            // before is not kept.
            StreamWriter sw = new StreamWriter(Url, false, Encoding.Default);
            sw.Write(LableWidth);
            sw.Close();

        }


       

        /// <summary>
        /// 根据长度设置标签单位大小
        /// </summary>
        private void SetPrintGridSize(string txt)
        {
            SetLableOrient();
        }

        private void num_Blank_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            double dOldBlankPX = dBlankPX;
            // A cleared up-down box is put back to its previous value so the arithmetic below has
            // a number.
            if (num_Blank.Value == null) {
                num_Blank.Value = (int) e.OldValue;
            }
            // E.g. a blank of 2 with dpiPara 8 gives 16 pixels.
            dBlankPX = num_Blank.Value.Value * Global.dpiPara;

            Grid printPreviewGrid = this.GetPrintPreviewGrid();
            if (printPreviewGrid != null) {
                Rectangle targetRactangle = null;
                Grid targetGrid = null;
                // The last Rectangle and the last Grid among the preview's children are used. Both
                // must exist, or the margin assignments below throw.
                foreach (FrameworkElement child in printPreviewGrid.Children) {
                    if (child is Rectangle) {
                        targetRactangle = child as Rectangle;
                    }
                    if (child is Grid) {
                        targetGrid = child as Grid;
                    }
                }
                // The outline rectangle's margins are 1 pixel smaller than the grid's on every
                // side, so it sits just outside the label area.
                if (isHorizontal) {
                    //设置 横纸边距
                    targetRactangle.Margin = new System.Windows.Thickness(dBlankPX - 1, PaperMargin - 1, dBlankPX - 1,
                                                                          PaperMargin - 1);
                    targetGrid.Margin = new System.Windows.Thickness(dBlankPX,
                                                                     PaperMargin, dBlankPX, PaperMargin);
                    if (LableLenth.IsEnabled) {
                        Grid grid = targetGrid.Children[0] as Grid;
                        // The fixed length covers the label including both blanks; e.g. length 50,
                        // dpiPara 8, blank 16 gives 400-32 = 368 pixels of content.
                        grid.Width = LableLenth.Value.Value * Global.dpiPara - dBlankPX * 2;
                        grid.MinWidth = 10;

                    }
                    else {
                        // In auto mode the displayed length follows the blank instead: raising the
                        // blank from 2 to 3 adds (3-2)*2 = 2, one for each end.
                        LableLenth.Value = LableLenth.Value - ((int) e.OldValue - num_Blank.Value) * 2;
                    }
                }
                else {
                    // Vertical labels use the same rules with width and height swapped.
                    targetRactangle.Margin = new System.Windows.Thickness(PaperMargin - 1, dBlankPX - 1, PaperMargin - 1,
                                                                          dBlankPX - 1);
                    targetGrid.Margin = new System.Windows.Thickness(PaperMargin,
                                                                     dBlankPX, PaperMargin, dBlankPX);
                    if (LableLenth.IsEnabled) {
                        Grid grid = targetGrid.Children[0] as Grid;
                        grid.Height = LableLenth.Value.Value * Global.dpiPara - dBlankPX * 2;
                        grid.MinHeight = 10;
                    }
                    else {
                        LableLenth.Value = LableLenth.Value - ((int) e.OldValue - num_Blank.Value) * 2;
                    }
                }
            }
        }

        
        private void LableLenth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            // Fixed-length mode sets both the size and the minimum size from the typed length,
            // with the blanks subtracted.
            if (LableLenth.IsEnabled) {
                DPI dpi = new DPI();
                float dpix = dpi.Dpi_x;
                if (this.LableLenth.Value == null) {
                    this.LableLenth.Value = (double)e.OldValue;
                }
                double lableLength = this.LableLenth.Value.Value;
               
                double lableLengthPX = lableLength * Global.dpiPara;
                
                Grid printbackGrid = this.GetPrintGrid();
                if (printbackGrid != null) {
                    Grid printPreviewGrid = printbackGrid.Parent as Grid;
                    int lableWidth = lableDic[cb_lableWidth.SelectedValue.ToString()];
                    if (isHorizontal) {

                        // If the blanks use up the whole length, one dpiPara unit is used instead;
                        // e.g. length 3, dpiPara 8 and blank 16 give 24-32 < 0, so 8.
                        printbackGrid.Width = lableLengthPX - dBlankPX * 2 > 0 ? lableLengthPX - dBlankPX * 2 : 1 * Global.dpiPara;
                        printbackGrid.MinWidth = lableLengthPX - dBlankPX * 2 > 0 ? lableLengthPX - dBlankPX * 2 : 1 * Global.dpiPara;
                    }
                    else {

                        printbackGrid.Height = lableLengthPX - dBlankPX * 2 > 0 ? lableLengthPX - dBlankPX * 2 : 1 * Global.dpiPara;
                        printbackGrid.MinHeight = lableLengthPX - dBlankPX * 2 > 0 ? lableLengthPX - dBlankPX * 2 : 1 * Global.dpiPara;
                    }
                }

            }
            else {
                // Auto mode only sets minimums and lets the content size the grid.
                DPI dpi = new DPI();
                Grid printbackGrid = this.GetPrintGrid();
                if (printbackGrid != null) {
                    Grid printPreviewGrid = printbackGrid.Parent as Grid;
                    int lableWidth = lableDic[cb_lableWidth.SelectedValue.ToString()];
                    if (isHorizontal) {

                        printbackGrid.MinWidth = 24 * Global.dpiPara;
                        // The print grid's parent must be a Grid, or printPreviewGrid is null and
                        // this throws.
                        printPreviewGrid.MinWidth = 1 * Global.dpiPara;
                    }
                    else {

                        printbackGrid.MinHeight = 24 * Global.dpiPara;
                        printPreviewGrid.MinHeight = 1 * Global.dpiPara;
                    }
                }
            }
        }

        /// <summary>
        /// Switches to auto length: the length box is disabled and the fixed-length option is
        /// cleared.
        /// </summary>
        private void cb_Auto_Checked(object sender, RoutedEventArgs e) {
            cb_Auto.IsChecked = true;
            LableLenth.IsEnabled = false;
            // The other check box can still be null while XAML is loading, because this handler
            // may run before later elements are assigned.
            if (cb_FixedLength != null) {
                cb_FixedLength.IsChecked = false;
            }
            Grid printbackGrid = this.GetPrintGrid();
            if (printbackGrid != null) {
                DPI dpi = new DPI();
                int lableWidth = lableDic[cb_lableWidth.SelectedValue.ToString()];
                if (isHorizontal) {
                    // NaN restores automatic sizing, so the grid grows with its content.
                    printbackGrid.Width = double.NaN;

                    // The minimum comes from lableDic, e.g. "12mm" maps to 36, converted by
                    // GetMmToPx.
                    printbackGrid.MinWidth = dpi.GetMmToPx(lableWidth);
                }
                else {
                    printbackGrid.Height = double.NaN;

                    printbackGrid.MinHeight = dpi.GetMmToPx(lableWidth);
                }
            }
        }
        /// <summary>
        /// Switches to fixed length and clears auto length.
        /// </summary>
        private void cb_FixedLength_Checked(object sender, RoutedEventArgs e) {
            cb_FixedLength.IsChecked = true;
            LableLenth.IsEnabled = true;
            if (cb_Auto != null) {
                cb_Auto.IsChecked = false;
            }
            Grid printbackGrid = this.GetPrintGrid();
            if (printbackGrid != null) {
                DPI dpi = new DPI();
                float dpix = dpi.Dpi_x;
                double lableLength = this.LableLenth.Value.Value;
                double lableLengthPX = lableLength * dpix / 25.4;
                int lableWidth = lableDic[cb_lableWidth.SelectedValue.ToString()];
                if (isHorizontal) {
                    // The size the grid currently renders at becomes its fixed size, so switching
                    // modes does not change how the label looks.
                    printbackGrid.Width =printbackGrid.ActualWidth;
                    printbackGrid.MinWidth = dpi.GetMmToPx(10);
                }
                else {
                    printbackGrid.Height = printbackGrid.ActualHeight;
                    // Unlike the horizontal branch, this minimum is 10 raw units, not converted
                    // with GetMmToPx.
                    printbackGrid.MinHeight = 10;
                }
            }
        }
        
        #region 底纹处理

        /// <summary>
        /// A black label forces fixed-length mode and cannot be combined with a continuous label.
        /// </summary>
        private void cb_BlackLabel_Checked(object sender, RoutedEventArgs e) {
            cb_FixedLength.IsChecked = true;
            LableLenth.IsEnabled = true;
            if (cb_Auto != null) {
                cb_Auto.IsChecked = false;
            }
            cb_ContinuationLabel.IsChecked = false;
        }

        private void cb_BlackLabel_Unchecked(object sender, RoutedEventArgs e) {
        }
        #endregion

        #region 换行处理

        /// <summary>
        /// A continuous label forces auto length and clears both fixed length and black label.
        /// </summary>
        private void cb_ContinuationLabel_Checked(object sender, RoutedEventArgs e) {
            cb_Auto.IsChecked = true;
            LableLenth.IsEnabled = false;
            if (cb_FixedLength != null) {
                cb_FixedLength.IsChecked = false;
            }
            cb_BlackLabel.IsChecked = false;
        }

        private void cb_ContinuationLabel_Unchecked(object sender, RoutedEventArgs e) {
          
            // Turning off continuous labels resets the printer's paper spacing to 0.
            Global.printerInfoModel.PaperSpacing = 0;
        }


        #endregion
    }
}
