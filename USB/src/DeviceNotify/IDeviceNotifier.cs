/*
 * Contract for objects that expose an Enabled switch and a device notification event.
 */
using System;

namespace USB.DeviceNotify
{
    /// <summary>
    /// 设备改变通知器接口
    /// </summary>
    public interface IDeviceNotifier
    {
        bool Enabled { get; set; }
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }
}
