/*
 * Hosts the spinning wait indicator defined in its XAML; the code-behind only loads that markup.
 */
namespace RenviRo.UserControlDemo
{
    /// <summary>
    /// LoadingWait.xaml 的交互逻辑：加载中的旋转等待图标
    /// </summary>
    public partial class LoadingWait : System.Windows.Controls.UserControl
    {
        public LoadingWait()
        {
            InitializeComponent();
        }
    }
}
