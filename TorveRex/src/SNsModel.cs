/*
 * Describes one serial number tied to a product. Its support flags are integers rather than
 * booleans, so callers compare them as numbers.
 */
namespace TorveRex
{
    /// <summary>
    /// 打印机列表SNModel
    /// </summary>
    public class SNsModel
    {
        public string id { get; set; }
        public string productId { get; set; }
        public string sn { get; set; }
        public int supportPc { get; set; }
        public int supportMobile { get; set; }
        public int supportHeatSensitive { get; set; }
        public int supportHardwareUpgrade { get; set; }
        public int supportFirmwareUpgrade { get; set; }
        public string createTime { get; set; }
    }
}
