/*
 * Dialog that passes the chosen print count to its subscriber through TransfEvent and then closes.
 * Submit invokes the event directly and reads Value.Value, so it throws if nothing is subscribed
 * or the number box is empty.
 */
using System;
using System.Windows;

namespace RenviRo.ChildWindow
{
    /// <summary>
    /// SetPrintNumberWindow.xaml 的交互逻辑：批量设置每行数据的打印份数
    /// </summary>
    public partial class SetPrintNumberWindow : Window
    {
        public SetPrintNumberWindow()
        {
            InitializeComponent();
        }

        //去掉标题栏图标
        protected override void OnSourceInitialized(EventArgs e)
        {
            // This runs once the window handle exists, which RemoveIcon needs.
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// 当前窗口事件，向下传递打印份数
        /// </summary>
        public delegate void TransfDelegate(int number);

        /// <summary>
        /// 声明委托传值
        /// </summary>
        public event TransfDelegate TransfEvent;

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            TransfEvent(this.num_PrintNumber.Value.Value);
            this.Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
