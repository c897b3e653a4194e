/*
 * Converts WPF bitmaps to and from byte arrays and GDI+ bitmaps, with PNG as the shared
 * intermediate format. Encode turns any BitmapSource into PNG bytes, and BytesToBitmapImage
 * decodes bytes back into a BitmapImage. BitmapToImageSource gets its bytes from BitmapToBytes in
 * the GDI part of this class.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenviRo.Tools
{
    /// <summary>
    /// 图片转换（WPF 部分：界面上的 ImageSource）
    /// </summary>
    public static partial class ImageHelper
    {
        /// <summary>
        /// 字节转 BitmapImage
        /// </summary>
        /// <param name="ignoreColorProfile">忽略颜色配置（同插入相框的读法）</param>
        /// <param name="freeze">冻结，可跨线程使用</param>
        public static BitmapImage BytesToBitmapImage(byte[] bytes, bool ignoreColorProfile = false, bool freeze = false)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the image no longer needs the
            // MemoryStream afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            if (ignoreColorProfile)
            {
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
            }
            bitmap.StreamSource = new MemoryStream(bytes);
            bitmap.EndInit();
            if (freeze)
            {
                // A frozen bitmap is read-only and can be passed to another thread; an unfrozen
                // one stays tied to the thread that created it.
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// 字节转 ImageSource
        /// </summary>
        public static ImageSource BytesToImageSource(byte[] bytes)
        {
            return BytesToBitmapImage(bytes);
        }

        /// <summary>
        /// 图片控件的图片转字节（PNG，保留透明，保存时按 data:image/png 存）
        /// </summary>
        public static byte[] GetJPGFromImageControl(BitmapImage image)
        {
            return Encode(image);
        }

        /// <summary>
        /// BitmapSource（如剪贴板图片）转 BitmapImage
        /// </summary>
        public static BitmapImage ToBitmapImage(BitmapSource source)
        {
            // Goes through PNG so the result is a standalone BitmapImage rather than a view on the
            // source.
            return BytesToBitmapImage(Encode(source));
        }

        /// <summary>
        /// ImageSource 转 Bitmap
        /// </summary>
        public static System.Drawing.Bitmap ImageSourceToBitmap(ImageSource source)
        {
            // The cast throws if the ImageSource is not a BitmapSource, as with a DrawingImage.
            using (MemoryStream ms = new MemoryStream(Encode((BitmapSource)source)))
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ms))
            {
                // GDI+ needs a Bitmap's source stream to stay open for the Bitmap's whole
                // lifetime, so this copy detaches the result before the stream is disposed.
                return new System.Drawing.Bitmap(bitmap);
            }
        }

        /// <summary>
        /// Bitmap 转 ImageSource
        /// </summary>
        public static ImageSource BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            return BytesToBitmapImage(BitmapToBytes(bitmap));
        }

        private static byte[] Encode(BitmapSource source)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }
    }
}
