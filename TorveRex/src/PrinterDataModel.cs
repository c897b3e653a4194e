/*
 * Holds a printer list of DeviceInfoModel items, its last update time and an updated flag, for XML
 * serialization.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorveRex
{
    /// <summary>
    /// 打印机列表数据
    /// </summary>
    [System.Serializable]
    public class PrinterDataModel
    {
        /// <summary>
        /// With XmlElement, XmlSerializer writes each item as a repeated element with no wrapping
        /// list element.
        /// </summary>
        [XmlElement]
        public List<DeviceInfoModel> list { get; set; }
        public string lastUpdateTime { get; set; }
        public bool updated { get; set; }
    }
}
