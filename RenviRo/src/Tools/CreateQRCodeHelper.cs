using System.Windows.Media;

namespace RenviRo.Tools
{
    /// <summary>
    /// 生成二维码图片
    /// </summary>
    public class CreateQRCodeHelper
    {
        /// <summary>
        /// 生成二维码，生成不了时返回 null
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="type">类型 0 QR，1 DataMatrix，2 Aztec，3 MaxiCode，4 PDF417</param>
        /// <param name="checkLevel">纠错等级 0-3（L/M/Q/H）</param>
        public ImageSource Create2DCode(string content, string type, string checkLevel, int w, int h)
        {
            System.Drawing.Bitmap bitmap = new QRCodeHelper().CreateQRCode(content, type, checkLevel);
            if (bitmap == null)
            {
                return null;
            }
            // The resized copy can be disposed on return because BitmapToImageSource re-encodes it
            // to bytes, and BytesToBitmapImage loads those with OnLoad.
            using (System.Drawing.Bitmap sized = new System.Drawing.Bitmap(bitmap, w, h))
            {
                return ImageHelper.BitmapToImageSource(sized);
            }
        }
    }
}
