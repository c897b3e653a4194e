/*
 * Loads the printer model list from a JSON file and returns null when the file is missing;
 * Json.NET also returns null for a file that holds only null.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TorveRex;

namespace RenviRo.Tools
{
    /// <summary>
    /// 本地打印机型号列表（PTI/PrinterType.json）
    /// </summary>
    public class PrinterTypeSetHelper
    {
        /// <summary>
        /// 读取打印机型号列表，文件不存在时返回 null
        /// </summary>
        public List<ProductModel> StreamReaderFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (StreamReader sr = new StreamReader(path))
            {
                return JsonConvert.DeserializeObject<List<ProductModel>>(sr.ReadToEnd());
            }
        }
    }
}
