/*
 * Drives printing of the label layout grid and the basic edit commands on its elements.
 * PrinterWindow_TransfEventPrint takes the settings from the print dialog, checks that the
 * configured printer can be reached, works out the row range, and then either prints the grid once
 * through GetPrinterMethod or starts SchedulerWork on a background task. That task walks the
 * imported rows, writes each row's mapped values into the layout controls and prints each row
 * through GetBatchPrint, sending all UI work through the Dispatcher. The passes and the print
 * calls coordinate through the shared myPrinterModel and the isPrintComplete flag, which a pass
 * lowers before each row and the helper branches raise when a print call returns. The remaining
 * handlers copy, cut and delete selected layout elements and record deletions on the undo stack.
 */
using RenviRo.UserControlDemo;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow 
    {
        #region 窗口过渡显示
        /// <summary>
        /// 窗口过渡显示
        /// </summary>
        private void PrinterWindow_TransfEventPrint(PrinterModel printerModel)
        {
            // Entry point once the print settings come back. A non-null model replaces
            // myPrinterModel, and a null one leaves the previous settings in place. The flag
            // starts true so the first row of a batch does not wait. After the printer checks, the
            // method either prints the grid once on this thread or hands a row-by-row pass to a
            // background task, and it returns while that pass runs.
            isPrintComplete = true;
            if(printerModel != null)
            {
                myPrinterModel = printerModel;
                if (printerModel.isCanSet)
                {
                    if (dsSource != null && dsSource.Tables.Count > 0)
                    {
                        // When every checked row asks for the same copy count (isCanSet, as
                        // computed by GetPrintCount) and a data set is loaded, that count is
                        // pushed through the copy-number handler.
                        EditPrintNumberWindow_TransfEvent(myPrinterModel.CopyNumber);
                    }
                }
            }
            else
            {
                // A null model switches row virtualization on the grid back on if it had been
                // turned off.
                if (!VirtualizingPanel.GetIsVirtualizing(dataGrid1))
                {
                    VirtualizingPanel.SetIsVirtualizing(dataGrid1, true);
                }
            }

            // The grid is fetched first, and then the calling thread is blocked for 100 ms before
            // orientation and printer are resolved.
            Grid printGrid = GetPrintGrid();
            Thread.Sleep(100);
            //打印方向
            PageOrientation pageOrientation = PageOrientation.Landscape;
            // isHorizontal chooses the orientation: true keeps Landscape and false switches to
            // Portrait.
            if (!isHorizontal)
            {
                pageOrientation = PageOrientation.Portrait;
            }

            //打印机名称
            string printerName = "";

            // The configured name picks a branch. Some names only set printerName. The names
            // served by M3Helper and D68Helper first query the device and abort with a message
            // when it reports offline. Any other name must have a COM port, USB or driver mode
            // configured.
            if (Global.printerInfoModel.checkPrinterName.Equals("QY-M02"))
            {
                printerName = "POS-58";
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("M210"))
            {
                printerName = "TSC TTP-245";
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("M3"))
            {
                // A fresh helper is created only for the online check; the print step later builds
                // its own instance.
                Tools.M3Helper m3Helper = new Tools.M3Helper();
                bool isOnline = m3Helper.GetCheckOnline();
                if (!isOnline)
                {
                    MessageBox.Show(Application.Current.FindResource("str_PrinterOffline").ToString());
                    return;
                }
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("D68/D80/M8"))
            {
                Tools.D68Helper d68Helper = new Tools.D68Helper();
                bool isOnline = d68Helper.GetCheckOnline();
                if (!isOnline)
                {
                    MessageBox.Show(Application.Current.FindResource("str_PrinterOffline").ToString());
                    return;
                }
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("Label Printer"))
            {
                printerName = "Label Printer";
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("B246D"))
            {
                printerName = "B246D";
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("E6000"))
            {
                printerName = "E6000";
            }
            else
            {
                //不是lpt端口设备情况下，，，m3和d68
                if (string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber) && !Global.printerInfoModel.bUSB &&
                    !Global.printerInfoModel.checkPrinterName.Equals("M3") &&
                    !Global.printerInfoModel.checkPrinterName.Equals("D68/D80/M8") &&
                    !Global.printerInfoModel.checkPrinterName.Equals("Label Printer") &&
                    !Global.bDrive
                    )
                {
                    // With no COM port, no USB and no driver mode there is no output path, so a
                    // tip is shown and the method returns before anything is flagged as printing.
                    MessageBox.Show(Application.Current.FindResource("str_Tip2").ToString());
                    return;
                }
            }
            // From here the print is committed: isPrinting is raised, and background printing is
            // switched off by SetBackgroundPrint(false) until the matching call at the end of this
            // method.
            Global.isPrinting = true;
            SetBackgroundPrint(false);
            if (dtSource != null && dtSource.Rows.Count > 0)
            {
                // PrinterRange is either all, current, or a one-based range written a_b. Example:
                // 3_7 gives PrinterStarRow 2 and PrinterEndRow 7, so the pass visits indexes 2 to
                // 6, which are the third to seventh rows. all and current both cover every row. A
                // value matching none of these keeps the previous start and end.
                if (printerModel.PrinterRange.Equals("all"))
                {
                    myPrinterModel.PrinterStarRow = 0 ;
                    myPrinterModel.PrinterEndRow = dtSource.Rows.Count;
                }
                else if (printerModel.PrinterRange.Equals("current"))
                {
                    myPrinterModel.PrinterStarRow = 0;
                    myPrinterModel.PrinterEndRow = dtSource.Rows.Count;
                }
                else
                {
                    if (printerModel.PrinterRange.Contains("_"))
                    {
                        string[] itemList = printerModel.PrinterRange.Split('_');
                        // Convert.ToInt32 throws FormatException if either side of the underscore
                        // is not a number. Anything after a second underscore is ignored.
                        myPrinterModel.PrinterStarRow = Convert.ToInt32(itemList[0]) - 1;
                        myPrinterModel.PrinterEndRow = Convert.ToInt32(itemList[1]);
                    }
                }

                // current prints the layout once as it stands, on this thread, without stepping
                // through rows; every other range runs the per-row pass.
                if (printerModel.PrinterRange.Equals("current"))
                {
                    GetPrinterMethod(printGrid, printerName, pageOrientation, myPrinterModel);
                }
                else
                {
                    // The mask and the disabled grid keep the user from editing while the
                    // background pass reads rows. The pass restores both when it ends or is
                    // cancelled.
                    grid_Mask.Visibility = Visibility.Visible;
                    //记录列表状态
                    dataGrid1.IsEnabled = false;

                    // SchedulerWork runs on a thread-pool thread and marshals every UI access
                    // through the Dispatcher; this method does not wait for it to finish.
                    Task.Factory.StartNew(SchedulerWork);                   
                }
            }
            else
            {
                // Without imported rows, the current layout is printed once.
                GetPrinterMethod(printGrid, printerName, pageOrientation, myPrinterModel);
            }
            // Runs right after the task has been started or the single print has returned, so a
            // background pass may still be running at this point.
            SetBackgroundPrint(true);

        }
        #endregion

        private void GetPrinterMethod(Grid printGrid, string printerName, PageOrientation pageOrientation, PrinterModel printerModel)
        {
            // The configured printer name selects the helper. Each helper receives myPrinterModel
            // and the global scale factor Global.MatrixTransform.
            if (Global.printerInfoModel.checkPrinterName.Equals("M3"))
            {
                Tools.M3Helper m3Helper = new Tools.M3Helper();
                m3Helper.PrintByM3(printGrid, myPrinterModel, Global.MatrixTransform);
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("D68/D80/M8"))
            {
                Tools.D68Helper d68Helper = new Tools.D68Helper();
                d68Helper.PrintByD68(printGrid, myPrinterModel, Global.MatrixTransform);


            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("M210"))
            {
                Tools.M210Helper m210Helper = new Tools.M210Helper();
                m210Helper.PrintByM210(printGrid, myPrinterModel, Global.MatrixTransform);

            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("Label Printer"))
            {
                Tools.LabelPrinterHelper helper = new Tools.LabelPrinterHelper();
                helper.PrintVisual(printGrid, "Label Printer", myPrinterModel, 1);
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("B246D"))
            {
                Tools.B246DHelper helper = new Tools.B246DHelper();
                helper.PrintVisual(printGrid, myPrinterModel, 1);
            }
            else if (Global.printerInfoModel.checkPrinterName.Equals("E6000"))
            {
                Tools.E6000PrinterHelper helper = new Tools.E6000PrinterHelper();
                helper.PrintVisual(printGrid, "E6000", myPrinterModel, 1);
            }
            else
            {
                // Names without a dedicated branch go to a driver helper when Global.bDrive is
                // set. Otherwise they go to ComPrinter over the configured COM port, with the
                // selected label width, the orientation flag and row index 0.
                if (Global.bDrive)
                {
                    if (Global.printerInfoModel.checkPrinterName.Equals("M221"))
                    {
                        Tools.M221PrinterHelper helper = new Tools.M221PrinterHelper();
                        helper.PrintVisual(printGrid, myPrinterModel, 1);
                    }
                    else
                    {
                        Tools.XbPrinterHelper helper = new Tools.XbPrinterHelper();
                        helper.PrintVisual(printGrid, myPrinterModel, 1);
                    }
                }
                else
                {
                    // Unlike the helper calls above, this call passes the printerModel argument
                    // rather than the myPrinterModel field.
                    ComPrinter(printGrid, Global.printerInfoModel.comNumber, cb_lableWidth.SelectedValue.ToString(), isHorizontal, printerModel,
                                     Global.MatrixTransform,0); ;
                }
            }
        }

        /// <summary>
        /// 设置打印的放大倍数
        /// </summary>
        /// <param name="Multiple">默认为1</param>
        private void SetMatrix(double Multiple)
        {
            // Scales the print grid uniformly by Multiple. The last Image child found is taken as
            // the background. It is hidden when the scale is above 1 and shown otherwise. Example:
            // Multiple 2 gives Matrix(2,0,0,2,0,0), which doubles width and height; Multiple 1 is
            // the identity and brings the image back. The children are scanned on the calling
            // thread, before the Invoke.
            Grid printGrid = GetPrintGrid();
            Image backgroundImage = null;
            foreach (UIElement item in printGrid.Children)
            {
                if (item is Image)
                {
                    backgroundImage = item as Image;
                }
            }
            // The visibility and RenderTransform changes go through Dispatcher.Invoke, which
            // blocks until the UI thread has applied them.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (backgroundImage != null)
                {
                    if(Multiple > 1)
                    {
                        backgroundImage.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        backgroundImage.Visibility = Visibility.Visible;
                    }
                }
                MatrixTransform matrixoTransform = new MatrixTransform();
                //第一个和第四个的数是缩放倍数，乘以缩放倍数之后适合大小
                Matrix matrix1 = new Matrix(Multiple, 0, 0, Multiple, 0, 0);
                matrixoTransform.Matrix = matrix1;
                //将缩放这个动作，应用到grid
                printGrid.RenderTransform = matrixoTransform;
            }));
        }

        private void SchedulerWork()
        {
            // Runs on the background task. With AutoPage, the whole row pass is repeated
            // CopyNumber times, and the background image is hidden before each pass. Otherwise one
            // pass runs and the image is left as it is. The loop bound rereads
            // myPrinterModel.CopyNumber on every iteration, and a pass rewrites that field from
            // each checked row, so the number of passes follows the latest value.
            Image backgroundImage = null;
            if (myPrinterModel.AutoPage)
            {
                //分页
                for (int i = 0; i < myPrinterModel.CopyNumber; i++)
                {
                    Grid printGrid = null;
                    if (printGrid == null)
                    {
                        // GetPrintGrid and the scan of Children must run on the UI thread, so they
                        // are wrapped in Dispatcher.Invoke. printGrid is assigned inside the
                        // lambda and read after the synchronous Invoke returns.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            printGrid = GetPrintGrid();
                            foreach (UIElement item in printGrid.Children)
                            {
                                if (item is Image)
                                {
                                    backgroundImage = item as Image;
                                }
                            }
                            if (backgroundImage != null)
                            {
                                backgroundImage.Visibility = Visibility.Collapsed;
                            }
                        }));
                    }
                    SetAlterPrintGridNew(printGrid);
                }
            }
            else
            {
                Grid printGrid = null;
                if (printGrid == null)
                {
                    // The grid is fetched on the UI thread; the pass itself then runs on this
                    // background thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        printGrid = GetPrintGrid();
                    }));
                }

                SetAlterPrintGridNew(printGrid);
            }
        }

        #region 交替显示列表中数据，然后打印

        private void SetAlterPrintGrid(Grid printGrid)
        {
            // Row-by-row print pass that reads the check box from realized grid cells. For each
            // row from PrinterStarRow up to but not including PrinterEndRow, it waits for the
            // previous print, checks for cancellation, decides whether to print the row, writes
            // the mapped values into the layout, prints through GetBatchPrint and toggles the
            // background image around the print.
            bool isReadyToPrint = false;
            Image backgroundImage = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (UIElement item in printGrid.Children)
                {
                    if (item is Image)
                    {
                        backgroundImage = item as Image;
                    }
                }
            }));
            // Indexes run over dataGrid1.Items and dtSource.Rows together, so both must list the
            // rows in the same order.
            for (int i = myPrinterModel.PrinterStarRow; i < myPrinterModel.PrinterEndRow; i++)
            {
                int waitCount = 0;
                // Except for the two names excluded here, the pass polls isPrintComplete once per
                // millisecond. It stops waiting after at most 5001 sleeps of at least 1 ms each,
                // so a print that never raises the flag delays each row by roughly five seconds or
                // more.
                if (!Global.printerInfoModel.checkPrinterName.Equals("P1000") &&
                    !Global.printerInfoModel.checkPrinterName.Equals("P3000"))
                {
                    // 等待前一次打印完成，通常是5000
                    while (!isPrintComplete)
                    {
                        waitCount++;
                        Thread.Sleep(1);
                        if (waitCount > 5000)
                        {
                            break;
                        }
                    }
                }

                // The flag is lowered before the row is handled. It is raised again when the row
                // is skipped or when a helper branch of GetBatchPrint returns.
                isPrintComplete = false;

                // Global.isCancel is checked once per row, after the wait. On cancel the grid and
                // mask are restored before the early return.
                if (Global.isCancel)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        dataGrid1.IsEnabled = true;
                        VirtualizingPanel.SetIsVirtualizing(dataGrid1, true);
                        grid_Mask.Visibility = Visibility.Collapsed;
                    }));
                    return;
                }

                bool shouldPrint = false;
                if (dsSource != null && dsSource.Tables.Count > 0)
                {
                    // GetCellContent returns null for a row whose container is not realized, so
                    // such a row keeps shouldPrint false and is skipped. A checked row takes its
                    // copy count from the cell at the index of the grid's last column, and a count
                    // of 0 or below skips the row.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        //获取复选框状态
                        CheckBox checkBox = dataGrid1.Columns[0].GetCellContent(dataGrid1.Items[i]) as CheckBox;
                        if (checkBox != null)
                        {
                            if (checkBox.IsChecked == false)
                            {
                                shouldPrint = false;
                                isPrintComplete = true;
                            }
                            else
                            {
                                DataRowView dataRowView = (DataRowView)dataGrid1.Items[i];
                                myPrinterModel.CopyNumber = Convert.ToInt32(dataRowView.Row[dataGrid1.Columns.Count - 1]);
                                shouldPrint = true;
                                if (myPrinterModel.CopyNumber <= 0)
                                {
                                    shouldPrint = false;
                                }
                            }
                        }
                    }));
                }
                else
                {
                    // Without a loaded data set, every row in the range is printed.
                    shouldPrint = true;
                }

                if (!shouldPrint)
                {
                    isPrintComplete = true;
                }
                else
                {
                    //循环匹配Excel表头和数据库表头
                    for (int j = 0; j < dtSource.Columns.Count; j++)
                    {
                        string colName = dtSource.Columns[j].ColumnName;
                        if (importDic != null && importDic.Count > 0)
                        {
                            List<string> checkKey = importDic.Where(q => q.Value == colName).Select(q => q.Key).ToList();
                            if (checkKey != null)
                            {
                                foreach (var key in checkKey)
                                {
                                    if (!string.IsNullOrEmpty(key))
                                    {
                                        string putString = dtSource.Rows[i][j].ToString();
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            UpdateControl2(key, colName, putString);
                                        }));
                                    }
                                }
                            }
                        }
                    }

                    //控件需要交互，然后才显示
                    Thread.Sleep(500);
                    // The background image is hidden only while the row is printed and is shown
                    // again afterwards, so it stays on screen for editing but is left out of the
                    // printed visual.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (backgroundImage != null)
                            backgroundImage.Visibility = Visibility.Collapsed;
                    }));

                    //实际打印
                    if (shouldPrint)
                    {
                        // GetBatchPrint returns false only when the serial-port path reports
                        // failure. That ends the loop once the image has been restored and the
                        // pause has elapsed.
                        isReadyToPrint = GetBatchPrint(printGrid, i);
                    }
                    else
                    {
                        isPrintComplete = true;
                    }

                    //控件需要交互，然后才显示
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (backgroundImage != null)
                            backgroundImage.Visibility = Visibility.Visible;
                    }));
                    Thread.Sleep(500);

                    if (!isReadyToPrint)
                    {
                        break;
                    }
                }
            }

            // Whether the loop finishes or breaks, the grid is re-enabled, virtualization is
            // switched back on and the mask is hidden.
            this.Dispatcher.Invoke(new Action(() =>
            {
                dataGrid1.IsEnabled = true;
                VirtualizingPanel.SetIsVirtualizing(dataGrid1, true);
                grid_Mask.Visibility = Visibility.Collapsed;
            }));
        }
        #endregion

        #region 与上一个代码一样，仅是解决dataGrid1.Columns[0].GetCellContent(dataGrid1.Items[i]) as CheckBox为null的情况，原因是数据量大时未加载完成，主动拉取进度条
        //扩张之后，列表数据值list改查datatable后，就不存在i顺序问题了
        private void SetAlterPrintGridNew(Grid printGrid)
        {
            // Snapshot of the grid's DataView, taken on the UI thread with ToTable. Row indexes
            // then follow the view's current sort and filter, and values come from the data rather
            // than from realized cells. ItemsSource must be a DataView; otherwise the as-cast
            // yields null and the ToTable call fails.
            DataTable dataTableTemp = new DataTable();

            Dispatcher.Invoke(() =>
            {
                dataTableTemp = (dataGrid1.ItemsSource as DataView).ToTable();
            });
            bool isReadyToPrint = false;
            Image backgroundImage = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (UIElement item in printGrid.Children)
                {
                    if (item is Image)
                    {
                        backgroundImage = item as Image;
                    }
                }
            }));
            // The row range is the one set by PrinterWindow_TransfEventPrint, applied to the
            // snapshot. dsSource only decides whether the check column is consulted.
            for (int i = myPrinterModel.PrinterStarRow; i < myPrinterModel.PrinterEndRow; i++)
            {
                int waitCount = 0;
                if (!Global.printerInfoModel.checkPrinterName.Equals("P1000") &&
                    !Global.printerInfoModel.checkPrinterName.Equals("P3000"))
                {
                    // 等待前一次打印完成，通常是5000
                    while (!isPrintComplete)
                    {
                        // In driver mode the wait is left at once, so rows follow each other
                        // without polling the flag.
                        if (Global.bDrive)
                        {
                            break;
                        }
                        waitCount++;
                        Thread.Sleep(1);
                        if (waitCount > 5000)
                        {
                            break;
                        }
                    }
                }

                // Lowered before each row; the skip paths below and the helper branches of
                // GetBatchPrint raise it again.
                isPrintComplete = false;

                // A cancel takes effect before the next row's controls are changed, and the UI is
                // restored before returning.
                if (Global.isCancel)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        dataGrid1.IsEnabled = true;
                        VirtualizingPanel.SetIsVirtualizing(dataGrid1, true);
                        grid_Mask.Visibility = Visibility.Collapsed;
                    }));
                    return;
                }

                bool shouldPrint = false;
                if (dsSource != null && dsSource.Tables.Count > 0)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        //获取复选框状态
                        bool checkBoxIsChecked = (bool)dataTableTemp.Rows[i][0];
                        if (checkBoxIsChecked)
                        {
                            myPrinterModel.CopyNumber = Convert.ToInt32(dataTableTemp.Rows[i][dataTableTemp.Columns.Count - 1]);
                            shouldPrint = true;
                            if (myPrinterModel.CopyNumber <= 0)
                            {
                                shouldPrint = false;
                            }
                        }
                        else
                        {
                            shouldPrint = false;
                            isPrintComplete = true;
                        }
                    }));
                }
                else
                {
                    shouldPrint = true;
                }

                if (!shouldPrint)
                {
                    isPrintComplete = true;
                }
                else
                {
                    //循环匹配Excel表头和数据库表头
                    for (int j = 0; j < dataTableTemp.Columns.Count; j++)
                    {
                        string colName = dataTableTemp.Columns[j].ColumnName;
                        if (importDic != null && importDic.Count > 0)
                        {
                            List<string> checkKey = importDic.Where(q => q.Value == colName).Select(q => q.Key).ToList();
                            if (checkKey != null)
                            {
                                foreach (var key in checkKey)
                                {
                                    if (!string.IsNullOrEmpty(key))
                                    {
                                        string putString = dataTableTemp.Rows[i][j].ToString();
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            UpdateControl2(key, colName, putString);
                                        }));
                                    }
                                }
                            }
                        }
                    }

                    //控件需要交互，然后才显示
                    Thread.Sleep(500);
                    // Hidden just for the print call, as in the cell-based pass.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (backgroundImage != null)
                            backgroundImage.Visibility = Visibility.Collapsed;
                    }));

                    //实际打印
                    if (shouldPrint)
                    {
                        // Only a false result from ComPrinter on the heat-sensitive path makes
                        // this false and stops the pass.
                        isReadyToPrint = GetBatchPrint(printGrid, i);
                    }
                    else
                    {
                        isPrintComplete = true;
                    }

                    //控件需要交互，然后才显示
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (backgroundImage != null)
                            backgroundImage.Visibility = Visibility.Visible;
                    }));
                    // Pause after the image is shown again, before the next row starts.
                    Thread.Sleep(500);

                    if (!isReadyToPrint)
                    {
                        break;
                    }
                }
            }

            // Shared exit path for finishing and for breaking on a failed print; the cancel path
            // does the same work before returning early.
            this.Dispatcher.Invoke(new Action(() =>
            {
                dataGrid1.IsEnabled = true;
                VirtualizingPanel.SetIsVirtualizing(dataGrid1, true);
                grid_Mask.Visibility = Visibility.Collapsed;
            }));
        }
        #endregion

        /// <summary>
        /// 执行打印方法
        /// </summary>
        /// <returns></returns>
        private bool GetBatchPrint(Grid printGrid, int printRows = 0)
        {
            // Prints the grid once at the Global.MatrixTransform scale and then resets it to
            // identity, all inside one blocking Invoke, so the background thread waits until the
            // UI thread has finished the print call. isResult starts true and is replaced only by
            // the ComPrinter result in the heat-sensitive, non-driver branch; every other branch
            // returns true. printRows is passed on to ComPrinter as the row index.
            bool isResult = true;
            //打印方向
            PageOrientation pageOrientation = PageOrientation.Landscape;
            if (!isHorizontal)
            {
                pageOrientation = PageOrientation.Portrait;
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                MatrixTransform matrixoTransform = new MatrixTransform();
                //第一个和第四个的数是缩放倍数，乘以缩放倍数之后适合大小
                Matrix matrix1 = new Matrix(Global.MatrixTransform, 0, 0, Global.MatrixTransform, 0, 0);
                matrixoTransform.Matrix = matrix1;
                //将缩放这个动作，应用到grid
                printGrid.RenderTransform = matrixoTransform;
                // The helper branches raise isPrintComplete as soon as their call returns. The
                // driver and ComPrinter branches leave the flag unchanged here.
                if (Global.printerInfoModel.checkPrinterName.Equals("M3"))
                {
                    Tools.M3Helper m3Helper = new Tools.M3Helper();
                    m3Helper.PrintByM3(printGrid, myPrinterModel, Global.MatrixTransform);
                    isPrintComplete = true;
                }
                else if (Global.printerInfoModel.checkPrinterName.Equals("D68/D80/M8"))
                {
                    Tools.D68Helper d68Helper = new Tools.D68Helper();
                    d68Helper.PrintByD68(printGrid, myPrinterModel, Global.MatrixTransform);
                    isPrintComplete = true;

                }
                else if (Global.printerInfoModel.checkPrinterName.Equals("M210"))
                {
                    Tools.M210Helper m210Helper = new Tools.M210Helper();
                    m210Helper.PrintByM210(printGrid, myPrinterModel, Global.MatrixTransform);
                    isPrintComplete = true;
                }
                else if (Global.printerInfoModel.checkPrinterName.Equals("Label Printer"))
                {
                    Tools.LabelPrinterHelper helper = new Tools.LabelPrinterHelper();
                    helper.PrintVisual(printGrid, "Label Printer", myPrinterModel, 1);
                    isPrintComplete = true;
                }
                else if (Global.printerInfoModel.checkPrinterName.Equals("B246D"))
                {
                    Tools.B246DHelper helper = new Tools.B246DHelper();
                    helper.PrintVisual(printGrid, myPrinterModel, 1);
                    isPrintComplete = true;
                }
                else if (Global.printerInfoModel.checkPrinterName.Equals("E6000"))
                {
                    Tools.E6000PrinterHelper helper = new Tools.E6000PrinterHelper();
                    helper.PrintVisual(printGrid, "E6000", myPrinterModel, 1);
                    isPrintComplete = true;
                }
                else
                {
                    // With supportHeatSensitive, the driver helpers are used when bDrive is set,
                    // and otherwise the ComPrinter result is kept. Without it, ComPrinter is
                    // called whatever bDrive is, and its result is ignored.
                    if (Global.printerInfoModel.supportHeatSensitive)
                    {
                        if (Global.bDrive)
                        {
                            if (Global.printerInfoModel.checkPrinterName.Equals("M221"))
                            {
                                Tools.M221PrinterHelper helper = new Tools.M221PrinterHelper();
                                helper.PrintVisual(printGrid, myPrinterModel, 1);
                            }
                            else
                            {
                                Tools.XbPrinterHelper helper = new Tools.XbPrinterHelper();
                                helper.PrintVisual(printGrid, myPrinterModel, 1);
                            }
                        }
                        else
                        {
                            isResult = ComPrinter(printGrid, Global.printerInfoModel.comNumber, cb_lableWidth.SelectedValue.ToString(), isHorizontal, myPrinterModel,
                                     Global.MatrixTransform, printRows);
                        }
                    }
                    else
                    {
                        ComPrinter(printGrid, Global.printerInfoModel.comNumber, cb_lableWidth.SelectedValue.ToString(), isHorizontal, myPrinterModel,
                                     Global.MatrixTransform, printRows);
                    }
                }
                // Resetting to the identity matrix returns the on-screen grid to its normal size
                // after each print, so the layout is not left scaled between rows.
                MatrixTransform matrixoTransform1 = new MatrixTransform();
                //第一个和第四个的数是缩放倍数，乘以缩放倍数之后适合大小
                Matrix matrix2 = new Matrix(1, 0, 0, 1, 0, 0);
                matrixoTransform1.Matrix = matrix2;
                //将缩放这个动作，应用到grid
                printGrid.RenderTransform = matrixoTransform1;
            }));

            return isResult;
        }

        #region 设置窗体打印参数
        /// <summary>
        /// 设置窗体打印参数
        /// </summary>
        /// <param name="printerModel"></param>
        private void PrinterWindow_TransfEvent(PrinterModel printerModel)
        {
            // Copies layout settings from the model into the window's controls; a null model
            // changes nothing. A page size also resizes the print grid through SetPrintGridSize,
            // while an empty one keeps the current size and selection. Margins and label length
            // are always overwritten.
            if(printerModel != null)
            {
                if (!string.IsNullOrEmpty(printerModel.PageSize))
                {
                    cb_lableWidth.SelectedValue = printerModel.PageSize;
                    SetPrintGridSize(printerModel.PageSize);
                }
                num_Blank.Value = printerModel.PageMargins;
                LableLenth.Value = printerModel.LableLength;

                // Auto length disables the fixed-length input, and the two check boxes are always
                // set opposite to each other.
                if (printerModel.IsAutoLenth)
                {
                    LableLenth.IsEnabled = false;
                    cb_Auto.IsChecked = true;
                    cb_FixedLength.IsChecked = false;
                }
                else
                {
                    LableLenth.IsEnabled = true;
                    cb_Auto.IsChecked = false;
                    cb_FixedLength.IsChecked = true;
                }

                // Orientation is applied by calling the button handlers directly with null
                // arguments, so those handlers must not rely on sender or e.
                if (printerModel.LabelHorizontal)
                {
                    btn_Horizontal_Click(null, null);
                }
                else
                {
                    btn_Vertical_Click(null, null);
                }
            }
        }
        #endregion

        #region 计算打印份数
        /// <summary>
        /// 计算打印份数
        /// </summary>
        /// <param name="printerModel"></param>
        /// <returns></returns>
        private PrinterModel GetPrintCount(PrinterModel printerModel)
        {
            // Sums the copy counts of checked rows and records whether they all share the first
            // checked row's count. Example: checked rows with 2, 2 and 3 copies give PrintCount 7,
            // printNumber 2 and isCanSet false; with no checked row the result is 0, 0 and true.
            // Rows whose check-box cell is not realized are not counted. The passed model is
            // modified and returned.
            int pCount = 0;
            bool isCanSet = true;
            bool isFirstRow = true;
            int firstNum = 0;
            for (int i = 0; i < dataGrid1.Items.Count; i++)
            {
                // Each row is read in its own synchronous Invoke, so the captured loop index is
                // the current one when the lambda runs.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CheckBox checkBox = dataGrid1.Columns[0].GetCellContent(dataGrid1.Items[i]) as CheckBox;
                    if (checkBox != null)
                    {
                        if (checkBox.IsChecked == true)
                        {
                            DataRowView dataRowView = (DataRowView)dataGrid1.Items[i];

                            pCount += Convert.ToInt32(dataRowView.Row[dataGrid1.Columns.Count - 1]);
                            if (isFirstRow)
                            {
                                firstNum = Convert.ToInt32(dataRowView.Row[dataGrid1.Columns.Count - 1]);
                                isFirstRow = false;
                            }
                            if (firstNum != Convert.ToInt32(dataRowView.Row[dataGrid1.Columns.Count - 1]))
                            {
                                isCanSet = false;
                            }
                        }
                    }
                }));
            }
            printerModel.isCanSet = isCanSet;
            printerModel.printNumber = firstNum;
            printerModel.PrintCount = pCount;
            return printerModel;
        }
        #endregion

        #region 元素操作
        private void btn_Select_Click(object sender, RoutedEventArgs e)
        {
            // Runs GetClearSelect with false on the print grid and then moves focus to the button
            // itself.
            Grid printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                GetClearSelect(printGrid,false);

                //获取焦点，防止delete键还会删除文字
                btn_Select.Focus();
            }
        }

        /// <summary>
        /// 点击复制按钮
        /// </summary>
        private void btn_Copy_Click(object sender, RoutedEventArgs e)
        {
            //清空数量
            PasteNum = 0;
            Grid printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                // The selected element is resolved by checkControlName, and nothing is copied when
                // no element has that name. isCut is true when the sender is the MI_Cut menu item
                // or a button named btn_Cut, and GetCopy receives that flag.
                FrameworkElement copyEleControl = (FrameworkElement)printGrid.FindName(checkControlName);
                if (copyEleControl != null)
                {
                    bool isCut = sender == MI_Cut;//编辑菜单的剪切
                    //精确到剪切按钮
                    if (sender is Button)
                    {
                        Button btn = sender as Button;
                        if (btn != null)
                            if (btn.Name.Equals("btn_Cut"))
                                isCut = true;
                    }

                    //复制选中的图形
                    GetCopy(copyEleControl, isCut);
                }
            }
        }

        private void btn_Parse_Click(object sender, RoutedEventArgs e)
        {
            // Paste reuses the context-menu handler with the same sender and arguments.
            cm_Paste_Click(sender, e);
        }

        /// <summary>
        /// 点击剪切按钮
        /// </summary>
        private void btn_Cut_Click(object sender, RoutedEventArgs e)
        {
            //清空数量
            PasteNum = 0;
            // Cut copies first through btn_Copy_Click with the same sender, so a btn_Cut or MI_Cut
            // sender makes GetCopy treat the copy as a cut.
            btn_Copy_Click(sender, e);

            // isText becomes true only when the selected element is a table or text control and
            // its inner text box has keyboard focus. In that case the element is kept, so the cut
            // applies to the text instead of removing the control.
            bool isText = false;
            //若选择的是富文本，判断是否获取焦点
            if (!string.IsNullOrWhiteSpace(checkControlName) &&
                (checkControlName.Contains(ControlNameEnum.table.ToString()) ||
                checkControlName.Contains(ControlNameEnum.text.ToString())))
            {
                Grid grid_Print = GetPrintGrid();
                ContentControl checkControlNow = grid_Print.FindName(checkControlName) as ContentControl;
                if (checkControlNow != null)
                {
                    Grid grid_QuinTextBox = checkControlNow.Content as Grid;
                    if (grid_QuinTextBox != null)
                    {
                        if (checkControlName.Contains(ControlNameEnum.table.ToString()))
                        {
                            // For tables, the text box sits inside the QuinTextBox named by
                            // checkRichTextBoxName.
                            QuinTextBox quinTextBox = grid_QuinTextBox.FindName(checkRichTextBoxName) as QuinTextBox;
                            if (quinTextBox != null)
                            {
                                TextBox checkRichTextBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                if (checkRichTextBox != null)
                                    if (checkRichTextBox.IsFocused)
                                    {
                                        isText = true;
                                    }
                            }
                        }
                        else if (checkControlName.Contains(ControlNameEnum.text.ToString()))
                        {
                            // For text controls, the first child of the inner grid is used, and
                            // its text box is looked up under either of two names.
                            UserControl quinTextBox = grid_QuinTextBox.Children[0] as UserControl;//QuinTextBox 或 CyvezaLabel
                            if (quinTextBox != null)
                            {
                                TextBox checkRichTextBox = (quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) ?? quinTextBox.FindName(CustomNameEnum.txt_temp.ToString())) as TextBox;
                                if (checkRichTextBox != null)
                                    if (checkRichTextBox.IsFocused)
                                    {
                                        isText = true;
                                    }
                            }
                        }
                    }
                }
            }

            if (!isText)
            {
                //删除选中的图形
                btn_Delete_Click(sender, e);
            }
        }

        /// <summary>
        /// 点击删除按钮
        /// </summary>
        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            //按下delete键时，富文本获取到焦点，那么就不要删除富文本控件而是删除富文本中的文字
            Grid printGrid = GetPrintGrid();
            // Single selection and multi-selection are handled separately. With checkAllList null,
            // the element named by checkControlName is removed; otherwise every listed name is
            // removed. Each removal is pushed onto the undo stack as a Delete.
            if (printGrid != null)
            {
                // With no list and an empty checkControlName, nothing happens.
                if (checkAllList == null && checkControlName != "")
                {
                    // When the method is called with null sender and arguments while the selected
                    // rich text box has focus, it returns without deleting. Names containing
                    // rtb_date are excluded from this check.
                    if(checkRichTextBoxName != "" && !checkRichTextBoxName.Contains("rtb_date"))
                    {
                        RichTextBox fe_checkRichTextBox = printGrid.FindName(checkRichTextBoxName) as RichTextBox;
                        if (fe_checkRichTextBox != null)
                            if (e == null && sender == null && fe_checkRichTextBox.IsFocused)
                                return;
                    }
                    // FindName returns null for a name it does not know, and that value is passed
                    // on as is to SetDeleteControl and AddUndo.
                    UIElement fe_ToDelete = printGrid.FindName(checkControlName) as UIElement;

                    SetDeleteControl(printGrid, fe_ToDelete);
                    // 添加到撤消堆栈
                    CommandStack.AddUndo(fe_ToDelete as FrameworkElement, CommandTypes.Delete);

                }
                else if (checkAllList != null)
                {
                    foreach (string checkName in checkAllList)
                    {
                        UIElement fe_ToDelete = printGrid.FindName(checkName) as UIElement;

                        // checkControlName is set to each name before that element is deleted, so
                        // afterwards it holds the last deleted name.
                        checkControlName = checkName;
                        SetDeleteControl(printGrid, fe_ToDelete);

                        // 添加到撤消堆栈
                        CommandStack.AddUndo(fe_ToDelete as FrameworkElement, CommandTypes.Delete);

                    }
                    // Clearing and nulling the list sends the next delete back to the
                    // single-selection path.
                    checkAllList.Clear();
                    checkAllList = null;
                }
            }
        }
        #endregion

    }
}
