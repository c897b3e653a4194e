using System.Windows.Controls;

namespace RenviRo.UserControlDemo
{
    /// <summary>
    /// 文本控件：CustomTextBox 编辑文字，label 为同样文字的测量副本
    /// </summary>
    public partial class QuinTextBox : UserControl
    {
        public QuinTextBox()
        {
            // This class adds no behavior of its own beyond loading the XAML.
            InitializeComponent();
        }
    }
}
