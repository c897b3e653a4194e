using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    ///  P3100打印机属性封装
    /// </summary>
    public class PrinterP3100
    {
        /// <summary>
        /// 打印机属性列表  0 打印方向 1 打印浓度 2 打印速度 3间隔（间距）
        /// </summary>
        public List<int> PrinterOption { get { return _PrinterOption; } set { _PrinterOption = value; } }
        /// <summary>
        /// 打印输出列表 0 打印 1 打印预览 2 转图片 3 导出PDF
        /// </summary>
        public List<int> PrinterOutput { get { return _PrinterOutput; } set { _PrinterOutput = value; } }
        /// <summary>
        /// Indices follow this class's own legend, which has no paper-type entry, so a number here
        /// does not mean the same option as in PrinterP3000.
        /// </summary>
        private List<int> _PrinterOption = new List<int>() { 4 };
        /// <summary>
        /// The default 0 means printing only. maxWidth below equals PrintWidth of the 12mm entry,
        /// the widest in dic.
        /// </summary>
        private List<int> _PrinterOutput = new List<int>() { 0 };
        /// <summary>
        /// 一行最大宽度64
        /// </summary>
        public int maxWidth = 64;
        /// <summary>
        /// 打印机180DPI
        /// </summary>
        public double PrintDPI = 180;
        /// <summary>
        /// 打印机元素高度
        /// </summary>
        public double HEP = 0.141;
        /// <summary>
        /// 打印机支持纸张规格列表
        /// </summary>
        public Dictionary<string, P3100Property> dic = new Dictionary<string, P3100Property>()
        {
            {"12mm",new P3100Property(){ DisplayWidth=86,PrintWidth=64} },
            {"9mm",new P3100Property(){DisplayWidth=64,PrintWidth=48 } },
            {"6mm",new P3100Property(){DisplayWidth=42,PrintWidth=32 } },
            {"3.5mm",new P3100Property(){ DisplayWidth=26,PrintWidth=16} },
        };
    }

    /// <summary>
    /// 页面元素属性
    /// </summary>
    public class P3100Property
    {
        /// <summary>
        /// 显示宽度
        /// </summary>
        public double DisplayWidth { get; set; }
        /// <summary>
        /// 打印宽度
        /// </summary>
        public double PrintWidth { get; set; }
    }
}
