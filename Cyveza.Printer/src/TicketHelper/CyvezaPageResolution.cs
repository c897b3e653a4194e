namespace Cyveza.Printer.TicketHelper
{
    /// <summary>
    /// 打印机支持的分辨率选项（psk:PageResolution）
    /// </summary>
    public class CyvezaPageResolution
    {
        public CyvezaPageResolution(string name, float x, float y)
        {
            Name = name;
            X = x;
            Y = y;
        }

        /// <summary>
        /// 选项名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// X轴分辨率
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Y轴分辨率
        /// </summary>
        public float Y { get; set; }
    }
}
