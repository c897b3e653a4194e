/*
 * Collects table settings (rows, columns, size, position, border width, rotation, line style) and
 * passes them to the opener as an InsertTableModel through TransfEvent. The parameterless
 * constructor opens in insert mode with tab_point and grid_Border hidden, and a new model is built
 * on submit. The model constructor shows both and back-fills the controls from the given model
 * through SetBackFill. Lengths are stored in the model as integers scaled by Global.dpiPara and
 * shown in the controls divided by it. Shown position values include a margin term that is removed
 * again on submit.
 */
using TorveRex;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;

namespace RenviRo
{
    /// <summary>
    /// 插入表格
    /// </summary>
    public partial class InsertTableWindow : Window
    {
        #region 字段属性

        private InsertTableModel insertTableModel;

        //代理，插入表格
        public delegate void TransfDelegate(InsertTableModel insertTableModel);
        public event TransfDelegate TransfEvent;
        /// <summary>
        /// Starts at 1 and is replaced by the combo box's selected index whenever
        /// cb_LineStyle_SelectionChanged runs. Submit writes this field, not the combo box, into
        /// the model.
        /// </summary>
        private int lineStyle = 1;

        #endregion
        public InsertTableWindow()
        {
            InitializeComponent();
            tab_point.Visibility = Visibility.Collapsed;
            grid_Border.Visibility = Visibility.Collapsed;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // OnSourceInitialized runs once the window's native handle exists, and that is when
            // IconHelper.RemoveIcon is called.
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// 插入表格
        /// </summary>
        /// <param name="_insertTableModel"></param>
        public InsertTableWindow(InsertTableModel _insertTableModel)
        {
            InitializeComponent();
            tab_point.Visibility = Visibility.Visible;
            // The model must be assigned before SetBackFill, which does nothing while
            // insertTableModel is null.
            this.insertTableModel = _insertTableModel;
            grid_Border.Visibility = Visibility.Visible;
            SetBackFill();
        }
        #region 插入表格回填方法
        /// <summary>
        /// 插入表格回填方法
        /// </summary>
        private void SetBackFill()
        {
            if (this.insertTableModel != null)
            {
                num_row.Value = this.insertTableModel.Rows;//行
                num_col.Value = this.insertTableModel.Col;//列
                DPI dPI = new DPI();
                // For example, with Global.dpiPara at 2, a stored Elength of 400 appears as 200.
                wz_height.Value = this.insertTableModel.Elength / Global.dpiPara;//高度
                wz_width.Value = this.insertTableModel.Wlength / Global.dpiPara;//底部
                // The margin terms swap with orientation: when isHorizontal is set, dBlank goes
                // with the horizontal position and paperMargin with the vertical, otherwise the
                // reverse. btn_submit_Click subtracts the same terms, so an unedited value
                // round-trips, e.g. Hlength 100, dBlank 20 and dpiPara 2 show 60 and submit as
                // 60*2-20=100.
                if (this.insertTableModel.isHorizontal)//横印
                {
                    wz_horizontal.Value = (this.insertTableModel.Hlength + this.insertTableModel.dBlank) / Global.dpiPara;//横向
                    wz_vertical.Value = (this.insertTableModel.Vlength + this.insertTableModel.paperMargin) / Global.dpiPara;//纵向
                }
                else
                {
                    wz_horizontal.Value = (this.insertTableModel.Hlength + this.insertTableModel.paperMargin) / Global.dpiPara;//横向
                    wz_vertical.Value = (this.insertTableModel.Vlength + this.insertTableModel.dBlank) / Global.dpiPara;//纵向
                }
                num_LineWidth.Value = Math.Round(this.insertTableModel.LineWidth / Global.dpiPara, 1);//线条线宽
                // The angle is cast to int and compared exactly, so only 0, 90, 180 and 270 check
                // a radio button; any other angle leaves the buttons as they are.
                int thisRotate = (int)this.insertTableModel.Rotate;
                if (thisRotate == 0)
                    rb_0.IsChecked = true;
                else if (thisRotate == 90)
                    rb_90.IsChecked = true;
                else if (thisRotate == 180)
                    rb_180.IsChecked = true;
                else if (thisRotate == 270)
                    rb_270.IsChecked = true;
                // The stored style reaches lineStyle only through cb_LineStyle_SelectionChanged,
                // since submit reads lineStyle rather than this index.
                cb_LineStyle.SelectedIndex = this.insertTableModel.LineStyle;
            }
        }
        #endregion
        #region 插入
        /// <summary>
        /// 插入
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // In insert mode a fresh model is created. In edit mode the caller's model instance is
            // changed in place and passed back.
            if (this.insertTableModel == null)
            {
                insertTableModel = new InsertTableModel();
            }
            //行
            insertTableModel.Rows = num_row.Value.Value;

            //列
            insertTableModel.Col = num_col.Value.Value;

            //边框线宽
            insertTableModel.LineWidth = num_LineWidth.Value.Value;

            //设置角度
            if (rb_0.IsChecked == true)
                insertTableModel.Rotate = 0;
            else if (rb_90.IsChecked == true)
                insertTableModel.Rotate = 90;
            else if (rb_180.IsChecked == true)
                insertTableModel.Rotate = 180;
            else if (rb_270.IsChecked == true)
                insertTableModel.Rotate = 270;
            DPI dPI = new DPI();

            //高度
            insertTableModel.Elength = Convert.ToInt32(wz_height.Value.Value * Global.dpiPara);

            //长度
            insertTableModel.Wlength = Convert.ToInt32(wz_width.Value.Value * Global.dpiPara);

            //设置横纵向
            if (insertTableModel.isHorizontal)//横印
            {
                //横向
                insertTableModel.Hlength = Convert.ToInt32(wz_horizontal.Value.Value * Global.dpiPara) - insertTableModel.dBlank;

                //纵向
                insertTableModel.Vlength = Convert.ToInt32(wz_vertical.Value.Value * Global.dpiPara) - insertTableModel.paperMargin;
            }
            else
            {
                //横向
                insertTableModel.Hlength = Convert.ToInt32(wz_horizontal.Value.Value * Global.dpiPara) - insertTableModel.paperMargin;

                //纵向
                insertTableModel.Vlength = Convert.ToInt32(wz_vertical.Value.Value * Global.dpiPara) - insertTableModel.dBlank;
            }
            insertTableModel.LineStyle = lineStyle;

            //插入表格
            TransfEvent(insertTableModel);
            Close();
        }

        #endregion

        #region 退出
        /// <summary>
        /// 退出
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 关闭窗体时
        /// <summary>
        /// 关闭窗体时
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region 防止文本框误输入
        /// <summary>
        /// 防止文本框误输入
        /// </summary>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var doubleUpDown = sender as DoubleUpDown;
            if (doubleUpDown != null)
            {
                if (doubleUpDown.Value == null)
                {
                    // Clearing the text makes Value null. Putting back the old value keeps the
                    // later Value.Value reads in btn_submit_Click from throwing.
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }
        #endregion
        /// <summary>
        /// 切换线型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_LineStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is stored as is, so the order of the combo box items defines the LineStyle
            // numbers written to the model.
            lineStyle = cb_LineStyle.SelectedIndex;
        }
    }
}
