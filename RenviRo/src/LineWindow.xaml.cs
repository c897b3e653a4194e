/*
 * A WPF dialog that edits a TorveRex.LineModel: the parameterless constructor opens an empty form
 * with the point tab collapsed, while the other fills the controls from an existing model,
 * dividing stored lengths by Global.dpiPara. Submitting writes the controls back into that model,
 * creating one if none was given, by multiplying by Global.dpiPara and taking off the offsets the
 * loader added. It then raises TransfEvent and closes. The two style checkboxes work as an
 * exclusive pair, and the dotted-interval grid shows only for the dotted style.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenviRo {
    /// <summary>
    /// LineWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LineWindow : Window {
        TorveRex.LineModel lineModel;
        bool isAgain = false;
        public LineWindow() {
            InitializeComponent();
            this.tab_point.Visibility = Visibility.Collapsed;
            this.grid_DotLine.Visibility = Visibility.Hidden;
        }

        public LineWindow(TorveRex.LineModel _lineModel) {
            InitializeComponent();
            this.tab_point.Visibility = Visibility.Visible;
            this.lineModel = _lineModel;
            this.isAgain = _lineModel.IsAgain;
            DPI dpi = new DPI();
            this.wz_height.Value = lineModel.Elength / Global.dpiPara;
            this.wz_width.Value = lineModel.Wlength / Global.dpiPara;
            // LineType "0" selects the solid style and any other value the dotted one. Checking a
            // box here also runs its Checked handler, which clears the other box.
            if (lineModel.LineType.Equals("0")) {
                this.cb_line.IsChecked = true;
                this.grid_DotLine.Visibility = Visibility.Hidden;
            } else {
                this.cb_dotLine.IsChecked = true;
                this.grid_DotLine.Visibility = Visibility.Visible;
            }
            this.txt_dotLineInterval.Value = lineModel.DotLineInterval;
            // isHorizontal decides which axis gets dBlank and which gets paperMargin before
            // scaling. For example, with Hlength 100, dBlank 20 and dpiPara 2, the horizontal
            // field shows (100+20)/2 = 60.
            if (lineModel.isHorizontal) {
                this.wz_horizontal.Value = (lineModel.Hlength + lineModel.dBlank) / Global.dpiPara;
                this.wz_Vertical.Value = (lineModel.Vlength + lineModel.paperMargin) / Global.dpiPara;
            } else {
                this.wz_horizontal.Value = (lineModel.Hlength + lineModel.paperMargin) / Global.dpiPara;
                this.wz_Vertical.Value = (lineModel.Vlength + lineModel.dBlank) / Global.dpiPara;
            }
            // Rotate is truncated to int, and a value other than 0, 90, 180 or 270 leaves every
            // rotation button unchecked.
            int rotate = (int)lineModel.Rotate;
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
        public delegate void TransfDelegate(TorveRex.LineModel lineModel);
        public event TransfDelegate TransfEvent;//回调
        private void btn_submit_Click(object sender, RoutedEventArgs e) {
            if (lineModel == null) {
                lineModel = new TorveRex.LineModel();
            }
            // The "0"/"1" encoding must match the check in the loading constructor.
            this.lineModel.LineType = (bool)this.cb_line.IsChecked ? "0" : "1";
            this.lineModel.DotLineInterval = this.txt_dotLineInterval.Value.Value;
            // If no rotation button is checked, Rotate keeps whatever value the model already had.
            if (this.rb_0.IsChecked == true) lineModel.Rotate = 0;
            else if (this.rb_90.IsChecked == true) lineModel.Rotate = 90;
            else if (this.rb_180.IsChecked == true) lineModel.Rotate = 180;
            else if (this.rb_270.IsChecked == true) lineModel.Rotate = 270;
            DPI dpi = new DPI();
            lineModel.Elength = (double)this.wz_height.Value * Global.dpiPara;
            lineModel.Wlength = (double)this.wz_width.Value * Global.dpiPara;
            // This reverses the constructor's mapping. For example, a field value of 60 with
            // dpiPara 2 and dBlank 20 gives Hlength 60*2-20 = 100.
            if (lineModel.isHorizontal) {
                lineModel.Hlength = (double)this.wz_horizontal.Value * Global.dpiPara - lineModel.dBlank;
                lineModel.Vlength = (double)this.wz_Vertical.Value * Global.dpiPara - lineModel.paperMargin;
            } else {
                lineModel.Hlength = (double)this.wz_horizontal.Value * Global.dpiPara - lineModel.paperMargin;
                lineModel.Vlength = (double)this.wz_Vertical.Value * Global.dpiPara - lineModel.dBlank;

            }
            // Subscribers receive the same instance that was passed to the constructor, when one
            // was given, so its other fields are kept.
            TransfEvent(lineModel);
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// When the user clears a spin box, the previous value is put back, so the later .Value
        /// reads in submit find a number.
        /// </summary>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            Xceed.Wpf.Toolkit.DoubleUpDown doubleUpDown = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (doubleUpDown != null) {
                if (!doubleUpDown.Value.HasValue) {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }

        /// <summary>
        /// The null check covers cb_dotLine not yet being assigned when this handler runs.
        /// </summary>
        private void cb_line_Checked(object sender, RoutedEventArgs e) {
            if (this.cb_dotLine != null) {
                this.cb_dotLine.IsChecked = false;
                this.grid_DotLine.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Unchecking either box checks the other, so one line style always stays selected. The
        /// chain stops because setting IsChecked to the value it already has raises no further
        /// event.
        /// </summary>
        private void cb_line_Unchecked(object sender, RoutedEventArgs e) {
            this.cb_dotLine.IsChecked = true;
            this.grid_DotLine.Visibility = Visibility.Visible;
        }

        private void cb_dotLine_Checked(object sender, RoutedEventArgs e) {
            this.cb_line.IsChecked = false;
            this.grid_DotLine.Visibility = Visibility.Visible;
        }

        private void cb_dotLine_Unchecked(object sender, RoutedEventArgs e) {
            this.cb_line.IsChecked = true;
            this.grid_DotLine.Visibility = Visibility.Hidden;
        }
    }
}
