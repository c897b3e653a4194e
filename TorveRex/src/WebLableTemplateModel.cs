namespace TorveRex
{
    /// <summary>
    /// 素材信息模型
    /// </summary>
    public class WebLableTemplateModel
    {
        /// <summary>
        /// 素材ID
        /// </summary>
        public string MaterialId { get; set; }
        /// <summary>
        /// 素材名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 素材状态：1上架，0下架
        /// </summary>
        public string MaterialStatus { get; set; }
        /// <summary>
        /// 背景图URL
        /// </summary>
        public string MaterialThumbUrl { get; set; }
        /// <summary>
        /// 素材文件地址
        /// </summary>
        public string MaterialUrl { get; set; }
        /// <summary>
        /// 所属素材组ID
        /// </summary>
        public string MaterialGroupId { get; set; }
        /// <summary>
        /// 素材类型
        /// </summary>
        public string MaterialType { get; set; }
        /// <summary>
        /// 素材宽
        /// </summary>
        public double MaterialWidth { get; set; }
        /// <summary>
        /// 素材高
        /// </summary>
        public double MaterialHeight { get; set; }
    }
}
