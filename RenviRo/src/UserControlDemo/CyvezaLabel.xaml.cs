/*
 * A text control whose watermark tb_test is visible only when placeholder mode is on and txt_temp
 * is empty. SetPlaceholder recalculates this, including from txt_temp_TextChanged. With the
 * parameterless constructor, placeholder mode stays off, so any SetPlaceholder call collapses the
 * watermark.
 */
using System.Windows;
using System.Windows.Controls;
using TorveRex;

namespace RenviRo.UserControlDemo
{
    /// <summary>
    /// 固定文本/占位文本控件：txt_temp 为文字，tb_test 为水印文字
    /// </summary>
    public partial class CyvezaLabel : UserControl
    {
        bool bPlaceholder = false;

        public CyvezaLabel()
        {
            InitializeComponent();
        }

        public CyvezaLabel(TextModel textModel)
        {
            InitializeComponent();
            bPlaceholder = textModel.bPlaceholder;
            //固定文本不换行，否则随内容换行增高
            if (textModel.bFixedText)
            {
                txt_temp.TextWrapping = TextWrapping.NoWrap;
            }
            SetPlaceholder();
        }

        /// <summary>
        /// 占位文本：文字为空时显示水印文字
        /// </summary>
        private void SetPlaceholder()
        {
            tb_test.Visibility = bPlaceholder && string.IsNullOrEmpty(txt_temp.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void txt_temp_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetPlaceholder();
        }
    }
}
