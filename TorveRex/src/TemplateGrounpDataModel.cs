/*
 * Holds one template group with its parent id, name, thumbnail, creation time and child group ids.
 */
using System.Collections.Generic;

namespace TorveRex
{
    public class TemplateGrounpDataModel
    {
        public string templateGroupId { get; set; }
        public string parentId { get; set; }
        public string templateGroupName { get; set; }
        public string thumbUrl { get; set; }
        public string createTime { get; set; }
        public List<string> templateGroupList { get; set; }
        /// <summary>
        /// Starts as "web" unless something sets it.
        /// </summary>
        public string LableSpec { get; set; } = "web";
    }
}
