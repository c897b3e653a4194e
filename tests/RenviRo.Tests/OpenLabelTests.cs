/*
 * Checks that a label saved as JSON opens back to the same JSON text. The test writes a
 * TemplateModel the way saving does, then reads the file's bytes, turns them into Base64 and
 * decodes that string. The test compares the whole string and then the non-ASCII label name after
 * deserializing it.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using RenviRo.Tools;
using TorveRex;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>打开标签文件：文件字节 → Base64 → Decode → Json（MainWindow.OpenLbl）</summary>
    public class OpenLabelTests
    {
        [Fact]
        public void DecodesASavedLabelBackToItsJson()
        {
            // 与 MainWindow.SaveJson 相同的写法
            var model = new TemplateModel { labelName = "价签 №1", labelWidth = 40, labelHeight = 30, dpi = 200 };
            string json = JsonConvert.SerializeObject(model, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            // A Guid-based name keeps parallel runs from sharing a file; the finally block removes
            // the file even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(path, json);
            try
            {
                var helper = new StringAndBinaryHelper();
                string text = helper.Decode(Convert.ToBase64String(helper.File2Bytes(path)));

                // The test compares the exact string, so any change in the characters Decode
                // returns fails here before deserialization is reached.
                Assert.Equal(json, text);
                Assert.Equal("价签 №1", JsonConvert.DeserializeObject<TemplateModel>(text).labelName);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
