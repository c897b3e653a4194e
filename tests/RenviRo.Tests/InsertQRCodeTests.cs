/*
 * Checks that the image built by QRCodeHelper for each code type decodes back to the exact input
 * text, including Chinese characters. The type and check-level strings go straight into the
 * internal CreateQRCode through reflection. ZXing's BarcodeReader then reads the bitmap.
 */
using System.Drawing;
using System.Reflection;
using RenviRo.Tools;
using Xunit;
using ZXing;

namespace RenviRo.Tests
{
    /// <summary>插入二维码：QRCodeHelper 生成的 QR / Data Matrix / Aztec 图片读回原文（QR 含中文）</summary>
    public class InsertQRCodeTests
    {
        [Theory]
        [InlineData("0", "1", "RenviRo 标签 No.7")]
        [InlineData("0", "3", "https://example.invalid/标签?id=42")]
        [InlineData("1", "0", "DM-2024-05-06")]
        [InlineData("2", "0", "AZTEC-0042")]
        public void CodeImageReadsBackTheContent(string type, string checkLevel, string content)
        {
            // QRCodeHelper.CreateQRCode 为 internal
            MethodInfo create = typeof(QRCodeHelper).GetMethod("CreateQRCode", BindingFlags.NonPublic | BindingFlags.Instance);
            // The arguments go in the order content, type, check level; the check level varies
            // only on the rows of type "0".
            Bitmap bitmap = (Bitmap)create.Invoke(new QRCodeHelper(), new object[] { content, type, checkLevel });
            Assert.NotNull(bitmap);
            var reader = new BarcodeReader();
            // PureBarcode tells the reader the bitmap holds only the code with no other content
            // around it, and UTF-8 lets the Chinese text decode correctly.
            reader.Options.PureBarcode = true;
            reader.Options.CharacterSet = "UTF-8";
            Result result = reader.Decode(bitmap);
            Assert.NotNull(result);
            Assert.Equal(content, result.Text);
        }
    }
}
