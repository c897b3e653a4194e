/*
 * Edits a single table cell height or width and returns it to the opener through TransfEvent. The
 * model constructor picks the title and label from application resources by SetCellType and shows
 * CellSize divided by Global.dpiPara as a whole number. On submit the entered value is multiplied
 * back by Global.dpiPara and written into the model.
 */
using TorveRex;
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;

namespace RenviRo
{
    /// <summary>
    /// SetTableCellSizeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetTableCellSizeWindow : Window
    {
        public delegate void TransfDelegate(SetTableCellSizeModel cellSizeModel);
        public event TransfDelegate TransfEvent;
        private SetTableCellSizeModel cellSizeModel = null;

        public SetTableCellSizeWindow()
        {
            InitializeComponent();
        }
        public SetTableCellSizeWindow(SetTableCellSizeModel _cellSizeModel)
        {
            InitializeComponent();
            this.cellSizeModel = _cellSizeModel;
            // SetCellType must be non-null. Matching the height literal selects the height
            // strings, and any other value is treated as width.
            if (cellSizeModel.SetCellType.Equals("高度"))
            {
                this.Title = Application.Current.FindResource("str_SetCellHeight").ToString();
                tb_title.Text = Application.Current.FindResource("str_CellHeight").ToString();
            }
            else
            {
                this.Title = Application.Current.FindResource("str_SetCellWidth").ToString();
                tb_title.Text = Application.Current.FindResource("str_CellWidth").ToString();
            }
            DPI dPI = new DPI();
            // The shown value is rounded: with dpiPara 2, a CellSize of 45 becomes 22.5 and shows
            // as 22, and submitting it unedited stores 44.
            txt_CellSize.Value = Convert.ToInt32(cellSizeModel.CellSize / Global.dpiPara);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        #region 确定
        /// <summary>
        /// 确定
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // An empty control has a null Value whose ToString gives an empty string, so this
            // check stops the Value.Value read below from throwing.
            if (string.IsNullOrWhiteSpace(txt_CellSize.Value.ToString()))
            {
                MessageBox.Show("请输入正确的数字");
                return;
            }
            // With the parameterless constructor the model is created here, and SetCellType is
            // left at the model's default.
            if (this.cellSizeModel == null)
            {
                cellSizeModel = new SetTableCellSizeModel();
            }
            DPI dPI = new DPI();
            // There is no rounding on the way back, so a fractional entry keeps its fraction after
            // scaling.
            double CellSize = txt_CellSize.Value.Value * Global.dpiPara;
            cellSizeModel.CellSize = CellSize;
            TransfEvent(cellSizeModel);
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
    }
}
