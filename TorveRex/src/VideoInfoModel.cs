using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    /// 视频信息模型
    /// </summary>
    public class VideoInfoModel
    {
        /// <summary>
        /// 视频字典ID
        /// </summary>
        public string videoTagId { get; set; }
        /// <summary>
        /// 视频名称
        /// </summary>
        public string videoTagName { get; set; }
        /// <summary>
        /// 视频类型
        /// </summary>
        public string videoTagType { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int videoTagSort { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int videoTagStatus { get; set; }
        /// <summary>
        /// 列表视频
        /// </summary>
        public List<VideoInfoModel> videos { get; set; }
        /// <summary>
        /// 视频ID
        /// </summary>
        public string videoId { get; set; }
        /// <summary>
        /// 视频名称
        /// </summary>
        public string videoName { get; set; }
        /// <summary>
        /// 视频类型
        /// </summary>
        public string videoType { get; set; }
        /// <summary>
        /// 视频描述
        /// </summary>
        public string videoDesc { get; set; }
        /// <summary>
        /// 视频URL
        /// </summary>
        public string videoUrl { get; set; }
        /// <summary>
        /// 视频排序
        /// </summary>
        public int videoSort { get; set; }
        /// <summary>
        /// 视频状态
        /// </summary>
        public int videoStatus { get; set; }
        /// <summary>
        /// 视频发布时间
        /// </summary>
        public string createDatetime { get; set; }
        /// <summary>
        /// 视频更新时间
        /// </summary>
        public string updateDatetime { get; set; }
        /// <summary>
        /// 封面图URL
        /// </summary>
        public string videoPic { get; set; }
    }
}
