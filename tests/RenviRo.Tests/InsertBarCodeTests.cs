/*
 * Checks that the bar code helper turns each content into its bar text and that ZXing reads the
 * drawn bars back as that text. Content goes from a BarCodeModel through the internal GetBarText,
 * which adds check digits, padding and start/stop codes. The result then goes through the internal
 * Encode into a module array. A ZXing one-dimensional reader then decodes that array. The internal
 * methods are reached through reflection, so a renamed or re-signatured method makes every test
 * here fail.
 */
using System.Reflection;
using RenviRo.Tools;
using TorveRex;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace RenviRo.Tests
{
    /// <summary>插入条码：条码文字（校验位、补位、起止符）与 ZXing 编码的条空，读回得到同样的文字</summary>
    public class InsertBarCodeTests
    {
        // BarCodeHelper.GetBarText / Encode 为 internal
        private static object Call(string name, params object[] args)
        {
            // Invoke wraps whatever the target throws in TargetInvocationException; rethrowing the
            // inner exception lets Assert.ThrowsAny see the helper's own exception type.
            try
            {
                return typeof(BarCodeHelper).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static string GetBarText(BarCodeModel model) => (string)Call("GetBarText", model);

        private static bool[] Encode(int barType, string text) => (bool[])Call("Encode", barType, text);

        /// <summary>
        /// StarCode is passed only for Codabar, where it picks the start/stop character; the other
        /// types leave it null.
        /// </summary>
        private static string ReadBack(int barType, string content, string starCode = null)
        {
            var model = new BarCodeModel { BarType = barType, Content = content, StarCode = starCode };
            string text = GetBarText(model);
            // Encode receives the full bar text, not the raw content, so check digits and
            // start/stop codes are already in place.
            bool[] modules = Encode(barType, text);
            // 两侧各留 10 个模块静区
            var row = new BitArray(modules.Length + 20);
            for (int i = 0; i < modules.Length; i++)
            {
                // Only true modules are written; the BitArray starts all false, so the 10 leading
                // and 10 trailing positions stay blank.
                if (modules[i]) row[i + 10] = true;
            }
            // Row number 0 and null hints are enough because the reader tries every
            // one-dimensional format it supports.
            return new MultiFormatOneDReader(null).decodeRow(0, row, null).Text;
        }

        /// <summary>
        /// EAN-8 example: digits 1234567 weighted 3,1,3… from the right give 21+6+15+4+9+2+3=60, so
        /// the check digit is 0. ITF example: "1234" is padded to "01234", which weights to
        /// 12+3+6+1+0=22, so the check digit is 8 and six digits result.
        /// </summary>
        [Theory]
        [InlineData(0, "1234567", "12345670")]          // EAN-8 加校验位
        [InlineData(1, "690123456789", "6901234567892")] // EAN-13 加校验位
        [InlineData(3, "RenviRo-128", "RenviRo-128")]    // CODE128 原样
        [InlineData(4, "03600029145", "036000291452")]   // UPC-A 加校验位
        [InlineData(7, "12345", "123457")]               // ITF 加校验位后为偶数位
        [InlineData(7, "1234", "012348")]                // ITF 偶数位前补 0 再加校验位
        public void BarsReadBackAsTheBarText(int barType, string content, string expected)
        {
            Assert.Equal(expected, ReadBack(barType, content));
        }

        [Fact]
        public void UpcECheckDigitComesFromTheExpandedUpcA()
        {
            // 123456 展开为 UPC-A 01234500006，校验位 5；条码按数制 0 编码
            Assert.Equal("1234565", GetBarText(new BarCodeModel { BarType = 5, Content = "123456" }));
            // The reader reports UPC-E with its leading number-system digit, so the read-back text
            // has one more digit than the bar text.
            Assert.Equal("01234565", ReadBack(5, "123456"));
        }

        [Fact]
        public void CodabarCarriesTheChosenStartStopCode()
        {
            var model = new BarCodeModel { BarType = 6, Content = "40156", StarCode = "A" };
            Assert.Equal("A40156A", GetBarText(model));
            // The bar text carries A at both ends, but the reader returns only the content between
            // them.
            Assert.Equal("40156", ReadBack(6, "40156", "A"));
        }

        [Fact]
        public void ContentAgainstTheRulesIsRejected()
        {
            // EAN-13 只收数字；CreaterBarCode 捕获此异常后不画条码
            Assert.ThrowsAny<System.Exception>(() => Encode(1, "69012345678A"));
        }
    }
}
