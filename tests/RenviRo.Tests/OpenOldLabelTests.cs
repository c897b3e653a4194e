/*
 * Checks how old-format label JSON is flattened by ControlToJsonHelper.SetJsonToControl. The page
 * version goes to jsonPageModel. Each item in content becomes one entry in jdmList in the same
 * order, taking position from location and text fields from metaData.textInfo. Cells of a table
 * item are collected separately into jtList.
 */
using System.Linq;
using RenviRo.Tools;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>打开旧版标签文件：旧版 Json → 控件与表格单元格列表（MainWindow.SetJsonToControl 的旧版分支）</summary>
    public class OpenOldLabelTests
    {
        [Fact]
        public void FlattensElementsAndTableCellsUnderTheModelNames()
        {
            string json = @"{
  ""data"": { ""version"": ""1.2"" },
  ""content"": [
    { ""location"": { ""x"": 10, ""y"": 20, ""width"": 100, ""height"": 30, ""rotate"": 90 },
      ""metaData"": { ""type"": ""text"", ""textInfo"": { ""textContent"": ""价签"", ""fontAli"": ""center"", ""isBold"": true } }, ""index"": 1 },
    { ""location"": { ""x"": 0, ""y"": 50, ""width"": 200, ""height"": 80 },
      ""metaData"": { ""type"": ""table"", ""tableId"": ""t1"", ""rowCount"": 2, ""colCount"": 1,
        ""table"": [ { ""row"": 0, ""col"": 0, ""textContent"": ""a"", ""tableId"": ""t1"" },
                     { ""row"": 1, ""col"": 0, ""textContent"": ""b"", ""tableId"": ""t1"", ""isBold"": false } ] }, ""index"": 2 }
  ]
}";
            var model = ControlToJsonHelper.SetJsonToControl(json);

            Assert.Equal("1.2", model.jsonPageModel.version);
            var text = model.jdmList[0];
            // Numbers come back as doubles, so rotate 90 reads as 90.0; isBold true comes back as
            // the string "true".
            Assert.Equal(new object[] { "text", 10.0, 20.0, 90.0, "价签", "center", "true" },
                new object[] { text.Type, text.Left, text.Top, text.Rotate, text.TextContent, text.FontAlign, text.IsBold });
            var table = model.jdmList[1];
            Assert.Equal(new object[] { "table", "t1", 2, 1 }, new object[] { table.Type, table.TableId, table.RowCount, table.ColCount });
            // The first cell has no isBold, and a null or empty IsBold adds nothing to the joined
            // string, giving "0:a:"; an explicit false gives "false".
            Assert.Equal(new[] { "0:a:", "1:b:false" }, model.jtList.Select(c => c.Row + ":" + c.TextContent + ":" + c.IsBold));
        }

        [Fact]
        public void AFileWithoutContentGivesNull()
        {
            // Only a data section with no content array is given here, and the result is null
            // rather than an empty model.
            Assert.Null(ControlToJsonHelper.SetJsonToControl(@"{ ""data"": { ""version"": ""1.0"" } }"));
        }
    }
}
