/*
 * Holds one template record: ids, group names, download state, template, thumbnail, background and
 * spreadsheet URLs, size, print settings, codes and the serial numbers it fits.
 */
using System.Collections.Generic;

namespace TorveRex
{
    public class TemplateDataModel
    {
        public string id { get; set; }
        public string templateId { get; set; }
        public bool isDownLoaded { get; set; }
        public int templateSign { get; set; }
        public string groupId { get; set; }
        public string groupName { get; set; }
        public string grandGroupName { get; set; }
        public string templateName { get; set; }
        public string templateUrl { get; set; }
        public string thumbUrl { get; set; }
        public string backgroundUrl { get; set; }
        public string excelUrl { get; set; }
        /// <summary>
        /// Width and height are strings, so numeric use needs parsing first.
        /// </summary>
        public string width { get; set; }
        public string height { get; set; }
        public int isUnite { get; set; }
        public int printDirection { get; set; }
        public int paperTypeId { get; set; }
        public bool supportHeatSensitive { get; set; }
        public string printCount { get; set; }
        public string sn { get; set; }
        public string materialCode { get; set; }
        public string productCode { get; set; }
        public int type { get; set; }
        public string createTime { get; set; }
        /// <summary>
        /// The serial numbers appear both as one string and as a list; these are separate
        /// properties and nothing here keeps them in step.
        /// </summary>
        public string adaptationSns { get; set; }
        public List<string> adaptationSnArray { get; set; }
    }

}
