/*
 * Handles two MainWindow actions: setting up a batch (self-growing) text for the selected element,
 * and starting a print. btn_SetAutoText_Click finds the text, barcode or table-cell element named
 * by checkControlName or checkRichTextBoxName and validates its content. It then opens
 * SequenceTextWindow modally. That window reports back through AutoTextWindow_TransfEvent, which
 * stores the settings in the element's Tag, makes its text box read-only, merges the generated
 * column into dtSource, renames the data columns to C1, C2…, rebinds the grid and pushes an undo
 * entry. btn_Print_Click probes the printer over a serial port or USB with short commands,
 * checking isMissPaper and isOpenLid after each pause, then builds a PrinterModel and opens the
 * print dialog.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using RenviRo.UserControlDemo;
using TorveRex;
using USB;
using Cyveza.Printer;
using System.Data;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 自动批量文本
        /// <summary>
        /// 点击自动批量文本按钮
        /// </summary>
        private void btn_SetAutoText_Click(object sender, RoutedEventArgs e)
        {
            // Batch text cannot be set while an imported dataset with at least one table is
            // loaded; the user gets the import tip and nothing else happens.
            if (dsSource != null && dsSource.Tables.Count > 0)
            {
                System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_ImportTips").ToString());
                return;
            }
            Grid printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                // checkControlName holds the name of the currently selected element on the print
                // grid; FindName returns null when nothing matching is selected, and then the
                // method does nothing.
                ContentControl checkControl = printGrid.FindName(checkControlName) as ContentControl;
                if (checkControl != null)
                {
                    // The element kind is read from its name: ControlNameEnum.text.ToString()
                    // gives the enum member's name, so the text branch is taken whenever that word
                    // occurs anywhere in the name, and it is tested before the barcode and table
                    // branches.
                    if (checkControl.Name.Contains(ControlNameEnum.text.ToString()))
                    {
                        Grid grdCheckControl = checkControl.Content as Grid;
                        if (grdCheckControl != null)
                        {
                            // The first child of a text element's grid is either a QuinTextBox or
                            // a CyvezaLabel; each holds its editable TextBox under a different
                            // name, so both lookups are tried.
                            QuinTextBox qtb = grdCheckControl.Children[0] as QuinTextBox;//获取文本框控件
                            TextBox checkTxt = null;
                            if (qtb != null)
                            {
                                checkTxt = qtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                            }
                            else
                            {
                                CyvezaLabel label = grdCheckControl.Children[0] as CyvezaLabel;
                                if (label != null)
                                {
                                    checkTxt = label.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                                }
                            }
                            if (checkTxt != null)
                            {
                                string content = "";
                                content = checkTxt.Text.ToString();
                                //若文本内容最后有 \r\n ,需去掉
                                if (content.Length >= 3)//若文本内容为\r\n，则不处理
                                {
                                    string endtext = content.Substring(content.Length - 2, 2);
                                    if ("\r\n".Equals(endtext))
                                    {
                                        content = content.Remove(content.Length - 2, 2);//去掉\r\n
                                    }
                                }
                                // The text must contain at least one run of ASCII letters, digits
                                // or underscores to be usable as a sequence; text such as "No.001"
                                // matches, while text made only of other characters goes to the
                                // str_Tip7 tip.
                                MatchCollection mc = Regex.Matches(content, @"[a-z0-9A-Z_]+");
                                if (mc.Count > 0)
                                {
                                    SequenceTextModel setModel = new SequenceTextModel { ControlName = checkControl.Name, SourceText = content, IsSet = true };
                                    // A read-only text box marks an element whose sequence was
                                    // already set, because AutoTextWindow_TransfEvent locks it; in
                                    // that case the stored settings from the Tag are loaded so the
                                    // dialog reopens with them instead of the displayed text.
                                    if (checkTxt.IsReadOnly)
                                    {
                                        TextPropertyModel tPModel = checkControl.Tag as TextPropertyModel;
                                        if (tPModel != null)
                                        {
                                            setModel.SelfGrowth = tPModel.SelfGrowth;
                                            setModel.SelfGrowthCount = tPModel.SelfGrowthCount;
                                            setModel.SourceText = tPModel.SourceText;
                                            setModel.GoalText = tPModel.GoalText;
                                            setModel.GoalTextLocation = tPModel.GoalTextLocation;
                                        }
                                    }
                                    // The handler is attached before ShowDialog, so the result
                                    // arrives through AutoTextWindow_TransfEvent while the modal
                                    // window is still open; Owner keeps the dialog on top of this
                                    // window and centred on it.
                                    SequenceTextWindow autoWindow = new SequenceTextWindow(setModel);
                                    autoWindow.Owner = this;
                                    autoWindow.ShowInTaskbar = false;
                                    autoWindow.TransfEvent += AutoTextWindow_TransfEvent;
                                    autoWindow.ShowDialog();
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip7").ToString());
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }
                    }
                    else if (checkControl != null && checkControl.Name.Contains(ControlNameEnum.barCode.ToString()))
                    {
                        // Barcode content and its sequence settings live in the BarCodeModel Tag
                        // rather than in a text box.
                        BarCodeModel tag = checkControl.Tag as BarCodeModel;
                        if (tag != null)
                        {
                            MatchCollection mc = Regex.Matches(tag.Content, @"[a-z0-9A-Z_]+");
                            if (mc.Count > 0)
                            {
                                // Zero step or count values are replaced with 1 before the dialog
                                // opens, e.g. SelfGrowth 0 and SelfGrowthCount 3 give 1 and 3.
                                SequenceTextModel setModel = new SequenceTextModel { ControlName = checkControlName, SourceText = tag.Content, IsSet = true, SelfGrowth = tag.SelfGrowth == 0 ? 1 : tag.SelfGrowth, SelfGrowthCount = tag.SelfGrowthCount == 0 ? 1 : tag.SelfGrowthCount, GoalText = tag.GoalText };
                                SequenceTextWindow autoWindow = new SequenceTextWindow(setModel);
                                autoWindow.Owner = this;
                                autoWindow.ShowInTaskbar = false;
                                autoWindow.TransfEvent += AutoTextWindow_TransfEvent;
                                autoWindow.ShowDialog();
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip7").ToString());
                            }
                        }
                        else
                        {
                        }
                    }
                    else if (checkControl != null && checkControl.Name.Contains(ControlNameEnum.table.ToString()))//表格文本
                    {
                        // A table element's grid can hold several children; the loop keeps the
                        // last child that is a Grid and uses it as the table.
                        Grid grdCheckControl = checkControl.Content as Grid;
                        if (grdCheckControl != null)
                        {
                            Grid grdTable = null;
                            foreach (FrameworkElement item in grdCheckControl.Children)
                            {
                                if (item is Grid)
                                {
                                    grdTable = item as Grid;
                                }
                            }
                            // A table needs a selected cell, whose name is kept in
                            // checkRichTextBoxName; without one nothing happens.
                            if (grdTable != null && !string.IsNullOrWhiteSpace(checkRichTextBoxName))
                            {
                                TextBox checkTxt = null;
                                // The cell is looked up by name inside the table grid and, like a
                                // text element, is either a QuinTextBox or a CyvezaLabel.
                                QuinTextBox qtb = grdTable.FindName(checkRichTextBoxName) as QuinTextBox;//获取文本框控件
                                if (qtb != null)
                                {
                                    checkTxt = qtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                }
                                else
                                {
                                    CyvezaLabel label = grdTable.FindName(checkRichTextBoxName) as CyvezaLabel;
                                    if (label != null)
                                    {
                                        checkTxt = label.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                                    }
                                }
                                if (checkTxt != null)
                                {
                                    string content = "";
                                    content = checkTxt.Text.ToString();
                                    //若文本内容最后有 \r\n ,需去掉
                                    if (content.Length >= 3)//若文本内容为\r\n，则不处理
                                    {
                                        string endtext = content.Substring(content.Length - 2, 2);
                                        if ("\r\n".Equals(endtext))
                                        {
                                            content = content.Remove(content.Length - 2, 2);//去掉\r\n
                                        }
                                    }
                                    MatchCollection mc = Regex.Matches(content, @"[a-z0-9A-Z_]+");
                                    if (mc.Count > 0)
                                    {
                                        // For a table, ControlName is the cell's name, not the
                                        // table's, so the callback updates that cell and names the
                                        // data column after it.
                                        SequenceTextModel setModel = new SequenceTextModel { ControlName = checkRichTextBoxName, SourceText = content, IsSet = true };
                                        if (checkTxt.IsReadOnly)
                                        {
                                            // Here the settings come from the cell's own Tag, not
                                            // from the table container's Tag.
                                            TextPropertyModel tPModel = ((FrameworkElement)grdTable.FindName(checkRichTextBoxName)).Tag as TextPropertyModel;
                                            if (tPModel != null)
                                            {
                                                setModel.SelfGrowth = tPModel.SelfGrowth;
                                                setModel.SelfGrowthCount = tPModel.SelfGrowthCount;
                                                setModel.SourceText = tPModel.SourceText;
                                                setModel.GoalText = tPModel.GoalText;
                                                setModel.GoalTextLocation = tPModel.GoalTextLocation;
                                            }
                                        }
                                        SequenceTextWindow autoWindow = new SequenceTextWindow(setModel);
                                        autoWindow.Owner = this;
                                        autoWindow.ShowInTaskbar = false;
                                        autoWindow.TransfEvent += AutoTextWindow_TransfEvent;
                                        autoWindow.ShowDialog();
                                    }
                                    else
                                    {
                                        System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip7").ToString());
                                    }
                                }
                                else
                                {
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// 回传数据格式：<控件Name,转化文本>
        /// </summary>
        private void AutoTextWindow_TransfEvent(SequenceTextModel sequenceTextModel)
        {
            // Receives the dialog result: the element name, the sequence settings and DtSource, a
            // table of generated values whose column 1 holds the text for each row.
            if (sequenceTextModel != null)
            {
                if (importDic == null)
                {
                    // importDic maps element names to the data column names bound to them; it is
                    // created on first use.
                    importDic = new Dictionary<string, string>();
                }
                if (!importDic.ContainsKey(sequenceTextModel.ControlName))
                {
                    // On first registration the element maps to its own name, which is also the
                    // name of the column added below; the renaming loop later replaces it with a
                    // C-number.
                    importDic.Add(sequenceTextModel.ControlName, sequenceTextModel.ControlName);
                }

                Grid printGrid = GetPrintGrid();
                ContentControl checkControl = printGrid.FindName(sequenceTextModel.ControlName) as ContentControl;
                // Names of table cells contain "tab"; the cell is found directly on the print
                // grid, its TextPropertyModel Tag is updated and its inner text box is locked so
                // the next click reuses the stored settings.
                if (sequenceTextModel.ControlName.Contains("tab"))
                {
                    // Takes the last 14 characters of the control name.
                    string tabKey = sequenceTextModel.ControlName.Substring(sequenceTextModel.ControlName.Length - 14, 14);
                    QuinTextBox qtextbox = printGrid.FindName(sequenceTextModel.ControlName) as QuinTextBox;//获取QuinTextBox
                    if (qtextbox != null)
                    {
                        TextPropertyModel tm = qtextbox.Tag as TextPropertyModel;
                        if (tm != null)
                        {
                            tm.SourceText = sequenceTextModel.SourceText;
                            tm.SelfGrowth = sequenceTextModel.SelfGrowth;
                            tm.SelfGrowthCount = sequenceTextModel.SelfGrowthCount;
                            tm.GoalText = sequenceTextModel.GoalText;
                            tm.GoalTextLocation = sequenceTextModel.GoalTextLocation;
                        }
                        qtextbox.Tag = tm;
                        TextBox checkTxt = qtextbox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;//获取displayTextBox
                        if (checkTxt != null)
                        {
                            checkTxt.IsReadOnly = true;
                        }
                    }
                }
                if (checkControl != null)
                {
                    Grid grdCheckControl = checkControl.Content as Grid;
                    if (grdCheckControl != null)
                    {
                        // The check uses the name of the inner Grid, not that of the outer
                        // ContentControl.
                        if (grdCheckControl.Name.Contains(ControlNameEnum.text.ToString()))
                        {
                            UserControl qtextbox = grdCheckControl.Children[0] as UserControl;//QuinTextBox 或 CyvezaLabel
                            if (qtextbox != null)
                            {
                                // The text element gets the ContextMenu2 resource in place of its
                                // current menu.
                                ContextMenu contenMenu = (ContextMenu)FindResource("ContextMenu2");
                                qtextbox.ContextMenu = contenMenu;
                                TextPropertyModel tm = checkControl.Tag as TextPropertyModel;
                                if (tm != null)
                                {
                                    tm.SourceText = sequenceTextModel.SourceText;
                                    tm.SelfGrowth = sequenceTextModel.SelfGrowth;
                                    tm.SelfGrowthCount = sequenceTextModel.SelfGrowthCount;
                                    tm.GoalText = sequenceTextModel.GoalText;
                                    tm.GoalTextLocation = sequenceTextModel.GoalTextLocation;
                                }
                                checkControl.Tag = tm;
                                // QuinTextBox and CyvezaLabel name their inner TextBox
                                // differently, so the CustomTextBox name is tried first and
                                // txt_temp second.
                                TextBox checkTxt = (qtextbox.FindName(CustomNameEnum.CustomTextBox.ToString()) ?? qtextbox.FindName(CustomNameEnum.txt_temp.ToString())) as TextBox;//获取displayTextBox
                                if (checkTxt != null)
                                {
                                    checkTxt.IsReadOnly = true;
                                }
                            }
                        }
                        else if (grdCheckControl.Name.Contains(ControlNameEnum.barCode.ToString()))
                        {
                            // For a barcode, the settings are copied into the BarCodeModel Tag,
                            // and each TextBlock and Image child gets the ContextMenu2 resource.
                            BarCodeModel tag = checkControl.Tag as BarCodeModel;
                            tag.SelfGrowth = sequenceTextModel.SelfGrowth;
                            tag.SelfGrowthCount = sequenceTextModel.SelfGrowthCount;
                            tag.SourceText = sequenceTextModel.SourceText;
                            tag.GoalText = sequenceTextModel.GoalText;
                            checkControl.Tag = tag;

                            foreach (var item in grdCheckControl.Children)
                            {
                                if (item is TextBlock)
                                {
                                    TextBlock tb = item as TextBlock;
                                    ContextMenu contenMenu = (ContextMenu)FindResource("ContextMenu2");
                                    tb.ContextMenu = contenMenu;
                                }
                                if (item is System.Windows.Controls.Image)
                                {
                                    System.Windows.Controls.Image image = item as System.Windows.Controls.Image;
                                    ContextMenu contenMenu = (ContextMenu)FindResource("ContextMenu2");
                                    image.ContextMenu = contenMenu;
                                }
                            }
                        }
                    }
                }

                // dt_Old stays null when no table existed yet; otherwise it is a copy taken before
                // the merge and is passed to the undo stack as the state to restore.
                DataTable dt_Old = null;

                #region 处理DataTable
                if (dtSource == null)
                {
                    // With no existing data, the dialog's table becomes dtSource as returned; the
                    // merge and empty-row steps are skipped.
                    dtSource = sequenceTextModel.DtSource;
                }
                else
                {
                    DataTable dt_New = sequenceTextModel.DtSource.Copy();
                    dt_Old = dtSource.Copy();
                    string oldColumnName = "";
                    // oldColumnName is the column currently bound to this element, e.g. "C2" after
                    // an earlier rename. Removing it first means setting the same element twice
                    // replaces its column instead of adding a second one; on a first setting the
                    // name matches no column and nothing is removed.
                    if (importDic.ContainsKey(sequenceTextModel.ControlName))
                    {
                        oldColumnName = importDic[sequenceTextModel.ControlName];
                    }
                    if (dtSource.Columns.Contains(oldColumnName))
                    {
                        dtSource.Columns.Remove(oldColumnName);
                    }
                    // The new column is named after the element; the rename loop below turns it
                    // into a C-number.
                    dtSource.Columns.Add(sequenceTextModel.ControlName);
                    // Rows are filled by index from column 1 of the new table. If dtSource is
                    // longer, its extra rows keep an empty value in the new column.
                    if (dtSource.Rows.Count >= dt_New.Rows.Count)
                    {
                        for (int i = 0; i < dt_New.Rows.Count; i++)
                        {
                            dtSource.Rows[i][sequenceTextModel.ControlName] = dt_New.Rows[i][1].ToString();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dtSource.Rows.Count; i++)
                        {
                            dtSource.Rows[i][sequenceTextModel.ControlName] = dt_New.Rows[i][1].ToString();
                        }
                        // If the new table is longer, rows are appended. For example, 3 existing
                        // rows and 5 new ones fill rows 0–2, then add rows 3 and 4 with column 0
                        // and the new column copied from the new table; every other column stays
                        // empty. This reads a column of dt_New named after the element.
                        for (int i = dtSource.Rows.Count; i < dt_New.Rows.Count; i++)//超出D1数据需要新增加一行数据
                        {
                            DataRow drN = dtSource.NewRow();
                            drN[0] = dt_New.Rows[i][0];
                            drN[sequenceTextModel.ControlName] = dt_New.Rows[i][sequenceTextModel.ControlName];
                            dtSource.Rows.Add(drN.ItemArray);
                        }
                    }

                    //删除空行
                    List<DataRow> lstRow = new List<DataRow>();
                    // A row counts as empty when every column from index 1 onward trims to "";
                    // column 0 is not considered.
                    for (int i = 0; i < dtSource.Rows.Count; i++)
                    {
                        bool isCheck = true;
                        for (int j = 1; j < dtSource.Columns.Count; j++)
                        {
                            if (dtSource.Rows[i][j].ToString().Trim() != "")
                            {
                                isCheck = false;
                            }
                        }
                        if (isCheck)
                        {
                            lstRow.Add(dtSource.Rows[i]);
                        }
                    }
                    // Empty rows are collected during the scan and removed afterwards, so removing
                    // one does not shift the indices still being scanned.
                    if (lstRow.Count > 0)
                    {
                        for (int i = 0; i < lstRow.Count; i++)
                        {
                            dtSource.Rows.Remove(lstRow[i]);
                        }
                    }
                }
                #endregion
                #region 更改importDic Key值
                // Renames every data column from index 1 to C1, C2…, in order, and keeps importDic
                // in step. For example, with columns [col0, C1, textB] and importDic {textA: C1,
                // textB: textB}: at i=1 textA stays C1; at i=2 the entry whose value is "textB"
                // becomes C2, and the column is renamed C2.
                for (int i = 1; i < dtSource.Columns.Count; i++)
                {
                    var newKey = "C" + i.ToString();
                    if (importDic.ContainsValue(dtSource.Columns[i].ColumnName))
                    {
                        var key = importDic.FirstOrDefault(q => q.Value == dtSource.Columns[i].ColumnName).Key;
                        importDic[key] = "C" + i.ToString();
                    }
                    // If no element maps to this C-number yet, an entry keyed by the column's
                    // current name is added or overwritten, so each renamed column has a
                    // dictionary entry.
                    if (!importDic.ContainsValue(newKey))
                    {
                        importDic[dtSource.Columns[i].ColumnName] = "C" + i.ToString();
                    }
                    dtSource.Columns[i].ColumnName = "C" + i.ToString();
                }
                #endregion

                #region 加载DataGrid
                // The grid is rebound to the merged table after the renaming, so its columns show
                // the C-names.
                SetDataGridBinding(dtSource);
                #endregion

                #region 取消单条打印提示
                // Once batch data exists, the single-print controls are hidden.
                txt_CheckTab.Visibility = Visibility.Hidden;
                cb_CheckSheet.Visibility = Visibility.Hidden;
                btn_Bind.Visibility = Visibility.Hidden;
                btn_Find.Visibility = Visibility.Hidden;
                btn_SetPrintNumber.Visibility = Visibility.Hidden;
                #endregion

                #region 加入撤销重做
                // columnName is the C-number now bound to this element, for example "C2"; the undo
                // entry stores it together with the tables before and after.
                string columnName = "";
                if (importDic != null)
                {
                    if (importDic.ContainsKey(sequenceTextModel.ControlName))
                    {
                        columnName = importDic[sequenceTextModel.ControlName];
                    }
                }
                CommandStack.AddSerializeUndo(checkControl, CommandTypes.AddSerialize, dt_Old, dtSource, sequenceTextModel.ControlName, columnName);
                #endregion
            }
        }
        #endregion

        #region 打印

        /// <summary>
        /// 打印面板
        /// </summary>
        private void btn_Print_Click(object sender, RoutedEventArgs e)
        {

            // Clears the global cancel flag at the start of each print attempt.
            Global.isCancel = false;

            #region 串口打印
            // If a paper-missing or lid-open state was already flagged, the same command is resent
            // before anything else. After a 500 ms pause, a flag that is still set stops the
            // print. The port is opened only when not already open: 115200 baud, no parity, 8 data
            // bits, 1 stop bit, RTS on.
            if (isMissPaper && !string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber))
            {
                byte[] mybyte = { 0x1f, 0x11, 0x11 };
                SerialPortValue = "";
                if (serialPort == null || !serialPort.IsOpen)
                {
                    serialPort = new System.IO.Ports.SerialPort(Global.printerInfoModel.comNumber, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                    serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(serialPort_DataReceived);
                    // A threshold of 1 raises DataReceived as soon as any byte arrives, and
                    // serialPort_DataReceived handles the reply.
                    serialPort.ReceivedBytesThreshold = 1;
                    serialPort.RtsEnable = true;
                    // The 10-second write timeout is set for every printer except those whose
                    // number contains "Q007".
                    if (!Global.printerInfoModel.checkPrinterNum.Contains("Q007"))
                        serialPort.WriteTimeout = 10000;
                    serialPort.Open();
                }
                serialPort.Write(mybyte, 0, mybyte.Length);//发送测试数据
                Thread.Sleep(500);
                if (isMissPaper)
                {
                    return;
                }
            }
            if (isOpenLid && !string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber))
            {
                byte[] mybyte = { 0x1f, 0x11, 0x12 };
                SerialPortValue = "";
                if (serialPort == null || !serialPort.IsOpen)
                {
                    serialPort = new System.IO.Ports.SerialPort(Global.printerInfoModel.comNumber, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                    serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(serialPort_DataReceived);
                    serialPort.ReceivedBytesThreshold = 1;
                    serialPort.RtsEnable = true;
                    if (!Global.printerInfoModel.checkPrinterNum.Contains("Q007"))
                        serialPort.WriteTimeout = 10000;
                    serialPort.Open();
                }
                // bSelectRFID is cleared before the lid command here and set again further down,
                // before the main checks.
                bSelectRFID = false;
                serialPort.Write(mybyte, 0, mybyte.Length);//发送测试数据
                Thread.Sleep(500);
                if (isOpenLid)
                {
                    return;
                }
            }
            #endregion

            // From here on the normal print path runs.
            bSelectRFID = true;
            Grid printGrid = GetPrintGrid();
            if (printGrid != null)
            {
                // Without a chosen printer name the user is told to pick a printer and nothing is
                // printed.
                if (string.IsNullOrWhiteSpace(Global.printerInfoModel.checkPrinterName))
                {
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip8").ToString());
                    return;
                }
                else
                {
                    //取消全部选择
                    GetClearSelect(printGrid, false);
                    // Clears every selection and forgets the selected element and cell names, so
                    // no later edit acts on an element selected before printing.
                    checkControlName = "";
                    checkRichTextBoxName = "";
                    XbDriveHelper DriveHelper = new XbDriveHelper();
                    // Global.bDrive records whether CheckDrive finds the driver for the chosen
                    // printer; later checks accept it as a way to print when there is no port or
                    // USB path.
                    Global.bDrive = DriveHelper.CheckDrive(Global.printerInfoModel.checkPrinterName);
                    //(USB写盘打印机需判断,长度和字体不可设置为手动输入,否则设置为自动输入)
                    bool isAutoLength = true;
                    if (LableLenth.IsEnabled)
                    {
                        isAutoLength = false;
                    }
                    // Starts with one copy and takes paper size, label length, margins and
                    // orientation from the current window controls.
                    PrinterModel printer = new PrinterModel { PrinterName = Global.printerInfoModel.checkPrinterName, OutputType = "标准", PageSize = cb_lableWidth.SelectedValue.ToString(), LableLength = (double)LableLenth.Value, PageMargins = (int)num_Blank.Value, LabelHorizontal = isHorizontal, IsAutoLenth = isAutoLength, isCanSet = true, printNumber = 1 };
                    #region 批量打印
                    if (dtSource != null)
                    {
                        // Any loaded dtSource, imported or generated by batch text, makes this a
                        // bulk print with one label per row.
                        printer.IsBulkPrint = true;
                        printer.RowsCount = dtSource.Rows.Count;
                        if (dsSource != null && dsSource.Tables.Count > 0)//注意：若dataset存在，说明是批量打印，弹出数据，否则，直接打印
                        {
                            // GetPrintCount runs with row virtualization switched off, so the
                            // DataGrid creates row containers for every row rather than only the
                            // visible ones; virtualization is switched back on right after.
                            dataGrid1.SetValue(VirtualizingPanel.IsVirtualizingProperty, false);
                            printer = GetPrintCount(printer);
                            dataGrid1.SetValue(VirtualizingPanel.IsVirtualizingProperty, true);
                            // In the imported-dataset case at least one row must be selected, or
                            // the print stops with the "select one line" tip.
                            if (printer.printNumber <= 0)
                            {
                                System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_SelectOneLine").ToString());
                                return;
                            }
                        }
                    }
                    #endregion
                    else
                    {
                        printer.IsBulkPrint = false;
                    }

                    #region P3000需要判断RFID（与P类不一样）
                    // Printer names containing "P3000" need an RFID check before printing.
                    if (Global.printerInfoModel.checkPrinterName.Contains("P3000"))
                    {
                        #region USB打印机（串口未获取）
                        if (string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber))//
                        {
                            //非串口打印机
                            RenviRo.Tools.SerialPortHelper serialPortHelper = new RenviRo.Tools.SerialPortHelper();
                            // With no COM port, the RFID data is read through SerialPortHelper; a
                            // null result means no RFID could be read and the print stops.
                            RFIDModel rfidModel = serialPortHelper.GetRFID();
                            if (rfidModel == null)
                            {
                                System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_RFIDTips1").ToString());
                                return;
                            }
                            else
                            {
                                RefreshByRFID(rfidModel);
                                // The print stops when the remaining allowance is smaller than the
                                // label length, e.g. allowance 30 and length 40 give -10.
                                if (rfidModel.Allowance - printer.LableLength < 0)
                                {
                                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_RFIDTips2").ToString());
                                    return;
                                }
                            }
                        }
                        #endregion
                        else//串口打印机
                        {
                            if (serialPort != null && serialPort.IsOpen)
                            {
                                // Over an open serial port, a command is sent and the loop waits
                                // for at least two characters in SerialPortValue. It tries 1000
                                // times with Sleep(1), so it gives up after roughly a second or
                                // more. A further 50 ms lets the rest of the reply arrive.
                                byte[] mybyte = { 0x1f, 0x11, 0x31 };
                                SerialPortValue = "";
                                serialPort.Write(mybyte, 0, mybyte.Length);
                                int i = 0;
                                while (SerialPortValue.Length < 2)
                                {
                                    i++;
                                    Thread.Sleep(1);
                                    if (i >= 1000) break;
                                }
                                Thread.Sleep(50);
                                string str = SerialPortValue;
                                // A reply containing "1A3F" counts as an RFID failure;
                                // SerialPortValue is cleared and the print stops.
                                if (str.Contains("1A3F"))
                                {
                                    SerialPortValue = "";
                                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_RFIDTips1").ToString());
                                    return;
                                }
                                else
                                {
                                    // Here rfidModel is the window's field, not the local of the
                                    // USB branch; a nonzero black-label type or size marks the job
                                    // as black-label.
                                    if (rfidModel != null)
                                    {           //黑标属性
                                        if (rfidModel.BlackLabelType != 0 || rfidModel.BlackLabelSize != 0)
                                        {
                                            printer.isBlackLabel = 1;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    #endregion


                    #region 串口打印机
                    // Port discovery runs only when nothing identifies the printer yet: no COM
                    // port, no USB flag or path, no installed driver, and a name other than
                    // "E6000".
                    if (string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber) && !Global.printerInfoModel.bUSB && string.IsNullOrWhiteSpace(Global.printerInfoModel.usbPath)
                        && !Global.printerInfoModel.checkPrinterName.Equals("E6000") && !Global.bDrive)
                    {
                        try
                        {
                            //非串口打印机
                            if (serialPort != null && serialPort.IsOpen)
                            {
                                // An open port is closed before discovery.
                                serialPort.Close();
                            }
                            #region 常用SN串口打印机直接发送命令，解决有打印机不装驱动打印
                            // For these printer numbers the serial port is found by name even
                            // without an installed driver. CheckSerialPort returns the SN in
                            // element 0 and the COM port in element 1.
                            if (Global.printerInfoModel.checkPrinterNum.Contains("M002") || Global.printerInfoModel.checkPrinterNum.Contains("Q002") || Global.printerInfoModel.checkPrinterNum.Contains("Q006")
                            || Global.printerInfoModel.checkPrinterNum.Contains("P001") || Global.printerInfoModel.checkPrinterNum.Contains("Q004") || Global.printerInfoModel.checkPrinterNum.Contains("Q007")
                            || Global.printerInfoModel.checkPrinterNum.Contains("Q009") || Global.printerInfoModel.checkPrinterNum.Contains("Q017"))
                            {
                                RenviRo.Tools.SerialPortHelper serialPortHelper = new RenviRo.Tools.SerialPortHelper();
                                string[] results = serialPortHelper.CheckSerialPort(Global.printerInfoModel.checkPrinterName);
                                Global.printerInfoModel.checkPrinterSN = results[0];
                                Global.printerInfoModel.comNumber = results[1];
                                // A raw SN of at least 17 characters is trimmed to the 15
                                // characters starting at index 2; shorter values are kept whole.
                                if (results[0].Length >= 17)
                                {
                                    Global.printerInfoModel.checkPrinterSN = results[0].Substring(2, 15);
                                }
                                // If no COM port was found, the "no printer" tip is shown and the
                                // print stops.
                                if (string.IsNullOrEmpty(Global.printerInfoModel.comNumber))
                                {
                                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_NoPrinterTips").ToString());
                                    return;
                                }

                                //获取串口蓝牙MAC地址
                                if (!string.IsNullOrEmpty(Global.printerInfoModel.comNumber))
                                {
                                    string result2 = serialPortHelper.GetPrinterMac(Global.printerInfoModel.comNumber);
                                    // A MAC reply of at least 14 characters keeps the 12
                                    // characters starting at index 2; otherwise printerMac is left
                                    // unchanged.
                                    if (!string.IsNullOrWhiteSpace(result2) && result2.Length >= 14)
                                    {
                                        Global.printerInfoModel.printerMac = result2.Substring(2, 12);
                                    }
                                }
                            }
                            #endregion

                            #region 串口打印机
                            if (Global.printerDataModel != null && Global.printerDataModel.list != null)
                            {
                                // Looks the selected printer number up in the device list; a match
                                // triggers CheckPrinterConnectType.
                                DeviceInfoModel deviceInfoModel = Global.printerDataModel.list.Find(o => o.sn == Global.printerInfoModel.checkPrinterNum);
                                if (deviceInfoModel != null)
                                {
                                    CheckPrinterConnectType();

                                    if (!string.IsNullOrWhiteSpace(Global.printerInfoModel.checkPrinterSN))
                                    {
                                    }
                                }
                            }
                            #endregion

                        }
                        catch (Exception)
                        {
                        }
                    }
                    #endregion

                    #region 串口打印（除USB打印机）
                    if (!string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber))
                    {
                        #region 判断安装打印机是否与串口编码对应
                        // The port is checked only when the system reports at least one port; if
                        // it reports none, the check is skipped.
                        string[] port = System.IO.Ports.SerialPort.GetPortNames();//获取所有存在的串口号
                        if (port.Length > 0)
                        {
                            if (!port.Contains(Global.printerInfoModel.comNumber))
                            {
                                System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip8").ToString());
                                return;
                            }
                        }
                        #endregion

                        #region 判断串口是否为空
                        try
                        {
                            // The two probe commands are sent in order, each followed by a 500 ms
                            // pause. The flag checked after the first is isMissPaper and after the
                            // second isOpenLid, and either one stops the print.
                            byte[] mybyte = { 0x1f, 0x11, 0x11 };
                            SerialPortValue = "";
                            if (serialPort == null || !serialPort.IsOpen)
                            {
                                serialPort = new System.IO.Ports.SerialPort(Global.printerInfoModel.comNumber, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                                serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(serialPort_DataReceived);
                                serialPort.ReceivedBytesThreshold = 1;
                                serialPort.RtsEnable = true;
                                if (!Global.printerInfoModel.checkPrinterNum.Contains("Q007"))
                                    serialPort.WriteTimeout = 10000;
                                serialPort.Open();
                            }
                            serialPort.Write(mybyte, 0, mybyte.Length);//发送测试数据
                            Thread.Sleep(500);
                            if (isMissPaper)
                            {
                                return;
                            }
                            byte[] mybyte2 = { 0x1f, 0x11, 0x12 };
                            bSelectRFID = false;
                            serialPort.Write(mybyte2, 0, mybyte2.Length);//发送测试数据
                            Thread.Sleep(500);
                            if (isOpenLid)
                            {
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure while opening or writing the port is shown as the
                            // printer tip; pending input and output are discarded so stale bytes
                            // do not affect the next attempt.
                            System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip8").ToString());
                            if (serialPort != null && serialPort.IsOpen)
                            {
                                serialPort.DiscardOutBuffer();
                                serialPort.DiscardInBuffer();
                            }
                            return;
                        }
                        #endregion
                    }
                    #endregion

                    #region USB打印机
                    if (Global.printerInfoModel.bUSB)//判断是否是USB打印机
                    {
                        if (!string.IsNullOrWhiteSpace(Global.printerInfoModel.usbPath))
                        {
                            // The USB device is created and its receive handler attached only
                            // once, then reused; it is reopened whenever it is closed.
                            if (_usbDevice == null)
                            {
                                _usbDevice = new USBDevice(vid, pid, Global.printerInfoModel.usbPath);
                                _usbDevice.OnUsbDataReceived += new USBDevice.DataReceiveHandler(_usbDevice_OnUsbDataReceived);
                            }
                            if (_usbDevice != null && !_usbDevice.IsOpen)
                            {
                                _usbDevice.Open();
                            }
                            // Sends the same two probe commands as the serial path, with the same
                            // pauses and flag checks.
                            if (_usbDevice.IsOpen)
                            {
                                byte[] mybyte = { 0x1F, 0x11, 0x11 };
                                SerialPortValue = "";
                                _usbDevice.Write(mybyte);
                                Thread.Sleep(500);
                                if (isMissPaper)
                                {
                                    return;
                                }
                                byte[] mybyte2 = { 0x1F, 0x11, 0x12 };
                                bSelectRFID = false;
                                _usbDevice.Write(mybyte2);
                                Thread.Sleep(500);
                                if (isOpenLid)
                                {
                                    return;
                                }
                            }
                        }

                    }
                    #endregion

                    #region 提示未选择打印机（完美标签打印机除外）
                    // For names outside this list, printing needs at least one connection: a COM
                    // port, a USB printer or an installed driver.
                    if (!Global.printerInfoModel.checkPrinterName.Contains("M210") && !Global.printerInfoModel.checkPrinterName.Contains("M3")
                        && !Global.printerInfoModel.checkPrinterName.Contains("D68/D80/M8") && !Global.printerInfoModel.checkPrinterName.Contains("Label Printer")
                        && !Global.printerInfoModel.checkPrinterName.Contains("E6000") && !Global.printerInfoModel.checkPrinterName.Contains("B246D"))
                    {
                        if (string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber) && !Global.printerInfoModel.bUSB && !Global.bDrive)
                        {
                            System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip8").ToString());//提示没有选择打印机
                            return;
                        }
                    }
                    #endregion

                    #region 打印判断打印机是否支持热敏打印
                    // Printers that support heat-sensitive printing get PrinterPTWindow; the
                    // others get PrinterWindow, which also reports through TransfEvent. Both are
                    // modal and owned by this window.
                    if (Global.printerInfoModel.supportHeatSensitive)
                    {
                        PrinterPTWindow win = new PrinterPTWindow(printer);
                        win.Owner = this;
                        win.ShowInTaskbar = false;
                        win.TransfEventPrint += new PrinterPTWindow.TransfDelegatePrint(PrinterWindow_TransfEventPrint);
                        win.ShowDialog();
                    }
                    else
                    {
                        PrinterWindow win = new PrinterWindow(printer);
                        win.Owner = this;
                        win.ShowInTaskbar = false;
                        win.TransfEvent += PrinterWindow_TransfEvent;
                        win.TransfEventPrint += new PrinterWindow.TransfDelegatePrint(PrinterWindow_TransfEventPrint);
                        win.ShowDialog();
                    }
                    #endregion
                }

            }

        }
        /// <summary>
        /// 设置打印背景显示或隐藏
        /// </summary>
        /// <param name="isShow"></param>
        private void SetBackgroundPrint(bool isShow)
        {
            // The background is taken to be the last Image among the print grid's direct children;
            // with no Image nothing changes.
            Grid printGrid = GetPrintGrid();
            System.Windows.Controls.Image backgroundImage = null;
            foreach (var item in printGrid.Children)
            {
                if (item is System.Windows.Controls.Image)
                {
                    backgroundImage = item as System.Windows.Controls.Image;
                }
            }
            // The visibility change runs through Dispatcher.Invoke, which waits for the UI thread
            // to apply it. Hidden keeps the image's layout space while it is not drawn.
            this.Dispatcher.Invoke(new Action(delegate()
            {
                if (backgroundImage != null)
                {
                    if (!isShow)
                    {
                        backgroundImage.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        backgroundImage.Visibility = Visibility.Visible;
                    }
                }
            }));
        }
        #endregion
    }
}
