// Stand-in for the vendor cloud API: answers the endpoints RenviRo's QuinBackstageSelectHelper calls, in the cloud's
// envelope {status, timestamp, data, message, logId} (status 200 = success). Catalogues come from the JSON files in
// the data folder; uploaded files and templates are kept in the storage folder and served/listed back.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CloudServer
{
    /// <summary>
    /// 云平台接口替身
    /// </summary>
    public class ApiServer
    {
        private readonly string dataDir;
        private readonly string filesDir;
        private readonly string templatesPath;
        private readonly object storeLock = new object();
        private HttpListener listener;

        /// <param name="dataDir">目录数据（products.json 等）</param>
        /// <param name="storageDir">上传的文件（files\）和模板记录（templates.json）</param>
        public ApiServer(string dataDir, string storageDir)
        {
            this.dataDir = dataDir;
            filesDir = Path.Combine(storageDir, "files");
            templatesPath = Path.Combine(storageDir, "templates.json");
            Directory.CreateDirectory(filesDir);
        }

        /// <summary>
        /// 开始监听，prefix 如 http://localhost:8642/
        /// </summary>
        public void Start(string prefix)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Thread thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        Handle(context);
                    }
                    catch (Exception)
                    {
                        //回复写不出（客户端已断开，或监听器已自行回复）：只放弃这个请求
                    }
                });
            }
        }

        /// <summary>
        /// 业务失败：以信封的 status 返回
        /// </summary>
        private class ApiException : Exception
        {
            public readonly int Status;

            public ApiException(int status, string message) : base(message)
            {
                Status = status;
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            try
            {
                if (path.StartsWith("/files/"))
                {
                    ServeFile(context, filesDir, path.Substring("/files/".Length));
                    return;
                }
                if (path.StartsWith("/www/"))
                {
                    ServeFile(context, Path.Combine(dataDir, "www"), path.Substring("/www/".Length));
                    return;
                }
                JObject extra;
                JToken data = Answer(request, path, out extra);
                Reply(context, 200, data, "success", extra);
            }
            catch (ApiException ex)
            {
                Reply(context, ex.Status, null, ex.Message, null);
            }
            catch (Exception ex)
            {
                Reply(context, 500, null, ex.Message, null);
            }
        }

        /// <summary>
        /// 各接口的 data
        /// </summary>
        private JToken Answer(HttpListenerRequest request, string path, out JObject extra)
        {
            string q(string name) => request.QueryString[name] ?? "";
            extra = null;
            switch (path)
            {
                case "/pc/product/queryProductWithSn":
                    return Load("products.json")["products"];
                case "/pc/material/queryAllTemplateSubGroup":
                    return Load("templateGroups.json")["pc"];
                case "/api/material/common/queryAllTemplateGroup":
                    return new JArray(Load("templateGroups.json")["common"]
                        .Where(g => q("templateType") == "" || (string)g["templateType"] == q("templateType")));
                case "/api/proxy/common/queryAllTemplateGroup":
                    return Load("templateGroups.json")["proxy"];
                case "/pc/material/queryTemplateByGroupId":
                    return QueryTemplates(q("materialGroupId"), q("sn"));
                case "/pc/material/uploadTemplateFile":
                case "/api/proxy/common/uploadTemplateFile":
                    return UploadFiles(ReadMultipart(request));
                case "/pc/material/uploadTemplate":
                    return UploadTemplate(ReadMultipart(request), "pc", request.Headers["lang"]);
                case "/api/proxy/common/uploadTemplate":
                    return UploadTemplate(ReadMultipart(request), "proxy", request.Headers["lang"]);
                case "/api/material/common/uploadTemplate":
                    return UploadTemplate(ReadMultipart(request), "common", request.Headers["lang"]);
                case "/pc/material/queryAllFacialGroup":
                    return Load("facials.json")["groups"];
                case "/pc/material/queryFacialByGroupId":
                    return new JArray(Load("facials.json")["icons"].Where(i => (string)i["groupId"] == q("materialGroupId")));
                case "/api/d30/paper/labelStickerGroup":
                    return Load("stickers.json")["d30"]["groups"];
                case "/api/proxy/labelStickerGroup":
                    return Load("stickers.json")["proxy"]["groups"];
                case "/api/d30/paper/labelStickerByGroupId":
                    JArray stickers = Stickers("d30", q("groupId"));
                    extra = new JObject
                    {
                        ["pageNum"] = 1, ["pageSize"] = stickers.Count, ["size"] = stickers.Count, ["totalNum"] = stickers.Count,
                        ["pages"] = 1, ["isFirstPage"] = true, ["isLastPage"] = true, ["hasPreviousPage"] = false, ["hasNextPage"] = false,
                    };
                    return stickers;
                case "/api/proxy/labelStickerByGroupId":
                    JArray content = Stickers("proxy", q("groupId"));
                    return new JObject
                    {
                        ["total"] = content.Count, ["pages"] = 1, ["size"] = content.Count, ["pageSize"] = content.Count, ["page"] = 1,
                        ["hasNextPage"] = false, ["isLastPage"] = true, ["hasPreviousPage"] = false, ["isFirstPage"] = true,
                        ["content"] = content,
                    };
                case "/pc/product/queryProductGuideVideo":
                    return new JArray(Load("videos.json")["videoTags"].Where(t => (string)t["productNum"] == q("productNum")));
                case "/api/config/device/all":
                    return Devices(q("lastUpdateTime"));
                case "/api-v1.0/landevik/tagManagement/products":
                    extra = new JObject { ["code"] = 200, ["path"] = path };
                    return Load("landevik.json")["data"];
            }
            throw new ApiException(404, "接口不存在：" + path);
        }

        /// <summary>
        /// 贴纸分类下的贴纸；分类不存在时失败
        /// </summary>
        private JArray Stickers(string catalogue, string groupId)
        {
            JToken root = Load("stickers.json")[catalogue];
            if (!root["groups"].Any(g => (string)g["labelStickerGroupId"] == groupId))
            {
                throw new ApiException(404, "贴纸分类不存在：" + groupId);
            }
            return new JArray(root["stickers"].Where(s => (string)s["labelStickerGroupId"] == groupId));
        }

        /// <summary>
        /// 设备列表；lastUpdateTime 不为空时只返回其后更新的设备（增量）
        /// </summary>
        private JObject Devices(string lastUpdateTime)
        {
            JToken[] all = Load("devices.json")["list"].ToArray();
            JToken[] list = all.Where(d => string.CompareOrdinal((string)d["updateTime"], lastUpdateTime) > 0).ToArray();
            return new JObject
            {
                ["list"] = new JArray(list),
                ["lastUpdateTime"] = all.Select(d => (string)d["updateTime"]).DefaultIfEmpty(lastUpdateTime).Max(),
                ["updated"] = list.Length > 0,
            };
        }

        /// <summary>
        /// 保存上传的背景图 bgImage、预览图 sImage、Excel excel，返回它们的 id 和地址
        /// </summary>
        private JObject UploadFiles(Dictionary<string, Part> parts)
        {
            JObject data = new JObject();
            foreach (string field in new[] { "bgImage", "sImage", "excel" })
            {
                if (parts.TryGetValue(field, out Part part) && part.FileName != null)
                {
                    string id = Guid.NewGuid().ToString("N");
                    string name = id + Path.GetExtension(part.FileName);
                    File.WriteAllBytes(Path.Combine(filesDir, name), part.Data);
                    data[field + "Name"] = part.FileName;
                    data[field + "Id"] = id;
                    data[field + "Url"] = "/files/" + name;
                }
            }
            if (!data.HasValues)
            {
                throw new ApiException(400, "没有上传文件");
            }
            return data;
        }

        /// <summary>
        /// 保存模板：分类须存在于该平台，产品须存在；记录分类、产品、名称
        /// </summary>
        private JObject UploadTemplate(Dictionary<string, Part> parts, string platform, string lang)
        {
            string field(string name) => parts.TryGetValue(name, out Part p) ? Encoding.UTF8.GetString(p.Data) : "";
            string groupId = field("materialGroupId");
            string name = field("templateName");
            string[] productIds = field("productIdStr").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string idKey = platform == "proxy" ? "id" : "templateGroupId";
            if (!Load("templateGroups.json")[platform].Any(g => (string)g[idKey] == groupId))
            {
                throw new ApiException(400, "模板分类不存在：" + groupId);
            }
            JToken[] products = Load("products.json")["products"].ToArray();
            string unknown = productIds.FirstOrDefault(id => !products.Any(p => (string)p["productId"] == id));
            if (unknown != null)
            {
                throw new ApiException(400, "产品不存在：" + unknown);
            }
            if (string.IsNullOrWhiteSpace(name) || !parts.ContainsKey("content") || parts["content"].Data.Length == 0)
            {
                throw new ApiException(400, "模板名称和模板文件不能为空");
            }
            string templateId = Guid.NewGuid().ToString("N");
            byte[] content = parts["content"].Data;
            File.WriteAllBytes(Path.Combine(filesDir, templateId + ".json"), content);
            string imageId = field("imageId");
            string thumbUrl = "";
            if (imageId != "")
            {
                string image = Directory.GetFiles(filesDir, imageId + ".*").FirstOrDefault();
                thumbUrl = image == null ? "" : "/files/" + Path.GetFileName(image);
            }
            else
            {
                try
                {
                    thumbUrl = (string)JObject.Parse(Encoding.UTF8.GetString(content))["previewImageUrl"] ?? "";
                }
                catch (JsonException)
                {
                }
            }
            JObject template = new JObject
            {
                ["templateId"] = templateId, ["templateName"] = name, ["groupId"] = groupId, ["platform"] = platform,
                ["productIds"] = new JArray(productIds), ["templateType"] = field("templateType"), ["imageId"] = imageId,
                ["lang"] = lang, ["thumbUrl"] = thumbUrl, ["templateUrl"] = "/files/" + templateId + ".json",
                ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            };
            lock (storeLock)
            {
                JArray templates = LoadTemplates();
                templates.Add(template);
                File.WriteAllText(templatesPath, templates.ToString());
            }
            return new JObject { ["templateId"] = templateId };
        }

        /// <summary>
        /// 分类下已上传的模板；sn 不为空时只列出适配该产品编码的模板
        /// </summary>
        private JArray QueryTemplates(string groupId, string sn)
        {
            JToken[] products = Load("products.json")["products"].ToArray();
            HashSet<string> snProducts = new HashSet<string>(products
                .Where(p => (string)p["productSn"] == sn || (p["SNs"] ?? new JArray()).Any(s => (string)s["sn"] == sn))
                .Select(p => (string)p["productId"]));
            JArray list = new JArray();
            lock (storeLock)
            {
                foreach (JToken t in LoadTemplates().Where(t => (string)t["groupId"] == groupId))
                {
                    if (sn != "" && !t["productIds"].Any(id => snProducts.Contains((string)id)))
                    {
                        continue;
                    }
                    list.Add(new JObject
                    {
                        ["templateId"] = t["templateId"], ["templateName"] = t["templateName"], ["groupId"] = t["groupId"],
                        ["thumbUrl"] = t["thumbUrl"], ["templateUrl"] = t["templateUrl"],
                    });
                }
            }
            return list;
        }

        private JArray LoadTemplates()
        {
            return File.Exists(templatesPath) ? JArray.Parse(File.ReadAllText(templatesPath)) : new JArray();
        }

        private JObject Load(string name)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(dataDir, name), Encoding.UTF8));
        }

        /// <summary>
        /// 信封 {status, timestamp, data, message, logId}；data 中以 / 开头的 *Url、*Pic 补上本服务地址
        /// </summary>
        private static void Reply(HttpListenerContext context, int status, JToken data, string message, JObject extra)
        {
            string root = context.Request.Url.GetLeftPart(UriPartial.Authority);
            if (data is JContainer)
            {
                foreach (JProperty p in ((JContainer)data).Descendants().OfType<JProperty>().ToList())
                {
                    if ((p.Name.EndsWith("Url") || p.Name.EndsWith("Pic")) && p.Value.Type == JTokenType.String && ((string)p.Value).StartsWith("/"))
                    {
                        p.Value = root + (string)p.Value;
                    }
                }
            }
            JObject body = new JObject
            {
                ["status"] = status,
                ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
                ["data"] = data,
                ["message"] = message,
                ["logId"] = Guid.NewGuid().ToString("N"),
            };
            if (extra != null)
            {
                body.Merge(extra);
            }
            Write(context.Response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
        }

        private static readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".bmp", "image/bmp" }, { ".json", "application/json; charset=utf-8" },
            { ".mp4", "video/mp4" }, { ".xls", "application/vnd.ms-excel" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" }, { ".csv", "text/csv" },
        };

        /// <summary>
        /// 返回 root 下的文件，没有时 404
        /// </summary>
        private static void ServeFile(HttpListenerContext context, string root, string relative)
        {
            string full = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(relative)));
            if (!full.StartsWith(Path.GetFullPath(root)) || !File.Exists(full))
            {
                Write(context.Response, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            string type;
            contentTypes.TryGetValue(Path.GetExtension(full), out type);
            Write(context.Response, 200, type ?? "application/octet-stream", File.ReadAllBytes(full));
        }

        private static void Write(HttpListenerResponse response, int code, string contentType, byte[] bytes)
        {
            response.StatusCode = code;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// multipart/form-data 的一个字段
        /// </summary>
        private class Part
        {
            public string FileName;
            public byte[] Data;
        }

        /// <summary>
        /// 解析 multipart/form-data 请求体：字段名 → 内容
        /// </summary>
        private static Dictionary<string, Part> ReadMultipart(HttpListenerRequest request)
        {
            Match m = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)");
            if (!m.Success)
            {
                throw new ApiException(400, "需要 multipart/form-data 请求");
            }
            byte[] boundary = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value.Trim());
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            Dictionary<string, Part> parts = new Dictionary<string, Part>();
            int pos = IndexOf(body, boundary, 0);
            while (pos >= 0)
            {
                int start = pos + boundary.Length + 2;
                int next = IndexOf(body, boundary, start);
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (next < 0 || headerEnd < 0 || headerEnd > next)
                {
                    break;
                }
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                Match name = Regex.Match(headers, "\\bname=\"([^\"]*)\"");
                Match fileName = Regex.Match(headers, "\\bfilename=\"([^\"]*)\"");
                byte[] data = new byte[next - 2 - (headerEnd + 4)];
                Array.Copy(body, headerEnd + 4, data, 0, data.Length);
                parts[name.Groups[1].Value] = new Part { FileName = fileName.Success ? fileName.Groups[1].Value : null, Data = data };
                pos = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
