/*
 * Holds process-wide state in public, non-readonly static fields that any code can replace. These
 * cover App.config appSettings read on first use of the class (a missing key leaves null), the
 * chosen printer, cached server and LandeVik lists, shared flags and lookup tables. The
 * dictionaries are built during type initialization, so two PrinterConst keys with equal values
 * would throw and make every later access to Global fail. printerDic is keyed by four-character
 * serial prefixes, which is why the B246D serial is cut to its first four characters. The default
 * dpiPara of 8 is 200 dpi ÷ 25.4 ≈ 7.87, rounded.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using TorveRex;
using TorveRex.LandevikNet;

namespace RenviRo
{
    /// <summary>
    /// 全局变量：启动时从 App.config 读取配置
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// 程序名称（提示框标题、文件类型）
        /// </summary>
        public static string AppName = "RenviRo";

        /// <summary>
        /// 界面语言，App.config 的 GlobalLanguage
        /// </summary>
        public static string QuinLanguage = ConfigurationManager.AppSettings["GlobalLanguage"];

        /// <summary>
        /// 云平台地址，App.config 的 QuinNetAddress（路径以 / 开头拼接）
        /// </summary>
        public static string QuinNetAddress = ConfigurationManager.AppSettings["QuinNetAddress"];

        /// <summary>
        /// 烟草代理平台地址，App.config 的 tobaccoNetAddress
        /// </summary>
        public static string tobaccoNetAddress = ConfigurationManager.AppSettings["tobaccoNetAddress"];

        /// <summary>
        /// LandeVik 产品列表地址，App.config 的 landeVikNetAddress
        /// </summary>
        public static string landeVikNetAddress = ConfigurationManager.AppSettings["landeVikNetAddress"];

        /// <summary>
        /// 1mm 对应的像素：200dpi 为 8，180dpi 为 7
        /// </summary>
        public static double dpiPara = 8;

        /// <summary>
        /// 当前选择的打印机
        /// </summary>
        public static PrinterInfoModel printerInfoModel = new PrinterInfoModel { checkPrinterName = "" };

        /// <summary>
        /// 服务器的设备列表
        /// </summary>
        public static PrinterDataModel printerDataModel = null;

        /// <summary>
        /// LandeVik 产品列表缓存
        /// </summary>
        public static LandeVikNetRoot landeVikNetRoot = null;

        /// <summary>
        /// 本地打印机型号列表文件
        /// </summary>
        public static string PrinterTypePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PTI", "PrinterType.json");

        /// <summary>
        /// 命令行打开的标签文件
        /// </summary>
        public static string lblFilePath = null;

        /// <summary>
        /// These flags start false, and nothing in this class changes them; they are shared by any
        /// code that sets and reads them.
        /// </summary>
        public static bool isEdit = false;
        public static bool bDrive = false;
        public static bool isCancel = false;
        public static bool isPrinting = false;
        public static bool isFirstLoad = false;
        /// <summary>
        /// Both start at 1, the neutral factor, so multiplying by them changes nothing until they
        /// are reassigned.
        /// </summary>
        public static double MatrixTransform = 1;
        public static double FontSizeScale = 1;

        /// <summary>
        /// 字号：磅值 → 中文字号
        /// </summary>
        public static Dictionary<string, string> fontSizeDic = new Dictionary<string, string>
        {
            { "42pt", "初号" }, { "36pt", "小初" }, { "26pt", "一号" }, { "24pt", "小一" },
            { "22pt", "二号" }, { "18pt", "小二" }, { "16pt", "三号" }, { "15pt", "小三" },
            { "14pt", "四号" }, { "12pt", "小四" }, { "10.5pt", "五号" }, { "9pt", "小五" },
            { "7.5pt", "六号" }, { "6.5pt", "小六" }, { "5.5pt", "七号" }, { "5pt", "八号" },
        };

        /// <summary>
        /// 条码类型（BarCodeModel.BarType）→ 上传的条码类型名
        /// </summary>
        public static Dictionary<int, string> barCodeTypeDic = new Dictionary<int, string>
        {
            { 0, "EAN-8" }, { 1, "EAN-13" }, { 2, "CODE39" }, { 3, "CODE128" },
            { 4, "UPC-A" }, { 5, "UPC-E" }, { 6, "CODABAR" }, { 7, "ITF" },
        };

        /// <summary>
        /// 打印机名称 → 打印头 dpi
        /// </summary>
        public static Dictionary<string, int> dpiDic = new Dictionary<string, int>
        {
            { PrinterConst.QY_M110, 200 }, { PrinterConst.QY_M200, 200 }, { PrinterConst.QY_M120, 200 },
            { PrinterConst.QY_P1000, 180 }, { PrinterConst.QY_P3000, 200 }, { PrinterConst.QY_M110S, 200 },
            { PrinterConst.QY_M108, 200 }, { PrinterConst.QY_M3, 200 }, { PrinterConst.QY_M210, 200 },
            { PrinterConst.QY_D68, 200 }, { PrinterConst.QY_LabelPrinter, 200 }, { PrinterConst.QY_B246D, 200 },
            { PrinterConst.QY_M206, 200 }, { PrinterConst.QY_E6000, 200 }, { PrinterConst.QY_D30, 200 },
            { PrinterConst.QY_M220, 200 }, { PrinterConst.QY_M221, 200 }, { PrinterConst.QY_M209, 200 },
        };

        /// <summary>
        /// 打印机 SN 前四位 → 打印机名称
        /// </summary>
        public static Dictionary<string, string> printerDic = new Dictionary<string, string>
        {
            { PrinterConst.SN_Q007, PrinterConst.QY_P3000 }, { PrinterConst.SN_E6000, PrinterConst.QY_E6000 },
            { PrinterConst.SN_M108, PrinterConst.QY_M108 }, { PrinterConst.SN_D30, PrinterConst.QY_D30 },
            { PrinterConst.SN_LabelPrinter, PrinterConst.QY_LabelPrinter }, { PrinterConst.SN_B246D.Substring(0, 4), PrinterConst.QY_B246D },
        };

        /// <summary>
        /// LandeVik 产品名（大写）→ 产品 SN
        /// </summary>
        public static Dictionary<string, string> landevikDic = new Dictionary<string, string>
        {
            { PrinterConst.QY_E6000, PrinterConst.SN_E6000 }, { PrinterConst.QY_M108, PrinterConst.SN_M108 },
        };
    }
}
