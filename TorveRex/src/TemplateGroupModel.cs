/*
 * Wraps a TemplateGroupDataModel array with a status, timestamp and message, but no log id.
 */
namespace TorveRex
{
    /// <summary>
    /// 平台信息模型
    /// </summary>
    public class TemplateGroupModel
    {
        public int status { get; set; }
        public string timestamp { get; set; }
        public TemplateGroupDataModel[] data { get; set; }
        public string message { get; set; }
    }
}
