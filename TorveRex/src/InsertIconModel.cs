/*
 * Holds the values for inserting an icon: class names, path and control names, a WPF Image
 * control, size and offset numbers, rotation, orientation, a selection index and a scale.
 */
using System;
using System.Windows.Controls;

namespace TorveRex
{
    public class InsertIconModel
    {
        public string ClassA { get; set; }
        /// <summary>
        /// 小类
        /// </summary>
        public string ClassB { get; set; }

        public string IconName { get; set; }

        public string Path { get; set; }

        public string ControlName { get; set; }

        public string ImageName { get; set; }

        public string DataContext { get; set; }

        /// <summary>
        /// Holds a live WPF Image control rather than image data. An instance that carries one must
        /// be used on the UI thread that owns that control.
        /// </summary>
        public Image ImageBase { get; set; }

        public Boolean isAgin { get; set; }

        public string ImageUrl { get; set; }


        public double Hlength { get; set; }
        public double Vlength { get; set; }
        public double Wlength { get; set; }
        public double Elength { get; set; }
        public Boolean IsSaveSize { get; set; }
        public double Rotate { get; set; }
        public double dBlank { get; set; }
        public double paperMargin { get; set; }

        /// <summary>
        /// 条码的方向true为横排，false为竖排
        /// </summary>
        public bool isHorizontal { get; set; }

        public int SelectIndex { get; set; }

        public string FacialId { get; set; }
        /// <summary>
        /// 缩放比
        /// </summary>
        public double Scale { get; set; }

    }
}
