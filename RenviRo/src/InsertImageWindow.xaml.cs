/*
 * Lets the user preview and adjust an image to insert, then returns the settings to the caller
 * through TransfEvent. The constructor loads the image and its saved settings from an
 * InsertImageModel. Init keeps an unmodified MagickImage copy, so each slider move rebuilds the
 * preview from that copy rather than from the already adjusted picture. Cropping through UC_cutImg
 * or resetting replaces the image and calls Init again. On submit, the displayed image, the
 * rotation, the slider values and the lengths are written back to the model before the event is
 * raised.
 */
using ImageMagick;
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenviRo
{
    /// <summary>
    /// InsertImageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InsertImageWindow : Window
    {
        /// <summary>
        /// Holds the image and layout settings. It is filled in by the caller or created on demand
        /// in the submit and cut handlers.
        /// </summary>
        private InsertImageModel insertImageModel;

        public delegate void TransfDelegate(InsertImageModel insertImageModel);

        public event TransfDelegate TransfEvent;

        /// <summary>
        /// Unadjusted base for brightness and saturation changes. It stays null until Init finds an
        /// image, and the slider handlers do nothing while it is null.
        /// </summary>
        private MagickImage originalMagickImage;

        /// <summary>
        /// The first image shown on load, kept so Reset can go back to it when the model has no
        /// file path.
        /// </summary>
        private ImageSource originalSource;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Set after a crop, so that submit takes the width and height from the cropped pixels
        /// instead of from the size fields.
        /// </summary>
        private bool isCut = false;

        UC_cutImg uc_cutImg = null;


        public InsertImageWindow()
        {
            InitializeComponent();
        }

        public InsertImageWindow(InsertImageModel _insertImageModel)
        {
            InitializeComponent();
            insertImageModel = _insertImageModel;

            this.SetBackFill();
        }

        /// <summary>
        /// Picks the image source in order of precedence: ImageBase, then the file at ImagePath,
        /// then the base64Bt bytes.
        /// </summary>
        private void SetBackFill()
        {
            if (insertImageModel != null)
            {
                if (insertImageModel.ImageBase != null)
                {
                    this.img_source.Source = insertImageModel.ImageBase;
                }
                else if (!string.IsNullOrWhiteSpace(insertImageModel.ImagePath))
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(insertImageModel.ImagePath);
                    bitmap.EndInit();
                    this.img_source.Source = bitmap;
                }
                else if (insertImageModel.base64Bt != null)
                {
                    this.img_source.Source = ImageHelper.BytesToBitmapImage(insertImageModel.base64Bt, false, false);
                }

                // Captured before any adjustment so that Reset can restore it.
                this.originalSource = this.img_source.Source;
                this.Init();

                // A LayoutTransform rotates the image before layout, so the surrounding layout
                // takes the rotated bounds into account.
                RotateTransform rotateTransform = new RotateTransform(insertImageModel.Rotate);
                this.img_source.LayoutTransform = rotateTransform;

                this.tb_light.Text = insertImageModel.Light.ToString();
                this.tb_contrast.Text = insertImageModel.Contrast.ToString();
                // The sliders are set after Init, so any change of value here fires the
                // ValueChanged handlers, which redraw the preview from the new base.
                this.slider_1.Value = insertImageModel.Light;
                this.slider_2.Value = insertImageModel.Contrast;

                // Model lengths are divided by Global.dpiPara for display, and submit multiplies
                // them back. For example, with a factor of 2, an Elength of 200 shows as 100.
                this.wz_height.Value = insertImageModel.Elength / Global.dpiPara;
                this.wz_width.Value = insertImageModel.Wlength / Global.dpiPara;

                // dBlank and paperMargin swap axes depending on orientation. Submit subtracts the
                // same offsets, so an untouched value makes the round trip unchanged.
                if (insertImageModel.isHorizontal)
                {
                    this.wz_horizontal.Value = (insertImageModel.Hlength + insertImageModel.dBlank) / Global.dpiPara;
                    this.wz_Vertical.Value = (insertImageModel.Vlength + insertImageModel.paperMargin) / Global.dpiPara;
                }
                else
                {
                    this.wz_horizontal.Value = (insertImageModel.Hlength + insertImageModel.paperMargin) / Global.dpiPara;
                    this.wz_Vertical.Value = (insertImageModel.Vlength + insertImageModel.dBlank) / Global.dpiPara;
                }

                // Only 0, 90, 180 and 270 select a radio button. Any other angle leaves all of
                // them unchecked.
                int rotate = (int)insertImageModel.Rotate;

                if (rotate == 0)
                    this.rb_0.IsChecked = true;
                else if (rotate == 90)
                    this.rb_90.IsChecked = true;
                else if (rotate == 180)
                    this.rb_180.IsChecked = true;
                else if (rotate == 270)
                    this.rb_270.IsChecked = true;
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            if (insertImageModel == null)
                insertImageModel = new InsertImageModel();

            // Stores the adjusted preview, not the unmodified base.
            insertImageModel.ImageSource = (BitmapSource)this.img_source.Source;

            insertImageModel.Light = Double.Parse(this.tb_light.Text);
            insertImageModel.Contrast = Double.Parse(this.tb_contrast.Text);

            // If no radio button is checked, Rotate keeps its previous value.
            if (rb_0.IsChecked == true)
                insertImageModel.Rotate = 0;
            else if (rb_90.IsChecked == true)
                insertImageModel.Rotate = 90;
            else if (rb_180.IsChecked == true)
                insertImageModel.Rotate = 180;
            else if (rb_270.IsChecked == true)
                insertImageModel.Rotate = 270;

            DPI dPI = new DPI();

            if (insertImageModel.isHorizontal)
            {
                insertImageModel.Hlength = (wz_horizontal.Value.Value * Global.dpiPara) - insertImageModel.dBlank;
                insertImageModel.Vlength = wz_Vertical.Value.Value * Global.dpiPara - insertImageModel.paperMargin;
            }
            else
            {
                insertImageModel.Hlength = (wz_horizontal.Value.Value * Global.dpiPara) - insertImageModel.paperMargin;
                insertImageModel.Vlength = wz_Vertical.Value.Value * Global.dpiPara - insertImageModel.dBlank;
            }

            // A crop sets the size to the cropped image's dimensions and ignores the size fields.
            if (isCut)
            {
                insertImageModel.Elength = this.img_source.Source.Height;
                insertImageModel.Wlength = this.img_source.Source.Width;
            }
            else
            {
                insertImageModel.Elength = this.wz_height.Value.Value * Global.dpiPara;
                insertImageModel.Wlength = this.wz_width.Value.Value * Global.dpiPara;
            }

            this.TransfEvent(this.insertImageModel);

            this.Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Releases the cutting control when the window closes.
            uc_cutImg?.Dispose();
            Close();
        }

        private void btn_Cut_Click(object sender, RoutedEventArgs e)
        {

            // Any earlier cutting session is disposed before a new one starts.
            uc_cutImg?.Dispose();
            uc_cutImg = new UC_cutImg();
            uc_cutImg.CutImg += CutImg;
            uc_cutImg.StartCut();
        }

        private void CutImg(System.Drawing.Bitmap bmp)
        {
            // GetHbitmap creates a GDI bitmap handle. CreateBitmapSourceFromHBitmap copies its
            // pixels, and only then is the handle freed with DeleteObject.
            IntPtr dataPrt = bmp.GetHbitmap();
            this.img_source.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(dataPrt, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(dataPrt);
            if (insertImageModel == null)
                insertImageModel = new InsertImageModel();
            // The cropped image goes into ImageBase, so it takes precedence over the path and
            // bytes the next time the window is opened with this model.
            insertImageModel.ImageBase = (BitmapSource)this.img_source.Source;

            this.Init();

            this.isCut = true;
        }

        /// <summary>
        /// Encodes the current image as PNG in memory and loads those bytes into Magick. The result
        /// becomes the base that the slider handlers copy before each adjustment.
        /// </summary>
        private void Init()
        {
            var bitmap = ImageSourceToBitmap(this.img_source.Source);
            if (bitmap != null)
            {
                var png = new System.IO.MemoryStream();
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                this.originalMagickImage = new MagickImage(png.ToArray());
            }
        }

        public System.Drawing.Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            if (imageSource == null)
            {
                return null;
            }
            // Converts to premultiplied BGRA, which matches Format32bppPArgb, so the raw pixel
            // copy below needs no per-pixel conversion.
            var bitmapSource = new FormatConvertedBitmap((BitmapSource)imageSource, PixelFormats.Pbgra32, null, 0);
            var bitmap = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            // The buffer size is Height × Stride, which covers every locked row including any
            // padding.
            bitmapSource.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }



        private void slider_1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.originalMagickImage != (MagickImage)null)
            {
                tb_light.Text = e.NewValue.ToString();
                Double contrast = double.Parse(tb_contrast.Text);

                // Modulate takes percentages where 100 leaves a channel unchanged. Here the slider
                // sets brightness, the value in the contrast box sets saturation, and hue stays
                // fixed at 100.
                Percentage lightness = new Percentage(e.NewValue);
                Percentage saturation = new Percentage(contrast);
                Percentage hue = new Percentage(100);
                // Working on a copy keeps originalMagickImage untouched, so adjustments never
                // stack across moves.
                using (MagickImage image = new MagickImage(this.originalMagickImage))
                {
                    image.Modulate(lightness, saturation, hue);
                    var img = image.ToBitmapSource();
                    this.img_source.Source = img;
                }
            }
        }

        private void slider_2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.originalMagickImage != (MagickImage)null)
            {
                tb_contrast.Text = e.NewValue.ToString();
                // Reads the brightness from the text box, which slider_1's handler keeps in step
                // with slider_1.
                Double light = double.Parse(tb_light.Text);

                Percentage lightness = new Percentage(light);
                // The value labelled contrast is passed as the saturation percentage.
                Percentage saturation = new Percentage(e.NewValue);
                Percentage hue = new Percentage(100);
                using (MagickImage image = new MagickImage(this.originalMagickImage))
                {
                    image.Modulate(lightness, saturation, hue);
                    var img = image.ToBitmapSource();
                    this.img_source.Source = img;
                }
            }
        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // If a size field is cleared, its previous value is restored. This keeps Value
            // populated for the .Value.Value reads in submit.
            if (sender is Xceed.Wpf.Toolkit.DoubleUpDown doubleUpDown && !doubleUpDown.Value.HasValue)
            {
                doubleUpDown.Value = (double)e.OldValue;
            }
        }

        private void btn_Reset_Click(object sender, RoutedEventArgs e)
        {
            // A model with a file path is reloaded from disk. Otherwise the image captured at load
            // time is shown again.
            if (insertImageModel != null && !string.IsNullOrWhiteSpace(insertImageModel.ImagePath))
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(insertImageModel.ImagePath);
                bitmap.EndInit();
                this.img_source.Source = bitmap;
            }
            else
            {
                this.img_source.Source = originalSource;
            }
            if (insertImageModel != null)
                insertImageModel.ImageBase = null;

            // Init must run before the sliders move, so that the ValueChanged handlers modulate
            // the restored image rather than the cropped or adjusted one.
            this.Init();
            // Setting both sliders to 100 leaves brightness and saturation unchanged.
            this.slider_1.Value = 100;
            this.tb_light.Text = "100";
            this.slider_2.Value = 100;
            this.tb_contrast.Text = "100";

        }
    }
}
