using System;
using System.IO;
using System.Text;

namespace RenviRo.Tools
{
    /// <summary>
    /// 文件、字节与字符串转换
    /// </summary>
    public class StringAndBinaryHelper
    {
        /// <summary>
        /// 读取文件的全部字节
        /// </summary>
        public byte[] File2Bytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// 标签文件内容的 Base64 还原为 Json 文本（保存时按 UTF-8 写入）
        /// </summary>
        public string Decode(string base64)
        {
            // Invalid Base64 throws FormatException. Bytes are read as UTF-8, matching how the
            // file was saved.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
