/*
 * Handles selection, alignment, clipboard and keyboard editing on the canvas returned by
 * GetPrintGrid. Selection lives in shared fields: checkAllList holds a multi-selection and
 * checkControlName the last picked control. GetCheckControlList turns these into the elements that
 * SetAlignIsEnabled, the align commands and the arrow keys act on. Moves go through
 * SetControlMargin, which records old positions so AddAlignUndo can push one undo entry per
 * operation. Copy puts the controls on the clipboard as template JSON, paste reads it back through
 * SetControlInfos, and PasteNum counts pastes since the last copy.
 */
using Newtonsoft.Json;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 选中
        /// <summary>
        /// 清空当前选中样式
        /// </summary>
        /// <param name="printGrid">标签画布</param>
        /// <param name="b">是否刷新对齐工具</param>
        private void GetClearSelect(Grid printGrid, bool b = true)
        {
            // Every child loses the selected flag. Rich text boxes get back a 1-pixel border and
            // dock panels a transparent background; other element types are otherwise left as they
            // are.
            foreach (UIElement item in printGrid.Children)
            {
                if (item != null)
                {
                    Selector.SetIsSelected(item, false);
                    if (item is RichTextBox)
                    {
                        RichTextBox richtextBox = item as RichTextBox;
                        richtextBox.BorderThickness = new Thickness(1);
                    }
                    else if (item is DockPanel)
                    {
                        DockPanel dockPanel = item as DockPanel;
                        dockPanel.Background = Brushes.Transparent;
                    }
                }
            }
            //清空最近修改过的控件名称
            checkControlName = "";
            checkRichTextBoxName = "";
            // Dropping checkAllList as well means GetCheckControlList returns an empty list
            // afterwards.
            checkAllList = null;
            // Passing false leaves the align buttons as they were.
            if (b)
            {
                SetAlignIsEnabled();
            }
        }

        /// <summary>
        /// 获取选中的控件：多选列表，否则最近选中的控件
        /// </summary>
        private List<FrameworkElement> GetCheckControlList(Grid printGrid)
        {
            // The result is never null, only empty when there is no canvas or no selection, so
            // callers can test Count directly.
            List<FrameworkElement> controls = new List<FrameworkElement>();
            if (printGrid == null)
            {
                return controls;
            }
            List<string> names = new List<string>();
            // A non-empty multi-selection wins over the single last-selected name; the two are
            // never merged.
            if (checkAllList != null && checkAllList.Count > 0)
            {
                names.AddRange(checkAllList);
            }
            else if (!string.IsNullOrWhiteSpace(checkControlName))
            {
                names.Add(checkControlName);
            }
            foreach (string name in names)
            {
                // Names that FindName cannot resolve to a FrameworkElement are skipped silently.
                FrameworkElement fe = printGrid.FindName(name) as FrameworkElement;
                if (fe != null)
                {
                    controls.Add(fe);
                }
            }
            return controls;
        }

        /// <summary>
        /// 按选中数量开启对齐工具：一个控件对齐标签，两个以上相互对齐，三个以上等距
        /// </summary>
        private void SetAlignIsEnabled()
        {
            // Example: with two controls selected, the twelve label and mutual align buttons are
            // on and the two spacing buttons stay off.
            int count = GetCheckControlList(GetPrintGrid()).Count;
            btn_HorizontalLeftAlign.IsEnabled = count > 0;
            btn_HorizontalMiddle.IsEnabled = count > 0;
            btn_HorizontalRightAlign.IsEnabled = count > 0;
            btn_VerticalTopAlign.IsEnabled = count > 0;
            btn_VerticalCenter.IsEnabled = count > 0;
            btn_VerticalBottomAlign.IsEnabled = count > 0;
            btn_2LeftAlign.IsEnabled = count > 1;
            btn_2RightAlign.IsEnabled = count > 1;
            btn_UpperAlign.IsEnabled = count > 1;
            btn_BottomAlign.IsEnabled = count > 1;
            btn_HorizontalCenterAlign.IsEnabled = count > 1;
            btn_VerticalCenterAlign.IsEnabled = count > 1;
            btn_SameVerticalSpacing.IsEnabled = count > 2;
            btn_SameHorizontalSpacing.IsEnabled = count > 2;
        }
        #endregion

        #region 对齐
        private void btn_HorizontalLeftAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.HorizontalLeftAlign);
        }
        private void btn_HorizontalMiddle_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.HorizontalMiddle);
        }
        private void btn_HorizontalRightAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.HorizontalRightAlign);
        }
        private void btn_VerticalTopAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.VerticalTopAlign);
        }
        private void btn_VerticalCenter_Click_1(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.VerticalCenter);
        }
        private void btn_VerticalBottomAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.VerticalBottomAlign);
        }
        private void btn_2LeftAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.LeftAlign);
        }
        private void btn_2RightAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.RightAlign);
        }
        private void btn_UpperAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.UpperAlign);
        }
        private void btn_BottomAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.BottomAlign);
        }
        private void btn_HorizontalCenterAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.HorizontalCenterAlign);
        }
        private void btn_VerticalCenterAlign_Click(object sender, RoutedEventArgs e)
        {
            SetControlAlign(AlignTypes.VerticalCenterAlign);
        }
        /// <summary>
        /// 垂直等距
        /// </summary>
        private void btn_SameVerticalSpacing_Click(object sender, RoutedEventArgs e)
        {
            SetSameSpacing(true);
        }
        /// <summary>
        /// 水平等距
        /// </summary>
        private void btn_SameHorizontalSpacing_Click(object sender, RoutedEventArgs e)
        {
            SetSameSpacing(false);
        }

        /// <summary>
        /// 对齐选中的控件：前六种对齐标签，后六种对齐选中控件的外框
        /// </summary>
        private void SetControlAlign(AlignTypes alignType)
        {
            Grid printGrid = GetPrintGrid();
            List<FrameworkElement> controls = GetCheckControlList(printGrid);
            if (controls.Count == 0)
            {
                return;
            }
            // This is the bounding box of the selection, taken from each Margin's left/top plus
            // its rendered size; only the six mutual modes use it. Example: lefts 10 and 70 with
            // widths 40 and 40 give minLeft 10 and maxRight 110.
            double minLeft = controls.Min(c => c.Margin.Left);
            double maxRight = controls.Max(c => c.Margin.Left + c.ActualWidth);
            double minTop = controls.Min(c => c.Margin.Top);
            double maxBottom = controls.Max(c => c.Margin.Top + c.ActualHeight);
            List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
            foreach (FrameworkElement fe in controls)
            {
                double left = fe.Margin.Left;
                double top = fe.Margin.Top;
                // Each mode changes one axis and passes the other coordinate through. With the box
                // above, HorizontalCenterAlign puts a 40-wide control at (10 + 110 - 40) / 2 = 40,
                // centring it at 60.
                switch (alignType)
                {
                    case AlignTypes.HorizontalLeftAlign: left = 0; break;
                    case AlignTypes.HorizontalMiddle: left = (printGrid.ActualWidth - fe.ActualWidth) / 2; break;
                    case AlignTypes.HorizontalRightAlign: left = printGrid.ActualWidth - fe.ActualWidth; break;
                    case AlignTypes.VerticalTopAlign: top = 0; break;
                    case AlignTypes.VerticalCenter: top = (printGrid.ActualHeight - fe.ActualHeight) / 2; break;
                    case AlignTypes.VerticalBottomAlign: top = printGrid.ActualHeight - fe.ActualHeight; break;
                    case AlignTypes.LeftAlign: left = minLeft; break;
                    case AlignTypes.RightAlign: left = maxRight - fe.ActualWidth; break;
                    case AlignTypes.UpperAlign: top = minTop; break;
                    case AlignTypes.BottomAlign: top = maxBottom - fe.ActualHeight; break;
                    case AlignTypes.HorizontalCenterAlign: left = (minLeft + maxRight - fe.ActualWidth) / 2; break;
                    case AlignTypes.VerticalCenterAlign: top = (minTop + maxBottom - fe.ActualHeight) / 2; break;
                }
                // Targets are rounded to whole pixels. SetControlMargin skips controls already in
                // place, so an align that moves nothing adds no undo entry.
                SetControlMargin(fe, Math.Round(left), Math.Round(top), undoList);
            }
            AddAlignUndo(undoList);
        }

        /// <summary>
        /// 首尾控件不动，中间控件间距相等
        /// </summary>
        /// <param name="isVertical">true：垂直等距；false：水平等距</param>
        private void SetSameSpacing(bool isVertical)
        {
            // With only two controls there is no middle control to space.
            List<FrameworkElement> controls = GetCheckControlList(GetPrintGrid());
            if (controls.Count < 3)
            {
                return;
            }
            // Sorting by the leading edge decides which control comes first and keeps its place.
            // The span runs from that edge to the furthest trailing edge of any control.
            controls = isVertical ? controls.OrderBy(c => c.Margin.Top).ToList() : controls.OrderBy(c => c.Margin.Left).ToList();
            double start = isVertical ? controls[0].Margin.Top : controls[0].Margin.Left;
            double end = isVertical ? controls.Max(c => c.Margin.Top + c.ActualHeight) : controls.Max(c => c.Margin.Left + c.ActualWidth);
            double sizeSum = controls.Sum(c => isVertical ? c.ActualHeight : c.ActualWidth);
            // Gap = (span - total size) / (count - 1). Example, horizontal: lefts 0, 30 and 100
            // with widths 20, 10 and 20 give a span of 0 to 120 and sizes of 50, so the gap is 35
            // and the lefts become 0, 55 and 100. Overlapping controls can make the gap negative.
            double spacing = (end - start - sizeSum) / (controls.Count - 1);
            List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
            foreach (FrameworkElement fe in controls)
            {
                if (isVertical)
                {
                    // start is carried unrounded and only the placed value is rounded, so rounding
                    // does not build up along the row.
                    SetControlMargin(fe, fe.Margin.Left, Math.Round(start), undoList);
                    start += fe.ActualHeight + spacing;
                }
                else
                {
                    SetControlMargin(fe, Math.Round(start), fe.Margin.Top, undoList);
                    start += fe.ActualWidth + spacing;
                }
            }
            AddAlignUndo(undoList);
        }

        /// <summary>
        /// 移动控件，并记下移动前的位置用于撤销
        /// </summary>
        private void SetControlMargin(FrameworkElement fe, double left, double top, List<RedoCommandInfoModel> undoList)
        {
            // An exact match means no undo item and no Margin write.
            if (left == fe.Margin.Left && top == fe.Margin.Top)
            {
                return;
            }
            RedoCommandInfoModel undoItem = new RedoCommandInfoModel();
            undoItem.ControlName = fe.Name;
            undoItem.BeforeMoveX = fe.Margin.Left;
            undoItem.BeforeMoveY = fe.Margin.Top;
            undoList.Add(undoItem);
            // Right and Bottom margins are kept; only Left and Top change.
            fe.Margin = new Thickness(left, top, fe.Margin.Right, fe.Margin.Bottom);
        }

        private void AddAlignUndo(List<RedoCommandInfoModel> undoList)
        {
            // All moves of one operation become a single ControlAlign undo entry holding names and
            // old positions. An empty list neither adds an entry nor marks the label edited.
            if (undoList.Count > 0)
            {
                Global.isEdit = true;
                CommandStack.AddUndo(null, CommandTypes.ControlAlign, new object[] { undoList });
            }
        }
        #endregion

        #region 复制/剪切/粘贴
        /// <summary>
        /// 控件中获得焦点的文本框（正在输入文字）
        /// </summary>
        private TextBox GetFocusTextBox(FrameworkElement ctrl)
        {
            // Only a TextBox inside ctrl counts. Focus elsewhere, or in a RichTextBox, returns
            // null, so the whole control is copied.
            TextBox textBox = FocusManager.GetFocusedElement(this) as TextBox;
            if (textBox != null && ctrl.IsAncestorOf(textBox))
            {
                return textBox;
            }
            return null;
        }

        /// <summary>
        /// 复制选中的控件：转成模板json放入剪贴板；正在输入文字时只复制/剪切文字
        /// </summary>
        /// <param name="ctrl">当前控件</param>
        /// <param name="isCut">是否剪切</param>
        /// <param name="isControl">表格菜单：复制整个控件，不管获得焦点的单元格</param>
        private void GetCopy(FrameworkElement ctrl, bool isCut, bool isControl = false)
        {
            TextBox textBox = isControl ? null : GetFocusTextBox(ctrl);
            // While typing, copy and cut act on the text box's own selection and leave the
            // clipboard JSON alone.
            if (textBox != null)
            {
                if (isCut)
                    textBox.Cut();
                else
                    textBox.Copy();
                return;
            }
            // A new copy restarts the paste count that cm_Paste_Click increments.
            PasteNum = 0;
            Grid printGrid = GetPrintGrid();
            List<FrameworkElement> controls = new List<FrameworkElement>();
            // ctrl is copied with the rest of the selection only when it is in checkAllList.
            // Otherwise it is copied alone, even if other controls are selected.
            if (checkAllList != null && checkAllList.Contains(ctrl.Name))
            {
                controls = GetCheckControlList(printGrid);
            }
            else
            {
                controls.Add(ctrl);
            }
            List<ControlInfosModel> controlInfosList = new List<ControlInfosModel>();
            foreach (FrameworkElement fe in controls)
            {
                // Only ContentControls are serialized; any other element in the selection is
                // skipped.
                ContentControl cc = fe as ContentControl;
                if (cc != null)
                {
                    GetControl2Model(cc, printGrid, controlInfosList, null);
                }
            }
            TemplateModel templateModel = new TemplateModel();
            templateModel.controlInfos = controlInfosList.ToArray();
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Null properties are left out of the JSON, the same setting SaveLbl uses.
            settings.NullValueHandling = NullValueHandling.Ignore;
            string strJson = JsonConvert.SerializeObject(templateModel, settings);
            // copy: true keeps the text on the clipboard after the application exits. The call
            // retries 5 times, 20 ms apart, if the clipboard is busy.
            System.Windows.Forms.Clipboard.SetDataObject(strJson, true, 5, 20);
        }

        /// <summary>
        /// 右键菜单所在的画布控件
        /// </summary>
        private ContentControl GetMenuTargetControl(RoutedEventArgs e)
        {
            // The sender is taken as a MenuItem placed directly in a ContextMenu. From the
            // PlacementTarget, the loop climbs Parent links to the ContentControl whose parent is
            // the canvas, so right-clicking a nested part targets the whole control. The result is
            // null if the chain ends first.
            FrameworkElement fe = ((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget as FrameworkElement;
            Grid printGrid = GetPrintGrid();
            while (fe != null && !(fe is ContentControl && fe.Parent == printGrid))
            {
                fe = fe.Parent as FrameworkElement;
            }
            return fe as ContentControl;
        }

        /// <summary>
        /// 右键菜单 - 复制
        /// </summary>
        private void cm_Copy_Click(object sender, RoutedEventArgs e)
        {
            isDragDropInEffect = false;
            ContentControl cc = GetMenuTargetControl(e);
            if (cc != null)
            {
                GetCopy(cc, false);
            }
        }

        /// <summary>
        /// 右键菜单 - 剪切
        /// </summary>
        private void cm_Cut_Click(object sender, RoutedEventArgs e)
        {
            isDragDropInEffect = false;
            ContentControl cc = GetMenuTargetControl(e);
            if (cc != null)
            {
                //正在输入文字时只剪切文字，不删除控件
                bool isText = GetFocusTextBox(cc) != null;
                GetCopy(cc, true);
                // The text check is made before GetCopy. Only a control-level cut goes on to
                // btn_Delete_Click with the same arguments.
                if (!isText)
                {
                    btn_Delete_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// 粘贴：读出剪贴板中的模板json，每次粘贴错开5像素
        /// </summary>
        private void cm_Paste_Click(object sender, RoutedEventArgs e)
        {
            if (GetPrintGrid() == null)
            {
                return;
            }
            TemplateModel templateModel = null;
            try
            {
                // Any clipboard text is tried as a TemplateModel. Parse errors are logged and fall
                // through to the null check, so text that is not a template pastes nothing.
                templateModel = JsonConvert.DeserializeObject<TemplateModel>(System.Windows.Forms.Clipboard.GetText());
            }
            catch (Exception ex)
            {
                string str = ExceptionClass.GetExceptionMsg(ex, "数据异常\r\n");
                ExceptionClass.WriteException(str);
            }
            if (templateModel == null || templateModel.controlInfos == null)
            {
                return;
            }
            // The count rises before pasting, so the first paste after a copy sees PasteNum 1.
            PasteNum++;
            SetControlInfos(templateModel.controlInfos, null, true);
            // The align buttons are checked again against whatever selection the paste left.
            SetAlignIsEnabled();
            Global.isEdit = true;
        }

        /// <summary>
        /// 画布右键菜单打开：剪贴板有内容时才能粘贴
        /// </summary>
        private void ContextMenu_Grid_Opened(object sender, RoutedEventArgs e)
        {
            // Items[0] is taken to be the Paste item. It is enabled for any clipboard text,
            // whether or not that text parses as a template.
            ContextMenu cm = sender as ContextMenu;
            MenuItem mi = cm.Items[0] as MenuItem;
            if (mi != null)
            {
                mi.IsEnabled = System.Windows.Forms.Clipboard.ContainsText();
            }
        }
        #endregion

        #region 快捷键
        /// <summary>
        /// 快捷键：Delete删除，Ctrl+Z/Y撤销/重做，Ctrl+C/X/V复制/剪切/粘贴，Ctrl+A全选，方向键移动选中的控件
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shift is tracked before the text-box check, so isShift stays correct even while
            // typing.
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                isShift = true;
                return;
            }
            //正在输入文字时，按键交给文本框
            if (Keyboard.FocusedElement is TextBoxBase || GetPrintGrid() == null)
            {
                return;
            }
            // Other modifiers may also be down; the checks below only test that Control is
            // pressed.
            bool isCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            if (e.Key == Key.Delete)
            {
                // Shortcuts call the toolbar handlers with a null sender and null args.
                btn_Delete_Click(null, null);
            }
            else if (isCtrl && e.Key == Key.Z)
            {
                btn_Undo_Click(null, null);
            }
            else if (isCtrl && e.Key == Key.Y)
            {
                btn_Redo_Click(null, null);
            }
            else if (isCtrl && e.Key == Key.C)
            {
                btn_Copy_Click(null, null);
            }
            else if (isCtrl && e.Key == Key.X)
            {
                btn_Cut_Click(null, null);
            }
            else if (isCtrl && e.Key == Key.V)
            {
                btn_Parse_Click(null, null);
            }
            else if (isCtrl && e.Key == Key.A)
            {
                MI_CheckAll_Click(null, null);
            }
            else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                List<FrameworkElement> controls = GetCheckControlList(GetPrintGrid());
                if (controls.Count == 0)
                {
                    return;
                }
                //按下时记下起点，松开时记一次撤销
                if (!isKeyboard)
                {
                    isKeyboard = true;
                    undoLeft = controls[0].Margin.Left;
                    undoTop = controls[0].Margin.Top;
                }
                // Each key event, auto-repeats included, moves every selected control one pixel.
                // The start point is recorded only on the first event of a press.
                double moveX = e.Key == Key.Left ? -1 : e.Key == Key.Right ? 1 : 0;
                double moveY = e.Key == Key.Up ? -1 : e.Key == Key.Down ? 1 : 0;
                foreach (FrameworkElement fe in controls)
                {
                    fe.Margin = new Thickness(fe.Margin.Left + moveX, fe.Margin.Top + moveY, fe.Margin.Right, fe.Margin.Bottom);
                }
                Global.isEdit = true;
            }
            else
            {
                // Unhandled keys return before e.Handled is set, so they keep their normal
                // routing.
                return;
            }
            e.Handled = true;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                isShift = false;
            }
            else if (isKeyboard && (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down))
            {
                // One undo is recorded per press, from the first selected control's offset since
                // key down. Example: a start left of 10 and five Right repeats give 15, so xx = 5
                // and yy = 0.
                isKeyboard = false;
                List<FrameworkElement> controls = GetCheckControlList(GetPrintGrid());
                if (controls.Count == 0)
                {
                    return;
                }
                double xx = controls[0].Margin.Left - undoLeft;
                double yy = controls[0].Margin.Top - undoTop;
                // A press that moved nothing records no undo.
                if (xx == 0 && yy == 0)
                {
                    return;
                }
                if (controls.Count == 1)
                {
                    // A single control is undone as a relative Move by xx, yy.
                    CommandStack.AddUndo(controls[0], CommandTypes.Move, xx, yy);
                }
                else
                {
                    // Several controls get absolute old positions, each current position minus the
                    // shared offset, in one ControlAlign entry like the align tools.
                    List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
                    foreach (FrameworkElement fe in controls)
                    {
                        RedoCommandInfoModel undoItem = new RedoCommandInfoModel();
                        undoItem.ControlName = fe.Name;
                        undoItem.BeforeMoveX = fe.Margin.Left - xx;
                        undoItem.BeforeMoveY = fe.Margin.Top - yy;
                        undoList.Add(undoItem);
                    }
                    AddAlignUndo(undoList);
                }
            }
        }
        #endregion
    }
}
