using System;

namespace TorveRex
{
    /// <summary>
    /// TimeStamp对象
    /// </summary>
    public class TimeStampModel
    {
        /// <summary>
        /// 控件名称
        /// </summary>
        public string ControlName { get; set; }

        /// <summary>
        /// 预览文本
        /// </summary>
        public string StrPreview { get; set; }

        /// <summary>
        /// 预览老的文本
        /// </summary>
        public string StrOldPreview { get; set; }

        /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime DtDateTime { get; set; }

        /// <summary>
        /// 选中
        /// </summary>
        public int SelectIndex { get; set; }

        /// <summary>
        /// 是否为指定变量
        /// </summary>
        public bool IsAgain { get; set; }
        /// <summary>
        /// 水平位置
        /// </summary>
        public double Hlength { get; set; }

        /// <summary>
        /// 垂直位置
        /// </summary>
        public double Vlength { get; set; }

        /// <summary>
        /// 控件宽度
        /// </summary>
        public double Wlength { get; set; }

        /// <summary>
        /// 控件高度
        /// </summary>
        public double Elength { get; set; }

        /// <summary>
        /// 是否保存当前尺寸
        /// </summary>
        public bool IsSaveSize { get; set; }

        /// <summary>
        /// 旋转角度
        /// </summary>
        public double Rotate { get; set; }

        /// <summary>
        /// 空白区域
        /// </summary>
        public double dBlank { get; set; }
        /// <summary>
        /// 预留页边距
        /// </summary>
        public double paperMargin { get; set; }
        /// <summary>
        /// 是否为横向，物理方向
        /// </summary>
        public bool isHorizontal { get; set; }

        /// <summary>
        /// TimeStamp内容
        /// </summary>
        public string TimeStamp { get; set; }

        /// <summary>
        /// 自定义时间格式样式
        /// </summary>
        public string TimeStampFormat { get; set; }
    }
}
