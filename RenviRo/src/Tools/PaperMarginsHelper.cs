/*
 * Returns the printable dot count for a label width. Heat-sensitive printers use PaperWidth times
 * Global.dpiPara, the P1000 model looks the width up in the PrinterP3100 table, and any other
 * model uses the PrinterP3000 table.
 */
using TorveRex;

namespace RenviRo.Tools
{
    /// <summary>
    /// P 系列（P1000/P3000）纸宽对应的打印点数
    /// </summary>
    public class PaperMarginsHelper
    {
        /// <summary>
        /// 纸宽（如 "12mm"）→ 一行可打印的点数，取打印机规格表的打印宽度
        /// </summary>
        public int GetByteLength(string labelWidth)
        {
            //热敏打印机：取标签宽度的点数
            if (Global.printerInfoModel.supportHeatSensitive)
            {
                return (int)(Global.printerInfoModel.PaperWidth * Global.dpiPara);
            }
            if (Global.printerInfoModel.checkPrinterName.Equals(PrinterConst.QY_P1000))
            {
                return (int)new PrinterP3100().dic[labelWidth].PrintWidth;
            }
            return (int)new PrinterP3000().dic[labelWidth].PrintWidth;
        }
    }
}
