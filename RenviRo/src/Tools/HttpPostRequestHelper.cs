/*
 * Wraps HttpWebRequest for the cloud service: a GET with common headers, an app-version GET, a
 * form POST and a bare GET. Each public call builds a request and reads the whole body through
 * GetResponseString. On any exception the call logs it through WriteException and returns null, so
 * callers treat null as failure. CreateRequest supplies the 50-second timeout, turns off
 * keep-alive and adds the identity headers. The form POST and the bare GET set the same timeout
 * and keep-alive themselves but send none of those headers. GetCheckRequest separately interprets
 * a status string taken from a parsed reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace RenviRo.Tools
{
    /// <summary>
    /// 云平台 HTTP 请求：GET / 表单 POST，返回响应内容，失败返回 null
    /// </summary>
    public static class HttpPostRequestHelper
    {
        /// <summary>
        /// 带公共请求头的 GET；templateType、lastUpdateTime 不为空时作为查询参数
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="language">语言，为空时用 Global.QuinLanguage</param>
        /// <param name="templateType">模板类型</param>
        /// <param name="lastUpdateTime">上次更新时间（增量更新）</param>
        /// <returns></returns>
        public static string ExecuteGet(string url, string language = "", string templateType = "", string lastUpdateTime = "")
        {
            if (!string.IsNullOrWhiteSpace(templateType))
            {
                // Uses ? for the first parameter and & after that; e.g. "api/t" with templateType
                // "A" becomes "api/t?templateType=A", and a lastUpdateTime that follows is joined
                // with &.
                url += (url.Contains("?") ? "&" : "?") + "templateType=" + Uri.EscapeDataString(templateType);
            }
            if (!string.IsNullOrWhiteSpace(lastUpdateTime))
            {
                url += (url.Contains("?") ? "&" : "?") + "lastUpdateTime=" + Uri.EscapeDataString(lastUpdateTime);
            }
            try
            {
                HttpWebRequest request = CreateRequest(url, language);
                // The method is set after CreateRequest and before GetResponse sends the request.
                request.Method = "GET";
                return GetResponseString(request);
            }
            catch (Exception ex)
            {
                // GetResponse throws WebException for error statuses as well as network faults, so
                // both end up here and return null.
                return WriteException(ex);
            }
        }

        /// <summary>
        /// 获取软件或固件的版本信息；updateExe 为 true 时查询升级程序本身（请求头 updateExe）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="updateExe"></param>
        /// <returns></returns>
        public static string ExecuteGetAppInfo(string url, bool updateExe)
        {
            try
            {
                HttpWebRequest request = CreateRequest(url, "");
                request.Method = "GET";
                // Added after CreateRequest so this header is sent along with the common headers.
                request.Headers.Add("updateExe", updateExe ? "true" : "false");
                return GetResponseString(request);
            }
            catch (Exception ex)
            {
                return WriteException(ex);
            }
        }

        /// <summary>
        /// 表单 POST（application/x-www-form-urlencoded）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dic">表单字段</param>
        /// <returns></returns>
        public static string HttpPostRequest(string url, Dictionary<string, string> dic)
        {
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> item in dic)
            {
                if (builder.Length > 0)
                {
                    builder.Append("&");
                }
                // Keys and values are percent-encoded, and a null value is sent as an empty field;
                // e.g. {a:"1", b:null} gives "a=1&b=".
                builder.Append(Uri.EscapeDataString(item.Key)).Append("=").Append(Uri.EscapeDataString(item.Value ?? ""));
            }
            // The body is built before the try, so only request and response errors are logged and
            // turned into null.
            byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 50000;
                // With KeepAlive off, the connection is closed after each request.
                request.KeepAlive = false;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must be set before GetRequestStream opens the body stream.
                request.ContentLength = data.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
                return GetResponseString(request);
            }
            catch (Exception ex)
            {
                return WriteException(ex);
            }
        }

        /// <summary>
        /// LandeVik 产品列表：不带公共请求头的 GET
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string LandeVikExecuteGet(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Same timeout and keep-alive setting as CreateRequest, but without the identity
                // headers or lang.
                request.Timeout = 50000;
                request.KeepAlive = false;
                request.Method = "GET";
                return GetResponseString(request);
            }
            catch (Exception ex)
            {
                return WriteException(ex);
            }
        }

        /// <summary>
        /// 根据返回的 status 判断请求是否成功（200 为成功）
        /// </summary>
        /// <param name="status"></param>
        /// <param name="statusStr">状态说明</param>
        /// <returns></returns>
        public static bool GetCheckRequest(string status, out string statusStr)
        {
            if (status == "200")
            {
                statusStr = "请求成功";
                return true;
            }
            // A null or empty status means the server gave no reply; any other value except "200"
            // is appended to the failure text.
            statusStr = string.IsNullOrEmpty(status) ? "服务器无响应" : "请求失败：" + status;
            return false;
        }

        /// <summary>
        /// 创建请求并加上公共请求头（与 UploadDeviceInfo 相同）
        /// </summary>
        private static HttpWebRequest CreateRequest(string url, string language)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 50000;
            request.KeepAlive = false;
            request.Headers.Add("ua", "");         //访客标识，可为空
            request.Headers.Add("device", "PC");                                                       //设备类型标记
            request.Headers.Add("systemType", "Windows");                                             //系统类型标记
            request.Headers.Add("versionCode", "v" + Assembly.GetExecutingAssembly().GetName().Version.ToString()); //当前版本序列，格式v
            request.Headers.Add("versionName", "RenviRo");             //当前版本的标示名称
            request.Headers.Add("lang", string.IsNullOrWhiteSpace(language) ? Global.QuinLanguage : language);
            return request;
        }

        /// <summary>
        /// 读取响应内容
        /// </summary>
        private static string GetResponseString(HttpWebRequest request)
        {
            // Disposing the response and the reader closes the connection.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The body is always decoded as UTF-8, whatever charset the response declares.
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// 网络异常：记录日志，返回 null
        /// </summary>
        private static string WriteException(Exception ex)
        {
            string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "网络请求异常\r\n");
            ExceptionClass.WriteException(DebugMsg);
            // Null is the failure signal shared by every public method in this class.
            return null;
        }
    }
}
