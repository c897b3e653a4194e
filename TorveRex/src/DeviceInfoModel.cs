using System;

namespace TorveRex
{
    /// <summary>
    /// 蓝牙设备实体
    /// </summary>
    [Serializable]
    public class DeviceInfoModel
    {

        /// <summary>
        /// 系列类型
        /// </summary>
        public string series { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 设备SN
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 设备图标地址
        /// </summary>
        public string imageUrl { get; set; }

        /// <summary>
        /// 连接app标识
        /// </summary>
        public bool appIsEnabled { get; set; }

        /// <summary>
        /// 打印机连接PC标识
        /// </summary>
        public bool pcIsEnabled { get; set; }

        /// <summary>
        /// 拖车码加密
        /// </summary>
        public bool ttrEncrypt { get; set; }

        /// <summary>
        /// 打印纸张防拆
        /// </summary>
        public bool paperEncrypt { get; set; }
    }
}
