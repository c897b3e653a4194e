/*
 * Asks WinINet through P/Invoke whether the machine has a network connection, ignores the
 * connection-type flags it returns, and passes on the API's result.
 */
using System.Runtime.InteropServices;

namespace RenviRo.Tools
{
    /// <summary>
    /// 网络连接状态
    /// </summary>
    public static class NetConnectionsHelper
    {
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// 本机是否已连接网络
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectedInternet()
        {
            int description = 0;
            return InternetGetConnectedState(out description, 0);
        }
    }
}
