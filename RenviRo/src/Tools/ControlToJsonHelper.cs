/*
 * Converts a legacy JSON template into a ControlToJsonModel. The "data" object becomes the page
 * model, each "content" item is flattened into a JsonDemoModel, and each cell in an item's
 * metaData.table becomes a JsonTableModel. Flattening merges nested objects into one level and
 * renames legacy keys through the names table.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TorveRex;

namespace RenviRo.Tools
{
    /// <summary>
    /// 旧版 Json 模板：{"data":{页面}, "content":[{"location":{..}, "metaData":{..}, "index":n}]}
    /// </summary>
    public static class ControlToJsonHelper
    {
        /// <summary>
        /// 旧版字段名 → 模型属性名（其余同名，不区分大小写）
        /// </summary>
        private static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            { "x", "Left" }, { "y", "Top" }, { "fontAli", "FontAlign" }, { "qrCodeType", "QCodeType" },
            { "qrCodeTextAlign", "QCodeTextAlign" }, { "starOrEndCode", "BarCodeStarOrEndCode" }, { "isFill", "IsFull" },
        };

        /// <summary>
        /// 解析旧版 Json 为页面、控件和表格单元格列表，失败返回 null
        /// </summary>
        public static ControlToJsonModel SetJsonToControl(string json)
        {
            try
            {
                JObject root = JObject.Parse(json);
                ControlToJsonModel model = new ControlToJsonModel
                {
                    jsonPageModel = root["data"].ToObject<JsonPageModel>(),
                    jdmList = new List<JsonDemoModel>(),
                    jtList = new List<JsonTableModel>()
                };
                foreach (JObject item in root["content"])
                {
                    model.jdmList.Add(Flatten(item, new JObject(), "").ToObject<JsonDemoModel>());
                    JToken table = item["metaData"]["table"];
                    // Items without a table add no cells. Flatten skips arrays, so tables are read
                    // only here.
                    if (table != null)
                    {
                        foreach (JObject cell in table)
                        {
                            model.jtList.Add(Flatten(cell, new JObject(), "").ToObject<JsonTableModel>());
                        }
                    }
                }
                return model;
            }
            catch (System.Exception ex)
            {
                // Any parse or structure error, such as a missing "data" or "content", is logged
                // and gives null.
                ExceptionClass.WriteException(ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n"));
                return null;
            }
        }

        /// <summary>
        /// 把嵌套的 location/metaData/textInfo/style/photoStyle 展开成一层；布尔值转为 "true"/"false"
        /// </summary>
        private static JObject Flatten(JObject source, JObject flat, string prefix)
        {
            foreach (JProperty p in source.Properties())
            {
                if (p.Value is JObject)
                {
                    // Nested objects write into the same flat object, so a later key overwrites an
                    // earlier one with the same name. Only the direct values of photoStyle get the
                    // PhotoStyle prefix; the prefix is not carried to deeper objects.
                    Flatten((JObject)p.Value, flat, p.Name == "photoStyle" ? "PhotoStyle" : "");
                }
                else if (p.Value is JValue)
                {
                    // Mapped legacy names ignore the prefix. Example:
                    // {"location":{"x":5},"photoStyle":{"width":3}} flattens to
                    // {"Left":5,"PhotoStylewidth":3}.
                    string name = names.ContainsKey(p.Name) ? names[p.Name] : prefix + p.Name;
                    flat[name] = p.Value.Type == JTokenType.Boolean ? p.Value.ToString().ToLower() : p.Value;
                }
            }
            return flat;
        }
    }
}
