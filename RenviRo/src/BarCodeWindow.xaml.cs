/*
 * Collects barcode settings from the user, renders the barcode to a PNG with ZXing and hands the
 * result back through TransfEvent. Each constructor first fills the type and width combo boxes,
 * then may restore values from arguments or from an existing BarCodeModel. While the user types or
 * pastes, inputMaxLength (reset whenever the type changes) and isNumberic limit what the content
 * box accepts. On submit, btn_submit_Click checks the minimum length and picks a pixel size. It
 * then calls GetFixedSizeBarCode to write the image under the BarCode folder, copies the form into
 * the model, raises TransfEvent and closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorveRex;
using System.Drawing.Imaging;
using System.Drawing;

namespace RenviRo
{
    /// <summary>
    /// BarCodeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BarCodeWindow : Window
    {
        public BarCodeWindow()
        {
            InitializeComponent();
            // The position tab is hidden here and shown only by the constructor that edits an
            // existing model; with this constructor the type defaults to EAN-13 and the width to
            // small.
            tab_point.Visibility = Visibility.Collapsed;

            //设置打印的类型
            setBarCodeType();

            //设置打印的宽度
            setBarCodeSize();

        }

        public BarCodeWindow(int iBarType, int barWidth, String content, bool _isAgain, string _preImageName)
        {
            InitializeComponent();
            //設置打印的類型
            setBarCodeType();

            //設置打印的宽度
            setBarCodeSize();

            // Type and width are set before the content because cb_type_SelectionChanged empties
            // the text box when the type changes. The indices equal the dictionary keys, because
            // the keys run from 0 upward in list order.
            cb_type.SelectedIndex = iBarType;
            cb_width.SelectedIndex = barWidth;
            txt_content.Text = content;
            this.preImageName = _preImageName;
            this.isAgain = _isAgain;
        }

        /// <summary>
        /// Edits an existing model. Its stored pixel lengths are turned back into millimetres for
        /// the spinners, and a later submit writes into this same instance.
        /// </summary>
        public BarCodeWindow(BarCodeModel _barModel)
        {
            InitializeComponent();
            tab_point.Visibility = Visibility.Visible;

            //設置打印的類型
            setBarCodeType();

            //設置打印的宽度
            setBarCodeSize();

            barModel = _barModel;

            // Content is assigned after the type for the same reason as in the previous
            // constructor: a type change clears txt_content.
            cb_type.SelectedIndex = barModel.BarType;
            cb_width.SelectedIndex = barModel.BarWidth;
            txt_content.Text = barModel.Content;
            this.preImageName = barModel.PreImageName;
            this.isAgain = barModel.IsAgain;

            DPI dpi = new DPI();
            wz_height.Value = dpi.GetPxToMm(barModel.Elength);
            wz_width.Value = dpi.GetPxToMm(barModel.Wlength);
            wz_horizontal.Value = dpi.GetPxToMm(barModel.Hlength);
            wz_Vertical.Value = dpi.GetPxToMm(barModel.Vlength);

            // Only the four right angles select a radio button; any other stored value checks none
            // of them here.
            int rotate = (int)barModel.Rotate;
            if (rotate == 0)
                rb_0.IsChecked = true;
            else if (rotate == 90)
                rb_90.IsChecked = true;
            else if (rotate == 180)
                rb_180.IsChecked = true;
            else if (rotate == 270)
                rb_270.IsChecked = true;
        }

        /// <summary>
        /// Raised once per successful submit with the filled model, right before the window closes.
        /// </summary>
        public delegate void TransfDelegate(BarCodeModel barModel);

        public event TransfDelegate TransfEvent;

        /// <summary>
        /// Null for the first two constructors; btn_submit_Click creates one if it is still null.
        /// </summary>
        BarCodeModel barModel;

        /// <summary>
        /// Carried unchanged into the model on submit, together with preImageName.
        /// </summary>
        Boolean isAgain = false;

        string preImageName = "";

        /// <summary>
        /// Set by btn_submit_Click before GetFixedSizeBarCode builds the image path from it.
        /// </summary>
        string strBarCodeFilePath = "";

        Dictionary<int, string> codeTypeDic = null;

        Dictionary<string, string> codeSizeDic = null;

        /// <summary>
        /// Maximum number of characters the content box accepts. The starting value of 12 matches
        /// the EAN-13 default, and cb_type_SelectionChanged resets it.
        /// </summary>
        int inputMaxLength = 12;


        //移除當前窗口的 ICON
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        #region 條碼類型設置

        //條碼類型設置
        private void setBarCodeType()
        {
            // Keys equal list positions, so SelectedIndex, SelectedValue and the key strings
            // compared elsewhere all agree. isNumberic matches on the display text.
            codeTypeDic = new Dictionary<int, string>()
                              {
                                  {0, "EAN-8" },
                                  {1, "EAN-13" },
                                  {2, "CODE39" },
                                  {3, "CODE128" },
                                  {4, "UPC-A" },
                                  {5, "UPC-E" },
                                  {6, "CODABAR" },
                                  {7, "ITF" },
                              };

            this.cb_type.ItemsSource = codeTypeDic;

            this.cb_type.SelectedValuePath = "Key";
            this.cb_type.DisplayMemberPath = "Value";
            // Index 1 makes EAN-13 the default type.
            cb_type.SelectedIndex = 1;
        }

        //條碼寬度
        private void setBarCodeSize()
        {
            // Keys are strings. Submit turns the selected key into BarWidth with Convert.ToInt32,
            // giving 0, 1 or 2, while SetBarCodeWidth matches on the display text.
            codeSizeDic = new Dictionary<string, string>()
                              {
                                  {"0", "小" },
                                  {"1", "中" },
                                  {"2", "大" }
                              };

            this.cb_width.ItemsSource = codeSizeDic;

            this.cb_width.SelectedValuePath = "Key";
            this.cb_width.DisplayMemberPath = "Value";
            cb_width.SelectedIndex = 0;
        }

        //改變內容時
        private void cb_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Existing content is cleared because it may break the new type's character or length
            // rules.
            txt_content.Text = "";
            if (cb_type.SelectedValue.ToString().Equals("0")) //"EAN-8"
            {
                // These limits match the digit counts before the check digit: EAN-8 7, EAN-13 12,
                // UPC-A 11, UPC-E 6.
                inputMaxLength = 7;
            }
            else if (cb_type.SelectedValue.ToString().Equals("1")) //"EAN-13"
            {
                inputMaxLength = 12;
            }
            else if (cb_type.SelectedValue.ToString().Equals("2") || cb_type.SelectedValue.ToString().Equals("3") || cb_type.SelectedValue.ToString().Equals("7")  //CODE39、CODE128、ITF
                || cb_type.SelectedValue.ToString().Equals("8"))
            {
                inputMaxLength = 128; //內容過多，建議改擴大條碼寬度
            }
            else if (cb_type.SelectedValue.ToString().Equals("4"))  //"UPC-A"
            {
                inputMaxLength = 11;
            }
            else if (cb_type.SelectedValue.ToString().Equals("5"))  //"UPC-E"
            {
                inputMaxLength = 6;
            }
            else if (cb_type.SelectedValue.ToString().Equals("6"))  //"CODEBAR"
            {
                inputMaxLength = 126; //內容過多，建議改擴大條碼寬度
            }
            else if (cb_type.SelectedValue.ToString().Equals("9"))
            {
                inputMaxLength = 13;
            }
        }

        //粘贴檢查
        private void txt_content_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data may be pasted; non-string data, or text that isNumberic rejects,
            // cancels the paste.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                //获取粘帖的数据
                String text = (String)e.DataObject.GetData(typeof(String));
                //检查
                if (!isNumberic(text, true))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        //Space 鍵
        private void txt_content_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space raises no PreviewTextInput in a WPF TextBox, so it is blocked here instead.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        //檢查輸入
        private void txt_content_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // Refuses a character that fails isNumberic, and any input once the box already holds
            // inputMaxLength characters. For EAN-13, with a limit of 12, the 13th digit is
            // refused.
            if (!isNumberic(e.Text, false) || !(tb.Text.Length < inputMaxLength))
            {
                e.Handled = true;
            }
            else
                e.Handled = false;

        }

        /// <summary>
        /// Returns whether the characters of _string suit the selected type, judged by cb_type's
        /// display text. Null or empty input is false, and isPast adds a length check for pasted
        /// text.
        /// </summary>
        public Boolean isNumberic(String _string, Boolean isPast)
        {
            if (String.IsNullOrEmpty(_string))
                return false;

            if (isPast)
            {
                // Only the pasted string's own length is compared, not the total length after it
                // joins the existing text.
                if (_string.Length > inputMaxLength)
                {
                    return false;
                }
            }

            if (cb_type.Text.Equals("GS1-128") || cb_type.Text.Equals("CODE 128"))
            {
                return true;
            }
            else
            {
                Boolean _flag = true;
                // For a display text found in neither list, such as CODE128, no character is
                // checked, so _flag stays true and any input is accepted.
                foreach (var item in _string)
                {
                    if (cb_type.Text.Equals("EAN-8") || cb_type.Text.Equals("EAN-13") || cb_type.Text.Equals("UPC-A")
                        || cb_type.Text.Equals("UPC-E") || cb_type.Text.Equals("ITF") || cb_type.Text.Equals("GS1 DataBar"))
                    {
                        // Digit-only types: a single non-digit rejects the whole string.
                        if (!Char.IsDigit(item)) //如果不是数字
                            return false;
                    }
                    else if (cb_type.Text.Equals("CODE39") || cb_type.Text.Equals("CODABAR"))
                    {
                        if (Char.IsDigit(item) || Char.IsUpper(item) || Char.IsWhiteSpace(item) || item.Equals('$') || item.Equals('+')
                            || item.Equals('-') || item.Equals('%') || item.Equals('/') || item.Equals('.') || item.Equals(':'))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return _flag;
            }
        }

        #endregion

        #region 條碼生成

        /// <summary>
        /// 保存條碼
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // Stays empty unless a type branch produces an image file; an empty value ends the
            // method at the IsNullOrEmpty check.
            string param = "";
            //设置条码保存路径
            strBarCodeFilePath = AppDomain.CurrentDomain.BaseDirectory + "BarCode";
            if (!System.IO.Directory.Exists(strBarCodeFilePath))
            {
                System.IO.Directory.CreateDirectory(strBarCodeFilePath);
            }
            int _width = this.SetBarCodeWidth();  //根據選擇的大小設置寬度
            double _height = 0;
            DPI myDpi = new DPI();
            float dpiY = myDpi.Dpi_y;
            // Converts 30 points to pixels. With a Dpi_y of 96 this is 30 × 96 / 72 = 40, then
            // truncated to an int.
            _height = 30 * dpiY / 72;//根據實際打印機 設置條碼高度 也可以根據設計器里面的預覽TxtBox的高度進行比例換算
            int i_height = (int)_height;
            if (cb_type.SelectedValue.ToString().Equals("0")) //"EAN-8"
            {
                if (txt_content.Text.Length < 7)
                {
                    // A message box with only an OK button returns OK, so too short an entry
                    // always ends the submit here; the other fixed-length types below do the same.
                    if (MessageBox.Show("请输入7位数字 EAN-8(JAN-8)", Global.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                // Fixed pixel widths per type: EAN-8 150, EAN-13 and UPC-A 200, UPC-E 110.
                param = GetFixedSizeBarCode(txt_content.Text, i_height, 150);
            }

            if (cb_type.SelectedValue.ToString().Equals("1")) //"EAN-13"
            {
                if (txt_content.Text.Length < 12)
                {
                    if (MessageBox.Show("请输入12位数字 EAN-13(JAN-13)", Global.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                        return;
                }
                param = GetFixedSizeBarCode(txt_content.Text, i_height, 200);
            }

            if (cb_type.SelectedValue.ToString().Equals("4"))//UPC-A
            {
                if (txt_content.Text.Length < 11)
                {
                    if (MessageBox.Show("请输入11位半角数字 UPC-A 码", Global.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                        return;
                }
                param = GetFixedSizeBarCode(txt_content.Text, i_height, 200);
            }

            if (cb_type.SelectedValue.ToString().Equals("5"))//UPC-E
            {
                if (txt_content.Text.Length < 6)
                {
                    if (MessageBox.Show("请输入6位半角数字 UPC-E 码", Global.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                        return;
                }
                param = GetFixedSizeBarCode(txt_content.Text, i_height, 110);
            }

            if (cb_type.SelectedValue.ToString().Equals("9"))
            {
                param = GetFixedSizeBarCode(txt_content.Text, i_height, 180);
            }

            if (cb_type.SelectedValue.ToString().Equals("2") || cb_type.SelectedValue.ToString().Equals("3") || cb_type.SelectedValue.ToString().Equals("6") || cb_type.SelectedValue.ToString().Equals("7"))
            {
                int iLenth = txt_content.Text.Length;
                // Variable-length types get 12 pixels per character; for example, 10 characters
                // give a width of 120.
                param = GetFixedSizeBarCode(txt_content.Text, i_height, iLenth * 12);
            }
            if (String.IsNullOrEmpty(param))
            {
                return;
            }
            // When a model was passed in, it is reused, so the caller's instance is changed in
            // place.
            if (barModel == null)
            {
                barModel = new BarCodeModel();
            }
            barModel.FilePath = param;
            barModel.BarType = cb_type.SelectedIndex;
            barModel.IsAgain = this.isAgain;
            barModel.BarWidth = Convert.ToInt32(cb_width.SelectedValue);
            barModel.PreImageName = this.preImageName;
            barModel.Content = txt_content.Text;
            // If no radio button is checked, Rotate keeps its previous value.
            if (rb_0.IsChecked == true)
                barModel.Rotate = 0;
            else if (rb_90.IsChecked == true)
                barModel.Rotate = 90;
            else if (rb_180.IsChecked == true)
                barModel.Rotate = 180;
            else if (rb_270.IsChecked == true)
                barModel.Rotate = 270;
            // Spinner millimetres are stored as pixels, the reverse of the conversion in the model
            // constructor. The double casts rely on DoubleUpDown_ValueChanged keeping each value
            // non-null.
            barModel.Hlength = myDpi.GetMmToPx((double)wz_horizontal.Value);
            barModel.Vlength = myDpi.GetMmToPx((double)wz_Vertical.Value);
            barModel.Elength = myDpi.GetMmToPx((double)wz_height.Value);
            barModel.Wlength = myDpi.GetMmToPx((double)wz_width.Value);
            TransfEvent(barModel);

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

        //设置条码的宽度 (根据实际打印调整)
        private int SetBarCodeWidth()
        {
            // Maps the width display text to pixels at the horizontal DPI. With a Dpi_x of 96,
            // small gives 50 × 96 / 72 ≈ 66, medium 100 and large 200; text that matches none of
            // them gives 0.
            double _width = 0;
            DPI myDpi = new DPI();
            float dpiX = myDpi.Dpi_x;
            if (cb_width.Text == "小")
            {
                _width = 50 * dpiX / 72;

            }
            else if (cb_width.Text == "中")
            {
                _width = 75 * dpiX / 72;
            }
            else if (cb_width.Text == "大")
            {
                _width = 150 * dpiX / 72;
            }
            return (int)_width;
        }

        //生成固定大小条码
        private string GetFixedSizeBarCode(string text, int _height, int _width)
        { 
            // Any failure while encoding or saving is shown to the user and returns an empty
            // string, which btn_submit_Click treats as a stop.
            try
            {
                //写入条码的选项
                ZXing.Common.EncodingOptions options = new ZXing.Common.EncodingOptions();

                // The requested pixel height and width go to ZXing through these options.
                options.Height = _height;

                options.Width = _width;

                ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter();

                writer.Options = options;

                //以下是對各類型條碼條碼的轉換
                if (cb_type.SelectedValue.ToString().Equals("0")) //"EAN-8"
                {
                    writer.Format = ZXing.BarcodeFormat.EAN_8;
                }
                if (cb_type.SelectedValue.ToString().Equals("1")) //"EAN-13"
                {
                    writer.Format = ZXing.BarcodeFormat.EAN_13;
                }

                if (cb_type.SelectedValue.ToString().Equals("4"))//UPC-A
                {
                    writer.Format = ZXing.BarcodeFormat.UPC_A;
                }

                if (cb_type.SelectedValue.ToString().Equals("5"))//UPC-E
                {
                    writer.Format = ZXing.BarcodeFormat.UPC_E;
                }

                if (cb_type.SelectedValue.ToString().Equals("9"))
                {
                    writer.Format = ZXing.BarcodeFormat.RSS_14;
                }

                if (cb_type.SelectedValue.ToString().Equals("2"))//CODE39
                {
                    writer.Format = ZXing.BarcodeFormat.CODE_39;
                }

                if (cb_type.SelectedValue.ToString().Equals("7"))//ITF码
                {
                    writer.Format = ZXing.BarcodeFormat.ITF;
                }

                if (cb_type.SelectedValue.ToString().Equals("6")) //CodeBar
                {
                    writer.Format = ZXing.BarcodeFormat.CODABAR;
                }

                if (cb_type.SelectedValue.ToString().Equals("3"))//CODE128
                {
                    writer.Format = ZXing.BarcodeFormat.CODE_128;
                }

                string _encode = "utf-8";

                string _text = GetEncodingString(text, _encode); //通过转换字符串的编码消除条码BitMap中的黑边

                // Write renders the barcode into a Bitmap of the size given in options.
                Bitmap bmp = writer.Write(_text);

                // The file name is the type key, the width key and a timestamp to the second, e.g.
                // 1_0_<timestamp>.png for EAN-13 small. Two saves with the same type and width
                // within one second get the same name.
                string _path = this.strBarCodeFilePath + "\\" + cb_type.SelectedValue.ToString() + "_" + cb_width.SelectedValue.ToString()
                    + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
                bmp.Save(_path, ImageFormat.Png);
                return _path;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Global.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return "";
            }
        }

        //拿到常規編碼
        private string GetEncodingString(string srcString, string sEncode)
        {
            // Encodes the text as UTF-8 bytes and reads each byte back as one Latin-1 character.
            // ASCII such as digits comes back unchanged, while a non-ASCII character becomes one
            // character per UTF-8 byte; for example, 'é' turns into two characters with codes 0xC3
            // and 0xA9.
            Encoding csEncoding = Encoding.GetEncoding("iso-8859-1");
            Encoding oldEncoding = Encoding.Unicode;
            Encoding sourceEncoding = Encoding.GetEncoding(sEncode);
            byte[] srcArray = oldEncoding.GetBytes(srcString);
            byte[] newArray = Encoding.Convert(oldEncoding, sourceEncoding, srcArray);
            char[] chsString = new char[csEncoding.GetCharCount(newArray, 0, newArray.Length)];
            csEncoding.GetChars(newArray, 0, newArray.Length, chsString, 0);
            string gbString = new string(chsString);
            return gbString;
        }

        //检查输入
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Clearing a spinner makes its value null. Restoring the old value keeps the later
            // double casts in btn_submit_Click from failing.
            Xceed.Wpf.Toolkit.DoubleUpDown ctr = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (ctr != null)
            {
                if (!ctr.Value.HasValue)
                {
                    ctr.Value = (double)e.OldValue;
                }
            }
        }

        #endregion
    }
}
