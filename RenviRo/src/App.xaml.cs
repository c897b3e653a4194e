/*
 * Handles application-wide concerns: swallowing unhandled dispatcher exceptions, taking a file
 * path from the command line, and resizing a templated control with a thumb. The three resize
 * handlers share the thumb's Tag. DragStarted stores the start size there, DragDelta resizes the
 * element live, and DragCompleted reads the stored size back to record one undo entry for the
 * whole drag.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using TorveRex;

namespace RenviRo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {



        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            

            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
                    if (!e.Handled)
                    {
                        ExceptionClass.WriteException(ExceptionClass.GetExceptionMsg(e.Exception, "程序异常\r\n"));
                        MessageBox.Show(e.Exception.Message, Global.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    // This is set whether or not the exception was already handled, so the
                    // dispatcher never ends the application. An exception that something else
                    // already marked handled is neither logged nor shown.
                    e.Handled = true;
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {

            COMException ce = e.Exception as COMException;
            // Only this one COM error code is marked handled. Any other exception is left as it
            // was.
            if (ce != null && ce.ErrorCode == -2147221040)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 缩放手柄（选中控件右下角）：记下拖动前的宽高
        /// </summary>
        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            FrameworkElement fe = thumb.TemplatedParent as FrameworkElement;
            // The size is boxed into Tag, and DragCompleted unboxes it as a Size, so that handler
            // needs this one to have run first.
            thumb.Tag = new Size(fe.ActualWidth, fe.ActualHeight);
        }

        /// <summary>
        /// 拖动缩放手柄：改变控件宽高
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement fe = (sender as Thumb).TemplatedParent as FrameworkElement;
            // The new size is built from ActualWidth, because Width may still be NaN before the
            // first resize. Math.Max keeps each side at least 1: ActualWidth 100 with
            // HorizontalChange -150 gives 1.
            fe.Width = Math.Max(fe.ActualWidth + e.HorizontalChange, 1);
            fe.Height = Math.Max(fe.ActualHeight + e.VerticalChange, 1);
        }

        /// <summary>
        /// 缩放结束：加入撤销队列（条码倍数不变）
        /// </summary>
        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            FrameworkElement fe = thumb.TemplatedParent as FrameworkElement;
            Size oldSize = (Size)thumb.Tag;
            double dx = fe.Width - oldSize.Width;
            double dy = fe.Height - oldSize.Height;
            //没有拖动时宽高不变（或仍为NaN），不记录
            if (Math.Abs(dx) > 0 || Math.Abs(dy) > 0)
            {
                BarCodeModel barCodeModel = fe.Tag as BarCodeModel;
                // The same multiple is passed as both the old and the new value. It is 0 when Tag
                // is not a BarCodeModel.
                int multiple = barCodeModel != null ? barCodeModel.Multiple : 0;
                Global.isEdit = true;
                CommandStack.AddUndo(fe, CommandTypes.Zoom, dx, dy, multiple, multiple);
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The path is stored only when there is exactly one argument and it names an existing
            // file.
            if (e.Args.Length == 1)
            {
                FileInfo file = new FileInfo(e.Args[0]);
                if (file.Exists)
                {
                    Global.lblFilePath = file.FullName;
                }
            }
        }

    }
}
