using System.Data;

namespace TorveRex
{
    /// <summary>
    /// 自增长模型
    /// </summary>
    public class SequenceTextModel
    {
        /// <summary>
        /// 当前TextBlock控件名称
        /// </summary>
        public string ControlName { get; set; }

        /// <summary>
        /// 是否为设置跳行
        /// </summary>
        public bool IsSet { get; set; }

        /// <summary>
        /// 起点值
        /// </summary>
        public string SourceText { get; set; }

        /// <summary>
        /// 终点值
        /// </summary>
        public string GoalText { get; set; }

        /// <summary>
        /// 结束时文本位置
        /// </summary>
        public int GoalTextLocation { get; set; }

        /// <summary>
        /// 自增进数
        /// </summary>
        public int SelfGrowth { get; set; }

        /// <summary>
        /// 自增进数后跳行数
        /// </summary>
        public int SelfGrowthCount { get; set; }

        /// <summary>
        /// 数据集
        /// </summary>
        public DataTable DtSource { get; set; }

        /// <summary>
        /// 水平位置
        /// </summary>
        public double Hlength { get; set; }

        /// <summary>
        /// 垂直位置
        /// </summary>
        public double Vlength { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Wlength { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double Elength { get; set; }

        /// <summary>
        /// 是否空白区域
        /// </summary>
        public bool IsSaveSize { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public double Rotate { get; set; }
    }
}
