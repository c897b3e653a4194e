/*
 * Writes a date in Chinese numerals: the year digit by digit, and the month and day with 十 for
 * tens, so 2024-12-25 becomes 二〇二四年十二月二十五日.
 */
using System;

namespace RenviRo
{
    /// <summary>
    /// 日期转大写（中文数字）
    /// </summary>
    public class DateTimeHelper
    {
        private const string Digits = "〇一二三四五六七八九";

        /// <summary>
        /// 例：2024-05-06 → 二〇二四年五月六日
        /// </summary>
        public string dateToUpper(DateTime date)
        {
            string year = "";
            foreach (char c in date.Year.ToString())
            {
                year += Digits[c - '0'];
            }
            return year + "年" + NumberToUpper(date.Month) + "月" + NumberToUpper(date.Day) + "日";
        }

        /// <summary>
        /// 1～31 转大写：十、十一、二十、二十一
        /// </summary>
        private string NumberToUpper(int number)
        {
            // Numbers 10 to 19 start with 十 alone (15 → 十五); from 20 on, the tens digit comes
            // first (30 → 三十).
            string tens = number >= 20 ? Digits[number / 10] + "十" : number >= 10 ? "十" : "";
            string ones = number % 10 == 0 ? "" : Digits[number % 10].ToString();
            return tens + ones;
        }
    }
}
