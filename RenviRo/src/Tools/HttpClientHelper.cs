/*
 * Sends a GET through one shared HttpClient with optional extra headers and deserializes the body
 * with Json.NET. Any failure is logged and the type's default value is returned instead of an
 * exception.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenviRo.Tools
{
    /// <summary>
    /// 异步 GET 并把响应反序列化为对象
    /// </summary>
    public static class HttpClientHelper
    {
        /// <summary>
        /// One client is shared by all calls so connections can be reused; the 50000 ms timeout
        /// applies to every request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromMilliseconds(50000) };

        /// <summary>
        /// GET 地址并反序列化为 T；dic 为附加请求头，失败返回 default(T)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="dic">请求头</param>
        /// <returns></returns>
        public static async Task<T> GetObjectAsync<T>(string url, Dictionary<string, string> dic = null)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                if (dic != null)
                {
                    foreach (KeyValuePair<string, string> item in dic)
                    {
                        // TryAddWithoutValidation accepts values the typed header parsers would
                        // reject; a header name it refuses is skipped without an error.
                        request.Headers.TryAddWithoutValidation(item.Key, item.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    // The status code is not checked, so the body of an error response is still
                    // passed to the deserializer.
                    string result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<T>(result);
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "网络请求异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
                return default(T);
            }
        }
    }
}
