/*
 * Reads a CSV file into a DataTable one physical line at a time. SplitLine breaks each line into
 * fields, and a column is added whenever a line has more fields than the table. AddTitleColumn
 * names these columns from the first line when it is a header, or leaves them blank so DataTable
 * gives them its own ColumnN names. Rows with fewer fields leave their remaining cells as DBNull.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace RenviRo.Tools
{
    /// <summary>
    /// 读取CSV文件
    /// </summary>
    public static class ReadFileHelper
    {
        /// <summary>
        /// 将CSV文件读入DataTable，表名为文件名
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="isFirstRowTitle">首行为标题；否则列名为Column1、Column2…</param>
        /// <returns></returns>
        public static DataTable OpenCSV(string filePath, bool isFirstRowTitle)
        {
            DataTable dt = new DataTable(Path.GetFileNameWithoutExtension(filePath));
            //有BOM按BOM，否则按系统默认编码（Excel另存的CSV）
            using (StreamReader sr = new StreamReader(filePath, Encoding.Default, true))
            {
                string strLine;
                bool isFirst = true;
                while ((strLine = sr.ReadLine()) != null)
                {
                    List<string> fields = SplitLine(strLine);
                    while (dt.Columns.Count < fields.Count)
                    {
                        AddTitleColumn(dt, isFirst && isFirstRowTitle ? fields[dt.Columns.Count] : "");
                    }
                    // The header line only names columns and is not stored as a row.
                    if (!(isFirst && isFirstRowTitle))
                    {
                        DataRow dr = dt.NewRow();
                        for (int i = 0; i < fields.Count; i++)
                        {
                            dr[i] = fields[i];
                        }
                        dt.Rows.Add(dr);
                    }
                    isFirst = false;
                }
            }
            return dt;
        }

        /// <summary>
        /// 按标题加一列；标题重复时加序号（名称、名称2…），空标题由DataTable命名为ColumnN
        /// </summary>
        internal static void AddTitleColumn(DataTable dt, string title)
        {
            string name = title;
            // Tries suffixes from 2 upward: a second "Name" becomes "Name2" and a third becomes
            // "Name3"; blank titles skip the loop.
            for (int n = 2; name != "" && dt.Columns.Contains(name); n++)
            {
                name = title + n;
            }
            dt.Columns.Add(name);
        }

        /// <summary>
        /// 按逗号拆分一行，引号内的逗号不拆分，""为一个引号
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '"')
                {
                    // Inside quotes, a doubled quote adds one quote and skips the second; any
                    // other quote switches quoting on or off.
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                    }
                }
                else if (ch == ',' && !inQuotes)
                {
                    fields.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(ch);
                }
            }
            // The last field is always added, so an empty line yields one empty field and a
            // trailing comma yields an empty final field. Example: a,"b,c","d""e" gives a, b,c and
            // d"e.
            fields.Add(sb.ToString());
            return fields;
        }
    }
}
