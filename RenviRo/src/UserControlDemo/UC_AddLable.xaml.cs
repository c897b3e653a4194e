using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenviRo.UserControlDemo
{
    /// <summary>
    /// 标签页内容：滚动区域里放设计画布
    /// </summary>
    public partial class UC_AddLable : UserControl
    {
        public UC_AddLable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 缩放后设置滚动区域：画布用 RenderTransform 缩放不占布局，按缩放后的范围撑开滚动区域
        /// </summary>
        /// <param name="scale">缩放（画布已按它缩放）</param>
        public void SetControl(Transform scale)
        {
            // Clear the old minimum and re-run layout first, so the bounds measured below are not
            // held at the previous, larger size.
            grid_Content.MinWidth = 0;
            grid_Content.MinHeight = 0;
            grid_Content.UpdateLayout();
            double right = 0;
            double bottom = 0;
            foreach (UIElement page in grid_Content.Children)
            {
                Panel panel = page as Panel;
                if (panel == null)
                {
                    continue;
                }
                foreach (UIElement item in panel.Children)
                {
                    FrameworkElement element = item as FrameworkElement;
                    if (element != null && element.IsVisible)
                    {
                        // TransformToAncestor includes the RenderTransform scaling, so this is the
                        // scaled extent. For example, 200 wide at scale 1.5 gives 300.
                        Rect r = element.TransformToAncestor(grid_Content).TransformBounds(new Rect(element.RenderSize));
                        right = System.Math.Max(right, r.Right);
                        bottom = System.Math.Max(bottom, r.Bottom);
                    }
                }
            }
            // Only direct children of Panel children are measured. Deeper or invisible elements do
            // not widen the scroll area.
            grid_Content.MinWidth = right;
            grid_Content.MinHeight = bottom;
        }
    }
}
