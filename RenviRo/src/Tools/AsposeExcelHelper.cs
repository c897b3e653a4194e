/*
 * Reads every worksheet of an .xls or .xlsx file into a DataSet, one DataTable per sheet. Each
 * cell is stored as the text the spreadsheet would display, with formulas evaluated. A table's
 * width is the widest row in its sheet, and missing rows or cells become empty strings.
 */
using System.Data;
using System.IO;
using NPOI.SS.UserModel;

namespace RenviRo.Tools
{
    /// <summary>
    /// Excel导入（xls、xlsx），用NPOI读取
    /// </summary>
    public static class AsposeExcelHelper
    {
        /// <summary>
        /// 导入Excel，每个工作表一个DataTable，表名为工作表名
        /// </summary>
        /// <param name="strFileName">文件路径</param>
        /// <param name="isFirstRowTitle">首行为标题；否则列名为Column1、Column2…</param>
        /// <returns></returns>
        public static DataSet ImportExcel(string strFileName, bool isFirstRowTitle)
        {
            DataSet ds = new DataSet();
            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook workbook = WorkbookFactory.Create(fs);
                DataFormatter formatter = new DataFormatter();
                IFormulaEvaluator evaluator = workbook.GetCreationHelper().CreateFormulaEvaluator();
                for (int s = 0; s < workbook.NumberOfSheets; s++)
                {
                    ISheet sheet = workbook.GetSheetAt(s);
                    DataTable dt = new DataTable(sheet.SheetName);
                    int colCount = 0;
                    // LastCellNum is one past the last cell index, so the maximum over all rows is
                    // the column count; rows of 3 and 5 cells give 5 columns.
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        if (row != null && row.LastCellNum > colCount)
                        {
                            colCount = row.LastCellNum;
                        }
                    }
                    int firstRow = 0;
                    for (int c = 0; c < colCount; c++)
                    {
                        //列名为空时DataTable自动命名为ColumnN
                        ReadFileHelper.AddTitleColumn(dt, isFirstRowTitle ? GetCellText(sheet.GetRow(0), c, formatter, evaluator) : "");
                    }
                    if (isFirstRowTitle)
                    {
                        firstRow = 1;
                    }
                    // A sheet with no cells gives colCount 0 and becomes an empty table. An absent
                    // row inside the range still adds a row of empty strings.
                    for (int r = firstRow; r <= sheet.LastRowNum && colCount > 0; r++)
                    {
                        DataRow dr = dt.NewRow();
                        for (int c = 0; c < colCount; c++)
                        {
                            dr[c] = GetCellText(sheet.GetRow(r), c, formatter, evaluator);
                        }
                        dt.Rows.Add(dr);
                    }
                    ds.Tables.Add(dt);
                }
            }
            return ds;
        }

        /// <summary>
        /// 单元格显示的文字
        /// </summary>
        private static string GetCellText(IRow row, int col, DataFormatter formatter, IFormulaEvaluator evaluator)
        {
            // Null rows and cells read as empty; otherwise the formatter applies the cell's number
            // format and evaluates formulas.
            ICell cell = row == null ? null : row.GetCell(col);
            return cell == null ? "" : formatter.FormatCellValue(cell, evaluator);
        }
    }
}
