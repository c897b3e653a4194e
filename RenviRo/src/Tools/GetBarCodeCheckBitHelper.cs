/*
 * Computes a mod-10 barcode check digit from a digit string, multiplying every other digit by 3,
 * starting with the rightmost digit.
 */
namespace RenviRo.Tools
{
    /// <summary>
    /// 条码校验位（EAN-8/EAN-13、UPC、ITF）
    /// </summary>
    public static class GetBarCodeCheckBitHelper
    {
        /// <summary>
        /// 模 10 校验位：从右起奇数位乘 3、偶数位乘 1，求和后补足到 10 的倍数
        /// </summary>
        public static string GetCheckBit(string code)
        {
            int sum = 0;
            for (int i = 0; i < code.Length; i++)
            {
                int digit = code[code.Length - 1 - i] - '0';
                sum += i % 2 == 0 ? digit * 3 : digit;
            }
            // Example: "12345" sums 15+4+9+2+3 = 33, so the check digit is (10-3)%10 = 7.
            return ((10 - sum % 10) % 10).ToString();
        }
    }
}
