/*
 * Checks the shipped printer type list read by PrinterTypeSetHelper.StreamReaderFile. The test
 * checks that the list names exactly the printers keyed in Global.dpiDic, that sample entries
 * carry the expected serial and heat-sensitive flags, and that a missing file gives null.
 */
using System.IO;
using System.Linq;
using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>打印机型号列表（PTI/PrinterType.json）</summary>
    public class PrinterTypeListTests
    {
        [Fact]
        public void ShippedListNamesEveryPrinterWithItsSnAndDpi()
        {
            var list = new PrinterTypeSetHelper().StreamReaderFile(Global.PrinterTypePath);

            // Both sides are sorted, so the order of entries in the file does not matter, but a
            // missing, extra or repeated name fails.
            Assert.Equal(Global.dpiDic.Keys.OrderBy(k => k), list.Select(p => p.productName).OrderBy(k => k));
            // Single also throws when two entries share the name, so duplicates are caught as
            // well.
            var p3000 = list.Single(p => p.productName == PrinterConst.QY_P3000);
            Assert.Equal(PrinterConst.SN_Q007, p3000.productSn);
            Assert.Equal(p3000.productSn, p3000.productNum);
            Assert.False(p3000.supportHeatSensitive);
            Assert.True(list.Single(p => p.productName == PrinterConst.QY_E6000).supportHeatSensitive);
        }

        [Fact]
        public void MissingFileGivesNull()
        {
            // The directory does not exist either, and the reader must return null rather than
            // throw.
            Assert.Null(new PrinterTypeSetHelper().StreamReaderFile(Path.Combine(Path.GetTempPath(), "no-such-dir", "PrinterType.json")));
        }
    }
}
