using System.Windows;
using System.Windows.Controls;

namespace TabControlWithClose
{
    /// <summary>
    /// 带关闭按钮的标签页
    /// </summary>
    public partial class UCTabItemWithClose : TabItem
    {
        public delegate void TransfDelegate(UCTabItemWithClose item);

        /// <summary>
        /// 点击关闭
        /// </summary>
        public event TransfDelegate TransfEvent;

        public UCTabItemWithClose()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tab never closes itself. It only raises TransfEvent with itself, and a click does
        /// nothing when no handler is attached.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            TransfEvent?.Invoke(this);
        }
    }
}
