/*
 * Dialog for editing a label's width, height, print direction, density, speed, paper type and
 * background image. The constructor copies the model into the controls, with direction and paper
 * type stored as index strings that follow the combo-box order. Submit writes the controls back
 * into the same model instance, raises TransfEvent with it and closes, while Cancel closes without
 * changes. Submit throws if nothing is subscribed to TransfEvent or a number box is empty.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RenviRo {
    /// <summary>
    /// LablePropertyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LablePropertyWindow : Window {
        TorveRex.NewLableModel newLableModel;
        /// <summary>
        /// Holds the current background as a data-URL string; empty means no image, and this is the
        /// value Submit saves.
        /// </summary>
        string imageBase = "";
        public LablePropertyWindow(TorveRex.NewLableModel _newLableModel) {
            InitializeComponent();
            this.newLableModel = _newLableModel;
            this.txt_width.Value = newLableModel.LableWidth;
            this.txt_height.Value = newLableModel.LableHeigth;
            //打印方向 0:0° 1:270° 2:90° 3:180°
            this.cb_direction.SelectedIndex = Convert.ToInt32(newLableModel.PrintDirection);
            this.txt_density.Value = Convert.ToInt32(newLableModel.PrintDensity);
            this.txt_speed.Value = Convert.ToInt32(newLableModel.PrintSpeed);
            //纸张类型 0定位纸 1连续纸 2黑标纸 3定孔纸
            this.cb_paperSpacing.SelectedIndex = Convert.ToInt32(newLableModel.PaperSpacing);
            SetImage(newLableModel.ImageBase);
        }

        protected override void OnSourceInitialized(EventArgs e) {
            IconHelper.RemoveIcon(this);
        }
        public delegate void TransfDelegate(TorveRex.NewLableModel newLableModel);
        public event TransfDelegate TransfEvent;//回调
        private void btn_submit_Click(object sender, RoutedEventArgs e) {
            newLableModel.LableWidth = this.txt_width.Value.Value;
            newLableModel.LableHeigth = this.txt_height.Value.Value;
            newLableModel.PrintDirection = this.cb_direction.SelectedIndex.ToString();
            newLableModel.PrintDensity = this.txt_density.Value.Value.ToString();
            newLableModel.PrintSpeed = this.txt_speed.Value.Value.ToString();
            newLableModel.PaperSpacing = this.cb_paperSpacing.SelectedIndex.ToString();
            newLableModel.ImageBase = imageBase;
            TransfEvent(newLableModel);
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// 选择背景图片
        /// </summary>
        private void btn_SelectImage_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "图片文件(*.BMP;*.JPG;*.PNG)|*.BMP;*.JPG;*.PNG";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            // The png MIME prefix is written for BMP and JPG files too. SetImage decodes only the
            // part after the comma, and BitmapImage detects the real format from the bytes.
            SetImage("data:image/png;base64," + Convert.ToBase64String(File.ReadAllBytes(openFileDialog.FileName)));
        }

        private void btn_ClearImage_Click(object sender, RoutedEventArgs e) {
            SetImage("");
        }

        /// <summary>
        /// 显示背景图片(data:image/png;base64,...)
        /// </summary>
        private void SetImage(string base64) {
            imageBase = base64;
            img_background.Source = null;
            if (!string.IsNullOrEmpty(base64)) {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the bitmap no longer depends
                // on the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                // Takes the text after the first comma; with no comma, IndexOf gives -1, so the
                // whole string is decoded.
                bitmapImage.StreamSource = new MemoryStream(Convert.FromBase64String(base64.Substring(base64.IndexOf(",") + 1)));
                bitmapImage.EndInit();
                img_background.Source = bitmapImage;
            }
        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            Xceed.Wpf.Toolkit.DoubleUpDown doubleUpDown = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (doubleUpDown != null) {
                // Clearing the box makes Value null; restoring the previous value keeps Submit's
                // Value.Value from throwing.
                if (!doubleUpDown.Value.HasValue) {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }
    }
}
