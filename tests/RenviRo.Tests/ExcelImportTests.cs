/*
 * Writes workbooks with NPOI in .xlsx and .xls form, plus CSV files, then checks what
 * AsposeExcelHelper.ImportExcel and ReadFileHelper.OpenCSV return. xUnit creates a new instance
 * for each test, so every test gets its own GUID-named folder, which Dispose deletes with its
 * contents. Cell values are expected as strings and blank cells as empty strings. A false header
 * flag is expected to give Column1, Column2… names and keep the title row as data.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>导入数据：Excel（ImportWindow、MainWindow.OpenTemplate 的模板数据）和 CSV</summary>
    public class ExcelImportTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "RenviRoImport" + Guid.NewGuid().ToString("N"));

        public ExcelImportTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>两个有数据的工作表，中间一个空表（序号要与工作簿一致）</summary>
        private string Workbook(IWorkbook workbook, string name)
        {
            // Row 1 holds a number and a formula, row 2 fills only its first cell, and the Codes
            // sheet stores a long digit string as text.
            ISheet goods = workbook.CreateSheet("商品");
            IRow head = goods.CreateRow(0);
            head.CreateCell(0).SetCellValue("名称");
            head.CreateCell(1).SetCellValue("价格");
            head.CreateCell(2).SetCellValue("两倍");
            IRow row = goods.CreateRow(1);
            row.CreateCell(0).SetCellValue("苹果");
            row.CreateCell(1).SetCellValue(12.5);
            // The import is expected to give the formula's result, 12.5 × 2 = 25, not the formula
            // text.
            row.CreateCell(2).SetCellFormula("B2*2");
            goods.CreateRow(2).CreateCell(0).SetCellValue("梨");
            workbook.CreateSheet("空表");
            ISheet codes = workbook.CreateSheet("Codes");
            codes.CreateRow(0).CreateCell(0).SetCellValue("6901234567892");
            string path = Path.Combine(dir, name);
            using (FileStream fs = File.Create(path))
            {
                workbook.Write(fs);
            }
            return path;
        }

        [Theory]
        [InlineData("data.xlsx")]
        [InlineData("data.xls")]
        public void ImportExcel_OneTablePerSheetInOrder(string name)
        {
            // A name ending in x picks XSSF (.xlsx), otherwise HSSF (.xls), so both formats go
            // through the same checks.
            IWorkbook workbook = name.EndsWith("x") ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            string path = Workbook(workbook, name);

            DataSet ds = AsposeExcelHelper.ImportExcel(path, true);
            Assert.Equal(new[] { "商品", "空表", "Codes" }, new[] { ds.Tables[0].TableName, ds.Tables[1].TableName, ds.Tables[2].TableName });
            DataTable goods = ds.Tables[0];
            Assert.Equal(new[] { "名称", "价格", "两倍" }, new[] { goods.Columns[0].ColumnName, goods.Columns[1].ColumnName, goods.Columns[2].ColumnName });
            Assert.Equal(2, goods.Rows.Count);
            Assert.Equal(new object[] { "苹果", "12.5", "25" }, goods.Rows[0].ItemArray);
            Assert.Equal(new object[] { "梨", "", "" }, goods.Rows[1].ItemArray);
            // The empty middle sheet still yields a table, which keeps table indexes equal to
            // sheet indexes.
            Assert.Equal(0, ds.Tables[1].Rows.Count);

            ds = AsposeExcelHelper.ImportExcel(path, false);
            goods = ds.Tables[0];
            // Without a header row the titles become the first data row, so there are three rows
            // instead of two.
            Assert.Equal(3, goods.Rows.Count);
            Assert.Equal("Column1", goods.Columns[0].ColumnName);
            Assert.Equal("Column3", goods.Columns[2].ColumnName);
            Assert.Equal("名称", goods.Rows[0][0]);
            Assert.Equal("6901234567892", ds.Tables[2].Rows[0][0]);
        }

        [Fact]
        public void OpenCSV_QuotedCommaAndHeader()
        {
            string path = Path.Combine(dir, "货品.csv");
            // Written with a UTF-8 byte order mark. The first data field has a comma inside quotes
            // and the second has doubled quotes, which must each come back as one literal quote.
            File.WriteAllText(path, "名称,备注\r\n\"苹果,红\",\"说 \"\"甜\"\"\"\r\n梨,\r\n", new UTF8Encoding(true));

            DataTable dt = ReadFileHelper.OpenCSV(path, true);
            // The table is expected to be named after the file, without its extension.
            Assert.Equal("货品", dt.TableName);
            Assert.Equal("备注", dt.Columns[1].ColumnName);
            // The final line break adds no empty row, and "梨," gives an empty second field.
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(new object[] { "苹果,红", "说 \"甜\"" }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { "梨", "" }, dt.Rows[1].ItemArray);

            dt = ReadFileHelper.OpenCSV(path, false);
            Assert.Equal(3, dt.Rows.Count);
            Assert.Equal("Column2", dt.Columns[1].ColumnName);
            Assert.Equal("名称", dt.Rows[0][0]);
        }

        /// <summary>标题行有两个相同的标题：第二个加序号，导入不中断</summary>
        [Fact]
        public void SameTitleTwice_SecondGetsANumber()
        {
            IWorkbook workbook = new XSSFWorkbook();
            IRow head = workbook.CreateSheet("商品").CreateRow(0);
            head.CreateCell(0).SetCellValue("名称");
            head.CreateCell(1).SetCellValue("名称");
            string xlsx = Path.Combine(dir, "dup.xlsx");
            using (FileStream fs = File.Create(xlsx))
            {
                workbook.Write(fs);
            }
            string csv = Path.Combine(dir, "dup.csv");
            File.WriteAllText(csv, "名称,名称\r\n苹果,梨\r\n", new UTF8Encoding(true));

            DataTable excel = AsposeExcelHelper.ImportExcel(xlsx, true).Tables[0];
            // The repeated title gets 2 appended, in the Excel and CSV imports alike, and the data
            // row still lines up under its columns.
            Assert.Equal(new[] { "名称", "名称2" }, new[] { excel.Columns[0].ColumnName, excel.Columns[1].ColumnName });
            DataTable dt = ReadFileHelper.OpenCSV(csv, true);
            Assert.Equal(new[] { "名称", "名称2" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName });
            Assert.Equal(new object[] { "苹果", "梨" }, dt.Rows[0].ItemArray);
        }

        /// <summary>缺失或损坏的文件抛异常，由 ImportWindow / MainWindow.OpenTemplate 的 catch 提示并写日志</summary>
        [Fact]
        public void MissingOrBrokenFile_Throws()
        {
            string broken = Path.Combine(dir, "broken.xlsx");
            File.WriteAllText(broken, "not a workbook");
            Assert.ThrowsAny<Exception>(() => AsposeExcelHelper.ImportExcel(broken, true));
            // A missing file is expected to raise an IOException or a subclass such as
            // FileNotFoundException, while the broken workbook may raise any exception type.
            Assert.ThrowsAny<IOException>(() => AsposeExcelHelper.ImportExcel(Path.Combine(dir, "none.xls"), true));
            Assert.ThrowsAny<IOException>(() => ReadFileHelper.OpenCSV(Path.Combine(dir, "none.csv"), true));
        }
    }
}
