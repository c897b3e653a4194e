namespace USB.DeviceNotify
{
    /// <summary>
    /// 通知类型
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// 指定的事件
        /// </summary>
        CustomEvent = 32774,

        /// <summary>
        /// 设备插入
        /// </summary>
        DeviceArrival = 32768,

        /// <summary>
        /// 准备删除设备
        /// </summary>
        DeviceQueryRemove = 32769,

        /// <summary>
        /// 要求删除设备失败
        /// </summary>
        DeviceQueryRemoveFailed = 32770,

        /// <summary>
        /// 设备被删除
        /// </summary>
        DeviceRemoveComplete = 32772,

        /// <summary>
        /// 删除设备挂起
        /// </summary>
        DeviceRemovePending = 32771,
        
        /// <summary>
        /// 设备改变
        /// </summary>
        DeviceTypeSpecific = 32773
    }
}
