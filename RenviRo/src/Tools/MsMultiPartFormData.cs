/*
 * Builds a multipart/form-data body as a growing byte list. Text and file parts are appended in
 * call order, and each part opens with the boundary line. PrepareFormData adds the closing
 * boundary and must be called last, once. GetFormData then returns the list itself rather than a
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RenviRo.Tools
{
    /// <summary>
    /// multipart/form-data 请求体
    /// </summary>
    public class MsMultiPartFormData
    {
        private List<byte> formData;
        /// <summary>
        /// The boundary is fixed at construction from the current tick count in hex; the request's
        /// Content-Type header must name this same value.
        /// </summary>
        public string Boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        private string fieldName = "Content-Disposition: form-data; name=\"{0}\"";
        private string fileContentType = "Content-Type: {0}";
        private string fileField = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"";
        private Encoding encode = Encoding.UTF8;

        public MsMultiPartFormData()
        {
            formData = new List<byte>();
        }

        /// <summary>
        /// 添加文本字段
        /// </summary>
        /// <param name="FieldName"></param>
        /// <param name="FieldValue"></param>
        public void AddFormField(string FieldName, string FieldValue)
        {
            formData.AddRange(encode.GetBytes("--" + Boundary + "\r\n"));
            formData.AddRange(encode.GetBytes(string.Format(fieldName, FieldName) + "\r\n\r\n"));
            // A null value appends just the line break, since string concatenation treats null as
            // empty.
            formData.AddRange(encode.GetBytes(FieldValue + "\r\n"));
        }

        /// <summary>
        /// 添加文件字段
        /// </summary>
        /// <param name="FieldName"></param>
        /// <param name="FileName"></param>
        /// <param name="FileContent"></param>
        public void AddStreamFile(string FieldName, string FileName, byte[] FileContent)
        {
            formData.AddRange(encode.GetBytes("--" + Boundary + "\r\n"));
            formData.AddRange(encode.GetBytes(string.Format(fileField, FieldName, FileName) + "\r\n"));
            formData.AddRange(encode.GetBytes(string.Format(fileContentType, "application/octet-stream") + "\r\n\r\n"));
            // File bytes go in unchanged, always labelled application/octet-stream.
            formData.AddRange(FileContent);
            formData.AddRange(encode.GetBytes("\r\n"));
        }

        /// <summary>
        /// 添加结束分隔符
        /// </summary>
        public void PrepareFormData()
        {
            formData.AddRange(encode.GetBytes("--" + Boundary + "--\r\n"));
        }

        public List<byte> GetFormData()
        {
            return formData;
        }
    }
}
