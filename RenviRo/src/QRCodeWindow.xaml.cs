/*
 * Runs a WPF dialog where the user enters barcode content and picks a 2D symbology,
 * error-correction level, rotation, size and position, then hands the result back through
 * TransfEvent. The model constructor fills the controls from an existing QRCodeModel, dividing
 * stored lengths by Global.dpiPara and adding dBlank or paperMargin by orientation.
 * btn_submit_Click reverses those conversions, writes the model, raises the event and closes.
 * setBarCodeType and setQrCheck must run before SetBackFill, because both reset SelectedIndex to
 * 0. Helper methods render barcodes with ZXing into timestamped PNG files under the application's
 * QRCode folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using TorveRex;
using System.Windows.Media.Imaging;
using ZXing;
using System.Windows.Media;

namespace RenviRo
{
    /// <summary>
    /// QRCodeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodeWindow : Window
    {
        /// <summary>
        /// Model being edited; null after the parameterless constructor until submit creates one,
        /// otherwise the instance passed in is updated in place and raised.
        /// </summary>
        QRCodeModel qRCodeModel;

        bool isAgain = false;
        public QRCodeWindow()
        {
            InitializeComponent();

            // The position tab is hidden when creating a new barcode and shown only in the editing
            // constructor.
            tab_point.Visibility = Visibility.Hidden;

            setBarCodeType();
            setQrCheck();

        }

        public QRCodeWindow(TorveRex.QRCodeModel _qRCodeModel)
        {
            InitializeComponent();

            tab_point.Visibility = Visibility.Visible;

            setBarCodeType();
            setQrCheck();


            // Must be assigned before SetBackFill, which reads this field rather than its
            // parameters.
            qRCodeModel = _qRCodeModel;
            isAgain = qRCodeModel.IsAgain;
            SetBackFill(qRCodeModel.PreImageName, qRCodeModel.FilePath);

            // Stored lengths are divided by Global.dpiPara for display and multiplied back on
            // submit; Elength 200 with dpiPara 10 shows 20.
            wz_height.Value = qRCodeModel.Elength/Global.dpiPara;
            wz_width.Value = qRCodeModel.Wlength / Global.dpiPara;
            
            if (!string.IsNullOrWhiteSpace(qRCodeModel.colName))
            {
                // Content editing is locked whenever the model has a non-blank colName; the stored
                // Content is still shown.
                txt_content.IsEnabled = false;
            }


            // Horizontal adds dBlank to the horizontal field and paperMargin to the vertical one,
            // otherwise swapped; submit subtracts the same pairs, so Hlength 90, dBlank 10,
            // dpiPara 10 shows 10 and returns to 90.
            if (qRCodeModel.isHorizontal)
            {
                wz_horizontal.Value = (qRCodeModel.Hlength + qRCodeModel.dBlank)/Global.dpiPara;
                wz_Vertical.Value = (qRCodeModel.Vlength + qRCodeModel.paperMargin) / Global.dpiPara;
            }
            else
            {
                wz_horizontal.Value = (qRCodeModel.Hlength + qRCodeModel.paperMargin) / Global.dpiPara;
                wz_Vertical.Value = (qRCodeModel.Vlength + qRCodeModel.dBlank) / Global.dpiPara;
            }

            // Only 0, 90, 180 and 270 check a button; any other angle leaves the radio buttons as
            // the XAML set them.
            int _rotate = (int)qRCodeModel.Rotate;
            if (_rotate == 0) rb_0.IsChecked = true;
            else if (_rotate == 90) rb_90.IsChecked = true;
            else if (_rotate == 180) rb_180.IsChecked = true;
            else if (_rotate == 270) rb_270.IsChecked = true;
        }

        private void SetBackFill(string _imageName, string _filePath)
        {
            // BarType and CheckType hold the dictionary keys written on submit, which equal list
            // positions, so "1" selects index 1; a non-numeric string makes Convert.ToInt32 throw
            // FormatException.
            if (!string.IsNullOrWhiteSpace(qRCodeModel.BarType))
            {
                cb_version.SelectedIndex = Convert.ToInt32(qRCodeModel.BarType);
            }

            if (!string.IsNullOrWhiteSpace(qRCodeModel.CheckType))
            {
                cb_check.SelectedIndex = Convert.ToInt32(qRCodeModel.CheckType);
            }


            // A null Content leaves the text box as it is.
            if (qRCodeModel != null && qRCodeModel.Content!= null)
            {
                this.txt_content.Text = qRCodeModel.Content;
            }
        }

        /// <summary>
        /// True only for non-blank strings made solely of ASCII digits: "123" passes, "12a" and "1
        /// 2" fail, and null or whitespace returns false before the regex runs.
        /// </summary>
        public bool IsNumber(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;
            Regex regex = new Regex("^[0-9]*$");
            return regex.IsMatch(s);
        }



        protected override void OnSourceInitialized(EventArgs e)
        {
            // Runs after the native window source exists, which is later than the constructor.
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// Raised once on submit with the filled model; it is invoked without a null check, so a
        /// subscriber must be attached before the user submits.
        /// </summary>
        public delegate void TransfDelegate(QRCodeModel qRCodeModel);
        public event TransfDelegate TransfEvent;


        /// <summary>
        /// 条码类型
        /// </summary>
        Dictionary<int, string> codeTypeDic = null;

        /// <summary>
        /// 容错率
        /// </summary>
        Dictionary<string, string> checkDic = null;

        /// <summary>
        /// 生成条码的文件夹
        /// </summary>
        string strBarCodeFilePath = "";

        /// <summary>
        /// 初始化条码类型
        /// </summary>
        private void setBarCodeType()
        {
            // Keys 0 to 2 match list positions, so SelectedIndex and SelectedValue agree;
            // GeneratorQR maps the key to a ZXing format.
            codeTypeDic = new Dictionary<int, string>()
            {
                {0,"QR CODE"},
                {1,"Data Matrix"},
                {2,"AztecCode"}
            };

            cb_version.ItemsSource = codeTypeDic;
            cb_version.SelectedValuePath = "Key";
            cb_version.DisplayMemberPath = "Value";
            cb_version.SelectedIndex = 0;
        }

        /// <summary>
        /// 设置Form值
        /// </summary>
        private void setQrCheck()
        {
            // Keys "0" to "3" map to QR error-correction levels L, M, Q and H in GeneratorQR; the
            // labels are the recoverable share for each level.
            checkDic = new Dictionary<string, string>()
            {
                {"0","7%"},
                {"1","15%"},
                {"2","25%"},
                {"3","30%"}
            };
            cb_check.ItemsSource = checkDic;
            cb_check.SelectedValuePath = "Key";
            cb_check.DisplayMemberPath = "Value";
            cb_check.SelectedIndex = 0;
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
           
            // Only empty text blocks submit; whitespace-only text passes. The message comes from
            // the application resource str_InputText.
            if (string.IsNullOrEmpty(txt_content.Text))
            {
                MessageBox.Show(Application.Current.FindResource("str_InputText").ToString());
                return;
            }

            // The generator methods build output paths from this field, which stays empty until
            // this line runs.
            strBarCodeFilePath = AppDomain.CurrentDomain.BaseDirectory + "QRCode";
            if (!Directory.Exists(strBarCodeFilePath))
            {
                Directory.CreateDirectory(strBarCodeFilePath);
            }

            // A fresh model carries its own default offsets and isHorizontal into the position
            // conversion below.
            if (qRCodeModel == null)
            {
                qRCodeModel = new TorveRex.QRCodeModel();
            }

            qRCodeModel.Content = txt_content.Text;
            qRCodeModel.BarType = cb_version.SelectedValue.ToString();
            qRCodeModel.CheckType = cb_check.SelectedValue.ToString();

            // Buttons are checked in order and the first checked one wins; if none is checked
            // Rotate keeps its previous value.
            bool? isChecked = rb_0.IsChecked;
            if (isChecked == true)
                qRCodeModel.Rotate = 0;
            else
            {
                 isChecked = rb_90.IsChecked;
                if (isChecked == true)
                    qRCodeModel.Rotate = 90;
                else
                {
                     isChecked = rb_180.IsChecked;
                    if (isChecked == true)
                        qRCodeModel.Rotate = 180;
                    else
                    {
                         isChecked = rb_270.IsChecked;
                        if (isChecked == true)
                            qRCodeModel.Rotate = 270;
                    }
                }
            }



            // Casting the nullable Value throws on null; DoubleUpDown_ValueChanged restores a
            // cleared field to keep it non-null.
            qRCodeModel.Elength = (double)wz_height.Value * Global.dpiPara;
            qRCodeModel.Wlength = (double)wz_width.Value * Global.dpiPara;
            
            // Inverse of the constructor: display 10, dpiPara 10, dBlank 10 gives Hlength 90.
            if (qRCodeModel.isHorizontal)
            {
                qRCodeModel.Hlength = ((double)wz_horizontal.Value* Global.dpiPara)- qRCodeModel.dBlank;
                qRCodeModel.Vlength = ((double)wz_Vertical.Value* Global.dpiPara)- qRCodeModel.paperMargin;
            }
            else
            {
                qRCodeModel.Hlength = ((double)wz_horizontal.Value* Global.dpiPara) - qRCodeModel.paperMargin;
                qRCodeModel.Vlength = ((double)wz_Vertical.Value* Global.dpiPara) - qRCodeModel.dBlank;
            }

            // Subscribers receive the model before the window closes.
            TransfEvent(qRCodeModel);

            this.Close();
        }
        /// <summary>
        /// Renders msg with the combo-box settings into a 200 by 200 pure barcode without margin
        /// and saves it as a PNG named key_check_timestamp; the error-correction hint applies only
        /// to QR, and any exception returns an empty string. The timestamp has one-second
        /// resolution, so two renders in the same second share a file name.
        /// </summary>
        private string GeneratorQR(string msg)
        {
            try
            {
                string _codeType = "utf-8";
                string formatMsg = GetEncodingString(msg, _codeType);//生成乱码
                var writer = new BarcodeWriter();


                if (cb_version.SelectedValue.ToString().Equals("0"))
                {
                    writer.Format = BarcodeFormat.QR_CODE;
                    if (cb_check.SelectedValue.ToString().Equals("0"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.L);

                    }
                    if (cb_check.SelectedValue.ToString().Equals("1"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.M);
                    }
                    if (cb_check.SelectedValue.ToString().Equals("2"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.Q);
                    }
                    if (cb_check.SelectedValue.ToString().Equals("3"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H);
                    }
                }
                else if (cb_version.SelectedValue.ToString().Equals("1"))
                {
                    writer.Format = BarcodeFormat.DATA_MATRIX;
                }
                else if (cb_version.SelectedValue.ToString().Equals("2"))
                {
                    writer.Format = BarcodeFormat.AZTEC;
                }
                else if (cb_version.SelectedValue.ToString().Equals("3"))
                {
                    writer.Format = BarcodeFormat.MAXICODE;
                }
                else if (cb_version.SelectedValue.ToString().Equals("4"))
                {
                    writer.Format = BarcodeFormat.PDF_417;
                }

                // Fixed pixel size regardless of the size fields in the form.
                writer.Options.Height = 200;
                writer.Options.Width = 200;
                //margin
                writer.Options.Margin = 0;
                writer.Options.PureBarcode = true;
                Bitmap bitmap = writer.Write(formatMsg);


                string _FilePath = strBarCodeFilePath + "\\" + cb_version.SelectedValue.ToString() + "_" + cb_check.SelectedValue.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";

                bitmap.Save(_FilePath, ImageFormat.Png);
                return _FilePath;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Encodes srcString to sEncode bytes, then reads each byte as one ISO-8859-1 character,
        /// whose code equals the byte value; "é" becomes UTF-8 C3 A9 and so the two characters
        /// "Ã©", letting the writer emit the raw UTF-8 bytes.
        /// </summary>
        private string GetEncodingString(string srcString, string sEncode)
        {
            Encoding iso88591 = Encoding.GetEncoding("iso-8859-1");
            Encoding u = Encoding.Unicode;
            Encoding endstring = Encoding.GetEncoding(sEncode);
            byte[] unicodeBytes = u.GetBytes(srcString);
            byte[] asciiBytes = Encoding.Convert(u, endstring, unicodeBytes);
            char[] asciiChars = new char[iso88591.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
            iso88591.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);
            string result = new string(asciiChars);
            return result;
        }

        /// <summary>
        /// Like GeneratorQR but sized by the caller, with library default margins and no
        /// error-correction hint; Format is set only for keys "2" and "4" and otherwise stays as
        /// the new writer left it.
        /// </summary>
        private string GetFixedSizeBarCode(string text,int _height,int _width)
        {
            try
            {
                ZXing.Common.EncodingOptions options = new ZXing.Common.EncodingOptions()
                {
                    Height = _height,
                    Width = _width
                };
                var writer = new BarcodeWriter();

                writer.Options = options;

                if (cb_version.SelectedValue.ToString().Equals("2"))
                {
                    writer.Format = BarcodeFormat.MAXICODE;
                }
                else if (cb_version.SelectedValue.ToString().Equals("4"))
                {
                    writer.Format = BarcodeFormat.PDF_417;
                }

                string _CodeType = "utf-8";
                string _formatMsg = GetEncodingString(text, _CodeType);//生成乱码
               Bitmap bitmap = writer.Write(_formatMsg);
                string strFilePath = strBarCodeFilePath + "\\" + cb_version.SelectedValue.ToString() + "_" + cb_check.SelectedValue.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";

                bitmap.Save(strFilePath, ImageFormat.Png);

                return strFilePath;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        //Image转成BitmapImage
        public static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            // OnLoad caching reads the whole stream during EndInit, so disposing it at the end of
            // the using block is fine; Freeze lets the image cross threads.
            using (MemoryStream stream = new MemoryStream())
            {
                //先把Bitmap保存到内存流中(vs用其他的格式的时候报异常)
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage result = new BitmapImage();
                result.BeginInit();
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
                result.Freeze();
                return result;
            }
        }

        /// <summary>
        /// A cleared up-down field falls back to its previous value so the casts in
        /// btn_submit_Click see a number.
        /// </summary>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            

            Xceed.Wpf.Toolkit.DoubleUpDown myTextBox = sender as Xceed.Wpf.Toolkit.DoubleUpDown;

            if (myTextBox != null)
            {
                if (myTextBox.Value == null)
                {
                    myTextBox.Value = (double)e.OldValue;
                }
            }
        }

        private void cb_version_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetQRCodePreviewImage(cb_version.SelectedIndex);
        }

        private void SetQRCodePreviewImage(int selectIndex)
        {
            // The preview resource is picked by list position, so index 1 loads qr_1.png.
            string _resUri = string.Format("pack://application:,,,/Image/QRcodeImage/qr_{0}.png", selectIndex.ToString());
            BitmapImage bi1 = new BitmapImage();
            bi1.BeginInit();
            bi1.UriSource = new Uri(_resUri);
            bi1.EndInit();
            this.img_Preview.Source = bi1;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closing here skips TransfEvent, so the caller's model keeps its previous values.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
