/*
 * Holds one template group entry with group fields plus a separate id and name pair; child group
 * ids come as an array.
 */
namespace TorveRex
{
    /// <summary>
    /// 平台信息data
    /// </summary>
    public class TemplateGroupDataModel
    {
        public string templateGroupId { get; set; }
        public string parentId { get; set; }
        public string templateGroupName { get; set; }
        public string thumbUrl { get; set; }
        public string createTime { get; set; }
        public string[] templateGroupList { get; set; }
        public string id { get; set; }
        public string name { get; set; }
    }
}
