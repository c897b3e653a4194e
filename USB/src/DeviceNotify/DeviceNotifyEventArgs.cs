using System;

namespace USB.DeviceNotify
{
    /// <summary>
    /// 设备改变通知参数
    /// </summary>
    public class DeviceNotifyEventArgs : EventArgs
    {
    }
}
