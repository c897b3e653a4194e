/*
 * Wraps a list of TemplateDataModel records with a status, timestamp, message and log id.
 */
using System.Collections.Generic;

namespace TorveRex
{
    public class TemplateRootModel
    {
        public int status { get; set; }
        public string timestamp { get; set; }
        public List<TemplateDataModel> data { get; set; }
        public string message { get; set; }
        public string logId { get; set; }
    }
}
