/*
 * Checks ControlToJsonHelper.SetJsonToControl on old-format JSON passed in from outside. Page
 * width, height and version come from the data section, and each content item becomes a
 * JsonDemoModel in order. Table cells are gathered into jtList, and input lacking the data section
 * or not parseable as JSON gives null instead of an exception.
 */
using RenviRo.Tools;
using TorveRex;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>第三方传值的旧版 Json（MainWindow.SetJsonToControl、绑定窗口的预览）：ControlToJsonHelper.SetJsonToControl</summary>
    public class ThirdPartyJsonTests
    {
        [Fact]
        public void OldJson_PageControlsAndTableCells_AreFlattenedIntoTheModels()
        {
            string json = "{\"data\":{\"width\":384,\"height\":240,\"version\":\"1.0\"},\"content\":["
                + "{\"location\":{\"x\":12.5,\"y\":30,\"width\":100,\"height\":20,\"rotate\":90},"
                + "\"metaData\":{\"type\":\"text\",\"textInfo\":{\"textContent\":\"苹果\",\"fontAli\":\"Center\",\"isBold\":true}},\"index\":2},"
                + "{\"location\":{\"x\":0,\"y\":60},\"metaData\":{\"type\":\"table\",\"tableId\":\"t1\","
                + "\"table\":[{\"row\":0,\"col\":1,\"textContent\":\"价格\",\"tableId\":\"t1\"},{\"row\":1,\"col\":1,\"textContent\":\"12.5\",\"tableId\":\"t1\"}]},\"index\":3}]}";

            ControlToJsonModel model = ControlToJsonHelper.SetJsonToControl(json);

            Assert.Equal(384, model.jsonPageModel.Width);
            Assert.Equal(240, model.jsonPageModel.Height);
            Assert.Equal("1.0", model.jsonPageModel.version);
            JsonDemoModel text = model.jdmList[0];
            // The fractional x 12.5 survives as a double, index 2 is read as an int, and fontAli
            // keeps its case "Center".
            Assert.Equal(new object[] { "text", 12.5, 30.0, 90.0, 2, "苹果", "Center", "true" },
                new object[] { text.Type, text.Left, text.Top, text.Rotate, text.Index, text.TextContent, text.FontAlign, text.IsBold });
            Assert.Equal("t1", model.jdmList[1].TableId);
            Assert.Equal(2, model.jtList.Count);
            // Cell text stays a string even when it looks like a number.
            Assert.Equal("12.5", model.jtList[1].TextContent);
            Assert.Equal(1, model.jtList[1].Row);
        }

        [Fact]
        public void OldJson_WithoutPageOrNotJson_GivesNull()
        {
            Assert.Null(ControlToJsonHelper.SetJsonToControl("{\"content\":[]}"));
            // Text that is not JSON gives null here, so callers check for null rather than catch
            // an exception.
            Assert.Null(ControlToJsonHelper.SetJsonToControl("不是Json"));
        }
    }
}
