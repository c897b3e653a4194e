using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    /// 产品模型
    /// </summary>
    public class ProductRootModel
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string timestamp { get; set; }
        /// <summary>
        /// 产品列表
        /// </summary>
        public List<ProductModel> data { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public string logId { get; set; }
    }
}
