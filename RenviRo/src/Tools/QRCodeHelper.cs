/*
 * Builds a barcode bitmap with ZXing's BarcodeWriter, asking for 200 by 200 pixels with no quiet
 * zone. CreateQRCode first re-encodes the text through GetEncodingString. It then picks the
 * barcode format from the version code and, for QR codes only, an error correction level from
 * checkCode, and renders a System.Drawing bitmap. Any exception during encoding or rendering
 * returns null, so callers must handle a missing image.
 */
using System;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenviRo.Tools
{
    public class QRCodeHelper
    {
        /// <summary>
        /// 生成图片
        /// 去除白边使用的方法
        /// https://github.com/zxing/zxing/wiki/Getting-Started-Developing
        /// https://stackoverflow.com/questions/1090793/generate-qrcode-in-c-sharp-without-a-bitmap-generating-a-byte-to-display-image
        /// 输出一个Bitmap对象
        /// </summary>
        /// <param name="text">要编码的文本内容</param>
        /// <returns></returns>
        internal System.Drawing.Bitmap CreateQRCode(string text,string version,string checkCode)
        {
            try
            {
                //确定扫码编码
                string encode = "utf-8";
                //确定编码类型
                string str = GetEncodingString(text, encode);
                var writer = new BarcodeWriter();
                //编码类型二维码
                if (version.Equals("0"))
                {
                    writer.Format = BarcodeFormat.QR_CODE;                   
                    //纠错等级分别为H Q M L，表示在二维码污损时能够恢复内容的程度。H最高，Q较高，M一般，L较低。
                    if (checkCode.Equals("0"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.L);//容错率较低
                    }                   
                    if (checkCode.Equals("1"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M);//容错率一般
                    }                 
                    if (checkCode.Equals("2"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.Q);//容错率较高
                    }                  
                    if (checkCode.Equals("3"))
                    {
                        writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.H);//容错率最高
                    }
                }
                //编码类型DATA_Matrix
                else if (version.Equals("1"))
                {
                    writer.Format = BarcodeFormat.DATA_MATRIX;
                }
                //编码类型AZTEC
                else if (version.Equals("2"))
                {
                    writer.Format = BarcodeFormat.AZTEC;
                }
                //编码类型多维码MAXICODE
                else if (version.Equals("3"))
                {
                    writer.Format = BarcodeFormat.MAXICODE;
                }
                //编码类型PDF_417
                else if (version.Equals("4"))
                {
                    writer.Format = BarcodeFormat.PDF_417;
                }

                writer.Options.Height = 200;
                writer.Options.Width = 200;
                //不加白边
                writer.Options.Margin =0;
                writer.Options.PureBarcode = true;              
                System.Drawing.Bitmap bitmap = writer.Write(str);
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }

        }

        //只能使用iso
        private string GetEncodingString(string srcString, string sEncode)
        {
            //默认4种编码从string到byte[]都没有问题
            //但是byte[]转成各自编码的string时，
            //除了Unicode和UTF8外，其他2种编码皆出现中文乱码。
            //为此，必须保证这个byte[]是ios-8859-1编码
            System.Text.Encoding iso = System.Text.Encoding.GetEncoding("iso-8859-1");
            System.Text.Encoding unicode = System.Text.Encoding.Unicode;//Unicode编码
            System.Text.Encoding encodeOption = System.Text.Encoding.GetEncoding(sEncode);
            // The text is converted from UTF-16 to the requested encoding.
            byte[] unicodebytes = unicode.GetBytes(srcString);
            byte[] bytes = System.Text.Encoding.Convert(unicode, encodeOption, unicodebytes);
            // Each resulting byte is read back as one ISO-8859-1 character, which maps bytes 0 to
            // 255 onto the same code points. With UTF-8, "中" becomes the bytes E4 B8 AD and so the
            // characters U+00E4, U+00B8 and U+00AD. An encoder writing ISO-8859-1 therefore
            // reproduces the UTF-8 bytes.
            char[] iso8859_1_chars = new char[iso.GetCharCount(bytes, 0, bytes.Length)];
            iso.GetChars(bytes, 0, bytes.Length, iso8859_1_chars, 0);
            string result = new string(iso8859_1_chars);
            return result;
        }
    }
}
