namespace TorveRex
{
    /// <summary>
    /// 单元格选择模型
    /// </summary>
    public class SelectByRCModel
    {
        /// <summary>
        /// 起点行
        /// </summary>
        public int focusRow { get; set; }
        /// <summary>
        /// 起点列
        /// </summary>
        public int focusCol { get; set; }
        /// <summary>
        /// 终点行
        /// </summary>
        public int starRow { get; set; }
        /// <summary>
        /// 终点列
        /// </summary>
        public int starCol { get; set; }
        /// <summary>
        /// 拖动终点的内容
        /// </summary>
        public string selectText { get; set; }
    }

}
