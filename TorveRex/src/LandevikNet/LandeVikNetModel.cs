/*
 * Holds plain property data. LandeVikNetRoot wraps a status code, message, path and timestamp
 * around a list of LandeVikNetDataItem product records, each with icon, sort order, DPI, driver
 * names and hardware identifiers.
 */
using System.Collections.Generic;

namespace TorveRex.LandevikNet
{
    public class LandeVikNetDataItem
    {
        /// <summary>
        /// Times are kept as raw strings with no parsing or format check.
        /// </summary>
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string productId { get; set; }
        public string productName { get; set; }
        public string createUser { get; set; }
        public string updateUser { get; set; }
        public string deleteTime { get; set; }
        public string productIconUrl { get; set; }
        public int productSort { get; set; }
        public int productDpi { get; set; }
        public int isAutoUsbPort { get; set; }
        public string driverNameWin { get; set; }
        public string driverNameMac { get; set; }
        public string vid { get; set; }
        public string pid { get; set; }
        public string hardwareIdMac { get; set; }
        public string hardwareId { get; set; }
        public int instructionType { get; set; }
        public string hardwareIds { get; set; }
    }

    /// <summary>
    /// Declares no members, so it carries no data of its own and only gives the extra property a
    /// type.
    /// </summary>
    public class LandeVikNetExtra
    {
    }

    public class LandeVikNetRoot
    {
        public int code { get; set; }
        public string message { get; set; }
        public string path { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until it is assigned.
        /// </summary>
        public List<LandeVikNetDataItem> data { get; set; }
        public LandeVikNetExtra extra { get; set; }
        public string timestamp { get; set; }
    }
}
