namespace TorveRex
{
    /// <summary>
    /// 平台信息模型
    /// </summary>
    public class ProductModel
    {
        /// <summary>
        /// 打印机图标
        /// </summary>
        public string productIconUrl { get; set; }
        /// <summary>
        /// 是否支持PC
        /// </summary>
        public bool supportPc { get; set; }
        /// <summary>
        /// 是否支持手机
        /// </summary>
        public bool supportMobile { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public string productId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 年份
        /// </summary>
        public string productNum { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string productStatus { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDatetime { get; set; }
        /// <summary>
        /// 更新日期
        /// </summary>
        public string updateDatetime { get; set; }
        /// <summary>
        /// 支持热敏
        /// </summary>
        public bool supportHeatSensitive { get; set; }
        /// <summary>
        /// 打印机编码
        /// </summary>
        public string productSn { get; set; }
        /// <summary>
        /// 产品列表
        /// </summary>
        public SNsModel[] SNs { get; set; }
    }
}
