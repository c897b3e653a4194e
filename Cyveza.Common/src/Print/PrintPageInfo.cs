using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Controls;

namespace Cyveza.Common
{
    /// <summary>
    /// 图片打印任务信息
    /// </summary>
    public class PrintPageInfo
    {
        public PrintDocument PrintDocument { get; set; }

        /// <summary>
        /// 份数
        /// </summary>
        public int Copies { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// 是否镜像
        /// </summary>
        public bool IsMirror { get; set; }

        /// <summary>
        /// 要打印的图片
        /// </summary>
        public Bitmap PrintingBitmap { get; set; }

        /// <summary>
        /// 标签宽（毫米）
        /// </summary>
        public float mmWidth { get; set; }

        /// <summary>
        /// 标签高（毫米）
        /// </summary>
        public float mmHeight { get; set; }

        /// <summary>
        /// 打印方向
        /// </summary>
        public Orientation pageOrientation { get; set; }
    }
}
