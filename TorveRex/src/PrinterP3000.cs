using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    /// P3000打印机属性封装
    /// </summary>
    public class PrinterP3000
    {
        /// <summary>
        /// 打印机属性列表 0 打印方向 1 纸张类型 2 打印浓度 3 打印速度 4 间隔（间距）
        /// </summary>
        public List<int> PrinterOption { get { return _PrinterOption; } set { _PrinterOption = value; } }
        /// <summary>
        /// 打印输出列表 0 打印 1 打印预览 2 转图片 3 导出PDF
        /// </summary>
        public List<int> PrinterOutput { get { return _PrinterOutput; } set { _PrinterOutput = value; } }
        /// <summary>
        /// Entries index the PrinterOption legend above, so the defaults 1 and 4 mean paper type
        /// and spacing. The setters store the caller's list itself, so later changes to that list
        /// show through.
        /// </summary>
        private List<int> _PrinterOption = new List<int>() { 1, 4 };
        /// <summary>
        /// The default 0 means printing only, per the output legend above. maxWidth below matches
        /// PrintWidth of the widest entry in dic, 24mm.
        /// </summary>
        private List<int> _PrinterOutput = new List<int>() { 0 };
        /// <summary>
        /// 一行最大宽度144（24mm)
        /// </summary>
        public int maxWidth = 144;
        /// <summary>
        /// 打印机200DPI
        /// </summary>
        public double PrintDPI = 200;
        /// <summary>
        /// 打印机元素高度
        /// </summary>
        public double HEP = 0.125;
        /// <summary>
        /// 打印机支持纸张规格列表
        /// </summary>
        public Dictionary<string, P3000Property> dic = new Dictionary<string, P3000Property>()
        {
            {"24mm",new P3000Property(){DisplayWidth=192,PrintWidth=144 } },
            {"18mm",new P3000Property(){DisplayWidth=144,PrintWidth=112 } },
            {"12mm",new P3000Property(){DisplayWidth=96,PrintWidth=64} },
            {"9mm",new P3000Property(){DisplayWidth=72,PrintWidth=48 } },
            {"6mm",new P3000Property(){DisplayWidth=48,PrintWidth=32 } },
            {"3.5mm",new P3000Property(){ DisplayWidth=28,PrintWidth=24} }
        };
    }

    /// <summary>
    /// 打印测试规格
    /// </summary>
    public class P3000Property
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
