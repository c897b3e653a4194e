/*
 * Draws a horizontal line in Grid_1, either dashed from alternating black and transparent strips
 * or solid black. The constructor's values are kept in fields and passed to GetLine again on every
 * Loaded and SizeChanged event, so the pattern is rebuilt whenever the control resizes. DoEvents
 * is a separate static helper that lets pending dispatcher work run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace RenviRo.UserControlDemo
{
    /// <summary>
    /// UC_Line.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Line : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These stay 0, 0 and true after the parameterless constructor, and with a strip width of
        /// 0 the early return in GetLine never fires.
        /// </summary>
        double width = 0;
        double heigth = 0;
        bool isDotLine = true;
        public UC_Line()
        {
            InitializeComponent();
        }
        public UC_Line(double w, double h,bool _isDotLine)
        {
            InitializeComponent();
            width = w;
            heigth = h;
            isDotLine = _isDotLine;

        }
        public void GetLine(double w, double h,bool isDotLine)
        {
            if(isDotLine)
            {
                // Invoke runs the rebuild synchronously on the control's dispatcher thread.
                this.Dispatcher.Invoke(
              new System.Action(
              () =>
              {

                  Grid_1.Children.Clear();
                  double totalCount = Grid_1.ActualWidth;
                  // Strip i sits at left margin i*w, and even strips are black: for ActualWidth
                  // 100 and w 5, strips 0 to 20 are added (margin 100 is not beyond the width), i
                  // 21 returns, and 11 strips are black.
                  for (int i = 0; i < totalCount; i++)
                  {
                      if (i * w > totalCount)
                      {
                          return;
                      }
                      Grid grid = new Grid()
                      {
                          Width = w,
                          Height = 1000,
                          Background = System.Windows.Media.Brushes.Transparent,
                          HorizontalAlignment = HorizontalAlignment.Left,
                          VerticalAlignment = VerticalAlignment.Top,
                          Margin = new Thickness(i * w, 0, 0, 0)
                      };
                      if (i % 2 == 0)
                      {
                          grid.Background = System.Windows.Media.Brushes.Black;
                      }
                      Grid_1.Children.Add(grid);
                  }
              }
      ));
            }
            else
            {
                Grid_1.Children.Clear();
                Grid_1.Background = System.Windows.Media.Brushes.Black;
            }
            
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetLine(width, heigth,isDotLine);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            GetLine(width, heigth, isDotLine);
        }
        /// <summary>
        /// 页面不假死
        /// </summary>
        public static void DoEvents()
        {
            // Queues ExitFrames at Background priority, then PushFrame runs a nested message loop
            // that handles higher-priority queued work until that callback ends the frame.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
            Dispatcher.PushFrame(frame);
        }
        public static object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }
    }
}
