/*
 * Dialog for editing a shape's type, fill, line width, size, position and rotation. Model values
 * are divided by Global.dpiPara when they are loaded into the controls, and multiplied back on
 * submit. The margin and blank offsets are added or removed according to orientation. Submit
 * writes the dialog into the model, creating one when the window was opened through the
 * parameterless constructor, then passes it to TransfEvent subscribers and closes. Size, position
 * and rotation are written only when the model's IsAgain flag is set.
 */
using System;
using System.Windows;

namespace RenviRo {
    /// <summary>
    /// ShapeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeWindow : Window {
        /// <summary>
        /// Null when the window is opened through the parameterless constructor; submit then
        /// creates a fresh model.
        /// </summary>
        TorveRex.ShapeModel shapeModel;
        public ShapeWindow() {
            InitializeComponent();
            // The tab_point tab is hidden because there is no model whose geometry could be shown.
            this.tab_point.Visibility = Visibility.Collapsed;
        }

        public ShapeWindow(TorveRex.ShapeModel _shapeModel) {
            InitializeComponent();
            this.tab_point.Visibility = Visibility.Visible;
            // In the checks below, shape type codes other than "0" to "3" leave every shape radio
            // button as the XAML sets it.
            this.shapeModel = _shapeModel;
            //0 矩形  1 圆角矩形  2 圆形  3 椭圆
            if (shapeModel.ShapeType.Equals("0"))
                rb_rectangle.IsChecked = true;
            else if (shapeModel.ShapeType.Equals("1"))
                rb_roundRectangle.IsChecked = true;
            else if (shapeModel.ShapeType.Equals("2"))
                rb_circle.IsChecked = true;
            else if (shapeModel.ShapeType.Equals("3"))
                rb_ellipse.IsChecked = true;
            this.cb_fill.IsChecked = shapeModel.IsFill;
            this.txt_lineWidth.Value = shapeModel.LineWidth;
            // Sizes are shown as the model value divided by Global.dpiPara; submit multiplies them
            // back.
            this.wz_height.Value = shapeModel.Elength / Global.dpiPara;
            this.wz_width.Value = shapeModel.Wlength / Global.dpiPara;
            // Which offset goes with which axis depends on orientation. When horizontal, dBlank is
            // added to the horizontal value and paperMargin to the vertical; otherwise the
            // reverse. Example with dpiPara 2: Hlength 10 and dBlank 5 show as 7.5, and submit
            // gives 7.5 × 2 − 5 = 10 again.
            if (shapeModel.isHorizontal) {
                this.wz_horizontal.Value = (shapeModel.Hlength + shapeModel.dBlank) / Global.dpiPara;
                this.wz_Vertical.Value = (shapeModel.Vlength + shapeModel.paperMargin) / Global.dpiPara;
            } else {
                this.wz_horizontal.Value = (shapeModel.Hlength + shapeModel.paperMargin) / Global.dpiPara;
                this.wz_Vertical.Value = (shapeModel.Vlength + shapeModel.dBlank) / Global.dpiPara;
            }
            // Rotation is truncated to int. Values other than 0, 90, 180 or 270 check no rotation
            // button here, and submit then leaves Rotate unchanged.
            int rotate = (int)shapeModel.Rotate;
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
        public delegate void TransfDelegate(TorveRex.ShapeModel shapeModel);
        public event TransfDelegate TransfEvent;//回调
        private void btn_submit_Click(object sender, RoutedEventArgs e) {
            // Parameterless construction leaves no model, so one is created here before the dialog
            // values are copied in.
            if (shapeModel == null) {
                shapeModel = new TorveRex.ShapeModel();
            }
            // If no shape button is checked, ShapeType keeps its previous value.
            if (this.rb_rectangle.IsChecked == true) shapeModel.ShapeType = "0";
            else if (this.rb_roundRectangle.IsChecked == true) shapeModel.ShapeType = "1";
            else if (this.rb_circle.IsChecked == true) shapeModel.ShapeType = "2";
            else if (this.rb_ellipse.IsChecked == true) shapeModel.ShapeType = "3";
            shapeModel.IsFill = this.cb_fill.IsChecked == true;
            // Value.Value needs the line width box to hold a number; DoubleUpDown_ValueChanged
            // restores the old value whenever the box is cleared.
            shapeModel.LineWidth = this.txt_lineWidth.Value.Value;
            // Rotation, size and position are copied back only when IsAgain is set; otherwise only
            // type, fill and line width change.
            if (shapeModel.IsAgain) {
                if (this.rb_0.IsChecked == true) shapeModel.Rotate = 0;
                else if (this.rb_90.IsChecked == true) shapeModel.Rotate = 90;
                else if (this.rb_180.IsChecked == true) shapeModel.Rotate = 180;
                else if (this.rb_270.IsChecked == true) shapeModel.Rotate = 270;
                shapeModel.Elength = (double)this.wz_height.Value * Global.dpiPara;
                shapeModel.Wlength = (double)this.wz_width.Value * Global.dpiPara;
                // Reverses the load-time conversion: multiply by Global.dpiPara, then subtract the
                // offset that was added for this orientation.
                if (shapeModel.isHorizontal) {
                    shapeModel.Hlength = (double)this.wz_horizontal.Value * Global.dpiPara - shapeModel.dBlank;
                    shapeModel.Vlength = (double)this.wz_Vertical.Value * Global.dpiPara - shapeModel.paperMargin;
                } else {
                    shapeModel.Hlength = (double)this.wz_horizontal.Value * Global.dpiPara - shapeModel.paperMargin;
                    shapeModel.Vlength = (double)this.wz_Vertical.Value * Global.dpiPara - shapeModel.dBlank;
                }
            }
            // The event is invoked directly, so a subscriber must be attached before submit.
            TransfEvent(shapeModel);
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Shared by the numeric boxes. When a box is cleared to null, its previous value is put
        /// back, so the casts to double in submit find a number.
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
