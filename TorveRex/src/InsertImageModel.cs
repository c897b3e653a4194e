/*
 * Holds the values for inserting an image: control names, a path, two BitmapSource fields, raw
 * bytes, brightness and contrast, size numbers, rotation, orientation and scale.
 */
using System;
using System.Windows.Media.Imaging;

namespace TorveRex
{
    /// <summary>
    /// 向设计界面插入图片模型
    /// </summary>
    public class InsertImageModel
    {
        /// <summary>
        /// 图片控件的名称
        /// </summary>
        public string ControlCName { get; set; }
        /// <summary>
        /// 需要获取图片控件名称
        /// </summary>
        public string ControlImageName { get; set; }
        /// <summary>
        /// 图片的路径
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public BitmapSource ImageBase { get; set; }
        /// <summary>
        /// 亮度
        /// </summary>
        public double Light { get; set; } = 0;
        /// <summary>
        /// 对比度
        /// </summary>
        public double Contrast { get; set; } = 0;

        public double Hlength { get; set; }
        public double Vlength { get; set; }
        public double Wlength { get; set; }
        public double Elength { get; set; }

        public Boolean IsSaveSize { get; set; }
        public double Rotate { get; set; }
        /// <summary>
        /// ImageSource is a second BitmapSource beside ImageBase. The class does not tie the two
        /// together, so callers decide which one is used.
        /// </summary>
        public BitmapSource ImageSource { get; set; }

        public double dBlank { get; set; }
        public double paperMargin { get; set; }

        /// <summary>
        /// 条码的方向true为横排，false为竖排
        /// </summary>
        public bool isHorizontal { get; set; }
        /// <summary>
        /// 缩放比
        /// </summary>
        public double Scale { get; set; }

        /// <summary>
        /// Raw bytes held alongside the bitmaps; nothing in this class converts between them.
        /// </summary>
        public byte[] base64Bt { get; set; }
    }
}
