namespace RenviRo.Tools
{
    /// <summary>
    /// 驱动类型枚举
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Members are numbered from 0 in declared order, so reordering changes each one's integer
        /// value.
        /// </summary>
        COM,
        LPT,
        DRV,
        TCP,
    }

    /// <summary>
    /// 图片类型枚举
    /// </summary>
    internal enum ImageType
    {
        Bmp,
        Gif,
        Jpeg,
        Png,
        Tiff,
        Wdp,
    }
    /// <summary>
    /// 编程语言枚举
    /// </summary>
    public enum ProgrammingLanguage
    {
        ZPL,
        EPL,
        CPCL
    }
    /// <summary>
    /// 日志类型枚举
    /// </summary>
    public enum LogType
    {
        Print,
        Error
    }
}
