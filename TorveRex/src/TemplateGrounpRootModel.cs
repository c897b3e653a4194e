/*
 * Wraps a list of TemplateGrounpDataModel groups with a status, timestamp, message and log id.
 */
using System.Collections.Generic;

namespace TorveRex
{
    public class TemplateGrounpRootModel
    {
        public int status { get; set; }
        public string timestamp { get; set; }
        public List<TemplateGrounpDataModel> data { get; set; }
        public string message { get; set; }
        public string logId { get; set; }
    }
}
