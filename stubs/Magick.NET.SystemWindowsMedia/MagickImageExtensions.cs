// Stand-in for Magick.NET.SystemWindowsMedia (not served by the package feed): ToBitmapSource as
// InsertImageWindow calls it, through the image's PNG bytes.
using System.IO;
using System.Windows.Media.Imaging;

namespace ImageMagick
{
    public static class MagickImageExtensions
    {
        public static BitmapSource ToBitmapSource(this IMagickImage<byte> image)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(image.ToByteArray(MagickFormat.Png));
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}
