/*
 * Fetches catalog data from HTTP endpoints built on addresses held in Global: products, template
 * groups, templates, icon groups, icons, guide videos, app and firmware version records and device
 * lists. It also posts device state, images, template files and templates back as multipart forms.
 * Most synchronous readers follow one path: get the raw body through HttpPostRequestHelper, parse
 * it with Json.NET, and pass the top-level status to HttpPostRequestHelper.GetCheckRequest. Only
 * when that check passes is the data value mapped into models, either property by property or
 * through JsonConvert. Caught failures become an empty list, a default object, null, false or an
 * empty string depending on the method. The methods ending in _new hand the same URLs to
 * HttpClientHelper.GetObjectAsync and return the whole deserialized root model.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorveRex;
using TorveRex.LandevikNet;
using System;
using System.Windows;
using System.Net;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace RenviRo.Tools
{
    /// <summary>
    /// Holds no state that changes between calls; each method builds its own request and its own
    /// result, and shared inputs such as addresses, language and printer info are read from Global
    /// at call time.
    /// </summary>
    public class QuinBackstageSelectHelper
    {
        private string netUrl = Global.QuinNetAddress;

        /// <summary>
        /// 获取产品列表
        /// </summary>
        /// <returns></returns>
        public List<ProductModel> GetProductList()
        {
            // ExecuteGet is called with empty strings for its other three arguments. The method
            // always returns a list: it stays empty when the body is null, the status check fails,
            // data is empty or parsing throws.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/product/queryProductWithSn"), "", "", "");
            List<ProductModel> _lists = new List<ProductModel>();
            if (result != null)
            {
                try
                {
                    // The cast needs the body to be a JSON object; an array or scalar body throws
                    // InvalidCastException, which the catch below logs.
                    JObject o = (JObject)JsonConvert.DeserializeObject(result);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";

                    // statusStr is filled by GetCheckRequest but not read here; only the returned
                    // boolean decides whether data is used.
                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                        if (datastr != "")
                        {
                            // Unlike most readers in this class, data is bound to ProductModel by
                            // Json.NET name matching rather than by a hand-written property
                            // switch.
                            _lists = JsonConvert.DeserializeObject<List<ProductModel>>(datastr);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After logging, the method still returns the list as it stands, which here is
                    // the empty list created above.
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                }
            }

            return _lists;
        }

        /// <summary>
        /// Builds the same URL as GetProductList and returns the whole root model produced by
        /// HttpClientHelper.GetObjectAsync; this method makes no status check of its own.
        /// </summary>
        public async Task<ProductRootModel> GetProductList_new()
        {
            string url = string.Format(Global.QuinNetAddress + "/pc/product/queryProductWithSn");
            return await HttpClientHelper.GetObjectAsync<ProductRootModel>(url);
        }

        public List<LableTemplateModel> GetWebLable(string productNum)
        {
            // productNum is inserted into the sn query value as given, without URL encoding; for
            // example "P1" gives .../queryAllTemplateSubGroup?sn=P1.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/material/queryAllTemplateSubGroup?sn={0}", productNum), "", "", "");
            List<LableTemplateModel> _lists = new List<LableTemplateModel>();
            if (result != null)
            {
                try
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(result);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";

                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                        if (datastr != "")
                        {
                            // data must be a JSON array of objects; a non-object element makes the
                            // foreach cast throw, the catch ends the loop, and only entries
                            // already added are returned.
                            JArray jsonarry = JArray.Parse(datastr);
                            foreach (JObject jsondata in jsonarry)
                            {
                                LableTemplateModel _model = new LableTemplateModel();
                                // Every group read from this endpoint is tagged with LableSpec
                                // "web" before its properties are copied.
                                _model.LableSpec = "web";
                                foreach (JProperty jp in jsondata.Properties())
                                {
                                    switch (jp.Name)
                                    {
                                        case "templateGroupId":
                                            // Trim only strips double quotes at the ends of the
                                            // token's text; a JSON string token already prints
                                            // without quotes, so abc stays abc, and a number 12
                                            // becomes the text 12.
                                            _model.LableId = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "templateGroupName":
                                            _model.LableName = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "parentId":
                                            _model.ParentId = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                    }
                                }

                                // Properties not named in the switch are skipped, so each model
                                // holds only the three mapped fields plus LableSpec.
                                _lists.Add(_model);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                }
            }

            // Only entries whose Level property equals 0 are handed back; the rest of the parsed
            // list is dropped.
            return _lists.FindAll(o => o.Level == 0);
        }

        /// <summary>
        /// Same URL as GetWebLable, but the whole TemplateGrounpRootModel is returned without the
        /// Level filter or the per-property mapping.
        /// </summary>
        public async Task<TemplateGrounpRootModel> GetWebLable_new(string productNum)
        {
            string url = string.Format(Global.QuinNetAddress + "/pc/material/queryAllTemplateSubGroup?sn={0}", productNum);
            return await HttpClientHelper.GetObjectAsync<TemplateGrounpRootModel>(url);
        }
        /// <summary>
        /// 获取模板分类
        /// </summary>
        /// <returns></returns>
        public List<LableTemplateModel> GetAllTemplateSubGroup(string language)
        {
            // No sn filter is sent here; language is ExecuteGet's second argument. The body has no
            // null check, so a null result makes JsonConvert.DeserializeObject throw
            // ArgumentNullException, which the catch logs, and the empty list is returned.
            string result = HttpPostRequestHelper.ExecuteGet(Global.QuinNetAddress + "/pc/material/queryAllTemplateSubGroup", language);
            List<LableTemplateModel> _lists = new List<LableTemplateModel>();
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        JArray jsonarry = JArray.Parse(datastr);
                        foreach (JObject jsondata in jsonarry)
                        {
                            LableTemplateModel _model = new LableTemplateModel();
                            // Mapping matches GetWebLable exactly: LableSpec "web", then
                            // templateGroupId, templateGroupName and parentId copied into LableId,
                            // LableName and ParentId.
                            _model.LableSpec = "web";
                            foreach (JProperty jp in jsondata.Properties())
                            {
                                switch (jp.Name)
                                {
                                    case "templateGroupId":
                                        _model.LableId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "templateGroupName":
                                        _model.LableName = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "parentId":
                                        _model.ParentId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                }
                            }

                            _lists.Add(_model);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            // As in GetWebLable, the result keeps only entries whose Level equals 0.
            return _lists.FindAll(o => o.Level == 0);
        }

        /// <summary>
        /// 获取标签模板详情
        /// </summary>
        /// <returns></returns>
        public List<WebLableTemplateModel> GetWebLableDetail(string materialGroupId, string productNum)
        {
            // Returns three shapes: null when the body is null, the status check fails or parsing
            // throws; an empty list when data is empty; otherwise one model per element of the
            // data array.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/material/queryTemplateByGroupId?materialGroupId={0}&sn={1}", materialGroupId, productNum), "", "", "");
            if (result != null)
            {
                try
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(result);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";

                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                        // The list is created only inside the success branch, so a failed status
                        // returns null rather than an empty list and callers can tell the two
                        // apart.
                        List<WebLableTemplateModel> lables = new List<WebLableTemplateModel>();
                        if (datastr != "")
                        {
                            JArray jsonarry = JArray.Parse(datastr);
                            foreach (JObject jsondata in jsonarry)
                            {
                                WebLableTemplateModel _model = new WebLableTemplateModel();
                                foreach (JProperty jp in jsondata.Properties())
                                {
                                    switch (jp.Name)
                                    {
                                        case "templateId":
                                            // Template fields are stored in the Material* members
                                            // of WebLableTemplateModel; templateId and
                                            // templateName become MaterialId and MaterialName.
                                            _model.MaterialId = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "templateName":
                                            _model.MaterialName = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "materialStatus":
                                            _model.MaterialStatus = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "thumbUrl":
                                            _model.MaterialThumbUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "templateUrl":
                                            _model.MaterialUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "groupId":
                                            // groupId is copied into MaterialGroupId here;
                                            // GetSelectTextModel fills the same model but does not
                                            // map groupId.
                                            _model.MaterialGroupId = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                    }
                                }

                                lables.Add(_model);
                            }
                        }
                        return lables;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                    // Logging happens before null is returned, so a parse failure and a failed
                    // status both reach the caller as null.
                    return null;
                }
            }
            else
                return null;
        }

        public async Task<TemplateRootModel> GetWebLableDetail_new(string materialGroupId, string productNum)
        {
            // materialGroupId and productNum fill the two placeholders in order; the whole
            // TemplateRootModel from GetObjectAsync is returned unmapped.
            string url = string.Format(Global.QuinNetAddress + "/pc/material/queryTemplateByGroupId?materialGroupId={0}&sn={1}", materialGroupId, productNum);
            return await HttpClientHelper.GetObjectAsync<TemplateRootModel>(url);
        }

        /// <summary>
        /// 获取图库图标分类
        /// </summary>
        /// <returns></returns>
        public List<IconClassModel> GetIconClass(string productNum)
        {
            // The body has no null check; a null result makes DeserializeObject throw inside the
            // try, and the empty list is returned after logging.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/material/queryAllFacialGroup?sn={0}", productNum), "", "", "");

            // One flat list receives both top-level groups and their children; Level tells them
            // apart, 0 for top level and 1 for child.
            List<IconClassModel> iclasslist = new List<IconClassModel>();
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        JArray jsonarry = JArray.Parse(datastr);
                        foreach (JObject jsondata in jsonarry)
                        {
                            // Holds the child array's text while it is parsed; it is reset for
                            // each top-level group.
                            string subStr = "";
                            IconClassModel _model = new IconClassModel();

                            foreach (JProperty jp in jsondata.Properties())
                            {
                                switch (jp.Name)
                                {
                                    case "facialGroupId":
                                        _model.MaterialGroupId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "facialGroupName":
                                        _model.MaterialGroupName = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "parentId":
                                        _model.ParentId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        // Level 0 is set only when a parentId property is present;
                                        // a top-level group without parentId keeps whatever
                                        // default Level the model has.
                                        _model.Level = 0;
                                        break;
                                    case "facialGroupList":
                                        // The child array is parsed from the token's text. A JSON
                                        // null here gives empty text, which JArray.Parse rejects;
                                        // the catch then stops all further processing and returns
                                        // only what was added before.
                                        subStr = jp.Value.ToString().Trim(new char[] { '\"' });
                                        JArray subjsonarry = JArray.Parse(subStr);
                                        foreach (JObject subjsondata in subjsonarry)
                                        {
                                            IconClassModel _submodel = new IconClassModel();
                                            foreach (JProperty subjp in subjsondata.Properties())
                                            {
                                                switch (subjp.Name)
                                                {
                                                    case "facialGroupId":
                                                        _submodel.MaterialGroupId = subjp.Value.ToString().Trim(new char[] { '\"' });
                                                        break;
                                                    case "facialGroupName":
                                                        _submodel.MaterialGroupName = subjp.Value.ToString().Trim(new char[] { '\"' });
                                                        break;
                                                    case "parentId":
                                                        _submodel.ParentId = subjp.Value.ToString().Trim(new char[] { '\"' });
                                                        // Children get Level 1 only through their own
                                                        // parentId property, mirroring the top-level rule.
                                                        _submodel.Level = 1;
                                                        break;
                                                }
                                            }
                                            // Children are appended while the parent's properties
                                            // are still being read, so each parent lands after its
                                            // children. A group A with children a1 and a2 yields
                                            // a1, a2, A.
                                            iclasslist.Add(_submodel);
                                        }
                                        break;
                                }
                            }

                            // The parent is added after all of its properties, including any child
                            // list, have been handled.
                            iclasslist.Add(_model);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            return iclasslist;
        }

        /// <summary>
        /// 获取图标
        /// </summary>
        /// <returns></returns>
        public List<IconClassModel> GetIcon(string MaterialGroupId, string productNum)
        {
            // MaterialGroupId and productNum fill the materialGroupId and sn query values in that
            // order, without URL encoding.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/material/queryFacialByGroupId?materialGroupId={0}&sn={1}", MaterialGroupId, productNum), "", "", "");

            List<IconClassModel> iclasslist = new List<IconClassModel>();
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";
                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    // An empty or null data value returns null. A failed status or an exception
                    // returns the empty list instead, so callers must handle both null and empty.
                    if (String.IsNullOrEmpty(datastr))
                    {
                        return null;
                    }

                    JArray jsonarry = JArray.Parse(datastr);
                    foreach (JObject jsondata in jsonarry)
                    {
                        IconClassModel _model = new IconClassModel();
                        foreach (JProperty jp in jsondata.Properties())
                        {
                            switch (jp.Name)
                            {
                                case "facialId":
                                    // Icons fill the lowercase materialId, materialName and
                                    // materialUrl members, not the MaterialGroup* members used for
                                    // groups in GetIconClass.
                                    _model.materialId = jp.Value.ToString().Trim(new char[] { '\"' });
                                    break;
                                case "facialName":
                                    _model.materialName = jp.Value.ToString().Trim(new char[] { '\"' });
                                    break;
                                case "facialUrl":
                                    _model.materialUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                    break;
                            }
                        }

                        iclasslist.Add(_model);
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            // Entries added before an exception stay in the returned list, since the catch does
            // not clear it.
            return iclasslist;
        }

        /// <summary>
        /// 上传设备信息,供后台查看连接状态并记录连接次数
        /// </summary>
        /// <returns></returns>
        public bool UploadDeviceInfo(string connectingType)
        {
            // No request is sent while NetConnectionsHelper reports no internet connection; false
            // is returned at once.
            if (!NetConnectionsHelper.IsConnectedInternet())
            {
                return false;
            }
            string url = Global.QuinNetAddress + "/pc/endPoint/connecting";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // HttpWebRequest.Timeout is in milliseconds, so 50000 allows 50 seconds for getting
            // the request stream and the response.
            request.Timeout = 50000;
            // With KeepAlive off, the connection is closed after this exchange instead of being
            // kept for reuse.
            request.KeepAlive = false;
            request.Headers.Add("ua", "");         //访客标识，可为空
            request.Headers.Add("device", "PC");                                                       //设备类型标记
            request.Headers.Add("systemType", "Windows");                                             //系统类型标记
            request.Headers.Add("versionCode", "v" + Assembly.GetExecutingAssembly().GetName().Version.ToString()); //当前版本序列，初始值为1，格式v
            request.Headers.Add("versionName", "RenviRo");             //当前版本的标示名称，初始值为“RenviRo”
            request.Headers.Add("lang", Global.QuinLanguage);
            MsMultiPartFormData multi = new MsMultiPartFormData();
            // mac and sn are read from Global.printerInfoModel outside the try, so a null model
            // throws to the caller instead of returning false.
            multi.AddFormField("mac", Global.printerInfoModel.printerMac);
            multi.AddFormField("sn", Global.printerInfoModel.checkPrinterSN);
            // firmwareVersion is sent as a fixed literal, not read from the printer.
            multi.AddFormField("firmwareVersion", "v1.0.0.1");//"软件版本"
            multi.AddFormField("isConnecting", connectingType);    //add or lost
            multi.AddFormField("latitude", "");    //纬度
            multi.AddFormField("longitude", "");   //经度
            // PrepareFormData is called after every field is added and before Boundary and
            // GetFormData are read, the same order every upload in this class follows.
            multi.PrepareFormData();
            // The boundary in the header must match the one inside the prepared body for the
            // server to split the parts.
            request.ContentType = "multipart/form-data; boundary=" + multi.Boundary;

            request.Method = "POST";
            try
            {
                Stream requestStream = request.GetRequestStream();
                // The prepared body is written one byte at a time; closing the stream finishes the
                // body before GetResponse is called.
                foreach (byte bData in multi.GetFormData())
                {
                    requestStream.WriteByte(bData);
                }
                requestStream.Close();
                //一个响应！
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                //得到输入流对象
                Stream stream = response.GetResponseStream();//创建一个Stream对象
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                string result = sr.ReadToEnd();

                // An empty response body returns false without any parsing.
                if (!string.IsNullOrEmpty(result))
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(result);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";
                    // Success is decided only by GetCheckRequest on the status value; the console
                    // lines are the only other effect.
                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        Console.WriteLine("上传设备信息成功");
                        return true;
                    }
                    else
                    {
                        Console.WriteLine("上传设备信息失败");
                        return false;
                    }
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any failure in writing, reading or parsing is logged and reported as false.
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
                return false;
            }
        }

        public string UploadImage(byte[] bt, string imageName)
        {
            // urlstr is the return value; it stays empty unless the status check passes.
            string DebugMsg = "";
            string urlstr = "";
            try
            {
                GC.Collect();
                string url = Global.QuinNetAddress + "/pc/material/uploadImg";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 50000;
                request.KeepAlive = false;
                MsMultiPartFormData multi = new MsMultiPartFormData();
                // The image bytes form a single file part named file, with imageName as the part's
                // file name.
                multi.AddStreamFile("file", imageName, bt);
                multi.PrepareFormData();

                request.ContentType = "multipart/form-data; boundary=" + multi.Boundary;
                request.Method = "POST";

                Stream requestStream = request.GetRequestStream();
                foreach (byte bData in multi.GetFormData())
                {
                    requestStream.WriteByte(bData);
                }
                requestStream.Close();
                // This inner try covers only reading and parsing the response: it logs and prints
                // a console message. Failures in creating or sending the request fall to the outer
                // catch, which leaves urlstr empty.
                try
                {
                    //一个响应！
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    //得到输入流对象
                    Stream stream = response.GetResponseStream();//创建一个Stream对象
                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);//这里使用了流读取方法
                    string getValue = sr.ReadToEnd();
                    // The reader and the response stream are both disposed after the whole body
                    // has been read into getValue.
                    sr.Dispose();
                    sr.Close();
                    stream.Dispose();
                    stream.Close();

                    JObject o = (JObject)JsonConvert.DeserializeObject(getValue);

                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";
                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        // On success the method returns the data value as text, whatever the
                        // server placed there.
                        urlstr = JsonHelper.GetFirstJsonValue(o, "data");
                    }
                }
                catch (Exception ex)
                {
                    DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                    Console.WriteLine("上传失败！");
                }
            }
            catch (Exception ex)
            {

            }

            return urlstr;
        }


        /// <summary>
        /// 获取App信息
        /// </summary>
        /// <returns></returns>
        public AppInfoModel GetAppInfo(bool UpdateEXE = false)
        {
            string versioncode = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // ExecuteGetAppInfo receives UpdateEXE as its second argument; the URL itself carries
            // no query string.
            string result = HttpPostRequestHelper.ExecuteGetAppInfo(string.Format(Global.QuinNetAddress + "/pc/user/appInfo"), UpdateEXE);
            // Stays null unless data is present and holds at least one object, so null covers a
            // failed status, empty data and an early parse failure.
            AppInfoModel appInfoModel = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        // Wrapping lets a single object parse as a one-element array, so
                        // {"appId":"x"} becomes [{"appId":"x"}] and the loop runs once. If data
                        // were already an array, the element would be a JArray, the JObject cast
                        // would throw, and null would be returned.
                        string subDataStr = "[" + datastr + "]";
                        JArray jsonarry = JArray.Parse(subDataStr);
                        foreach (JObject jsondata in jsonarry)
                        {
                            // The model is created at the start of each element, so with one
                            // element exactly one model is filled.
                            appInfoModel = new AppInfoModel();
                            foreach (JProperty jp in jsondata.Properties())
                            {
                                switch (jp.Name)
                                {
                                    case "appVersionId":
                                        appInfoModel.AppVersionId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "newVersion":
                                        appInfoModel.NewVersion = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "createDatetime":
                                        appInfoModel.CreateDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "appId":
                                        appInfoModel.AppId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "appName":
                                        appInfoModel.AppName = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "platform":
                                        appInfoModel.Platform = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "updateDatetime":
                                        appInfoModel.UpdateDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    // appVersionStatus is matched but nothing is stored for it.
                                    case "appVersionStatus":
                                        break;
                                    case "firmwareVersion":
                                        appInfoModel.FirmwareVersion = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "isUpdate":
                                        // The text is lower-cased before comparing, so a JSON true
                                        // (printed True) or the string "TRUE" give true, while "1"
                                        // or anything else gives false.
                                        appInfoModel.IsUpdate = (jp.Value.ToString().Trim(new char[] { '\"' }).ToLower() == "true" ? 1 : 0) != 0;
                                        break;
                                    case "updateLog":
                                        appInfoModel.UpdateLog = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "isForce":
                                        appInfoModel.IsForce = (jp.Value.ToString().Trim(new char[] { '\"' }).ToLower() == "true" ? 1 : 0) != 0;
                                        break;
                                    case "newMd5":
                                        appInfoModel.NewMd5 = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "targetSize":
                                        // A JSON null or the text null gives 0. Otherwise the text
                                        // must be an integer in Int32 range, e.g. 1048576;
                                        // anything else throws, the catch logs it, and the partly
                                        // filled model is returned with later properties unset.
                                        appInfoModel.TargetSize = jp.Value.Type == JTokenType.Null || jp.Value.ToString() == "null" ? 0 : Convert.ToInt32(jp.Value.ToString().Trim(new char[] { '\"' }));
                                        break;
                                    case "url":
                                        appInfoModel.Url = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The model built so far, if any, is still returned after logging.
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            return appInfoModel;
        }

        public async Task<AppInfosRootModel> GetAppInfo_new()
        {
            string url = string.Format(Global.QuinNetAddress + "/pc/user/appInfo");
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("versionCode", "v" + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            dic.Add("device", "PC");
            return await HttpClientHelper.GetObjectAsync<AppInfosRootModel>(url, dic);
        }

        /// <summary>
        /// 获取固件信息
        /// </summary>
        /// <returns></returns>
        public FirmwareVersionModel GetFirmwareInfo(string sn, string firmwareVersion)
        {
            // sn and firmwareVersion fill the query in that order; ExecuteGetAppInfo is called
            // with false as its flag.
            string result = HttpPostRequestHelper.ExecuteGetAppInfo(string.Format(Global.QuinNetAddress + "/pc/product/firmwareInfo?sn={0}&firmwareVersion={1}", sn, firmwareVersion), false);
            FirmwareVersionModel firmwareVersionModel = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        // The same bracket wrapping as GetAppInfo turns a single data object into
                        // a one-element array, so one model is produced.
                        string subDataStr = "[" + datastr + "]";
                        JArray jsonarry = JArray.Parse(subDataStr);
                        foreach (JObject jsondata in jsonarry)
                        {
                            firmwareVersionModel = new FirmwareVersionModel();
                            foreach (JProperty jp in jsondata.Properties())
                            {
                                switch (jp.Name)
                                {
                                    case "firmwareVersionId":
                                        firmwareVersionModel.FirmwareVersionId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "newVersion":
                                        firmwareVersionModel.NewVersion = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "createDatetime":
                                        firmwareVersionModel.CreateDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "productId":
                                        firmwareVersionModel.ProductId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "updateDatetime":
                                        firmwareVersionModel.UpdateDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "status":
                                        // This status is the firmware record's own flag inside
                                        // data, parsed like the other booleans; it is separate
                                        // from the envelope status checked above.
                                        firmwareVersionModel.Status = (jp.Value.ToString().Trim(new char[] { '\"' }).ToLower() == "true" ? 1 : 0) != 0;
                                        break;
                                    case "isUpdate":
                                        firmwareVersionModel.IsUpdate = (jp.Value.ToString().Trim(new char[] { '\"' }).ToLower() == "true" ? 1 : 0) != 0;
                                        break;
                                    case "updateLog":
                                        firmwareVersionModel.UpdateLog = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "isForce":
                                        firmwareVersionModel.IsForce = (jp.Value.ToString().Trim(new char[] { '\"' }).ToLower() == "true" ? 1 : 0) != 0;
                                        break;
                                    case "md5":
                                        firmwareVersionModel.Md5 = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "targetSize":
                                        // Unlike GetAppInfo, the text is trimmed before comparing
                                        // with null, so a quoted "null" string also gives 0.
                                        firmwareVersionModel.TargetSize = jp.Value.Type == JTokenType.Null || jp.Value.ToString().Trim(new char[] { '\"' }) == "null" ? 0 : Convert.ToInt32(jp.Value.ToString().Trim(new char[] { '\"' }));
                                        break;
                                    case "url":
                                        firmwareVersionModel.Url = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "productName":
                                        firmwareVersionModel.ProductName = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            // Null when the status check fails, data is empty or parsing fails before the model is
            // created.
            return firmwareVersionModel;
        }

        /// <summary>
        /// 获取引导视频地址
        /// </summary>
        /// <param name="productNum"></param>
        /// <returns></returns>
        public List<VideoInfoModel> GetVideoInfo(string productNum)
        {
            // This endpoint takes the product under the productNum query name, not sn.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/product/queryProductGuideVideo?productNum={0}", productNum), "", "", "");
            List<VideoInfoModel> videoList = new List<VideoInfoModel>();
            if (result != null)
            {
                try
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(result);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";

                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                        if (datastr != "")
                        {
                            JArray jsonarry = JArray.Parse(datastr);
                            foreach (JObject jsondata in jsonarry)
                            {
                                VideoInfoModel _model = new VideoInfoModel();
                                foreach (JProperty jp in jsondata.Properties())
                                {
                                    switch (jp.Name)
                                    {
                                        case "videoTagId":
                                            _model.videoTagId = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "videoTagName":
                                            _model.videoTagName = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "videoTagType":
                                            _model.videoTagType = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "videoTagSort":
                                            // A non-numeric videoTagSort or videoTagStatus throws
                                            // here; the catch ends parsing and the current model
                                            // is dropped, while entries already added remain.
                                            _model.videoTagSort = Convert.ToInt32(jp.Value.ToString().Trim(new char[] { '\"' }));
                                            break;
                                        case "videoTagStatus":
                                            _model.videoTagStatus = Convert.ToInt32(jp.Value.ToString().Trim(new char[] { '\"' }));
                                            break;
                                        case "createDatetime":
                                            _model.createDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "updateDatetime":
                                            _model.updateDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                            break;
                                        case "videos":
                                            // The videos array is passed on as text; a JSON null
                                            // value becomes empty text, for which
                                            // GetVideoInfoChilds returns an empty list without
                                            // parsing.
                                            if (jp.Value.ToString().Trim(new char[] { '\"' }) != null)
                                            {
                                                _model.videos = GetVideoInfoChilds(jp.Value.ToString().Trim(new char[] { '\"' }));
                                            }
                                            break;
                                    }
                                }
                                // Each tag is added after all its properties, including its child
                                // videos, have been read.
                                videoList.Add(_model);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                }
            }

            return videoList;
        }

        /// <summary>
        /// 获取视频子集
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public List<VideoInfoModel> GetVideoInfoChilds(string json)
        {
            // There is no catch here: malformed JSON or a non-numeric sort or status value
            // propagates to the caller, which inside GetVideoInfo is its own catch.
            List<VideoInfoModel> videoList = new List<VideoInfoModel>();
            // Only the exact empty string skips parsing; any other text goes to JArray.Parse and
            // must be a JSON array of objects.
            if (json != "")
            {
                JArray jsonarry = JArray.Parse(json);
                foreach (JObject jsondata in jsonarry)
                {
                    VideoInfoModel _model = new VideoInfoModel();
                    foreach (JProperty jp in jsondata.Properties())
                    {
                        switch (jp.Name)
                        {
                            case "videoId":
                                _model.videoId = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "videoName":
                                _model.videoName = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "videoType":
                                _model.videoType = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "videoDesc":
                                _model.videoDesc = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "videoUrl":
                                _model.videoUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "videoSort":
                                // videoSort and videoStatus must be integer text, e.g. 3, or
                                // Convert.ToInt32 throws to the caller.
                                _model.videoSort = Convert.ToInt32(jp.Value.ToString().Trim(new char[] { '\"' }));
                                break;
                            case "videoStatus":
                                _model.videoStatus = Convert.ToInt32(jp.Value.ToString().Trim(new char[] { '\"' }));
                                break;
                            case "createDatetime":
                                _model.createDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "updateDatetime":
                                _model.updateDatetime = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                            case "videoPic":
                                _model.videoPic = jp.Value.ToString().Trim(new char[] { '\"' });
                                break;
                        }
                    }
                    videoList.Add(_model);
                }
            }
            return videoList;
        }

        /// <summary>
        /// 获取添加文字查找匹配模板
        /// </summary>
        /// <param name="productNum"></param>
        /// <returns></returns>
        public List<WebLableTemplateModel> GetSelectTextModel(string keyword, string productNum)
        {
            //返回JSON
            string url = Global.QuinNetAddress + "/pc/material/pcSearch";
            // The search is sent as a form dictionary, not a query string; each key is a field
            // name the endpoint reads.
            Dictionary<string, string> dicPost = new Dictionary<string, string>();
            // The visitor field is filled with the machine's MAC address from
            // ComputerInfomationHelper.
            dicPost.Add("ua", ComputerInfomationHelper.Instance().MacAddress);////访客标识，可为空
            dicPost.Add("device", "PC");
            dicPost.Add("versionCode", "v" + Assembly.GetExecutingAssembly().GetName().Version.ToString()); //当前版本序列，初始值为1，格式v
            dicPost.Add("versionName", "RenviRo");//当前版本的标示名称，初始值为“RenviRo”
            dicPost.Add("keyword", keyword);
            dicPost.Add("sn", productNum);
            dicPost.Add("valueIdsStr", "");
            // Only page 1 is requested, with a page size of 100, so results beyond the first page
            // are not fetched.
            dicPost.Add("pageNum", "1");
            dicPost.Add("pageSize", "100");
            // The body has no null check; a null result throws inside the try and null is returned
            // after logging.
            string result = HttpPostRequestHelper.HttpPostRequest(url, dicPost);

            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");

                    List<WebLableTemplateModel> lables = new List<WebLableTemplateModel>();
                    if (datastr != "")
                    {
                        JArray jsonarry = JArray.Parse(datastr);
                        foreach (JObject jsondata in jsonarry)
                        {
                            WebLableTemplateModel _model = new WebLableTemplateModel();
                            foreach (JProperty jp in jsondata.Properties())
                            {
                                switch (jp.Name)
                                {
                                    case "templateId":
                                        _model.MaterialId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "templateName":
                                        _model.MaterialName = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "materialStatus":
                                        _model.MaterialStatus = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "thumbUrl":
                                        _model.MaterialThumbUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "templateUrl":
                                        _model.MaterialUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                }
                            }

                            lables.Add(_model);
                        }
                    }
                    // Returns an empty list for empty data, the parsed list on success, and null
                    // for a failed status or any exception.
                    return lables;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
                return null;
            }
        }

        /// <summary>
        /// Each byte array is optional; bLabelMaster switches between the proxy host and the main
        /// host. The result is null unless the server reports success and data deserializes.
        /// </summary>
        public UploadData UploadFile(byte[] bgImage, string bgName, byte[] sImage, string sName, byte[] excel, string excelName, bool bLabelMaster = false)
        {
            UploadData uploadModel = null;
            try
            {
                GC.Collect();
                string url;
                // The proxy host comes from Global.tobaccoNetAddress and the main host from
                // Global.QuinNetAddress; the two paths differ as well as the hosts.
                if (bLabelMaster)
                {
                    url = Global.tobaccoNetAddress + "/api/proxy/common/uploadTemplateFile";
                }
                else
                {
                    url = Global.QuinNetAddress + "/pc/material/uploadTemplateFile";
                }
                
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 50000;
                request.KeepAlive = false;
                
                MsMultiPartFormData multi = new MsMultiPartFormData();
                // Null arrays are left out of the form; with only excel given, the body holds a
                // single part named excel.
                if (bgImage != null)
                {
                    multi.AddStreamFile("bgImage", bgName, bgImage);
                }
                if (sImage != null)
                {
                    multi.AddStreamFile("sImage", sName, sImage);
                }
                if (excel != null)
                {
                    multi.AddStreamFile("excel", excelName, excel);
                }
                multi.PrepareFormData();

                request.ContentType = "multipart/form-data;boundary=" + multi.Boundary;
                request.Method = "POST";

                Stream requestStream = request.GetRequestStream();
                foreach (byte bData in multi.GetFormData())
                {
                    requestStream.WriteByte(bData);
                }
                requestStream.Close();
                // This inner try covers only the response; failures while building or sending the
                // request fall to the outer catch, and uploadModel stays null.
                try
                {
                    //一个响应！
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    //得到输入流对象
                    Stream stream = response.GetResponseStream();//创建一个Stream对象
                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);//这里使用了流读取方法
                    string getValue = sr.ReadToEnd();
                    sr.Dispose();
                    sr.Close();
                    stream.Dispose();
                    stream.Close();

                    JObject o = (JObject)JsonConvert.DeserializeObject(getValue);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";
                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                        // data text is bound to UploadData by Json.NET; uploadModel stays null if
                        // the status check fails.
                        uploadModel = JsonConvert.DeserializeObject<UploadData>(datastr);
                    }
                }
                catch (Exception ex)
                {
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                    Console.WriteLine("上传失败！");
                }
            }
            catch (Exception ex)
            {

            }

            return uploadModel;
        }

        public string GetFacialById(string facialId)
        {
            string materialUrl = "";
            // facialId goes into the query as given; the body has no null check, and a null result
            // is logged as an exception.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/pc/material/queryFacialById?facialId={0}", facialId), "", "", "");
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        // data must be a single JSON object here; an array makes the cast throw,
                        // and the empty string is returned after logging.
                        JObject jsondata = (JObject)JsonConvert.DeserializeObject(datastr);
                        foreach (JProperty jp in jsondata.Properties())
                        {
                            switch (jp.Name)
                            {
                                case "facialUrl":
                                    // Only facialUrl is read; if it is absent, the empty string
                                    // set above is returned.
                                    materialUrl = jp.Value.ToString().Trim(new char[] { '\"' });
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }
            return materialUrl;
        }

        public bool UploadTemplate(byte[] bt, string materialGroupId, string productIdStr, string demoName, string language = "", bool bLabelMaster = false)
        {
            //materialGroupId string 必须   分类id
            //productIdStr   string  非必须    产品id(多个产品使用","拼接)
            //templateName   string  必须    模板名称
            //content       file  必须    模板文件
            string url;
            // bLabelMaster chooses between the proxy upload path on Global.tobaccoNetAddress and
            // the main path on Global.QuinNetAddress.
            if (bLabelMaster)
            {
                url = Global.tobaccoNetAddress + "/api/proxy/common/uploadTemplate";
            }
            else
            {
                url = Global.QuinNetAddress + "/pc/material/uploadTemplate";
            }
            
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 50000;
            request.KeepAlive = false;
            // A null, empty or whitespace language falls back to Global.QuinLanguage for the lang
            // header.
            if (string.IsNullOrWhiteSpace(language))
            {
                request.Headers.Add("lang", Global.QuinLanguage);
            }
            else
            {
                request.Headers.Add("lang", language);
            }
            MsMultiPartFormData multi = new MsMultiPartFormData();
            multi.AddFormField("materialGroupId", materialGroupId);
            // productIdStr is sent as given; the notes above describe it as optional, with several
            // ids joined by commas.
            multi.AddFormField("productIdStr", productIdStr);
            multi.AddFormField("templateName", demoName);
            // The file part uses a fixed literal file name, not demoName; UploadFlowerTemplate
            // uses demoName instead.
            multi.AddStreamFile("content", "模板文件", bt);
            multi.PrepareFormData();

            request.ContentType = "multipart/form-data; boundary=" + multi.Boundary;
            request.Method = "POST";

            try
            {
            // Writing the body, reading the response and parsing all sit inside the try, so any
            // failure there returns false.
            Stream requestStream = request.GetRequestStream();
            foreach (byte bData in multi.GetFormData())
            {
                requestStream.WriteByte(bData);
            }
            requestStream.Close();
                string getMessage = "";
                //一个响应！
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                //得到输入流对象
                Stream stream = response.GetResponseStream();//创建一个Stream对象
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);//这里使用了流读取方法
                string getValue = sr.ReadToEnd();
                // The response is closed once the body has been read, then the calling thread
                // blocks for 500 ms before the status is checked.
                response.Close();
                System.Threading.Thread.Sleep(500);

                // With an empty body, getMessage stays the empty string and GetCheckRequest alone
                // decides the result.
                if (!string.IsNullOrEmpty(getValue))
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(getValue);
                    getMessage = JsonHelper.GetFirstJsonValue(o, "status");//状态
                }
                string statusStr = "";
                if (HttpPostRequestHelper.GetCheckRequest(getMessage, out statusStr))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception here returns false; this catch writes no log entry.
                return false;
            }
        }

        /// <summary>
        /// 获取标签模板分类
        /// </summary>
        /// <returns></returns>
        public List<LableTemplateModel> GetQueryAllTemplateGroup(string language, string templateType)
        {
            // language and templateType are ExecuteGet's second and third arguments; the path is
            // under /api/material/common rather than /pc/material.
            string result = HttpPostRequestHelper.ExecuteGet(Global.QuinNetAddress + "/api/material/common/queryAllTemplateGroup", language, templateType);
            List<LableTemplateModel> _lists = new List<LableTemplateModel>();
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        JArray jsonarry = JArray.Parse(datastr);
                        foreach (JObject jsondata in jsonarry)
                        {
                            LableTemplateModel _model = new LableTemplateModel();
                            // Groups are mapped exactly as in GetWebLable, including the "web"
                            // tag.
                            _model.LableSpec = "web";
                            foreach (JProperty jp in jsondata.Properties())
                            {
                                switch (jp.Name)
                                {
                                    case "templateGroupId":
                                        _model.LableId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "templateGroupName":
                                        _model.LableName = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                    case "parentId":
                                        _model.ParentId = jp.Value.ToString().Trim(new char[] { '\"' });
                                        break;
                                }
                            }

                            _lists.Add(_model);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            // As with the other group readers, only entries whose Level equals 0 are returned.
            return _lists.FindAll(o => o.Level == 0);
        }

        /// <summary>
        /// 1:申请 保存小花模板接口
        /// </summary>
        /// <returns></returns>
        public bool UploadFlowerTemplate(byte[] bt, string materialGroupId, string productIdStr, string demoName, string templateType, string imageId, string language = "")
        {
            //materialGroupId string 必须   分类id
            //productIdStr   string  非必须    产品id(多个产品使用","拼接)
            //templateName   string  必须    模板名称
            //content       file  必须    模板文件
            //templateType  string 非必须 模板类型
            string url = Global.QuinNetAddress + "/api/material/common/uploadTemplate";
            // This upload always targets the main host; there is no proxy switch.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 50000;
            request.KeepAlive = false;
            if (string.IsNullOrWhiteSpace(language))
            {
                // A null, empty or whitespace language falls back to Global.QuinLanguage.
                request.Headers.Add("lang", Global.QuinLanguage);
            }
            else
            {
                request.Headers.Add("lang", language);
            }
            MsMultiPartFormData multi = new MsMultiPartFormData();
            multi.AddFormField("materialGroupId", materialGroupId);
            multi.AddFormField("productIdStr", productIdStr);
            multi.AddFormField("templateName", demoName);
            // templateType and imageId are the two fields added on top of the fields
            // UploadTemplate sends.
            multi.AddFormField("templateType", templateType);
            multi.AddFormField("imageId", imageId);
            // Here the file part is named after demoName, matching the templateName field.
            multi.AddStreamFile("content", demoName, bt);
            multi.PrepareFormData();

            request.ContentType = "multipart/form-data; boundary=" + multi.Boundary;
            request.Method = "POST";

            try
            {
            Stream requestStream = request.GetRequestStream();
            foreach (byte bData in multi.GetFormData())
            {
                requestStream.WriteByte(bData);
            }
            requestStream.Close();
                string getMessage = "";
                //一个响应！
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                //得到输入流对象
                Stream stream = response.GetResponseStream();//创建一个Stream对象
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);//这里使用了流读取方法
                string getValue = sr.ReadToEnd();
                // As in UploadTemplate, the response is closed and the thread then sleeps 500 ms
                // before the status is read.
                response.Close();
                System.Threading.Thread.Sleep(500);

                if (!string.IsNullOrEmpty(getValue))
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(getValue);
                    getMessage = JsonHelper.GetFirstJsonValue(o, "status");//状态
                }
                string statusStr = "";
                if (HttpPostRequestHelper.GetCheckRequest(getMessage, out statusStr))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any failure returns false; this catch writes no log entry.
                return false;
            }
        }

        /// <summary>
        /// 新版获取D30paper支持的标签分类
        /// </summary>
        /// <returns></returns>
        public List<D30IconClassDataModel> GetD30IconClass()
        {
            // The URL has no placeholders; ExecuteGet receives empty strings for its other three
            // arguments.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/api/d30/paper/labelStickerGroup"), "", "", "");

            // Stays null unless the status check passes and the data array has at least one
            // element, so callers never see an empty list from this method.
            List<D30IconClassDataModel> _lists = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    // The whole response, not just data, is deserialized into D30IconClassModel
                    // and its data array is copied. A missing data array makes Length throw, which
                    // the catch logs, and null is returned.
                    D30IconClassModel iconModel = JsonConvert.DeserializeObject<D30IconClassModel>(result);
                    if (iconModel != null)
                    {
                        if (iconModel.data.Length > 0)
                        {
                            _lists = new List<D30IconClassDataModel>(iconModel.data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            return _lists;
        }

        /// <summary>
        /// 新版获取d30paper相应标签分类下支持图标
        /// </summary>
        /// <returns></returns>
        public List<D30IconInfoDataModel> GetD30IconInfo(string groupId)
        {
            // The bool is formatted by string.Format as True, so groupId 7 gives
            // ...labelStickerByGroupId?groupId=7&isAll=True.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.QuinNetAddress + "/api/d30/paper/labelStickerByGroupId?groupId={0}&isAll={1}", groupId, true), "", "", "");

            List<D30IconInfoDataModel> _lists = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    // Same pattern as GetD30IconClass: the full body is bound to D30IconInfoModel,
                    // and a non-empty data array is copied.
                    D30IconInfoModel iconModel = JsonConvert.DeserializeObject<D30IconInfoModel>(result);
                    if (iconModel != null)
                    {
                        if (iconModel.data.Length > 0)
                        {
                            _lists = new List<D30IconInfoDataModel>(iconModel.data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            return _lists;
        }

        //General代理获取D30paper支持的标签分类
        public List<D30IconClassDataModel> GetProxyIconClass()
        {
            // The same request shape as GetD30IconClass, sent to the proxy path on
            // Global.tobaccoNetAddress; it returns null on failure or an empty array.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.tobaccoNetAddress + "/api/proxy/labelStickerGroup"), "", "", "");

            List<D30IconClassDataModel> _lists = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    D30IconClassModel iconModel = JsonConvert.DeserializeObject<D30IconClassModel>(result);
                    if (iconModel != null)
                    {
                        if (iconModel.data.Length > 0)
                        {
                            _lists = new List<D30IconClassDataModel>(iconModel.data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            return _lists;
        }

        //General代理获取相应标签分类下支持图标
        public List<LabelMasterContentModel> GetProxyIconInfo(string groupId)
        {
            // groupId and a True isAll flag are formatted into the proxy query, as in
            // GetD30IconInfo.
            string result = HttpPostRequestHelper.ExecuteGet(string.Format(Global.tobaccoNetAddress + "/api/proxy/labelStickerByGroupId?groupId={0}&isAll={1}", groupId, true), "", "", "");

            List<LabelMasterContentModel> _lists = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    LabelMasterInfoModel iconModel = JsonConvert.DeserializeObject<LabelMasterInfoModel>(result);
                    if (iconModel != null)
                    {
                        // Here data is a single object whose content array supplies the items; a
                        // null content would make the list constructor throw, which the catch
                        // logs, leaving null.
                        if (iconModel.data != null)
                        {
                            _lists = new List<LabelMasterContentModel>(iconModel.data.content);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            return _lists;
        }

        /// <summary>
        /// 新版获取模板分类
        /// </summary>
        /// <returns></returns>
        public List<TemplateGroupDataModel> GetAllTemplateSubGroupNew(string language, bool bLabelMaster = false)
        {
            // bLabelMaster selects the proxy path on Global.tobaccoNetAddress; otherwise the same
            // path as GetAllTemplateSubGroup is used. language is passed either way.
            string result = "";
            if (bLabelMaster)
            {
                result = HttpPostRequestHelper.ExecuteGet(Global.tobaccoNetAddress + "/api/proxy/common/queryAllTemplateGroup", language);
            }
            else
            {
                result = HttpPostRequestHelper.ExecuteGet(Global.QuinNetAddress + "/pc/material/queryAllTemplateSubGroup", language);
            }
            
            List<TemplateGroupDataModel> _lists = null;
            try
            {
                JObject o = (JObject)JsonConvert.DeserializeObject(result);
                string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                string statusStr = "";

                if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                {
                    string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                    if (datastr != "")
                    {
                        // The whole body is bound to TemplateGroupModel; the data text above only
                        // gates this step.
                        TemplateGroupModel iconModel = JsonConvert.DeserializeObject<TemplateGroupModel>(result);
                        if (iconModel != null)
                        {
                            // Unlike GetAllTemplateSubGroup, no Level filter is applied; every
                            // group in data is returned.
                            _lists = new List<TemplateGroupDataModel>(iconModel.data);
                            if (bLabelMaster)
                            {
                                foreach (TemplateGroupDataModel data in _lists)
                                {
                                    // Proxy groups carry id and name, so they are copied into
                                    // templateGroupId and templateGroupName, letting callers read
                                    // one pair of fields whichever host answered.
                                    data.templateGroupId = data.id;
                                    data.templateGroupName = data.name;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(DebugMsg);
            }

            // Null when the status fails, data is empty, the root has no data or parsing throws.
            return _lists;
        }

        //获取贪吃蛇及其他打印机列表
        public PrinterDataModel GetAllDeviceList(string lastUpdateTime = "")
        {
            string result;
            // lastUpdateTime is ExecuteGet's fourth argument; it defaults to the empty string.
            result = HttpPostRequestHelper.ExecuteGet(Global.QuinNetAddress + "/api/config/device/all", "", "", lastUpdateTime);
            
            // A fresh model is the fallback, so this method never returns null even when the
            // request or parsing fails.
            PrinterDataModel PrinterDataModel = new PrinterDataModel();
            if (result != null)
            {
                try
                {
                    JObject o = (JObject)JsonConvert.DeserializeObject(result);
                    string status = JsonHelper.GetFirstJsonValue(o, "status");//状态
                    string statusStr = "";

                    if (HttpPostRequestHelper.GetCheckRequest(status, out statusStr))
                    {
                        string datastr = JsonHelper.GetFirstJsonValue(o, "data");
                        if (datastr != "")
                        {
                            // The default model is replaced only when data is non-empty and binds
                            // without error.
                            PrinterDataModel = JsonConvert.DeserializeObject<PrinterDataModel>(datastr);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                }
            }

            return PrinterDataModel;
        }

        public async Task<PrinterDataModel> GetAllDeviceList_new(string lastUpdateTime = "")
        {
            //小標1.3.0加增量更新打印机后台配置信息，默认全量更新，当lastUpdateTime不为空时返回增量信息
            PrinterDataModel printerDataModel = null;
            string url = string.Format(Global.QuinNetAddress + "/api/config/device/all");
            // The query is added only for a non-blank value, which is sent without encoding; a
            // value T gives .../api/config/device/all?lastUpdateTime=T.
            if (!String.IsNullOrWhiteSpace(lastUpdateTime))
            {
                url = url + "?lastUpdateTime=" + lastUpdateTime;
            }
            // Unlike GetAllDeviceList, the result is null when the root model or its data is
            // missing.
            var printerDataRootModel = await HttpClientHelper.GetObjectAsync<PrinterDataRootModel>(url);
            if (printerDataRootModel != null)
            {
                if (printerDataRootModel.data != null)
                {
                    printerDataModel = printerDataRootModel.data;
                }
            }
            return printerDataModel;
        }

        /// <summary>
        /// 小标v1.1.2-添加每个产品与landevik标签型号关联。
        /// </summary>
        /// <returns></returns>
        public LandeVikNetRoot GetProductListByLandeVikNet()
        {
            // This request goes to Global.landeVikNetAddress through LandeVikExecuteGet rather
            // than the ExecuteGet used for the other hosts.
            string result = HttpPostRequestHelper.LandeVikExecuteGet(string.Format("{0}/api-v1.0/landevik/tagManagement/products", Global.landeVikNetAddress));
            LandeVikNetRoot root = new LandeVikNetRoot();
            if (result != null)
            {
                try
                {
                    // The whole body is bound to LandeVikNetRoot with no status check; on a null
                    // body or an exception the empty root created above is returned.
                    root = JsonConvert.DeserializeObject<LandeVikNetRoot>(result);
                }
                catch (Exception ex)
                {
                    string DebugMsg = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                    ExceptionClass.WriteException(DebugMsg);
                }
            }

            return root;
        }
    }
}
