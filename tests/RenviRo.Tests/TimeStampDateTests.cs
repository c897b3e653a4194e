/*
 * Checks that dateToUpper writes a date in Chinese numerals.
 */
using System;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>时间戳：大写日期（中文数字）</summary>
    public class TimeStampDateTests
    {
        /// <summary>
        /// Year digits map one by one (2000 gives 二〇〇〇), while month and day are read as whole
        /// numbers (12 gives 十二, 31 gives 三十一, 20 gives 二十).
        /// </summary>
        [Theory]
        [InlineData(2024, 5, 6, "二〇二四年五月六日")]
        [InlineData(2023, 12, 31, "二〇二三年十二月三十一日")]
        [InlineData(2000, 10, 20, "二〇〇〇年十月二十日")]
        [InlineData(1999, 11, 19, "一九九九年十一月十九日")]
        public void WritesTheDateInChineseNumerals(int y, int m, int d, string expected)
        {
            string text = new DateTimeHelper().dateToUpper(new DateTime(y, m, d));
            Assert.Equal(expected, text);
            // The split checks that the year part before 月 matches on its own, so a wrong year
            // shows up separately from a wrong month or day.
            Assert.Equal(expected.Substring(0, expected.IndexOf('月')), text.Split('月')[0]);
        }
    }
}
