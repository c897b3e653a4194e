/*
 * Checks GetCheckBit against known EAN-13 and EAN-8 codes, each given without its final check
 * digit.
 */
using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>条码校验位（EAN-13、EAN-8 显示文本末位）</summary>
    public class BarCodeCheckDigitTests
    {
        /// <summary>
        /// For 400638133393, weighting the digits 3, 1, 3… from the right sums to 89, and 10 − 9
        /// gives 1.
        /// </summary>
        [Theory]
        [InlineData("400638133393", "1")]  // EAN-13
        [InlineData("590123412345", "7")]  // EAN-13
        [InlineData("978020137962", "4")]  // EAN-13
        [InlineData("9638507", "4")]       // EAN-8
        [InlineData("5512345", "7")]       // EAN-8
        [InlineData("0000000", "0")]       // 和为 10 的倍数时校验位为 0
        public void GivesTheMod10CheckDigit(string digits, string check)
        {
            Assert.Equal(check, GetBarCodeCheckBitHelper.GetCheckBit(digits));
        }
    }
}
