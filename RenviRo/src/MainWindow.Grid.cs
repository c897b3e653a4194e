/*
 * Builds table elements for the main window's print grid and edits them afterwards.
 * getCerateTableForV1 turns a stored table description into a WPF Grid. The description holds
 * star-weighted row heights and column widths, per-cell text settings and merges. In the grid,
 * even-indexed tracks hold QuinTextBox cells and odd-indexed 3-pixel tracks hold black
 * GridSplitters. The same method also fills the shared dtSource table and importDic map for
 * numbered or spreadsheet-bound cells. SetTable either creates a new table as a ContentControl,
 * border Grid, main Grid and Rectangle stack, or changes an existing one's size, rotation, tracks,
 * line style and width, then records an undo entry. The window fields oldRows, oldCol, newRow and
 * newCol carry track counts between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Data;

using System.Xml.Serialization;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Printing;
using RenviRo.UserControlDemo;
using TabControlWithClose;
using TorveRex;

namespace RenviRo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 生成textbox
        /// </summary>
        private void getCerateTableForV1(System.Windows.Controls.Grid tabMainGrid, TableInfoModel tableInfoModel, Dictionary<int, string> columnsDic=null)
        {
            // The stored heights and widths are used as star weights, so they set each cell's
            // share of the table rather than a fixed size.
            double[] rowHeight = tableInfoModel.rowHeight;
            double[] columnWidth = tableInfoModel.columnWidth;

            oldRows = 0;
            oldCol = 0;
            // Cells and separators are interleaved: n cells need n tracks plus n-1 separator
            // tracks. For example, 3 rows give 5 row tracks, with cells at 0, 2 and 4 and
            // separators at 1 and 3. With an empty array the count becomes -1 and none of the
            // loops run.
            newRow = rowHeight.Length + (rowHeight.Length - 1);
            newCol = columnWidth.Length + (columnWidth.Length - 1);

            // An even track i takes its weight from rowHeight[i / 2]. For example, track 4 uses
            // rowHeight[2].
            for (int i = 0; i < newRow; i++)
            {
                if (i % 2 == 0)
                {
                    double tempHeight = rowHeight[i / 2];
                    tabMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(tempHeight, GridUnitType.Star) });
                }
                else
                {
                    // Separator tracks start at a fixed 3 pixels. UpdateTableLayout later rewrites
                    // these same odd tracks to the chosen line width.
                    tabMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3, GridUnitType.Pixel) });
                }
            }
            for (int i = 0; i < newCol; i++)
            {
                if (i % 2 == 0)
                {
                    double tempWidth = columnWidth[i / 2];
                    tabMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(tempWidth, GridUnitType.Star) });
                }
                else
                {
                    tabMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Pixel) });
                }
            }
           
            // The text settings are copied to a list so each cell can be matched with Find. When
            // there are none, every cell falls through to the 18-point default below.
            List<TextInfosModel> textInfosList = null;
            if (tableInfoModel.textInfos != null)
            {
                textInfosList = tableInfoModel.textInfos.ToList();
            }

           // oldRows and oldCol were reset to 0 above, so this walk covers every track of the new
           // grid.
           for (int i = oldRows; i <= newRow - 1; i++)
            {
                for (int j = oldCol; j <= newCol - 1; j++)
                {
                    // A vertical splitter is made once per odd column, on the first row only. Its
                    // row span of 500 lets it run down the whole table instead of being repeated
                    // on each row.
                    if (i == 0 && j % 2 != 0)
                    {
                        string tempGridSplitterName = "gs_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;
                        GridSplitter gridSplitter = new GridSplitter()
                        {
                            Name = tempGridSplitterName,
                            Width = 3,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            BorderThickness = new Thickness(0),
                            Background = Brushes.Black

                        };
                        Grid.SetColumn(gridSplitter, j);
                        Grid.SetRow(gridSplitter, i);
                        Grid.SetRowSpan(gridSplitter, 500);
                        tabMainGrid.Children.Add(gridSplitter);
                        // The name is registered so later FindName calls on this grid can find the
                        // splitter. WPF name scopes throw if the same name is registered twice.
                        tabMainGrid.RegisterName(tempGridSplitterName, gridSplitter);

                    }
                    else if (j % 2 == 0 && i % 2 == 0)
                    {
                        // The track indexes are turned back into logical cell coordinates, which
                        // is how the text settings address cells. For example, track (4, 2) is
                        // cell row 2, column 1.
                        int jRow = i / 2;
                        int jCol = j / 2;
                        //* 创建一个新的textbox,并赋值 
                        string tempTextBoxName = "a_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;

                        // This model ends up in the text box's Tag. It carries the pixel font size
                        // as a string plus the named size in FontSizeZH.
                        TextPropertyModel textPropertyModel = new TextPropertyModel();

                        TextInfosModel textInfos = null;
                        if (textInfosList != null)
                        {
                            // Find returns the first entry for the cell, so any later duplicate
                            // entry for the same row and column is ignored.
                            textInfos = textInfosList.Find(o => o.row == jRow && o.column == jCol);
                        }
                        TextInfoModel cellText = null;

                        if (textInfos != null)
                        {
                            cellText = textInfos.cellText;
                            if (cellText != null)
                            {
                                // A positive numeric size wins over the named size, and FontSizeZH
                                // is cleared so no named size is kept with it.
                                if (cellText.fontIntSize > 0)
                                {
                                    textPropertyModel.FontSize = cellText.fontIntSize.ToString();
                                    textPropertyModel.FontSizeZH ="";
                                }
                                else
                                {
                                    // The named size is converted to the form used by the current
                                    // language. Outside zh-cn, a name without "pt" is swapped for
                                    // the dictionary key whose value matches it; FirstOrDefault
                                    // yields a null key when nothing matches. In zh-cn, a "pt"
                                    // name is looked up as a key, and the indexer throws if it is
                                    // not present.
                                    string tagVal = cellText.fontSize;
                                    if (Global.QuinLanguage !="zh-cn")
                                    {
                                        if (!cellText.fontSize.Contains("pt"))
                                        {
                                            tagVal = Global.fontSizeDic.FirstOrDefault(q => q.Value == cellText.fontSize).Key;
                                        }
                                    }
                                    else
                                    {
                                        if (cellText.fontSize.Contains("pt"))
                                        {
                                            tagVal = Global.fontSizeDic[cellText.fontSize];
                                        }
                                    }
                                    

                                    // The converted name is written back into the cell model
                                    // itself, so the loaded description is changed as well as
                                    // displayed.
                                    cellText.fontSize = tagVal;

                                    // A matching entry in fsList gives a point size, which is
                                    // scaled by Global.dpiPara and rounded by Convert.ToInt32. For
                                    // example, 12 × 1.5 gives "18".
                                    FontSizeModel fontSizeModel = fsList.Find(o => o.fontSizeZH == cellText.fontSize);
                                    if (fontSizeModel != null)
                                    {
                                        textPropertyModel.FontSize = Convert.ToInt32(fontSizeModel.fontSize * Global.dpiPara).ToString();
                                        textPropertyModel.FontSizeZH = cellText.fontSize;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // A cell with no stored settings gets size "18" and the named size
                            // that matches it.
                            textPropertyModel.FontSize = "18";
                            textPropertyModel.FontSizeZH = GetFontSizeZH("18");
                        }


                        // The outer control's FontSize of 21 is separate from the inner text box,
                        // whose font size and family are set from the cell settings further down.
                        QuinTextBox tempRtb = new QuinTextBox()
                        {
                            Name = tempTextBoxName,
                            Margin = new Thickness(0),
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            FontSize = 21,
                            FontFamily = new FontFamily(cb_FontFamily.SelectedValue.ToString()),
                            Tag = textPropertyModel,
                            Background = Brushes.White,
                        };

                        // FindResource throws when the key is missing, so the "TabMenu" resource
                        // must exist before a table is built.
                        tempRtb.ContextMenu = (System.Windows.Controls.ContextMenu)this.FindResource("TabMenu");

                        tempRtb.GotFocus += QuinText_GotFocus;
                        tempRtb.PreviewMouseLeftButtonDown += QuinText_PreviewMouseLeftButtonDown;

                        // The control's inner label and editable text box are found by name. Both
                        // are given the same text below.
                        TextBlock tb_label = tempRtb.FindName(CustomNameEnum.label.ToString()) as TextBlock;

                        TextBox tb_CustomTextBox = tempRtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                        if (tb_CustomTextBox != null)
                        {
                            tb_CustomTextBox.TextChanged += TextBox_TextChanged;
                            tb_CustomTextBox.GotFocus += TextBox_GotFocus;
                            tb_CustomTextBox.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
                        }

                        if (cellText != null)
                        {
                            // Line breaks are stored as a literal backslash-r sequence and turned
                            // into CRLF here. For example, a stored A\rB shows as two lines.
                            tb_CustomTextBox.Text = cellText.text.Replace("\\r", "\r\n");
                            tb_label.Text = cellText.text.Replace("\\r", "\r\n");

                            if (cellText.bold)
                            {
                                tb_CustomTextBox.FontWeight = FontWeights.Bold;
                            }
                            if (cellText.italic)
                            {
                                tb_CustomTextBox.FontStyle = FontStyles.Italic;
                            }

                            if (cellText.underline)
                            {
                                tb_CustomTextBox.TextDecorations = TextDecorations.Underline;
                            }

                            if (cellText.blackBackground)
                            {
                                tb_CustomTextBox.Background = Brushes.Black;
                                tb_CustomTextBox.Foreground = Brushes.White;
                            }

                            tb_CustomTextBox.FontSize = double.Parse(textPropertyModel.FontSize);
                            tb_CustomTextBox.FontSize = textPropertyModel == null ? 18 : double.Parse(textPropertyModel.FontSize);
                            // The cell's own font name replaces the family taken from
                            // cb_FontFamily on the outer control.
                            tb_CustomTextBox.FontFamily = new FontFamily(cellText.fontName);

                            // Alignment code 1 is left, 2 is center and 3 is right; 0 and every
                            // other value fall through to Justify.
                            if (cellText.aligment ==1)
                            {
                                tb_CustomTextBox.TextAlignment = TextAlignment.Left;
                            }else if (cellText.aligment == 2)
                            {
                                tb_CustomTextBox.TextAlignment = TextAlignment.Center;
                            }
                            else if (cellText.aligment == 3)
                            {
                                tb_CustomTextBox.TextAlignment = TextAlignment.Right;
                            }
                            else
                            {
                                tb_CustomTextBox.TextAlignment = TextAlignment.Justify;
                            }

                            // A cell with a number pattern gets a generated column of values in
                            // dtSource, keyed to this text box.
                            if (!string.IsNullOrWhiteSpace(cellText.number))
                            {
                                SequenceTextModel sequenceTextModel = new SequenceTextModel() {
                                    GoalText = cellText.number,
                                    ControlName = tempTextBoxName,
                                    IsSet = true,
                                    SelfGrowth = cellText.autoAddNumber,
                                    SelfGrowthCount = cellText.autoAddCount,
                                    SourceText = cellText.text
                                };

                                AotuAddTextHelper aotuAddTextHelper = new AotuAddTextHelper();
                                // The returned DataTable is read positionally: column 0 is the row
                                // key and column 1 is the value for each row.
                                var fillTempData = aotuAddTextHelper.GetVariableData(sequenceTextModel);

                                // The first numbered cell copies the whole generated table and
                                // renames its last column to C plus that column's index. For
                                // example, a two-column copy ends with "C1".
                                if (dtSource == null)//如果是第一列
                                {
                                    dtSource = fillTempData.Copy();
                                    dtSource.Columns[dtSource.Columns.Count - 1].ColumnName = "C" + (dtSource.Columns.Count - 1).ToString();
                                }
                                else
                                {
                                    // Each later numbered cell appends a column named C plus the
                                    // current column count. For example, with 2 columns the new
                                    // one is "C2". This keeps the names in step with the column
                                    // positions.
                                    dtSource.Columns.Add("C" + dtSource.Columns.Count.ToString());
                                    for (int y = 0; y < fillTempData.Rows.Count; y++)
                                    {
                                        // Rows that already exist get the value in the new column.
                                        // Extra generated rows become new rows, carrying their key
                                        // from column 0.
                                        if (y <= dtSource.Rows.Count - 1)
                                        {
                                            dtSource.Rows[y]["C" + (dtSource.Columns.Count - 1).ToString()] = fillTempData.Rows[y][1].ToString();
                                        }
                                        else
                                        {
                                            DataRow newDataRow = dtSource.NewRow();
                                            newDataRow[0] = fillTempData.Rows[y][0];
                                            newDataRow["C" + (dtSource.Columns.Count - 1).ToString()] = fillTempData.Rows[y][1].ToString();
                                            // The row is added through its ItemArray, which copies
                                            // its values into a fresh row of dtSource.
                                            dtSource.Rows.Add(newDataRow.ItemArray);
                                        }
                                    }
                                }

                                // importDic maps a text box name to the dtSource or spreadsheet
                                // column that fills it. Dictionary.Add throws if that text box
                                // name is already a key.
                                if (importDic == null)
                                {
                                    importDic = new Dictionary<string, string>();
                                }
                                importDic.Add(tempTextBoxName, "C" + (dtSource.Columns.Count - 1).ToString());
                            }


                            // For a spreadsheet-bound cell, excelColumn is converted to an int and
                            // looked up in columnsDic. The indexer assignment overwrites any
                            // generated mapping made just above for the same box. Convert.ToInt32
                            // throws on non-numeric text, and the lookup throws on an unknown key.
                            if (dsSource != null)
                            {
                                if (columnsDic != null)
                                {
                                    if (!string.IsNullOrWhiteSpace(cellText.excelColumn))
                                    {
                                        string getVal = columnsDic[Convert.ToInt32(cellText.excelColumn)];

                                        if (importDic == null)
                                        {
                                            importDic = new Dictionary<string, string>();
                                        }

                                        importDic[tempTextBoxName] = getVal;
                                    }                                 
                                }
                            }
                        }//end if cellText!=null
                        else
                        {
                            // Cells with no stored text are cleared and centered.
                            tb_CustomTextBox.Text = "";
                            tb_label.Text="";
                            tb_CustomTextBox.TextAlignment = TextAlignment.Center;
                        }

                        // The cell goes in at track coordinates (i, j), not logical ones, so it
                        // lands between the separator tracks.
                        Grid.SetColumn(tempRtb, j);
                        Grid.SetRow(tempRtb, i);
                        tabMainGrid.Children.Add(tempRtb);
                        tabMainGrid.RegisterName(tempTextBoxName, tempRtb);
                    }


                    // This is a separate check, not part of the else-if chain above. It makes one
                    // horizontal splitter per odd row at column 0, and the column span of 500 runs
                    // it across the whole table.
                    if (i % 2 != 0 && j == 0)
                    {
                        string tempGridSplitterName = "gs_" + i.ToString() + "_" + j.ToString() + "_" + tabMainGrid.Name;
                        GridSplitter gridSplitter = new GridSplitter()
                        {
                            Name = tempGridSplitterName,
                            Height = 3,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            BorderThickness = new Thickness(0),
                            Background = Brushes.Black

                        };
                        Grid.SetColumn(gridSplitter, j);
                        Grid.SetRow(gridSplitter, i);
                        Grid.SetColumnSpan(gridSplitter, 500);
                        tabMainGrid.Children.Add(gridSplitter);
                        tabMainGrid.RegisterName(tempGridSplitterName, gridSplitter);

                    }
                }
            }

            //* 合并单元格
            if (tableInfoModel.merges!=null)
            {
                // Each merge entry holds cell row, cell column, row span and column span in
                // logical units. The anchor box is found at track (2·row, 2·col). A span of n
                // cells covers 2n-1 tracks, so a 3-cell span covers 5 tracks including the 2
                // separators between them.
                List<int[]> mergesList = tableInfoModel.merges.ToList();
                for (int i = 0; i < mergesList.Count; i++)
                {
                    int[] tempRowCol = mergesList[i];
                    QuinTextBox tempMergeTextBox = tabMainGrid.FindName("a_" + (2 * tempRowCol[0]).ToString() + "_" + (2 * tempRowCol[1]).ToString() + "_" + tabMainGrid.Name) as QuinTextBox;
                    if (tempMergeTextBox != null)
                    {
                        if (tempRowCol[2] > 1)
                        {
                            Grid.SetRowSpan(tempMergeTextBox, tempRowCol[2] * 2 - 1);
                        }
                        if (tempRowCol[3] > 1)
                        {
                            Grid.SetColumnSpan(tempMergeTextBox, tempRowCol[3] * 2 - 1);
                        }
                        // The raised Z-index draws the merged cell over the splitters it now
                        // covers.
                        Panel.SetZIndex(tempMergeTextBox, 100);
                        tempMergeTextBox.Margin = new Thickness(0);
                    }
                }
            }
            
            // This forces measure and arrange right away, so sizes are ready for any code that
            // reads them after the call.
            tabMainGrid.UpdateLayout();
        }

        #region 单击事件

        /// <summary>
        /// 表格点击事件
        /// </summary>
        private void GridText_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is expected to be a Grid whose parent is the table's ContentControl. That
            // ContentControl's name is what gets recorded.
            Grid tempQ = sender as Grid;
            ContentControl tempCC = tempQ.Parent as ContentControl;
            //判断是否为多选，ctrl多选
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && string.IsNullOrWhiteSpace(checkControlName))
            {
                // The clicked control becomes the selection only when no Ctrl key is down and
                // nothing is selected yet. A Ctrl-click leaves checkControlName alone so a
                // multi-selection can build up.
                checkControlName = tempCC.Name;
            }
        }

        #endregion
        #region 保存桌签属性

        /// <summary>
        /// Applies the position and rotation chosen in the text dialog to the named control in the
        /// print grid, and records an undo entry with the old and new values.
        /// </summary>
        private void TextWindow_TransfEvent(TextModel textModel)
        {
            if (textModel != null)
            {
                Grid tempGrid = GetPrintGrid();
                if (tempGrid != null)
                {
                    ContentControl tempContentControl = tempGrid.FindName(textModel.ControlName) as ContentControl;
                    if (tempContentControl != null)
                    {
                        Grid tempC_Rgrid = tempContentControl.Content as Grid;
                        if (tempC_Rgrid != null)
                        {
                            // The text control is taken as the first child of the ContentControl's
                            // inner Grid. The cast to UserControl lets either kind of text control
                            // pass through.
                            UserControl tempRtb = tempC_Rgrid.Children[0] as UserControl;//QuinTextBox 或 CyvezaLabel
                            if (tempRtb != null)
                            {
                                //更新rtblock文字角度
                                double oldRotate = 0;
                                // The previous angle is kept for the undo entry. It is 0 when no
                                // RotateTransform is set yet.
                                RotateTransform oldRt = tempRtb.LayoutTransform as RotateTransform;
                                if (oldRt != null)
                                {
                                    oldRotate = oldRt.Angle;
                                }
                                RotateTransform myRotateTransform = new RotateTransform(textModel.Rotate);
                                tempRtb.LayoutTransform = myRotateTransform;

                                // For a quarter turn, the container's fixed width moves to its
                                // height and the width becomes automatic; 0 and 180 move it back.
                                // The NaN checks make each move happen only once. For example,
                                // width 120 rotated to 90 becomes height 120 with auto width, and
                                // another 90 leaves it as it is.
                                if (textModel.Rotate == 270 || textModel.Rotate == 90)
                                {
                                    if (!double.IsNaN(tempContentControl.Width))
                                    {
                                        //swap control h and w
                                        tempContentControl.Height = tempContentControl.Width;
                                        tempContentControl.Width = double.NaN;
                                    }
                                }
                                else if (textModel.Rotate == 0 || textModel.Rotate == 180)
                                {
                                    if (!double.IsNaN(tempContentControl.Height))
                                    {
                                        //swap control h and w
                                        tempContentControl.Width = tempContentControl.Height;
                                        tempContentControl.Height = double.NaN;
                                    }
                                }

                                //加入撤销操作队列
                                CommandStack.AddUndo(tempContentControl, CommandTypes.EditRtbProperty, new object[] { textModel.Hlength - tempContentControl.Margin.Left, textModel.Vlength - tempContentControl.Margin.Top, oldRotate, textModel.Rotate, false });
                                // The undo entry just above stores the new left and top minus the
                                // current margins, for example 50 − 30 = 20. It must be built
                                // before this assignment changes them. Right and bottom margins
                                // are kept as they are.
                                tempContentControl.Margin = new Thickness(textModel.Hlength, textModel.Vlength, tempContentControl.Margin.Right, tempContentControl.Margin.Bottom);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 创建表格
        /// <summary>
        /// The table dialog opens only when a tab is selected. It is modal and hands its result
        /// back through TransfEvent.
        /// </summary>
        private void btn_Table_Click(object sender, RoutedEventArgs e)
        {
            UCTabItemWithClose tempItem = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (tempItem == null)
                return;
            InsertTableWindow insertTableWindow = new InsertTableWindow();
            insertTableWindow.Owner = this;
            insertTableWindow.ShowInTaskbar = false;
            insertTableWindow.TransfEvent += InsertTableWindow_TransfEvent;
            insertTableWindow.ShowDialog();
        }

        /// <summary>
        /// The document is marked as edited before the table is created or changed.
        /// </summary>
        private void InsertTableWindow_TransfEvent(InsertTableModel insertTableModel)
        {
            if (insertTableModel != null)
            {
                Global.isEdit = true;
                SetTable(insertTableModel);
            }
        }

        /// <summary>
        /// With isAgin set, an existing table named in the model is resized, rotated, re-tracked
        /// and restyled, and an undo record is pushed. Otherwise a new table is built and selected.
        /// </summary>
        private void SetTable(InsertTableModel insertTableModel)
        {
            Grid tempGrid = GetPrintGrid();

            if (tempGrid != null)
            {
                if (insertTableModel != null)
                {
                    // The line width is scaled to device pixels and rounded. For example, 2 × 1.5
                    // gives 3.
                    int tempLineWidth = Convert.ToInt32(insertTableModel.LineWidth * Global.dpiPara);
                    //修改 
                    if (insertTableModel.isAgin)//修改 
                    {
                        ContentControl tempCC = tempGrid.FindName(insertTableModel.ContentControlName) as ContentControl;
                        if (tempCC != null)
                        {
                            double oldHorizontalCanvasMargin = 0; double oldVerticalCanvasMargin = 0;
                            double oldWidth = 0; double oldHeight = 0; double oldRotate = 0;
                            // These old values are differences between the requested and current
                            // geometry, not absolute values. For example, requested left 40 with
                            // current left 25 gives 15. The undo record uses these differences.
                            oldHorizontalCanvasMargin = insertTableModel.Hlength - tempCC.Margin.Left;
                            oldVerticalCanvasMargin = insertTableModel.Vlength - tempCC.Margin.Top;
                            oldWidth = insertTableModel.Wlength - tempCC.Width;
                            oldHeight = insertTableModel.Elength - tempCC.Height;

                            Grid newGridBorder = tempCC.Content as Grid;
                            // Separator thickness is rewritten only when the line width changed.
                            // OldRows and OldCol are passed as track counts, counting separators.
                            if (insertTableModel.OldLineWidth!=insertTableModel.LineWidth)
                            {
                                UpdateTableLayout(newGridBorder,tempLineWidth, insertTableModel.OldRows, insertTableModel.OldCol);
                            }
                            

                            //更新角度
                            
                            RotateTransform oldRt = newGridBorder.LayoutTransform as RotateTransform;
                            if (oldRt != null)
                            {
                                // The previous angle is 0 when the table has never been rotated.
                                // It decides below whether width and height swap.
                                oldRotate = oldRt.Angle;
                            }
                            RotateTransform myRotateTransform = new RotateTransform(insertTableModel.Rotate);
                            newGridBorder.LayoutTransform = myRotateTransform;


                            DPI width_dpi = new DPI();
                            // The label width text is cut at its first 'm' and parsed, so "80mm"
                            // gives 80. It is then converted from millimetres to pixels.
                            double tempWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split(new char[] { 'm' })[0]);
                            double labelWidth_px = width_dpi.GetMmToPx(tempWidth);
                            if (isHorizontal)
                            {
                                // The negative bottom margin is half the gap between the tab
                                // control's height and the label width in pixels. For example, a
                                // 600 tab height and a 400 label give −100. The right side gets
                                // −maxContrSize; the vertical branch mirrors this with width.
                                double height = -(tabControl_1.ActualHeight - labelWidth_px) / 2;
                                tempCC.Margin = new Thickness(insertTableModel.Hlength, insertTableModel.Vlength, -maxContrSize, height);
                            }
                            else
                            {
                                double width = -(tabControl_1.ActualWidth - labelWidth_px) / 2;
                                tempCC.Margin = new Thickness(insertTableModel.Hlength, insertTableModel.Vlength, width, -maxContrSize);
                            }
                            // The requested size is applied first. It is swapped only when the
                            // rotation crosses between upright (0/180) and a quarter turn
                            // (90/270). For example, going from 0 to 90 with Wlength 200 and
                            // Elength 100 gives height 200 and width 100.
                            tempCC.Height = insertTableModel.Elength;
                            tempCC.Width = insertTableModel.Wlength;
                            if ((oldRotate == 0 || oldRotate == 180) && (insertTableModel.Rotate == 270 || insertTableModel.Rotate == 90))
                            {
                                tempCC.Height = insertTableModel.Wlength;
                                tempCC.Width = insertTableModel.Elength;
                            }
                            else if ((oldRotate == 90 || oldRotate == 270) && (insertTableModel.Rotate == 0 || insertTableModel.Rotate == 180))
                            {
                                tempCC.Height = insertTableModel.Wlength;
                                tempCC.Width = insertTableModel.Elength;
                            }

                            // The container's Tag holds the line style as a number. A table
                            // without a Tag is treated as solid, style 1, for the undo record.
                            int oldLineStyle = 1;
                            if (tempCC.Tag != null)
                            {
                                oldLineStyle = Convert.ToInt32(tempCC.Tag.ToString());
                            }
                            tempCC.Tag = insertTableModel.LineStyle;

                            string addOrDel_ROw = "";
                            string addOrDel_Col = "";

                            int oldSetRow = 0;
                            int newSetRow = 0;
                            int oldSetCol = 0;
                            int newSetCol = 0;


                            // The main table Grid is looked up by the name the dialog passes, in
                            // the print grid's name scope.
                            Grid tableGrid = tempGrid.FindName(insertTableModel.tabControlName) as Grid;
                            //行增加
                            if (insertTableModel.Rows > (insertTableModel.OldRows + 1) / 2)
                            {
                                // Rows is a logical count, while OldRows counts tracks, so
                                // (OldRows + 1) / 2 turns it back into cells. For example, 5
                                // tracks is 3 rows; asking for 4 rows adds tracks from 5 up to 7.
                                addOrDel_ROw = "addRow";
                                newRow = insertTableModel.OldRows;
                                oldRows = newRow;
                                newRow = insertTableModel.Rows + (insertTableModel.Rows - 1);
                                oldSetRow = insertTableModel.OldRows;
                                newSetRow = newRow;
                                SetAddTableRow(tableGrid, oldRows, newRow, 1, tempLineWidth);
                            }
                            //列增加
                            if (insertTableModel.Col > (insertTableModel.OldCol + 1) / 2)
                            {
                                // Columns follow the same rule as rows: the logical count is
                                // compared with the old track count converted back to cells, then
                                // tracks are added from the old count up to 2·Col − 1.
                                addOrDel_Col = "addCol";
                                newCol = insertTableModel.OldCol;
                                oldCol = newCol;
                                newCol = insertTableModel.Col + (insertTableModel.Col - 1);
                                oldSetCol = insertTableModel.OldCol;
                                newSetCol = newCol;
                                SetAddTableCol(tableGrid, oldCol, newCol, 1, tempLineWidth);
                            }

                            //行删除
                            int newRowCount = insertTableModel.Rows + (insertTableModel.Rows - 1);
                            // The requested rows are turned into a track count. For example, 2
                            // rows need 3 tracks, so an old count of 5 deletes tracks 3 and 4. For
                            // an odd old count, this test and the add test above cannot both hold.
                            // An unchanged count leaves both row values in the undo record at 0.
                            if (insertTableModel.OldRows > newRowCount)
                            {
                                addOrDel_ROw = "deleteRow";
                                newSetRow = newRowCount;
                                oldSetRow = insertTableModel.OldRows;
                                SetDeleteTableRow(tableGrid, newRowCount, insertTableModel.OldRows);
                            }
                            //列删除
                            int newColumnCount = insertTableModel.Col + (insertTableModel.Col - 1);
                            // Column deletion uses the same track arithmetic. The old and new
                            // column values stay 0 when the count is unchanged.
                            if (insertTableModel.OldCol > newColumnCount)
                            {
                                addOrDel_Col = "deleteCol";
                                newSetCol = newColumnCount;
                                oldSetCol = insertTableModel.OldCol;
                                SetDeleteTableCol(tableGrid, newColumnCount, insertTableModel.OldCol);
                            }

                            //设置表格样式
                            SetTableLineStyle(tableGrid, insertTableModel.LineStyle);

                            //存储撤销第一组args
                            RedoCommandInfoModel oldArgs = new RedoCommandInfoModel();
                            // The undo record holds the margins after the new layout, the geometry
                            // differences, both angles, and the old and new track counts. The
                            // track counts are 0 when nothing was added or removed. It also holds
                            // both line styles and both line widths.
                            oldArgs.ControlName = tempCC.Name;
                            oldArgs.BeforeMoveX = tempCC.Margin.Left;
                            oldArgs.BeforeMoveY = tempCC.Margin.Top;

                            oldArgs.OldPointX = oldHorizontalCanvasMargin;
                            oldArgs.OldPointY = oldVerticalCanvasMargin;
                            oldArgs.OldControlWidth = oldWidth;
                            oldArgs.OldControlHeight = oldHeight;
                            oldArgs.OldRotate = oldRotate;
                            oldArgs.NewRotate = insertTableModel.Rotate;
                            oldArgs.OldTableRows = oldSetRow;
                            oldArgs.NewTableRows = newSetRow;
                            oldArgs.OldTabelCol = oldSetCol;
                            oldArgs.NewTableCol = newSetCol;
                            oldArgs.OldTableStyle = oldLineStyle;
                            oldArgs.NewTableStyle = insertTableModel.LineStyle;
                            oldArgs.tableOldLineWidth = insertTableModel.OldLineWidth;
                            oldArgs.tableNewLineWidth = insertTableModel.LineWidth;


                            //加入撤销操作队列
                            CommandStack.AddUndo(tempCC, CommandTypes.EditTableProperty, new object[] { oldArgs });
                        }
                    }//end if
                    else
                    {
                        // Any current selection is cleared and the shared track counters are reset
                        // before the new table is built.
                        GetClearSelect(tempGrid, false);

                        oldRows = 0;
                        oldCol = 0;

                        string tempUserControlName = "cc_table" + DateTime.Now.ToString("yyyyMMddHHmmss");
                        // The new container starts 4 pixels larger than the print grid, with −2
                        // margins, so the border sits just outside the grid's edges.
                        ContentControl tempContentControl = new ContentControl()
                        {
                            Width = tempGrid.ActualWidth + 4,
                            Height = tempGrid.ActualHeight + 4,
                            Name = tempUserControlName,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Margin = new Thickness(0),
                        };

                        DPI width_dpi = new DPI();
                        double tempWidth = double.Parse(cb_lableWidth.SelectedValue.ToString().Split(new char[] { 'm' })[0]);
                        double labelWidth_px = width_dpi.GetMmToPx(tempWidth);
                        if (isHorizontal)
                        {
                            tempContentControl.Margin = new Thickness(-2, -2, -maxContrSize, -maxContrSize);
                        }
                        else
                        {
                            tempContentControl.Margin = new Thickness(-2, -2, -maxContrSize, -maxContrSize);
                        }
                        Style tempStyle = (Style)this.FindResource("DesignerItemStyle");
                        tempContentControl.Style = tempStyle;
                        // Both the left and right button go to the same handler, so a right-click
                        // selects the table before its menu opens.
                        tempContentControl.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                        tempContentControl.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                        tempContentControl.Tag = insertTableModel.LineStyle;

                        string tempTimeSub = DateTime.Now.ToString("yyyyMMddHHmmss");
                        // Names in the border Grid, Rectangle and main Grid share one timestamp
                        // suffix. SetTableLineStyle relies on this to get the border's name by
                        // replacing "tabMainGrid" with "tabBorder".
                        Grid tempGridBorder = new Grid()//* 最顶层容器
                        {
                            Name = "gridBorder" + tempTimeSub,
                            Margin = new Thickness(0),
                            Background = Brushes.Transparent,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                        };
                        tempGridBorder.ContextMenu = (System.Windows.Controls.ContextMenu)this.FindResource("TabMenu2");
                        Rectangle tempRectangle = new Rectangle()//* 边框线
                        {
                            Name = "tabBorder" + tempTimeSub,
                            Stroke = Brushes.Black,
                            StrokeThickness = tempLineWidth,
                            Margin = new Thickness(1),
                        };
                        Grid tempGridMain = new Grid()//* 主表格容器
                        {
                            Name = "tabMainGrid" + tempTimeSub,
                            Background = Brushes.White,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            Margin = new Thickness(1),
                        };

                        // On a heat-sensitive printer, each row is 10 pixels scaled by dpiPara.
                        // For example, 3 rows at 1.5 give a height of 45. The table is 10 pixels
                        // narrower than the print grid, with a 5-pixel inset.
                        if (Global.printerInfoModel.supportHeatSensitive)//* 热敏打印机
                        {
                            double tempHeight = insertTableModel.Rows * 10 * Global.dpiPara;//* 表格高度10px为1行高度, 这个每行10px是标签密度有关的  // 100: 80mm的1行; 75: 58mm的1行
                            tempContentControl.Width = tempGrid.ActualWidth - 10;
                            tempContentControl.Height = tempHeight;
                            tempContentControl.Margin = new Thickness(5, 5, 5, 5);//*防被打印机切掉
                        }
                        // Left and top are kept (5 or −2), and right and bottom are set to
                        // −maxContrSize.
                        tempContentControl.Margin = new Thickness(tempContentControl.Margin.Left, tempContentControl.Margin.Top, -maxContrSize, -maxContrSize);
                        tempGridBorder.Children.Add(tempGridMain);
                        tempContentControl.Content = tempGridBorder;
                        tempGrid.Children.Add(tempContentControl);
                        // Each name is registered in its parent's scope so the FindName calls used
                        // when editing the table can reach it.
                        tempGrid.RegisterName(tempUserControlName, tempContentControl);
                        tempContentControl.RegisterName("gridBorder" + tempTimeSub, tempGridBorder);
                        tempGridBorder.RegisterName("tabMainGrid" + tempTimeSub, tempGridMain);
                        // The border is added after the main grid, so it draws over the grid's
                        // outer edge.
                        tempGridBorder.Children.Add(tempRectangle);//* 边框添加
                        tempGridBorder.RegisterName("tabBorder" + tempTimeSub, tempRectangle);
                        // The cell grid is built from the logical row and column counts and the
                        // scaled line width.
                        getCerateTable(tempGridMain, insertTableModel.Rows, insertTableModel.Col, tempLineWidth);

                        // The new table becomes the only selection, and an Add undo entry is
                        // recorded.
                        checkControlName = tempContentControl.Name;
                        Selector.SetIsSelected(tempContentControl, true);

                        SetAlignIsEnabled();//* 设置对齐功能开启
                        CommandStack.AddUndo(tempContentControl, CommandTypes.Add, new object[] { });

                        SetDrag();
                    }
                }
            }
        }


        /// <summary>
        /// row and col are track counts. Only the odd separator tracks are resized, and the inner
        /// grid's margin is set to the line width so it stays inside the border stroke.
        /// </summary>
        private void UpdateTableLayout(Grid gridBorder, int lineWidth, int row, int col)
        {
            if (gridBorder != null)
            {
                foreach (UIElement ui in gridBorder.Children)
                {
                    if (ui is Rectangle)//* 更新外边框
                    {
                        Rectangle tempRectangle = ui as Rectangle;
                        if (tempRectangle != null)
                        {
                            tempRectangle.StrokeThickness = lineWidth;
                        }
                    }
                    else if(ui is Grid)
                    {

                        Grid tempGrid = ui as Grid;
                        if (tempGrid != null)
                        {
                            for (int i = 0; i < row; i++)
                            {
                                if (i % 2 != 0)
                                {
                                    tempGrid.RowDefinitions[i].Height = new GridLength(lineWidth, GridUnitType.Pixel);
                                   
                                }
                            }
                            for (int i = 0; i < col; i++)
                            {
                                if (i % 2 != 0)
                                {
                                    tempGrid.ColumnDefinitions[i].Width = new GridLength(lineWidth, GridUnitType.Pixel);

                                }
                            }
                            tempGrid.Margin = new Thickness( lineWidth);
                            foreach(UIElement u in tempGrid.Children)
                            {
                                if (u is GridSplitter)
                                {
                                    GridSplitter tempGridSplitter = u as GridSplitter;
                                    if(tempGridSplitter!=null)
                                    {
                                        // Vertical splitters have only Width set and horizontal
                                        // ones only Height, so the NaN checks change just the
                                        // thickness of each. For example, with a line width of 3,
                                        // a vertical splitter becomes 3 wide while its height
                                        // stays automatic.
                                        if(!Double.IsNaN(tempGridSplitter.Width))
                                        {
                                            tempGridSplitter.Width = lineWidth;

                                        }
                                        if (!Double.IsNaN(tempGridSplitter.Height))
                                        {
                                            tempGridSplitter.Height = lineWidth;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            
        }


        /// <summary>
        /// Line style 0 is light gray, 1 is solid black and 2 is black dashed. Any other value
        /// leaves the border as it is and sets every splitter's Style to null.
        /// </summary>
        private void SetTableLineStyle(Grid tabMainGrid, int LineStyle)
        {
            if (tabMainGrid != null)
            {
                Style tempStyle = null;
                if (LineStyle == 0)
                {

                    tempStyle = (Style)this.FindResource("myGridSplitter0");
                }
                else if (LineStyle == 1)
                {

                    tempStyle = (Style)this.FindResource("myGridSplitter1");

                }
                else if (LineStyle == 2)
                {

                    tempStyle = (Style)this.FindResource("myGridSplitter2");
                }
                string tempTabBorderName = tabMainGrid.Name.Replace("tabMainGrid", "tabBorder");
                // The border Rectangle is found in the parent Grid, so the main table Grid must
                // sit directly inside a Grid for this lookup to work.
                Grid gridBorder = tabMainGrid.Parent as Grid;
                Rectangle rectangle1 = gridBorder.FindName(tempTabBorderName) as Rectangle;
                if (rectangle1 != null)
                {
                    if (LineStyle == 0)//* 浅色线
                    {
                        rectangle1.Stroke = Brushes.LightGray;
                        rectangle1.StrokeDashArray = null;
                    }
                    else if (LineStyle == 2)//* 虚线
                    {
                        rectangle1.Stroke = Brushes.Black;
                        rectangle1.StrokeDashArray = new System.Windows.Media.DoubleCollection() { 5, 5 };
                    }
                    else if (LineStyle == 1)//* 实线
                    {
                        rectangle1.Stroke = Brushes.Black;
                        rectangle1.StrokeDashArray = null;
                    }
                }

                // Every splitter in the table gets the same style, whether it runs across or down.
                for (int i = 0; i < tabMainGrid.Children.Count; i++)
                {
                    // 行是单数或者列是单数
                    if (tabMainGrid.Children[i] is GridSplitter)
                    {
                        GridSplitter tempGS = tabMainGrid.Children[i] as GridSplitter;
                        tempGS.Style = tempStyle;
                    }
                }

            }
        }


        #endregion
    }
}
