/*
 * Saves a TemplateModel as XML the way the AML export does. The model is wrapped in an LPAPI with
 * a factor of 1/25.4, serialized with XmlSerializer and parsed back into an XElement. The sample
 * is a 40 × 30 label at 200 dpi holding a QR code, a line and a rotated filled shape, with their
 * positions in dots. The tests check the paper fields and the converted elements, the swap for a
 * vertical label, and a label holding only a table or nothing.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using TorveRex;
using TorveRex.WelmeTixRelevant;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>保存为 AML：TemplateModel → LPAPI → XML（MainWindow.AmlAndDevices 的 btn_SaveAML_Click）</summary>
    public class AmlExportTests
    {
        /// <summary>
        /// Builds a new model on each call, so a test can change printDirection or controlInfos
        /// without affecting the others.
        /// </summary>
        private static TemplateModel Template()
        {
            return new TemplateModel
            {
                labelName = "test",
                dpi = 200,
                labelWidth = 40,
                labelHeight = 30,
                printDirection = 0,
                paperType = 1,
                backgroundImageBase64 = "data:image/png;base64,AAAA",
                pageMargins = new[] { 0, 0 },
                controlInfos = new[]
                {
                    new ControlInfosModel { type = "QRCode", location = new LocationModel { x = 16, y = 24, width = 80, height = 80 },
                        QRCodeInfo = new QRCodeInfoModel { text = "hello" } },
                    new ControlInfosModel { type = "line", location = new LocationModel { x = 8, y = 120, width = 160, height = 8 },
                        lineInfo = new LineInfoModel { lineType = 0 } },
                    new ControlInfosModel { type = "shape", location = new LocationModel { x = 120, y = 16, width = 96, height = 64, rotateAngle = 90 },
                        shapeInfo = new ShapeInfoModel { shapeType = 1, lineWidth = 16, fill = true } },
                },
            };
        }

        private static XElement Export(TemplateModel model)
        {
            var api = new LPAPI(model, 1 / 25.4) { labelName = model.labelName };
            var ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding its
            // default xsi and xsd declarations to the root.
            ns.Add("", "");
            var sb = new StringBuilder();
            using (var writer = new StringWriter(sb))
            {
                new XmlSerializer(typeof(LPAPI)).Serialize(writer, api, ns);
            }
            return XElement.Parse(sb.ToString());
        }

        [Fact]
        public void WritesPaperAndEachElementInMillimetres()
        {
            XElement root = Export(Template());

            Assert.Equal("LPAPI", root.Name.LocalName);
            Assert.Equal("1.3", (string)root.Attribute("version"));
            Assert.Equal("40", (string)root.Element("labelWidth"));
            Assert.Equal("30", (string)root.Element("labelHeight"));
            Assert.Equal("0", (string)root.Element("paperType"));
            XElement page = root.Element("contents").Element("WdPage");
            // The data-URI prefix of backgroundImageBase64 is expected to be dropped, so only the
            // base64 part remains.
            Assert.Equal("AAAA", (string)page.Element("bgImage"));

            // Elements keep the order of controlInfos, so the QR code, line and shape are expected
            // at indexes 0, 1 and 2.
            var items = page.Element("contents").Elements().ToList();
            Assert.Equal(new[] { "Qrcode", "Line", "Rectangle" }, items.Select(e => e.Name.LocalName));

            XElement qr = items[0];
            Assert.Equal("hello", (string)qr.Element("textContent"));
            // Dot values are expected in whole millimetres at 200 dpi: x 16 → 16 / 200 × 25.4 =
            // 2.03 → 2, y 24 → 3.05 → 3, width 80 → 10.16 → 10.
            Assert.Equal("2", (string)qr.Element("x"));
            Assert.Equal("3", (string)qr.Element("y"));
            Assert.Equal("10", (string)qr.Element("width"));

            XElement line = items[1];
            Assert.Equal("0", (string)line.Element("lineType"));
            // The line's width of 160 dots gives 20.32 → 20, and its y of 120 dots gives 15.24 →
            // 15 as y1.
            Assert.Equal("20", (string)line.Element("w"));
            Assert.Equal("15", (string)line.Element("y1"));

            XElement ellipse = items[2];
            Assert.Equal("2", (string)ellipse.Element("rectangleType"));
            // fill = true is expected as bgAlpha 1 and lineWidth 16 as 2 mm. Height 64 is expected
            // as 8 without a swap, even though rotateAngle 90 shows up as orientation.
            Assert.Equal("1", (string)ellipse.Element("bgAlpha"));
            Assert.Equal("2", (string)ellipse.Element("lineWidth"));
            Assert.Equal("90", (string)ellipse.Element("orientation"));
            Assert.Equal("8", (string)ellipse.Element("height"));
        }

        [Fact]
        public void SwapsWidthAndHeightForAVerticalLabel()
        {
            TemplateModel model = Template();
            // A printDirection of 90 is expected to set isPrintHorizontal to 1 and to turn the 40
            // × 30 label into 30 × 40.
            model.printDirection = 90;
            XElement root = Export(model);
            Assert.Equal("1", (string)root.Element("isPrintHorizontal"));
            Assert.Equal("30", (string)root.Element("labelWidth"));
            Assert.Equal("40", (string)root.Element("labelHeight"));
        }

        [Fact]
        public void ExportsAnEmptyTableAndAnEmptyLabel()
        {
            TemplateModel model = Template();
            model.controlInfos = new[] { new ControlInfosModel { type = "table", location = new LocationModel { width = 80, height = 40 },
                tableInfo = new TableInfoModel { rowHeight = new double[] { 20, 20 }, columnWidth = new double[] { 80 } } } };
            // The table with two rows and one column must come out as exactly one Table element.
            Assert.Equal("Table", Export(model).Element("contents").Element("WdPage").Element("contents").Elements().Single().Name.LocalName);
            // With controlInfos null the export must not throw, and the page must still have its
            // contents element, now empty.
            model.controlInfos = null;
            Assert.Empty(Export(model).Element("contents").Element("WdPage").Element("contents").Elements());
        }
    }
}
