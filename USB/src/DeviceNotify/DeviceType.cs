namespace USB.DeviceNotify
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Implicit values run 0 to 6 in this order, so reordering members changes them.
        /// </summary>
        Oem,        //OEM或设备ID
        DevNode,    //devnode名
        Volume,     //卷
        Port,       //serial或parallelport
        Net,        //网络资源
        DeviceInterface,    //设备接口类 
        Handle      //文件句柄
    }
}
