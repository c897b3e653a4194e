/*
 * Lazily creates one shared instance that reads the machine's MAC address once, when it is
 * constructed.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace RenviRo.Tools
{
    /// <summary>
    /// 本机信息（单例）
    /// </summary>
    public class ComputerInfomationHelper
    {
        private static ComputerInfomationHelper instance;

        /// <summary>
        /// 网卡 MAC 地址（访客标识）
        /// </summary>
        public string MacAddress { get; private set; }

        private ComputerInfomationHelper()
        {
            // Takes the first interface that is up, is not loopback and has a 6-byte address; with
            // none, MacAddress is empty. The bytes are joined as two-digit uppercase hex separated
            // by colons.
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(o => o.OperationalStatus == OperationalStatus.Up
                && o.NetworkInterfaceType != NetworkInterfaceType.Loopback && o.GetPhysicalAddress().GetAddressBytes().Length == 6);
            MacAddress = nic == null ? "" : string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        public static ComputerInfomationHelper Instance()
        {
            if (instance == null)
            {
                instance = new ComputerInfomationHelper();
            }
            return instance;
        }
    }
}
