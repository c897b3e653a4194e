namespace USB
{
    /// <summary>
    /// 已连接的USB打印机信息
    /// </summary>
    public class PrinterDeviceInfo
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 打印机驱动名称
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// 是否为系统自动分配的USB端口
        /// </summary>
        public bool IsAutoUSBPort { get; set; }

        /// <summary>
        /// USB端口（如USB001）
        /// </summary>
        public string UsbPort { get; set; }

        /// <summary>
        /// 硬件ID
        /// </summary>
        public string[] HardwareID { get; set; }

        /// <summary>
        /// USB设备实例ID（如USB\VID_0483&amp;PID_5740\序列号）
        /// </summary>
        public string USBDeviceID { get; set; }

        /// <summary>
        /// 设备唯一码（USB序列号）
        /// </summary>
        public string GetUniqueCode()
        {
            return USBDeviceID.Substring(USBDeviceID.LastIndexOf('\\') + 1);
        }
    }
}
