using System.Management;

namespace RenviRo
{
    /// <summary>
    /// 串口打印机设备（WMI Win32_SerialPort 实例）
    /// </summary>
    public class ComPrinterDeviceInfo
    {
        public ComPrinterDeviceInfo(ManagementBaseObject targetInstance)
        {
            // The "as" cast gives null when the property is missing a value or is not a string.
            DeviceID = targetInstance["DeviceID"] as string;
        }

        /// <summary>
        /// 端口号，如 COM3
        /// </summary>
        public string DeviceID { get; set; }
    }
}
