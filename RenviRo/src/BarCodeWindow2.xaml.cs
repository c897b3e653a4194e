/*
 * Edits the settings of one barcode element and hands them back as a TorveRex.BarCodeModel. The
 * user picks one of eight symbologies, enters content or keeps the column binding (which locks the
 * text box), and sets text alignment, size, rotation, position and guide-line flags. The
 * parameterless constructor opens with EAN-13 selected and no model. The other constructor loads
 * an existing model, turning stored lengths back into display units through Global.dpiPara, dBlank
 * and paperMargin. Each type change resets per-type defaults, swaps the preview and sets
 * inputMaxLength, which the key and paste filters enforce with isNumberic. Submit checks minimum
 * lengths, computes a per-type CreaterWidth, converts positions back and raises TransfEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

using System.Drawing;
using ZXing;
using ZXing.Common;
using System.Drawing.Imaging;

namespace RenviRo
{
    /// <summary>
    /// Interaction logic for BarCodeWindow2.xaml
    /// </summary>
    public partial class BarCodeWindow2 : Window
    {

        /// <summary>
        /// Null in create mode until btn_submit_Click builds one; in edit mode it is the caller's
        /// model, which submit updates directly before raising TransfEvent.
        /// </summary>
        TorveRex.BarCodeModel barModel;
        /// <summary>
        /// Read from the model in edit mode; submit does not write it back.
        /// </summary>
        private bool isAgain = false;
        // 原来的图片名字
        private string preImageName = "";
        /// <summary>
        /// Set by btn_submit_Click to the BarCode folder under the application base directory; both
        /// image helpers build file names from it, so it is empty until submit has run.
        /// </summary>
        private string strBarCodeFilePath = "";

        /// <summary>
        /// Keys 0–7 are added in index order, so a ComboBox SelectedIndex always equals its Key;
        /// this is why the code mixes SelectedIndex and SelectedValue.ToString() comparisons
        /// freely.
        /// </summary>
        Dictionary<int, string> codeTypeDic = null;
        Dictionary<string, string> codeSizeDic = null;

        /// <summary>
        /// Maximum content length for the current type, kept by cb_type_SelectionChanged; the
        /// default 12 matches EAN-13, the type selected at start-up.
        /// </summary>
        private int inputMaxLength = 12;   //默认输入条码长度设置为12
        /// <summary>
        /// Raised once by btn_submit_Click with the filled model, just before the window closes.
        /// </summary>
        public event TransfDelegate TransfEvent;
        //新增不带参数的构造方法，用于新增打印条码信息
        public BarCodeWindow2()
        {
            // In create mode the position tab stays hidden and position fields keep their XAML
            // defaults, so submit converts whatever those defaults are.
            InitializeComponent();
            tab_point.Visibility = Visibility.Collapsed;
            grid_Code.Visibility = Visibility.Collapsed; //贝码先隐藏设置
            setBarCodeType();


            // Applies the guide-line and alignment defaults for the type that setBarCodeType just
            // selected (EAN-13).
            ShowProperty();
        }
        //构造方法2，用于对已经设置条码的值进行编辑修改
        public BarCodeWindow2(TorveRex.BarCodeModel _barModel)
        {
            InitializeComponent();

            tab_point.Visibility = Visibility.Visible;
            // Runs while barModel is still null, so selecting the default type here cannot clear
            // any content.
            setBarCodeType();
            barModel = _barModel;
            ShowProperty();
            // The stored BarType is used directly as a list index, which works because keys equal
            // indices; any selection change resets defaults through ShowProperty, so every flag,
            // alignment and the content below is applied after this line to win over those
            // defaults.
            cb_type.SelectedIndex = barModel.BarType;
            if (barModel.BarType.Equals(6))
            {
                grid_Code.Visibility = Visibility.Visible;
            }
            else
            {
                grid_Code.Visibility = Visibility.Collapsed;
            }

            // These stored flags override the defaults ShowProperty just applied for the type.
            cb_showArrow.IsChecked = barModel.showArrow;
            cb_showAsterisk.IsChecked = barModel.showAsterisk;
            cb_showLoneline.IsChecked = barModel.showLongline;

            if (barModel.DisplayText)
            {
                cb_ShowWord.IsChecked = true;
                // textAlign codes: "0" left, "1" center, "2" right, "3" the rb_align option; any
                // other value leaves the default radio from ShowProperty.
                if (barModel.textAlign.Equals("0"))
                {
                    rb_left.IsChecked = true;
                }
                else if (barModel.textAlign.Equals("1"))
                {
                    rb_center.IsChecked = true;
                }
                else if (barModel.textAlign.Equals("2"))
                {
                    rb_right.IsChecked = true;
                }
                else if (barModel.textAlign.Equals("3"))
                {
                    rb_align.IsChecked = true;
                }
                grid_Align.Visibility = Visibility.Visible;
            }
            else
            {
                cb_ShowWord.IsChecked = false;
                grid_Align.Visibility = Visibility.Collapsed;
            }
            string contentStr = barModel.Content;

            // BarWidth 0, 1 or 2 drives both the size ComboBox and the matching size radio; other
            // values select no radio.
            cb_width.SelectedIndex = barModel.BarWidth;

            if (barModel.BarWidth == 0)
            {
                rb_size0.IsChecked = true;
            }
            else if (barModel.BarWidth == 1)
            {
                rb_size1.IsChecked = true;
            }
            else if (barModel.BarWidth == 2)
            {
                rb_size2.IsChecked = true;
            }


            // Set after the type selection so the clearing done on type change cannot erase the
            // loaded content.
            txt_content.Text = contentStr;
            // A non-empty colName means the content comes from a data column, so manual editing is
            // disabled; submit also skips its empty and length checks in that case.
            if (!string.IsNullOrEmpty(barModel.colName))
            {
                txt_content.IsEnabled = false;
            }

            preImageName = barModel.PreImageName;
            isAgain = barModel.IsAgain;

            // Stored lengths are in device units; dividing by Global.dpiPara gives the values
            // shown in the up-down controls, and submit multiplies back.
            wz_height.Value = Convert.ToDouble(barModel.Elength / Global.dpiPara);
            wz_width.Value = Convert.ToDouble(barModel.Wlength / Global.dpiPara);

            // The margin added to each axis depends on orientation: horizontal layouts add dBlank
            // across and paperMargin down, vertical layouts swap them. Example with dpiPara 8,
            // dBlank 16, Hlength 80: shown value (80+16)/8 = 12; submit gives 12*8-16 = 80 again.
            if (barModel.isHorizontal)
            {
                wz_horizontal.Value = (barModel.Hlength + barModel.dBlank) / Global.dpiPara;
                wz_Vertical.Value = (barModel.Vlength + barModel.paperMargin) / Global.dpiPara;
            }
            else
            {
                wz_horizontal.Value = (barModel.Hlength + barModel.paperMargin) / Global.dpiPara;
                wz_Vertical.Value = (barModel.Vlength + barModel.dBlank) / Global.dpiPara;
            }

            // Only the four right angles select a radio; any other stored angle leaves all
            // rotation radios as they were.
            int rotate = (int)barModel.Rotate;
            if (rotate == 0) rb_0.IsChecked = true;
            else if (rotate == 90) rb_90.IsChecked = true;
            else if (rotate == 180) rb_180.IsChecked = true;
            else if (rotate == 270) rb_270.IsChecked = true;
        }

        /// <summary>
        /// Resets guide-line visibility, the long-line default and text alignment for the selected
        /// type, discarding earlier user choices: EAN types (0,1) offer arrow and long line, CODE39
        /// (2) offers the asterisk and centers text, UPC types (4,5) offer only the long line, the
        /// rest offer none.
        /// </summary>
        private void ShowProperty()
        {
            if (cb_type.SelectedIndex == 1 || cb_type.SelectedIndex == 0)
            {
                cb_showArrow.Visibility = Visibility.Visible;
                cb_showLoneline.Visibility = Visibility.Visible;
                cb_showAsterisk.Visibility = Visibility.Collapsed;
                // Long line is ticked by default for EAN; the arrow stays available because the
                // arrow option is tied to the long line (see cb_showArrow_Checked and
                // cb_showLoneline_Unchecked).
                cb_showLoneline.IsChecked = true;

                rb_align.IsChecked = true;
            }
            else if (cb_type.SelectedIndex == 2)
            {
                cb_showAsterisk.Visibility = Visibility.Visible;
                cb_showArrow.Visibility = Visibility.Collapsed;
                cb_showLoneline.Visibility = Visibility.Collapsed;
                cb_showLoneline.IsChecked = false;

                rb_center.IsChecked = true;
            }
            else if (cb_type.SelectedIndex == 4 || cb_type.SelectedIndex == 5)
            {
                cb_showArrow.Visibility = Visibility.Collapsed;
                cb_showLoneline.Visibility = Visibility.Visible;
                cb_showAsterisk.Visibility = Visibility.Collapsed;
                cb_showLoneline.IsChecked = true;

                rb_align.IsChecked = true;
            }
            else
            {
                cb_showArrow.Visibility = Visibility.Collapsed;
                cb_showLoneline.Visibility = Visibility.Collapsed;
                cb_showAsterisk.Visibility = Visibility.Collapsed;

                rb_center.IsChecked = true;
            }
        }

        /// <summary>
        /// Runs once the window has a native handle, the earliest point where window-level handle
        /// work can be done.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }
        /// <summary>
        /// 设置条码种类，并添加到下拉框里面
        /// </summary>
        private void setBarCodeType()
        {
            // Rebuilt on each call; the order of Add calls defines both the key and the list index
            // of every type.
            codeTypeDic = new Dictionary<int, string>();


            codeTypeDic.Add(0, "EAN-8");
            codeTypeDic.Add(1, "EAN-13");
            codeTypeDic.Add(2, "CODE39");
            codeTypeDic.Add(3, "CODE128");
            codeTypeDic.Add(4, "UPC-A");
            codeTypeDic.Add(5, "UPC-E");
            codeTypeDic.Add(6, "CODABAR");
            codeTypeDic.Add(7, "ITF");

            cb_type.ItemsSource = codeTypeDic;
            cb_type.SelectedValuePath = "Key";
            cb_type.DisplayMemberPath = "Value";
            // Selecting EAN-13 here raises the selection-change logic, which sets inputMaxLength
            // and the hint texts for it.
            cb_type.SelectedIndex = 1;
        }

        private void setBarCodeSize()
        {
            // Keys "0"–"2" are the size levels stored as BarWidth; the values are the small,
            // medium and large labels that SetBarCodeWidth compares against.
            codeSizeDic = new Dictionary<string, string>();
            codeSizeDic.Add("0", "小");
            codeSizeDic.Add("1", "中");
            codeSizeDic.Add("2", "大");
            cb_width.ItemsSource = codeSizeDic;
            cb_width.SelectedValuePath = "Key";
            cb_width.DisplayMemberPath = "Value";
            cb_width.SelectedIndex = 0;
        }
        /// <summary>
        /// 下拉框选择事件
        /// 根据条码选择不同类型，显示对应的默认条码名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hidden on each change and shown again only in the CODABAR branch below, so the
            // start/stop selector is visible just for that type.
            grid_Code.Visibility = Visibility.Collapsed;
            SetBarCodePreviewImage(cb_type.SelectedIndex);
            ShowProperty();
            string str_CheckBits = Application.Current.FindResource("str_CheckDigits").ToString();

            // In edit mode, content typed by hand is cleared because it may not fit the new
            // symbology; column-bound content is kept.
            if (barModel != null && string.IsNullOrEmpty(barModel.colName))
            {
                txt_content.Text = "";
            }
            // Each branch sets the length limit and the hint shown to the user; "+ 1" marks types
            // whose final check digit is not typed. Example: EAN-8 allows 7 typed digits, shown as
            // "7 + 1(...)" with the localized check-digit word.
            if (cb_type.SelectedValue.ToString().Equals("0"))
            {
                inputMaxLength = 7;
                tb_number.Text = inputMaxLength.ToString() + " + 1("+ str_CheckBits + ")";
                tb_str.Text = "0-9";
            }
            else if (cb_type.SelectedValue.ToString().Equals("1"))
            {
                inputMaxLength = 12;
                tb_number.Text = inputMaxLength.ToString() + " + 1(" + str_CheckBits + ")";
                tb_str.Text = "0-9";
            }
            else if (cb_type.SelectedValue.ToString().Equals("2"))
            {
                // CODE39 and CODE128 allow up to 128 characters; CODE128's hint is a localized
                // resource because any character passes isNumberic for it.
                inputMaxLength = 128;
                tb_number.Text = inputMaxLength.ToString();
                tb_str.Text = "0-9 A-Z $ / % + - . " + Application.Current.FindResource("str_Space").ToString();
            }
            else if (cb_type.SelectedValue.ToString().Equals("3"))
            {
                inputMaxLength = 128;
                tb_number.Text = inputMaxLength.ToString();
                tb_str.Text = Application.Current.FindResource("str_ASCII").ToString();
            }
            else if (cb_type.SelectedValue.ToString().Equals("4"))
            {
                inputMaxLength = 11;
                tb_number.Text = inputMaxLength.ToString() + " + 1(" + str_CheckBits + ")";
                tb_str.Text = "0-9";
            }
            else if (cb_type.SelectedValue.ToString().Equals("5"))
            {
                inputMaxLength = 6;
                tb_number.Text = inputMaxLength.ToString() + " + 1(" + str_CheckBits + ")";
                tb_str.Text = "0-9";
            }
            else if (cb_type.SelectedValue.ToString().Equals("6"))
            {
                inputMaxLength = 126;
                grid_Code.Visibility = Visibility.Visible;
                tb_number.Text = inputMaxLength.ToString();
                tb_str.Text = "0-9 $ / : + - .";
            }
            else if (cb_type.SelectedValue.ToString().Equals("7"))
            {
                inputMaxLength = 126;
                tb_number.Text = inputMaxLength.ToString();
                tb_str.Text = "0-9";
            }
            else if (cb_type.SelectedValue.ToString().Equals("9"))
            {
                inputMaxLength = 13;
                tb_number.Text = inputMaxLength.ToString();
            }
        }

        /// <summary>
        /// Maps the list index to an image name without hyphens (e.g. index 4 gives "UPCA") and
        /// loads it from the application's Image/BarcodeImage resources; an index outside 0–7, such
        /// as -1 with nothing selected, falls back to the CODE128 image.
        /// </summary>
        private void SetBarCodePreviewImage(int selectIndex)
        {
            string typeName = "CODE128";
            switch (selectIndex)
            {
                case 0:
                    typeName = "EAN8";
                    break;
                case 1:
                    typeName = "EAN13";
                    break;
                case 2:
                    typeName = "CODE39";
                    break;
                case 3:
                    typeName = "CODE128";
                    break;
                case 4:
                    typeName = "UPCA";
                    break;
                case 5:
                    typeName = "UPCE";
                    break;
                case 6:
                    typeName = "CODABAR";
                    break;
                case 7:
                    typeName = "ITF";
                    break;
            }
            // A pack URI resolves to a resource compiled into the application, so each PNG must
            // exist under that folder or EndInit fails.
            string codeType = @"pack://application:,,,/Image/BarcodeImage/" + typeName + ".png";

            BitmapImage bit = new BitmapImage();
            bit.BeginInit();
            bit.UriSource = new Uri(codeType);
            bit.EndInit();
            img_Preview.Source = bit;
        }


        /// <summary>
        /// 复制事件，判断复制的内容是否是数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_content_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only plain-string clipboard data is accepted; any other format cancels the paste.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String str = (String)e.DataObject.GetData(typeof(String));
                // isPast true also rejects strings longer than inputMaxLength; only the pasted
                // text's own length is compared, not the length after insertion.
                if (!isNumberic(str, true))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        /// <summary>
        /// 判断按下键盘键是不是空格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_content_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space is filtered at key level, and only CODE39 (value "2") lets it through, in line
            // with the whitespace allowance in isNumberic.
            if (!cb_type.SelectedValue.ToString().Equals("2"))
            {
                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// 判断输入内容是不是数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_content_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {

            TextBox tb = (TextBox)sender;
            // Input is blocked when the character is not allowed for the type or the box is
            // already at inputMaxLength, but only while no non-whitespace text is selected, since
            // typing then replaces the selection. Example: EAN-13 with 12 digits typed blocks a
            // 13th key.
            if ((!isNumberic(e.Text, false) || tb.Text.Length >= inputMaxLength) && string.IsNullOrWhiteSpace(tb.SelectedText))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }


        /// <summary>
        /// 判断输入内容是不是符合规定条码规则
        /// </summary>
        /// <param name="_string"></param>
        /// <param name="isPast">区分是通过粘贴获取内容还是通过键盘输入</param>
        /// <returns></returns>
        public bool isNumberic(string _string, bool isPast)
        {
            // Empty or null input is rejected, so an empty paste is cancelled.
            if (_string == null || _string == "")
                return false;
            if (isPast)
            {
                if (_string.Length > inputMaxLength)
                {
                    return false;
                }
            }
            // Each character is checked against the current type: digits only for EAN-8, EAN-13,
            // UPC-A, UPC-E and ITF; digits, uppercase letters, whitespace and $ + - % / . for
            // CODE39; digits and $ : + - % / . for CODABAR. CODE128 and any other value accept
            // every character.
            foreach (char c in _string)
            {
                if (cb_type.SelectedValue.ToString().Equals("0") || cb_type.SelectedValue.ToString().Equals("1") || cb_type.SelectedValue.ToString().Equals("4") || cb_type.SelectedValue.ToString().Equals("5") || cb_type.SelectedValue.ToString().Equals("7"))
                {
                    if (!char.IsDigit(c))
                        return false;
                }
                else if (cb_type.SelectedValue.ToString().Equals("2"))
                {
                    if (!char.IsDigit(c) && !(char.IsUpper(c)) && !char.IsWhiteSpace(c) && !(c.Equals('$')) && !(c.Equals('+')) && !(c.Equals('-')) && !(c.Equals('%')) && !(c.Equals('/')) && !(c.Equals('.')))
                    {
                        return false;
                    }
                }
                else if (cb_type.SelectedValue.ToString().Equals("6"))
                {
                    if (!char.IsDigit(c) && !(c.Equals('$')) && !(c.Equals(':')) && !(c.Equals('+')) && !(c.Equals('-')) && !(c.Equals('%')) && !(c.Equals('/')) && !(c.Equals('.')))
                    {
                        return false;
                    }
                }
            }
            return true;
        }



        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // In create mode the model is built only now, so the window's earlier logic works
            // without one.
            if (barModel == null)
            {
                barModel = new TorveRex.BarCodeModel();
            }
            // Empty content is refused only for hand-typed barcodes; a column-bound barcode can
            // have an empty text box.
            if (string.IsNullOrWhiteSpace(txt_content.Text) && string.IsNullOrEmpty(barModel.colName))
            {
                MessageBox.Show(Application.Current.FindResource("str_PleaseEnterCharacter").ToString());
                return;
            }


            if (rb_size0.IsChecked == true)
            {
                barModel.BarWidth = 0;
            }
            else if (rb_size1.IsChecked == true)
            {
                barModel.BarWidth = 1;
            }
            else if (rb_size2.IsChecked == true)
            {
                barModel.BarWidth = 2;
            }
            string barPath = "";


            // The BarCode folder sits next to the executable and is created on first use; the
            // image helpers save their PNGs into it.
            strBarCodeFilePath = AppDomain.CurrentDomain.BaseDirectory + "BarCode";
            if (!Directory.Exists(strBarCodeFilePath))
            {
                Directory.CreateDirectory(strBarCodeFilePath);
            }


            double codeTextSize = 0;
            DPI dpi = new DPI();
            float imagePrintDpi = dpi.Dpi_y;
            // Converts a 30-point size to pixels at the vertical DPI; at 96 DPI this is 30*96/72 =
            // 40.
            codeTextSize = 30 * imagePrintDpi / 72;
            int codeTextSizeInt = (int)codeTextSize;

            if (rb_left.IsChecked == true)
            {
                barModel.textAlign = "0";
            }
            else if (rb_center.IsChecked == true)
            {
                barModel.textAlign = "1";
            }
            else if (rb_right.IsChecked == true)
            {
                barModel.textAlign = "2";
            }
            else if (rb_align.IsChecked == true)
            {
                barModel.textAlign = "3";
            }
            barModel.DisplayText = cb_ShowWord.IsChecked == true ? true : false;
            barModel.Content = txt_content.Text;

            // Types with fixed-length content warn and stop when too few digits are typed (EAN-8
            // 7, EAN-13 12, UPC-A 11, UPC-E 6); the box has only an OK button, so the result is
            // always OK and the submit ends. Column-bound content skips these checks.
            if (cb_type.SelectedValue.ToString().Equals("0"))
            {
                if (txt_content.Text.Length < 7 && string.IsNullOrEmpty(barModel.colName))
                {
                    if (MessageBox.Show(Application.Current.FindResource("str_EAN8").ToString(), Global.AppName, MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                barModel.BarType = 0;
                // CreaterWidth is a per-type width stored in the model: fixed for EAN and UPC, and
                // proportional to content length for CODE39 (12 per character) and ITF (10 per
                // character).
                barModel.CreaterWidth = 150;

            }

            if (cb_type.SelectedValue.ToString().Equals("1"))
            {
                if (txt_content.Text.Length < 12 && string.IsNullOrEmpty(barModel.colName))
                {
                    if (MessageBox.Show(Application.Current.FindResource("str_EAN13").ToString(), Global.AppName, MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                barModel.BarType = 1;
                barModel.CreaterWidth = 200;
            }

            if (cb_type.SelectedValue.ToString().Equals("2"))
            {
                int code_count = txt_content.Text.Length;
                barModel.BarType = 2;
                barModel.CreaterWidth =  code_count * 12;
            }

            if (cb_type.SelectedValue.ToString().Equals("3"))
            {
                int code_count = txt_content.Text.Length;
                int barCodeWidth = 100;
                // Width grows with character count; for 10 characters the millimetre value passed
                // to GetMmToPx is (11*10+35)*0.1639*25.4 ≈ 603.6, and the result is rounded to an
                // int.
                barCodeWidth = Convert.ToInt32(dpi.GetMmToPx((11 * code_count + 35) * 0.1639 * 25.4));
                barModel.BarType = 3;
                barModel.CreaterWidth = barCodeWidth;

            }

            if (cb_type.SelectedValue.ToString().Equals("4"))
            {
                if (txt_content.Text.Length < 11 && string.IsNullOrEmpty(barModel.colName))
                {
                    if (MessageBox.Show(Application.Current.FindResource("str_UPCA").ToString(), Global.AppName, MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                barModel.BarType = 4;
                barModel.CreaterWidth = 200;
            }

            if (cb_type.SelectedValue.ToString().Equals("5"))
            {
                if (txt_content.Text.Length < 6 && string.IsNullOrEmpty(barModel.colName))
                {
                    if (MessageBox.Show(Application.Current.FindResource("str_UPCE").ToString(), Global.AppName, MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                barModel.BarType = 5;
                barModel.CreaterWidth = 110;
            }

            if (cb_type.SelectedValue.ToString().Equals("6"))
            {
                //ZXing条码变量内容需要添加起止码
                int code_count = txt_content.Text.Length;
                // Width starts at 12 per character and is then snapped: results from 51 to 99
                // become 80, results below 50 become 60, and exactly 50 or 100 and above are kept.
                // Examples: 4 characters give 60, 6 give 80, 10 give 120.
                int enough_lenth = code_count * 12;
                if (enough_lenth > 50 && enough_lenth < 100)
                    enough_lenth = 80;
                else if (enough_lenth < 50)
                    enough_lenth = 60;
                // The chosen start/stop character is placed at both ends of the content, and that
                // character is also saved as StarCode.
                string srt_c =cb_StarOrEndCode.Text + txt_content.Text + cb_StarOrEndCode.Text;
                
                barModel.StarCode = cb_StarOrEndCode.Text.ToString();
                barModel.BarType = 6;
                barModel.CreaterWidth = enough_lenth;
                barModel.Content = srt_c;
            }

            if (cb_type.SelectedValue.ToString().Equals("7"))
            {
                int code_count = txt_content.Text.Length;
                barModel.BarType = 7;
                barModel.CreaterWidth = code_count * 10;
            }
            
            // Only value "9" renders an image file here, and the list holds keys 0–7, so FilePath
            // is normally stored as an empty string.
            if (cb_type.SelectedValue.ToString().Equals("9"))
            {
                barPath = GetFixedSizeBarCode(txt_content.Text, codeTextSizeInt, 180);
            }
            barModel.FilePath = barPath;
            barModel.PreImageName = preImageName;
            barModel.Content = txt_content.Text;


            if (rb_0.IsChecked == true) barModel.Rotate = 0;
            else if (rb_90.IsChecked == true) barModel.Rotate = 90;
            else if (rb_180.IsChecked == true) barModel.Rotate = 180;
            else if (rb_270.IsChecked == true) barModel.Rotate = 270;

            // Converts display values back to device units by multiplying by Global.dpiPara, the
            // inverse of the division in the editing constructor; Convert.ToInt32 rounds to the
            // nearest integer.
            barModel.Elength = Convert.ToInt32((double)wz_height.Value * Global.dpiPara);
            barModel.Wlength = Convert.ToInt32((double)wz_width.Value * Global.dpiPara);
            // Subtracts the same orientation-dependent margins that the editing constructor added,
            // so an unchanged dialog returns the original Hlength and Vlength.
            if (barModel.isHorizontal)
            {
                barModel.Hlength = (double)wz_horizontal.Value * Global.dpiPara - barModel.dBlank;
                barModel.Vlength = (double)wz_Vertical.Value * Global.dpiPara - barModel.paperMargin;
            }
            else
            {
                barModel.Hlength = (double)wz_horizontal.Value * Global.dpiPara - barModel.paperMargin;
                barModel.Vlength = (double)wz_Vertical.Value * Global.dpiPara - barModel.dBlank;
            }

            // Guide-line flags are saved whether or not their boxes are visible for the type.
            barModel.showArrow = cb_showArrow.IsChecked == true ? true : false;
            barModel.showAsterisk = cb_showAsterisk.IsChecked == true ? true : false;
            barModel.showLongline = cb_showLoneline.IsChecked == true ? true : false;

            // Raised with the same model instance that was passed in when editing, so the receiver
            // gets the caller's object updated in place.
            TransfEvent(barModel);
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Turns the size label in cb_width into a pixel width at the horizontal DPI: 50, 75 or 150
        /// points times Dpi_x over 72, truncated. At 96 DPI the small size is 50*96/72 ≈ 66.7,
        /// returned as 66; an unknown label gives 0.
        /// </summary>
        private int SetBarCodeWidth()
        {
            double barCodeWidth = 0;

            DPI dpi = new DPI();
            float imagePrintDpi = dpi.Dpi_x;
            if (cb_width.Text == "小")
            {
                barCodeWidth = 50 * imagePrintDpi / 72;
            }
            else if (cb_width.Text == "中")
            {
                barCodeWidth = 75 * imagePrintDpi / 72;
            }
            else if (cb_width.Text == "大")
            {
                barCodeWidth = 150 * imagePrintDpi / 72;
            }


            return (int)barCodeWidth;
        }

        // 根据下拉菜单选项设置条码图片大小
        private int SetBarCodeWidthNew(int barWidth)
        {
            double barCodeWidth = 0;

            DPI dpi = new DPI();
            float imagePrintDpi = dpi.Dpi_x;
            if (barWidth == 0)
            {
                barCodeWidth = 50 * imagePrintDpi / 72;
            }
            else if (barWidth == 1)
            {
                barCodeWidth = 75 * imagePrintDpi / 72;
            }
            else if (barWidth == 2)
            {
                barCodeWidth = 150 * imagePrintDpi / 72;
            }
            return (int)barCodeWidth;
        }


        //采用新方法，产生固定大小的条码（更新过后由于条码高度原理/缩放图片的原因，固定大小为水平大小）
        private string GetFixedSizeBarCode(string text, int _height, int _width)
        {
            try
            {
                EncodingOptions options = new EncodingOptions();
                options.Height = _height;
                options.Width = _width;

                // PureBarcode makes ZXing draw only the bars, without the human-readable text.
                options.PureBarcode = true;

                var barcodeWriter = new ZXing.BarcodeWriter();
                barcodeWriter.Options = options;

                if (cb_type.SelectedValue.ToString().Equals("0"))//条码EAN8
                {
                    barcodeWriter.Format = BarcodeFormat.EAN_8;
                }
                if (cb_type.SelectedValue.ToString().Equals("1"))//条码EAN13
                {
                    barcodeWriter.Format = BarcodeFormat.EAN_13;
                }
                if (cb_type.SelectedValue.ToString().Equals("4"))//条码UPCA
                {
                    barcodeWriter.Format = BarcodeFormat.UPC_A;
                }
                if (cb_type.SelectedValue.ToString().Equals("5"))//条码UPCE
                {
                    barcodeWriter.Format = BarcodeFormat.UPC_E;
                }

                if (cb_type.SelectedValue.ToString().Equals("9"))
                {
                    barcodeWriter.Format = BarcodeFormat.RSS_14;
                }

                if (cb_type.SelectedValue.ToString().Equals("2"))//条码CODE39
                {
                    barcodeWriter.Format = BarcodeFormat.CODE_39;
                }
                if (cb_type.SelectedValue.ToString().Equals("7"))//条码ITF
                {
                    barcodeWriter.Format = BarcodeFormat.ITF;
                }
                if (cb_type.SelectedValue.ToString().Equals("6"))//条码CODABAR
                {
                    barcodeWriter.Format = BarcodeFormat.CODABAR;
                }
                if (cb_type.SelectedValue.ToString().Equals("3"))//条码CODE128
                {
                    barcodeWriter.Format = BarcodeFormat.CODE_128;
                }
                // The text is passed through GetEncodingString first so each UTF-8 byte reaches
                // the writer as one character.
                var encodingName = "utf-8";
                string codestring = GetEncodingString(text, encodingName);

                var bitmap = barcodeWriter.Write(codestring);

                // Names follow "type_width_timestamp.png" with second resolution, so two images of
                // the same type and width made within one second share a path and the later save
                // overwrites the earlier one.
                string barCodeFilePath2 = strBarCodeFilePath + "\\" + cb_type.SelectedValue.ToString() + "_" + barModel.BarWidth.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
                bitmap.Save(barCodeFilePath2, System.Drawing.Imaging.ImageFormat.Png);

                return barCodeFilePath2;
            }
            catch (Exception)
            {

                return "";
            }

        }

        /// <summary>
        /// Encodes the text as UTF-8 (the name passed in) and reads each resulting byte back as one
        /// ISO-8859-1 character, giving a string whose chars are the raw bytes. Example: "é"
        /// becomes two chars, one per UTF-8 byte; plain ASCII text is unchanged.
        /// </summary>
        private string GetEncodingString(string srcString, string sEncode)
        {
            //first trance source string to iso-8859-1
            Encoding iso88591 = System.Text.Encoding.GetEncoding("iso-8859-1");
            Encoding srcEncoding = Encoding.Unicode;
            Encoding dstEncoding = System.Text.Encoding.GetEncoding(sEncode);
            byte[] srcBytes = srcEncoding.GetBytes(srcString);
            byte[] dstBytes = Encoding.Convert(srcEncoding, dstEncoding, srcBytes);
            char[] dstChars = new char[iso88591.GetCharCount(dstBytes, 0, dstBytes.Length)];
            iso88591.GetChars(dstBytes, 0, dstBytes.Length, dstChars, 0);
            return new string(dstChars);
        }

        /// <summary>
        /// When the user clears an up-down field its Value becomes null, and the previous value is
        /// put back so later conversions always find a number.
        /// </summary>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Xceed.Wpf.Toolkit.DoubleUpDown du = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (du != null)
            {
                //验证当前文本框的值是否为空
                if (du.Value == null)
                {
                    du.Value = (double)e.OldValue;
                }
            }
        }

        //使用BarcodeLib条码类库
        public string GetBarcodeByBarcodeLib(string code, int height, int width)
        {
            try
            {
                System.Drawing.Image imageBarCode = null;

                BarcodeLib.Barcode b = new BarcodeLib.Barcode();
                b.BackColor = System.Drawing.Color.White;
                b.ForeColor = System.Drawing.Color.Black;

                //对齐方式
                b.Alignment = BarcodeLib.AlignmentPositions.CENTER;
                b.LabelPosition = BarcodeLib.LabelPositions.BOTTOMCENTER; //标签位置

                b.ImageFormat = System.Drawing.Imaging.ImageFormat.Png;
                b.LabelFont = new Font("宋体", 10);
                b.Height = height;
                b.Width = width;

                if (cb_type.SelectedValue.ToString().Equals("0"))
                {  //EAN8
                    imageBarCode = b.Encode(BarcodeLib.TYPE.EAN8, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("1"))
                {   //EAN13
                    imageBarCode = b.Encode(BarcodeLib.TYPE.EAN13, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("4"))
                {//UPCA
                    imageBarCode = b.Encode(BarcodeLib.TYPE.UPCA, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("5"))
                {//UPCE
                    imageBarCode = b.Encode(BarcodeLib.TYPE.UPCE, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("9"))
                {
                    imageBarCode = b.Encode(BarcodeLib.TYPE.Codabar, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("2"))
                {//CODE39
                    imageBarCode = b.Encode(BarcodeLib.TYPE.CODE39, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("6"))
                {//CODABAR
                    imageBarCode = b.Encode(BarcodeLib.TYPE.Codabar, code);
                }
                if (cb_type.SelectedValue.ToString().Equals("3"))
                { //CODE128
                    imageBarCode = b.Encode(BarcodeLib.TYPE.CODE128, code);
                }
                // Uses the same name pattern as GetFixedSizeBarCode, so both helpers write into
                // the same folder and can overwrite each other within the same second.
                string barCodeFilePath2 = strBarCodeFilePath + "\\" + cb_type.SelectedValue.ToString() + "_" + barModel.BarWidth.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
                imageBarCode.Save(barCodeFilePath2, System.Drawing.Imaging.ImageFormat.Png);

                return barCodeFilePath2;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// The alignment options are shown only while the text is displayed; the null check guards
        /// against the element not existing yet.
        /// </summary>
        private void cb_ShowWord_Click(object sender, RoutedEventArgs e)
        {
            if (grid_Align != null)
            {
                if (cb_ShowWord.IsChecked.Value)
                {
                    grid_Align.Visibility = Visibility.Visible;
                }
                else
                {
                    grid_Align.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Ticking the long line makes the arrow option available again, since the arrow depends on
        /// it.
        /// </summary>
        private void cb_showLoneline_Checked(object sender, RoutedEventArgs e)
        {
            if (cb_showLoneline != null)
            {
                if (cb_showArrow != null)
                {
                    if (cb_showArrow.Visibility == Visibility.Collapsed)
                    {
                        cb_showArrow.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Unticking the long line hides and unticks the arrow, so the arrow flag can never stay
        /// set without the long line.
        /// </summary>
        private void cb_showLoneline_Unchecked(object sender, RoutedEventArgs e)
        {
            if (cb_showLoneline != null)
            {
                if (cb_showArrow != null)
                {
                    if (cb_showArrow.Visibility == Visibility.Visible)
                    {
                        cb_showArrow.Visibility = Visibility.Collapsed;
                    }
                    cb_showArrow.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Ticking the arrow also ticks the long line; with the two handlers above this keeps the
        /// rule that the arrow implies the long line.
        /// </summary>
        private void cb_showArrow_Checked(object sender, RoutedEventArgs e)
        {
            if (cb_showArrow != null)
            {
                if (cb_showLoneline != null)
                {
                    if (cb_showLoneline.IsChecked.Value == false)
                    {
                        cb_showLoneline.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Signature of TransfEvent: the receiver gets the model filled by submit.
        /// </summary>
        public delegate void TransfDelegate(TorveRex.BarCodeModel barModel);
    }
}
