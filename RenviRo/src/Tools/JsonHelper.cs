using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenviRo.Tools
{
    /// <summary>
    /// JSON 取值
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 取 key 对应的值：字符串返回原文，对象/数组返回 JSON 文本，没有该 key 或为 null 时返回 ""
        /// </summary>
        /// <param name="o"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetFirstJsonValue(JObject o, string key)
        {
            // An absent key and an explicit JSON null both give "", so callers cannot tell them
            // apart.
            JToken token = o.GetValue(key);
            if (token == null || token.Type == JTokenType.Null)
            {
                return "";
            }
            if (token.Type == JTokenType.String)
            {
                return (string)token;
            }
            // Numbers and booleans come back as compact JSON text, so 12 gives "12".
            return token.ToString(Formatting.None);
        }
    }
}
