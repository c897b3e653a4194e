/*
 * Dialog for editing a text element's size, position and rotation. The constructor loads the given
 * model into the controls, dividing by Global.dpiPara and adding the paperMargin and dBlank
 * offsets according to orientation. Submit reverses that, writes the rotation, passes the same
 * model to TransfEvent subscribers and closes. Unlike the shape dialog, it needs a model and
 * writes geometry back on every submit.
 */
using System;
using System.Windows;

namespace RenviRo {
    /// <summary>
    /// TextWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TextWindow : Window {
        TorveRex.TextModel textModel;
        /// <summary>
        /// The model must be non-null, since every value loaded here is read from it.
        /// </summary>
        public TextWindow(TorveRex.TextModel _textModel) {
            InitializeComponent();
            this.textModel = _textModel;
            this.wz_height.Value = textModel.Elength / Global.dpiPara;
            this.wz_width.Value = textModel.Wlength / Global.dpiPara;
            // When horizontal, dBlank belongs to the horizontal value and paperMargin to the
            // vertical; otherwise they swap. With dpiPara 2, Vlength 20 and paperMargin 4 show as
            // 12.
            if (textModel.isHorizontal) {
                this.wz_horizontal.Value = (textModel.Hlength + textModel.dBlank) / Global.dpiPara;
                this.wz_Vertical.Value = (textModel.Vlength + textModel.paperMargin) / Global.dpiPara;
            } else {
                this.wz_horizontal.Value = (textModel.Hlength + textModel.paperMargin) / Global.dpiPara;
                this.wz_Vertical.Value = (textModel.Vlength + textModel.dBlank) / Global.dpiPara;
            }
            // Rotations other than 0, 90, 180 or 270 leave the rotation buttons as the XAML sets
            // them.
            int rotate = (int)textModel.Rotate;
            if (rotate == 0)
                rb_0.IsChecked = true;
            else if (rotate == 90)
                rb_90.IsChecked = true;
            else if (rotate == 180)
                rb_180.IsChecked = true;
            else if (rotate == 270)
                rb_270.IsChecked = true;
        }

        protected override void OnSourceInitialized(EventArgs e) {
            IconHelper.RemoveIcon(this);
        }
        public delegate void TransfDelegate(TorveRex.TextModel textModel);
        public event TransfDelegate TransfEvent;//回调
        private void btn_submit_Click(object sender, RoutedEventArgs e) {
            // If no rotation button is checked, Rotate keeps its current value.
            if (this.rb_0.IsChecked == true) textModel.Rotate = 0;
            else if (this.rb_90.IsChecked == true) textModel.Rotate = 90;
            else if (this.rb_180.IsChecked == true) textModel.Rotate = 180;
            else if (this.rb_270.IsChecked == true) textModel.Rotate = 270;
            textModel.Elength = (double)this.wz_height.Value * Global.dpiPara;
            textModel.Wlength = (double)this.wz_width.Value * Global.dpiPara;
            // Multiply back by Global.dpiPara and remove the same offset that was added on load,
            // so an unchanged dialog returns the original lengths.
            if (textModel.isHorizontal) {
                textModel.Hlength = (double)this.wz_horizontal.Value * Global.dpiPara - textModel.dBlank;
                textModel.Vlength = (double)this.wz_Vertical.Value * Global.dpiPara - textModel.paperMargin;
            } else {
                textModel.Hlength = (double)this.wz_horizontal.Value * Global.dpiPara - textModel.paperMargin;
                textModel.Vlength = (double)this.wz_Vertical.Value * Global.dpiPara - textModel.dBlank;
            }
            // Invoked without a null check, so a subscriber must be attached before submit.
            TransfEvent(textModel);
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Puts the previous value back when a numeric box is cleared, so the (double) casts in
        /// submit never meet null.
        /// </summary>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            Xceed.Wpf.Toolkit.DoubleUpDown doubleUpDown = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (doubleUpDown != null) {
                if (!doubleUpDown.Value.HasValue) {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }
    }
}
