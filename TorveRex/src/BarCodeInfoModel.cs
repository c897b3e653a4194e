namespace TorveRex
{ 
    /// <summary>
    /// The show* members are bool even though their notes read 0 and 1, so false stands for 0 and
    /// true for 1.
    /// </summary>
    public class BarCodeInfoModel
    {
        /// <summary>
        /// 条码类型
        /// </summary>
        public string barcodeType { get; set; }
        /// <summary>
        /// 文字的位置 在上方/下方，0: 上方/ 1: 下方
        /// </summary>
        public int textPosition { get; set; }
        /// <summary>
        /// 如果库存中的倍数不为0,其他的倍数为0 则替换为库存,否则为空
        /// </summary>
        public int multiple { get; set; }
        /// <summary>
        /// 终止开始符类型，是否可点击产生动作
        /// </summary>
        public string starOrEndCode { get; set; }
        /// <summary>
        /// 条形码周边边距
        /// </summary>
        public int margin { get; set; }

        //0不显示 1显示
        public bool showAsterisk { get; set; }
        //0不显示 1显示
        public bool showArrow { get; set; }

        //0不显示 1显示
        public bool showLongline { get; set; }
    }

}
