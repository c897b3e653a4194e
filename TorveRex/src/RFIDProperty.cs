/*
 * Holds fixed lookup tables that turn the integer codes of label attributes into display text:
 * tape width, label colour, text colour, surface or adhesive type, shape and size. Each attribute
 * has a dictionary from code to a Chinese name, and most also have a list of LanguageModel entries
 * that give the same code with Chinese, English and Korean names. The dictionary and the list for
 * one attribute share their codes and their Chinese strings, so a code read from one can be used
 * with the other. The size table is the only one with no multilingual list. The tables are filled
 * once by static initializers, and nothing in this class changes them afterwards.
 */
using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    /// All members are public static fields with initializers, so every caller shares the same
    /// instances. Reading a dictionary with its indexer throws KeyNotFoundException for a code that
    /// is not listed, such as width 0 or colour 20. TryGetValue avoids that when the code comes
    /// from outside input.
    /// </summary>
    public static class RFIDProperty
    {
        /// <summary>
        /// 线缆线宽
        /// </summary>
        public static Dictionary<int, string> ProduceWidthDic = new Dictionary<int, string>()
        {
            {1, "3.5mm"},
            {2, "6mm"},
            {3, "9mm"},
            {4, "12mm"},
            {5, "18mm"},
            {6, "24mm"}
        };

        /// <summary>
        /// 颜色
        /// </summary>
        public static Dictionary<int, string> ColorDic = new Dictionary<int, string>()
        {
            {0, "白色"},
            {1, "黑色"},
            {2, "透明"},
            {3, "红色"},
            {4, "粉色"},
            {5, "浅粉"},
            {6, "玫粉"},
            {7, "锦缎粉"},
            {8, "蓝色"},
            {9, "海军蓝"},
            {10,"浅蓝"},
            {11,"翠蓝"},
            {12,"黄色"},
            {13,"绿色"},
            {14,"金色"},
            {15,"银色"},
            {16,"橙色"},
            {17,"荧光橘色"},
            {18,"荧光黄色"},
            {19,"荧光绿色"}
        };

        /// <summary>
        /// Multilingual form of ColorDic, with keys 0 to 19 in ascending order. Because the keys
        /// start at 0 and have no gaps, each entry's key equals its list index, so ColorList[8] is
        /// Blue. Adding or removing an entry anywhere but the end breaks that match. Each key must
        /// keep the same Chinese name as in ColorDic.
        /// </summary>
        public static List<LanguageModel> ColorList = new List<LanguageModel>()
        {
            new LanguageModel(){key=0,Chinese="白色",English="White",Korean="흰색"},
            new LanguageModel(){key=1,Chinese="黑色",English="Black",Korean="블랙"},
            new LanguageModel(){key=2,Chinese="透明",English="Transparent",Korean="투명"},
            new LanguageModel(){key=3,Chinese="红色",English="Red",Korean="빨간색"},
            new LanguageModel(){key=4,Chinese="粉色",English="Pink",Korean="핑크색"},
            new LanguageModel(){key=5,Chinese="浅粉",English="Light pink",Korean="연분홍"},
            new LanguageModel(){key=6,Chinese="玫粉",English="Rose pink",Korean="로즈 핑크"},
            new LanguageModel(){key=7,Chinese="锦缎粉",English="Brocade pink",Korean="브로케이드 핑크"},
            new LanguageModel(){key=8,Chinese="蓝色",English="Blue",Korean="블루 컬러"},
            new LanguageModel(){key=9,Chinese="海军蓝",English="Navy blue",Korean="해군 블루"},
            new LanguageModel(){key=10,Chinese="浅蓝",English="Light blue",Korean="하늘색"},
            new LanguageModel(){key=11,Chinese="翠蓝",English="Turquoise blue",Korean="청록색"},
            new LanguageModel(){key=12,Chinese="黄色",English="Yellow",Korean="노랑색"},
            new LanguageModel(){key=13,Chinese="绿色",English="Green",Korean="녹색"},
            new LanguageModel(){key=14,Chinese="金色",English="Golden",Korean="금색"},
            new LanguageModel(){key=15,Chinese="银色",English="Silver",Korean="은색"},
            new LanguageModel(){key=16,Chinese="橙色",English="Orange",Korean="오렌지색"},
            new LanguageModel(){key=17,Chinese="荧光橘色",English="Fluorescent orange",Korean="형광 주황색"},
            new LanguageModel(){key=18,Chinese="荧光黄色",English="Fluorescent yellow",Korean="형광 노랑색"},
            new LanguageModel(){key=19,Chinese="荧光绿色",English="Fluorescent green",Korean="노랑 녹색"}
        };

        /// <summary>
        /// 字体颜色
        /// </summary>
        public static Dictionary<int, string> TextColorDic = new Dictionary<int, string>()
        {
            {0,"黑色"},
            {1,"红色"},
            {2,"蓝色"},
            {3,"金色"},
            {4,"白色"},
            {5,"绿色"},
            {6,"灰色"}
        };

        /// <summary>
        /// Multilingual form of TextColorDic, with keys 0 to 6 equal to their list indexes. The
        /// codes are separate from ColorList: text colour 1 is Red, but label colour 1 is Black. A
        /// code must be looked up in the table for its own attribute.
        /// </summary>
        public static List<LanguageModel> TextColorList = new List<LanguageModel>()
        {
            new LanguageModel(){key=0,Chinese="黑色",English="Black",Korean="블랙"},
            new LanguageModel(){key=1,Chinese="红色",English="Red",Korean="빨간색"},
            new LanguageModel(){key=2,Chinese="蓝色",English="Blue",Korean="블루 컬러"},
            new LanguageModel(){key=3,Chinese="金色",English="Golden",Korean="금색"},
            new LanguageModel(){key=4,Chinese="白色",English="White",Korean="흰색"},
            new LanguageModel(){key=5,Chinese="绿色",English="Green",Korean="녹색"},
            new LanguageModel(){key=6,Chinese="灰色",English="Grey",Korean="그레이"}
        };

        /// <summary>
        /// 表面处理标签类型
        /// </summary>
        public static Dictionary<int, string> ProduceTypeDic = new Dictionary<int, string>()
        {
            {0,"常规覆膜"},
            {1,"覆膜线缆"},
            {2,"不覆膜"},
            {3,"磨砂"},
            {4,"磨砂淡彩"},
            {5,"磨砂强粘"},
            {6,"强粘"},
            {7,"无粘性"},
            {8,"图案标签"},
            {9,"耐高温"},
            {10,"耐低温"},
            {11,"保密胶"},
            {12,"高级时尚"},
            {13,"丝带"},
            {14,"布质烫印"},
            {15,"炫彩覆膜"},
            {16,"热缩管"},
            {17,"乙烯基"}
        };

        /// <summary>
        /// Multilingual form of ProduceTypeDic, with keys 0 to 17 equal to their list indexes, so
        /// ProduceTypeList[16] is Heat shrink tubing. Some English and Korean texts are not literal
        /// translations of the Chinese, so a change to one language should be checked against the
        /// others for the same key.
        /// </summary>
        public static List<LanguageModel> ProduceTypeList = new List<LanguageModel>()
        {
            new LanguageModel(){key=0,Chinese="常规覆膜",English="Conventional coated",Korean="일반코팅"},
            new LanguageModel(){key=1,Chinese="覆膜线缆",English="Coated wire",Korean="코팅 케이블"},
            new LanguageModel(){key=2,Chinese="不覆膜",English="Not coated",Korean="코팅하지 않음"},
            new LanguageModel(){key=3,Chinese="磨砂",English="Grind arenaceous",Korean="무광택"},
            new LanguageModel(){key=4,Chinese="磨砂淡彩",English="Grind arenaceous light colour",Korean="무광택 컬러"},
            new LanguageModel(){key=5,Chinese="磨砂强粘",English="Grind arenaceous strong adhesive",Korean="무광택이 강하게 붙임"},
            new LanguageModel(){key=6,Chinese="强粘",English="Strong adhesive",Korean="강하게 붙임"},
            new LanguageModel(){key=7,Chinese="无粘性",English="Tack-free",Korean="점성이 없음"},
            new LanguageModel(){key=8,Chinese="图案标签",English="Pattern label",Korean="이미지 태그"},
            new LanguageModel(){key=9,Chinese="耐高温",English="high temperature resistance",Korean="이 내열성"},
            new LanguageModel(){key=10,Chinese="耐低温",English="Low temperature resistance",Korean="내저온성"},
            new LanguageModel(){key=11,Chinese="保密胶",English="Confidentiality glue",Korean="밀봉성 접착제"},
            new LanguageModel(){key=12,Chinese="高级时尚",English="High Fashion",Korean="고급 패션 "},
            new LanguageModel(){key=13,Chinese="丝带",English="Ribbon",Korean="리본"},
            new LanguageModel(){key=14,Chinese="布质烫印",English="Cloth hot stamping",Korean="패브릭 핫스탬핑"},
            new LanguageModel(){key=15,Chinese="炫彩覆膜",English="Dazzle colour coated",Korean="채색 코팅"},
            new LanguageModel(){key=16,Chinese="热缩管",English="Heat shrink tubing",Korean="열 수축 튜브"},
            new LanguageModel(){key=17,Chinese="乙烯基",English="Ethylene group",Korean="비닐"}
        };

        /// <summary>
        /// DicType  标签类型
        /// </summary>
        public static Dictionary<int, string> DCtypeDic = new Dictionary<int, string>()
        {
            {1,"矩形/长方形"},
            {2,"F形"},
            {3,"T形"},
            {4,"圆形"},
            {5,"异形"}
        };

        /// <summary>
        /// Despite its name, this list holds the label shapes from DCtypeDic, keys 1 to 5, and not
        /// the sizes from DCsizeDic. Its keys start at 1, so an entry's list index is one less than
        /// its key: DCsizeList[0] has key 1, Rectangle. Code that treats the index and the key as
        /// equal would be off by one here.
        /// </summary>
        public static List<LanguageModel> DCsizeList = new List<LanguageModel>()
        {
            new LanguageModel(){key=1,Chinese="矩形/长方形",English="Rectangle/rectangle",Korean="구형/직사각형"},
            new LanguageModel(){key=2,Chinese="F形",English="F shaped",Korean="F형"},
            new LanguageModel(){key=3,Chinese="T形",English="T shaped",Korean="T형"},
            new LanguageModel(){key=4,Chinese="圆形",English="Round",Korean="원형"},
            new LanguageModel(){key=5,Chinese="异形",English="Special shaped",Korean="이형"}
        };


        /// <summary>
        /// Dicsize  尺寸大小
        /// </summary>
        public static Dictionary<int, string> DCsizeDic = new Dictionary<int, string>()
        {
            { 1, "15*40(mm)"},
            { 2, "15*45(mm)"},
            { 3, "15*50(mm)"},
            { 4, "20*30(mm)"},
            { 5, "20*32(mm)"},
            { 6, "20*40(mm)"},
            { 7, "20*45(mm)"},
            { 8, "20*50(mm)"}
        };
    }
}
