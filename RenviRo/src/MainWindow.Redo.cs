/*
 * Handles redo for the controls placed on the print grid that GetPrintGrid returns, plus the undo
 * side of underline and text edits. btn_Redo_Click raises isUndo and CommandStack.IsReplay, and
 * RedoCommand pops one CommandInfo and dispatches on its CommandType to a Redo* method. Each Redo*
 * method applies the stored "old" state and pushes a mirror entry onto the undo stack through
 * AddUndo or AddUndoTable, with old and new swapped, so the next undo brings the other state back.
 * The Undo* methods here do the reverse and push through AddRedo. Payloads sit by position in
 * CommandInfo.Object, so their order must match the code that wrote them.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TorveRex;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;


using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using Image = System.Windows.Controls.Image;
using Line = System.Windows.Shapes.Line;
using Path = System.IO.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using System.Windows.Documents;
using System.Printing;
using System.Web.WebSockets;
using System.Windows.Input;
namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 撤销重做

        /// <summary>
        /// 撤销文本下划线
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void UndoFontUnderline(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            //1.获取主画布
            Grid mainGrid = GetPrintGrid();
            // If there is no print grid, nothing changes and no redo entry is pushed.
            if (mainGrid != null)
            {
                //2.获取新建的panel控件
                List<RedoCommandInfoModel> childrenList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
                // Object[0] must hold a List<RedoCommandInfoModel>. Any other type, or an empty
                // list, leaves the canvas untouched and pushes nothing.
                if (childrenList != null && childrenList.Count > 0)
                {
                    // Collects one mirror record for each control that is found. They are pushed
                    // together as a single redo entry, so a change made to several selected
                    // controls redoes in one step.
                    List<RedoCommandInfoModel> oldRCInfoList = new List<RedoCommandInfoModel>();
                    foreach (RedoCommandInfoModel item in childrenList)
                    {
                        // Controls are looked up by the name stored when the change was recorded.
                        // A control that can no longer be found under that name is skipped and
                        // gets no mirror record.
                        ContentControl FrameControl = mainGrid.FindName(item.ControlName) as ContentControl;
                        if (FrameControl != null)
                        {
                            Grid child = FrameControl.Content as Grid;
                            if (child != null)
                            {
                                // Substrings of the frame's Name decide which inner element
                                // carries the underline. Text and table frames hold a QuinTextBox
                                // as the first child of their content Grid, and the editable
                                // TextBox inside it is found under the CustomTextBox name.
                                if (FrameControl.Name.Contains(ControlNameEnum.text.ToString()) || FrameControl.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    QuinTextBox rtb = child.Children[0] as QuinTextBox;
                                    if (rtb != null)
                                    {
                                        System.Windows.Controls.TextBox CustomTextBox = rtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as System.Windows.Controls.TextBox;
                                        if (CustomTextBox != null)
                                        {
                                            // OldUnderline is the state from before the recorded
                                            // change, so undo applies it. False clears
                                            // TextDecorations entirely by setting null, which also
                                            // drops any other decoration on the box.
                                            if (item.OldUnderline)
                                            {
                                                CustomTextBox.TextDecorations = TextDecorations.Underline;
                                            }
                                            else
                                            {
                                                CustomTextBox.TextDecorations = null;
                                            }
                                        }
                                    }
                                }
                                else if (FrameControl.Name.Contains(ControlNameEnum.barCode.ToString()) || FrameControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    // Barcode and timestamp frames have no fixed child order, so
                                    // all children are scanned. If several TextBlocks exist, the
                                    // last one found is the one decorated.
                                    TextBlock tb = null;
                                    System.Windows.Controls.Image img = null;
                                    foreach (UIElement childrenItem in child.Children)
                                    {
                                        if (childrenItem is TextBlock)
                                        {
                                            tb = childrenItem as TextBlock;
                                        }
                                        if (childrenItem is System.Windows.Controls.Image)
                                        {
                                            img = childrenItem as System.Windows.Controls.Image;
                                        }
                                    }
                                    if (tb != null)
                                    {
                                        if (item.OldUnderline)
                                        {
                                            tb.TextDecorations = TextDecorations.Underline;
                                        }
                                        else
                                        {
                                            tb.TextDecorations = null;
                                        }
                                    }
                                }
                            }
                            // The mirror record is added whenever the frame is found, even when
                            // its content is not a Grid. Old and new are swapped, so redo
                            // reapplies what undo just removed. Example: underline was turned on
                            // (Old false, New true); undo sets false and records Old true, New
                            // false.
                            RedoCommandInfoModel oldRCInfoItem = new RedoCommandInfoModel();
                            oldRCInfoItem.ControlName = FrameControl.Name;
                            oldRCInfoItem.OldUnderline = item.NewUnderline;
                            oldRCInfoItem.NewUnderline = item.OldUnderline;
                            oldRCInfoList.Add(oldRCInfoItem);
                        }
                    }
                    // The element is null here. The redo entry identifies its controls only
                    // through the ControlName of each record.
                    CommandStack.AddRedo(null, CommandTypes.FontUnderline, oldRCInfoList);
                }
            }
        }

        /// <summary>
        /// 撤销文本编辑
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void UndoTextEdit(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // A null command changes nothing and pushes nothing.
            if (commandInfo != null)
            {
                // For text edits Object[0] holds a single RedoCommandInfoModel, not a list as in
                // the multi-control commands.
                RedoCommandInfoModel textEditInfo = commandInfo.Object[0] as RedoCommandInfoModel;
                if (textEditInfo != null)
                {
                    // Swapped texts, so a later redo that applies OldText writes back the text
                    // that was there before this undo.
                    RedoCommandInfoModel oldTextInfo = new RedoCommandInfoModel();
                    oldTextInfo.OldText = textEditInfo.NewText;
                    oldTextInfo.NewText = textEditInfo.OldText;
                    TextBox tb = frameworkElement as TextBox;
                    if (tb != null)
                    {
                        // Keyboard focus moves to the undo button first, so the text box is not
                        // focused when its Text is replaced.
                        btn_Undo.Focus();
                        tb.Text = textEditInfo.OldText;
                    }
                    // The redo entry is pushed with the original element even when that element is
                    // not a TextBox and no text was changed.
                    CommandStack.AddRedo(frameworkElement, CommandTypes.TextEdit, oldTextInfo);
                }
            }
        }
       

        /// <summary>
        /// 重做操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Redo_Click(object sender, RoutedEventArgs e)
        {
            // A call with no sender is treated as keyboard-originated, and the flag is passed on
            // to RedoCommand.
            bool isKeyBoard = false;
            if (sender == null)
            {
                isKeyBoard = true;
            }
            // Both flags stay raised only while RedoCommand runs, so every control change and
            // stack push made by the replay happens inside this window. They are lowered
            // afterwards in reverse order.
            isUndo = true;
            CommandStack.IsReplay = true;
            RedoCommand(isKeyBoard);
            CommandStack.IsReplay = false;
            isUndo = false;
        }

        /// <summary>
        /// Replays exactly one entry. The matching Redo* method reads the values in info.Object in
        /// the order they were stored.
        /// </summary>
        public void RedoCommand(bool isKeyboard)
        {
            // With an empty redo stack, the localized tip under resource key str_Tip12 is shown
            // and the canvas is left alone.
            if (CommandStack.RedoStack.Count == 0)
            {
                MessageBox.Show(Application.Current.FindResource("str_Tip12").ToString());
                return;
            }
            // The entry is popped before dispatch. When a handler returns early (null element,
            // payload of another type), the entry is gone and nothing is pushed to the undo stack.
            CommandInfo info = CommandStack.RedoStack.Pop() as CommandInfo;
            FrameworkElement frameworkElement = info.Felement;
            switch (info.CommandType)
            {
                case CommandTypes.Move:
                    // Numeric payloads are boxed objects turned into text and parsed back with the
                    // current culture. Object[0] is the X delta and Object[1] the Y delta.
                    double translationX_move = double.Parse(info.Object[0].ToString());
                    double translationY_move = double.Parse(info.Object[1].ToString());
                    RedoMove(frameworkElement, translationX_move, translationY_move);
                    break;
                case CommandTypes.Zoom:
                    double translationX_zoom = double.Parse(info.Object[0].ToString());
                    double translationY_zoom = double.Parse(info.Object[1].ToString());
                    // Zoom entries carry four values: width and height deltas, then two barcode
                    // multiples. The multiples must be whole numbers, since Convert.ToInt32 parses
                    // their text as an integer.
                    int oldBarcodeMultiple = Convert.ToInt32(info.Object[2].ToString());
                    int newBarcodeMultiple = Convert.ToInt32(info.Object[3].ToString());
                    RedoZoom(frameworkElement, translationX_zoom, translationY_zoom, oldBarcodeMultiple, newBarcodeMultiple);
                    break;
                case CommandTypes.Rotate:
                    RedoRotate(frameworkElement, info);
                    break;
                case CommandTypes.Transparency:

                    break;
                case CommandTypes.Brightness:

                    break;
                case CommandTypes.PanelIndex:

                    break;
                // An entry typed Add is replayed by removing its element, and one typed Delete by
                // putting it back. RedoDelete then records Delete and RedoAdd records Add, so the
                // undo entry names what the replay just did.
                case CommandTypes.Add:
                    RedoDelete(frameworkElement);
                    break;
                case CommandTypes.Delete:
                    RedoAdd(frameworkElement);
                    break;
                // The rich-text handler branches on the element type: a plain TextBox uses its own
                // redo history, while other entries carry alignment records.
                case CommandTypes.RichTextBoxEdit:
                    RedoRtbEdit(frameworkElement, info);
                    break;
                case CommandTypes.EditRtbProperty:
                    RedoEditRtbProperty(frameworkElement, info);
                    break;
                case CommandTypes.EditImageProperty:
                    RedoEditImageProperty(frameworkElement, info);
                    break;
                // With two arguments this resolves to the overload that reads one
                // RedoCommandInfoModel from Object[0]. The fourteen-value overload that also takes
                // the table grid is not the one called.
                case CommandTypes.EditTableProperty:
                    RedoEditTableProperty(frameworkElement, info);
                    break;
                case CommandTypes.EditBarCodeProperty:
                    RedoEditBarCodeProperty(frameworkElement, info);
                    break;
                case CommandTypes.TextFontFamily:
                    RedoTextFontFamilyProperty(frameworkElement, info);
                    break;
                case CommandTypes.TextFontSize:
                    RedoTextFontSizeProperty(frameworkElement, info);
                    break;
                case CommandTypes.DeleteSerialize:
                    RedoAddSerialize(frameworkElement, info);
                    break;
                case CommandTypes.TextAntiWhiteProperty:
                    RedoTextAntiWhiteProperty(frameworkElement, info);
                    break;
                case CommandTypes.ControlAlign:
                    RedoControlAlign(frameworkElement, info);
                    break;
                case CommandTypes.FontWeight:
                    RedoFontWeight(frameworkElement, info);
                    break;
                case CommandTypes.FontItalic:
                    RedoFontItalic(frameworkElement, info);
                    break;
                case CommandTypes.FontUnderline:
                    RedoFontUnderline(frameworkElement, info);
                    break;
                case CommandTypes.TextAlignment:
                    RedoTextAlignment(frameworkElement, info);
                    break;
                case CommandTypes.ShapeProperty:
                    RedoShapeProperty(frameworkElement, info);
                    break;
                case CommandTypes.LineProperty:
                    RedoLineProperty(frameworkElement, info);
                    break;
                case CommandTypes.TextEdit:
                    RedoTextEdit(frameworkElement, info);
                    break;
            }
        }

        /// <summary>
        /// 重做添加操作
        /// </summary>
        /// <param name="frameworkElement"></param>
        private void RedoAdd(FrameworkElement frameworkElement)
        {
            // The print grid is fetched before the null check. A null element leaves the grid
            // untouched and records no undo entry.
            Grid grid = GetPrintGrid();
            if (frameworkElement != null)
            {
                // The same element instance is put back under the grid, keeping its own name,
                // transforms and Tag.
                grid.Children.Add(frameworkElement);
                CommandStack.AddUndo(frameworkElement, CommandTypes.Add);
            }
        }

        /// <summary>
        /// 重做删除操作
        /// </summary>
        /// <param name="frameworkElement"></param>
        private void RedoDelete(FrameworkElement frameworkElement)
        {
            // Mirrors RedoAdd: it removes the instance from the print grid's children and records
            // it as a Delete.
            Grid grid = GetPrintGrid();
            if (frameworkElement != null)
            {
                grid.Children.Remove(frameworkElement);
                // The removed element object itself goes into the undo entry, so an undo can
                // restore the same instance.
                CommandStack.AddUndo(frameworkElement, CommandTypes.Delete);
            }
        }

        /// <summary>
        /// 移动控件
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="translationX"></param>
        /// <param name="translationY"></param>
        private void RedoMove(FrameworkElement frameworkElement, double translationX, double translationY)
        {
            // Left and Top are shifted by the deltas, while Right and Bottom are kept. Example:
            // Margin (100, 40, 0, 0) with deltas 20 and -10 becomes (120, 30, 0, 0).
            frameworkElement.Margin = new Thickness(frameworkElement.Margin.Left + translationX, frameworkElement.Margin.Top + translationY, frameworkElement.Margin.Right, frameworkElement.Margin.Bottom);
            // The undo entry stores the same deltas, unnegated and in the same order as the redo
            // payload.
            CommandStack.AddUndo(frameworkElement, CommandTypes.Move, translationX, translationY);
        }

        /// <summary>
        /// 缩放控件
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="translationX"></param>
        /// <param name="translationY"></param>
        private void RedoZoom(FrameworkElement frameworkElement, double translationX, double translationY, int oldBarcodeMultiple = 0, int newBarcodeMultiple = 0)
        {
            // The deltas add to the set sizes. A width or height left at NaN (automatic) stays
            // NaN, since NaN plus any number is NaN.
            frameworkElement.Width += translationX;
            frameworkElement.Height += translationY;

            //条形码或二维码
            if (frameworkElement.Name.Contains(ControlNameEnum.barCode.ToString()))
            {
                // A barcode keeps its settings as a BarCodeModel in Tag. The image is regenerated
                // from that model rather than stretched, so the restored multiple changes the
                // drawing itself.
                var selectBarcodeModel = frameworkElement.Tag as BarCodeModel;
                if (selectBarcodeModel != null)
                {
                    // The multiple applied is the third payload value. Example: payload [dx, dy,
                    // 3, 2] sets Multiple to 3, and the undo entry is written as [dx, dy, 2, 3],
                    // so each replay in either direction applies the other value.
                    selectBarcodeModel.Multiple = oldBarcodeMultiple;
                    BarCodeHelper barchelper = new BarCodeHelper();
                    DrawingImage image = barchelper.CreaterBarCode(selectBarcodeModel);
                    if (frameworkElement is ContentControl)
                    {
                        var contentControl = frameworkElement as ContentControl;
                        if (contentControl != null)
                        {
                            var grid = contentControl.Content as Grid;
                            if (grid != null)
                            {
                                // The barcode image is taken as the first child of the frame's
                                // content Grid. If that child is not an Image, the picture stays
                                // as it was but Tag is still reassigned below.
                                var imageControl = grid.Children[0] as Image;
                                if (imageControl != null)
                                {
                                    imageControl.Source = image;
                                }
                            }
                        }
                        contentControl.Tag = selectBarcodeModel;
                    }
                }
            }

            // The multiples are passed new then old, which swaps the pair for the undo entry.
            CommandStack.AddUndo(frameworkElement, CommandTypes.Zoom, translationX, translationY, newBarcodeMultiple, oldBarcodeMultiple);
        }

        /// <summary>
        /// 旋转控件
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoRotate(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo != null)
            {
                // Object[0] holds one record per rotated control, so a rotation of several
                // controls replays and records as one step.
                List<RedoCommandInfoModel> childrenList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
                if (childrenList != null && childrenList.Count > 0)
                {
                    Grid mainGrid = GetPrintGrid();
                    List<RedoCommandInfoModel> oldRCInfoList = new List<RedoCommandInfoModel>();
                    foreach (RedoCommandInfoModel item in childrenList)
                    {
                        // Controls that cannot be found by their recorded name are skipped and get
                        // no mirror record.
                        ContentControl FrameControl = mainGrid.FindName(item.ControlName) as ContentControl;
                        if (FrameControl != null)
                        {
                            // The transform uses OldRotate, the angle from before the recorded
                            // change. It replaces any earlier LayoutTransform rather than adding
                            // to it.
                            RotateTransform transform = new RotateTransform(item.OldRotate);
                            // The frame kind is read from substrings of Name in this order. A name
                            // that contains several keys takes the first branch that matches.
                            if (FrameControl.Name.Contains(ControlNameEnum.barCode.ToString()) || FrameControl.Name.Contains(ControlNameEnum.line.ToString()) || FrameControl.Name.Contains(ControlNameEnum.shape.ToString()) || FrameControl.Name.Contains(ControlNameEnum.table.ToString()))
                            {
                                Grid grid = FrameControl.Content as Grid;
                                if (grid != null)
                                {
                                    // A LayoutTransform changes the space layout gives the rotated
                                    // Grid, so the frame's own size is adjusted next.
                                    grid.LayoutTransform = transform;
                                }
                                // Only a half turn keeps the sides. Any other difference, after
                                // truncation to int, swaps them using ActualWidth and
                                // ActualHeight, which still hold the size from the last layout
                                // pass. Example: 90 back to 0 gives 90, so a 200 by 50 frame
                                // becomes 50 by 200; 270 to 90 gives 180 and no swap.
                                int angle = (int)Math.Abs(item.OldRotate - item.NewRotate);
                                if (!(angle == 180))
                                {
                                    FrameControl.Height = FrameControl.ActualWidth;
                                    FrameControl.Width = FrameControl.ActualHeight;
                                }
                            }
                            else if (FrameControl.Name.Contains(ControlNameEnum.text.ToString()))
                            {
                                // Text frames rotate only the QuinTextBox. Their sizing keeps one
                                // fixed side and leaves the other automatic (NaN).
                                Grid child = FrameControl.Content as Grid;
                                if (child != null)
                                {
                                    QuinTextBox rtb = child.Children[0] as QuinTextBox;
                                    if (rtb != null)
                                    {
                                        rtb.LayoutTransform = transform;
                                    }
                                }
                                // At 0 or 180 the fixed side becomes Width and Height turns
                                // automatic; at 90 or 270 it is the reverse. Example: Height 120
                                // with automatic Width, returned to 0, gives Width 120 and
                                // automatic Height. Other angles, or a side that is already
                                // automatic, leave the size as it is.
                                if (item.OldRotate == 0 || item.OldRotate == 180)
                                {
                                    if (!double.IsNaN(FrameControl.Height))
                                    {
                                        FrameControl.Width = FrameControl.Height;
                                        FrameControl.Height = double.NaN;
                                    }
                                }
                                else if (item.OldRotate == 90 || item.OldRotate == 270)
                                {
                                    if (!double.IsNaN(FrameControl.Width))
                                    {
                                        FrameControl.Height = FrameControl.Width;
                                        FrameControl.Width = double.NaN;
                                    }
                                }
                            }
                            else if (FrameControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                            {
                                // Timestamp frames follow the same sizing rule as text frames,
                                // rotating the TextBlock that must be the first child of the
                                // content Grid.
                                Grid child = FrameControl.Content as Grid;
                                if (child != null)
                                {
                                    TextBlock tb = child.Children[0] as TextBlock;
                                    if (tb != null)
                                    {
                                        tb.LayoutTransform = transform;
                                    }
                                }
                                if (item.OldRotate == 0 || item.OldRotate == 180)
                                {
                                    if (!double.IsNaN(FrameControl.Height))
                                    {
                                        FrameControl.Width = FrameControl.Height;
                                        FrameControl.Height = double.NaN;
                                    }
                                }
                                else if (item.OldRotate == 90 || item.OldRotate == 270)
                                {
                                    if (!double.IsNaN(FrameControl.Width))
                                    {
                                        FrameControl.Height = FrameControl.Width;
                                        FrameControl.Width = double.NaN;
                                    }
                                }
                            }
                            else
                            {
                                // All remaining frames rotate their whole content element and swap
                                // sides by the same half-turn rule as barcodes, lines, shapes and
                                // tables.
                                FrameworkElement itemImage = FrameControl.Content as FrameworkElement;
                                if (itemImage != null)
                                {
                                    itemImage.LayoutTransform = transform;
                                }
                                int angle = (int)Math.Abs(item.OldRotate - item.NewRotate);
                                if (!(angle == 180))
                                {
                                    FrameControl.Height = FrameControl.ActualWidth;
                                    FrameControl.Width = FrameControl.ActualHeight;
                                }
                            }
                            // The mirror record swaps the angles, so an undo replay reapplies
                            // NewRotate to the same named control.
                            RedoCommandInfoModel oldRCInfoItem = new RedoCommandInfoModel();
                            oldRCInfoItem.ControlName = FrameControl.Name;
                            oldRCInfoItem.OldRotate = item.NewRotate;
                            oldRCInfoItem.NewRotate = item.OldRotate;
                            oldRCInfoList.Add(oldRCInfoItem);
                        }
                    }
                    // This entry carries the original element alongside the record list.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.Rotate, oldRCInfoList);
                }
            }
        }

        /// <summary>
        /// 重做富文本编辑
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoRtbEdit(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // A plain TextBox relies on its built-in history: Redo reapplies its last undone edit,
            // and the undo entry carries no payload.
            if (frameworkElement is TextBox)
            {
                TextBox rtb = frameworkElement as TextBox;
                if (rtb != null)
                {
                    rtb.Redo();
                    CommandStack.AddUndo(frameworkElement, CommandTypes.RichTextBoxEdit);
                }
            }
            else
            {
                if (commandInfo != null)
                {
                    // Otherwise Object[0] is a list of alignment records. Only controls that are
                    // RichTextBox instances are changed and get a mirror record.
                    List<RedoCommandInfoModel> childrenList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
                    if (childrenList != null && childrenList.Count > 0)
                    {
                        Grid mainGrid = GetPrintGrid();
                        List<RedoCommandInfoModel> oldRCInfoList = new List<RedoCommandInfoModel>();
                        foreach (RedoCommandInfoModel item in childrenList)
                        {
                            frameworkElement = mainGrid.FindName(item.ControlName) as FrameworkElement;
                            if (frameworkElement != null)
                            {
                                if (frameworkElement is RichTextBox)
                                {
                                    RichTextBox rtb = frameworkElement as RichTextBox;
                                    string oldTextAlignment = rtb.Document.TextAlignment.ToString();
                                    // Codes "0" to "3" map to Left, Right, Center and Justify,
                                    // matching the integer values of WPF's TextAlignment. Any
                                    // other string leaves the alignment as it is, but a swapped
                                    // record is still added.
                                    if ("0".Equals(item.OldTextAlignment))
                                    {
                                        rtb.Document.TextAlignment = TextAlignment.Left;
                                    }
                                    else if ("1".Equals(item.OldTextAlignment))
                                    {
                                        rtb.Document.TextAlignment = TextAlignment.Right;
                                    }
                                    else if ("2".Equals(item.OldTextAlignment))
                                    {
                                        rtb.Document.TextAlignment = TextAlignment.Center;
                                    }
                                    else if ("3".Equals(item.OldTextAlignment))
                                    {
                                        rtb.Document.TextAlignment = TextAlignment.Justify;
                                    }
                                    RedoCommandInfoModel oldRCInfoItem = new RedoCommandInfoModel();
                                    oldRCInfoItem.ControlName = rtb.Name;
                                    oldRCInfoItem.OldTextAlignment = item.NewTextAlignment;
                                    oldRCInfoItem.NewTextAlignment = item.OldTextAlignment;
                                    oldRCInfoList.Add(oldRCInfoItem);
                                }
                            }
                        }
                        // The element is null. The controls are identified only by the names in
                        // the records.
                        CommandStack.AddUndo(null, CommandTypes.RichTextBoxEdit, oldRCInfoList);
                    }
                }
            }
        }

        /// <summary>
        /// 重做对齐方式
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoTextAlignment(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo != null)
            {
                // Follows the same flow as UndoFontUnderline, but applies the recorded alignment
                // code and pushes to the undo stack instead of the redo stack.
                List<RedoCommandInfoModel> childrenList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
                if (childrenList != null && childrenList.Count > 0)
                {
                    Grid mainGrid = GetPrintGrid();
                    List<RedoCommandInfoModel> oldRCInfoList = new List<RedoCommandInfoModel>();
                    foreach (RedoCommandInfoModel item in childrenList)
                    {
                        ContentControl FrameControl = mainGrid.FindName(item.ControlName) as ContentControl;
                        if (FrameControl != null)
                        {
                            Grid child = FrameControl.Content as Grid;
                            if (child != null)
                            {
                                // Text and table frames set alignment on the CustomTextBox inside
                                // the QuinTextBox that is the first child of the content Grid.
                                if (FrameControl.Name.Contains(ControlNameEnum.text.ToString()) || FrameControl.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    QuinTextBox rtb = child.Children[0] as QuinTextBox;
                                    if (rtb != null)
                                    {

                                        System.Windows.Controls.TextBox CustomTextBox = rtb.FindName(CustomNameEnum.CustomTextBox.ToString()) as System.Windows.Controls.TextBox;
                                        if (CustomTextBox != null)
                                        {
                                            // Same code mapping as the rich-text branch: "0" Left,
                                            // "1" Right, "2" Center, "3" Justify. Other values
                                            // change nothing.
                                            if ("0".Equals(item.OldTextAlignment))
                                            {
                                                CustomTextBox.TextAlignment = TextAlignment.Left;
                                            }
                                            else if ("1".Equals(item.OldTextAlignment))
                                            {
                                                CustomTextBox.TextAlignment = TextAlignment.Right;
                                            }
                                            else if ("2".Equals(item.OldTextAlignment))
                                            {
                                                CustomTextBox.TextAlignment = TextAlignment.Center;
                                            }
                                            else if ("3".Equals(item.OldTextAlignment))
                                            {
                                                CustomTextBox.TextAlignment = TextAlignment.Justify;
                                            }
                                        }
                                    }
                                }
                                else if (FrameControl.Name.Contains(ControlNameEnum.barCode.ToString()) || FrameControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    // For barcode and timestamp frames, the last TextBlock among
                                    // the Grid's children receives the alignment.
                                    TextBlock tb = null;
                                    foreach (UIElement childrenItem in child.Children)
                                    {
                                        if (childrenItem is TextBlock)
                                        {
                                            tb = childrenItem as TextBlock;
                                        }
                                    }
                                    if (tb != null)
                                    {
                                        if ("0".Equals(item.OldTextAlignment))
                                        {
                                            tb.TextAlignment = TextAlignment.Left;
                                        }
                                        else if ("1".Equals(item.OldTextAlignment))
                                        {
                                            tb.TextAlignment = TextAlignment.Right;
                                        }
                                        else if ("2".Equals(item.OldTextAlignment))
                                        {
                                            tb.TextAlignment = TextAlignment.Center;
                                        }
                                        else if ("3".Equals(item.OldTextAlignment))
                                        {
                                            tb.TextAlignment = TextAlignment.Justify;
                                        }
                                    }
                                }
                            }
                            // A swapped record is added for every frame found, even when its
                            // content is not a Grid or no code matched.
                            RedoCommandInfoModel oldRCInfoItem = new RedoCommandInfoModel();
                            oldRCInfoItem.ControlName = FrameControl.Name;
                            oldRCInfoItem.OldTextAlignment = item.NewTextAlignment;
                            oldRCInfoItem.NewTextAlignment = item.OldTextAlignment;
                            oldRCInfoList.Add(oldRCInfoItem);
                        }
                    }
                    // The element is null. The controls are identified only by the names in the
                    // records.
                    CommandStack.AddUndo(null, CommandTypes.TextAlignment, oldRCInfoList);
                }
            }
        }

        /// <summary>
        /// 重做编辑富文本的属性
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoEditRtbProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // Payload order: X delta, Y delta, angle to apply, angle to record back, and whether
            // the text changed. Object[4] is unboxed directly, so it must be a boxed bool.
            double translationX = double.Parse(commandInfo.Object[0].ToString());
            double translationY = double.Parse(commandInfo.Object[1].ToString());
            double angle = double.Parse(commandInfo.Object[2].ToString());
            double oldAngle = double.Parse(commandInfo.Object[3].ToString());
            bool isText = (bool)commandInfo.Object[4];
            if (frameworkElement is RichTextBox)
            {
                RichTextBox rtb = frameworkElement as RichTextBox;
                if (rtb != null)
                {
                    // For a RichTextBox the move goes to its parent DockPanel. When the parent is
                    // anything else, only the rotation and the text redo are replayed.
                    DockPanel panel = rtb.Parent as DockPanel;
                    if (panel != null)
                    {
                        panel.Margin = new Thickness(panel.Margin.Left + translationX, panel.Margin.Top + translationY, panel.Margin.Right, panel.Margin.Bottom);
                    }
                    RotateTransform transform = new RotateTransform(angle);
                    rtb.LayoutTransform = transform;
                    // When the text changed too, the RichTextBox's own redo history restores it.
                    if (isText)
                    {
                        rtb.Redo();
                    }
                    // The angles are swapped for the undo entry. Example: [5, -3, 90, 0, false]
                    // rotates to 90 and records [5, -3, 0, 90, false].
                    CommandStack.AddUndo(frameworkElement, CommandTypes.EditRtbProperty, translationX, translationY, oldAngle, angle, isText);
                }
            }
            else if (frameworkElement is ContentControl)
            {
                //文本、时间戳：移动外框，旋转其中的文字
                ContentControl contentControl = frameworkElement as ContentControl;
                // The content must be a Grid with at least one child, which receives the rotation.
                // RestoreTextSize is then given the angle just applied.
                contentControl.Margin = new Thickness(contentControl.Margin.Left + translationX, contentControl.Margin.Top + translationY, contentControl.Margin.Right, contentControl.Margin.Bottom);
                ((contentControl.Content as Grid).Children[0] as FrameworkElement).LayoutTransform = new RotateTransform(angle);
                RestoreTextSize(contentControl, angle);
                // isText is recorded as received, but this branch replays no text change.
                CommandStack.AddUndo(frameworkElement, CommandTypes.EditRtbProperty, translationX, translationY, oldAngle, angle, isText);
            }
        }

        /// <summary>
        /// 重做编辑图片属性
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoEditImageProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // Six values: X and Y deltas, width and height deltas, the angle to apply and the
            // angle to record back.
            double translationX = double.Parse(commandInfo.Object[0].ToString());
            double translationY = double.Parse(commandInfo.Object[1].ToString());
            double translationWidth = double.Parse(commandInfo.Object[2].ToString());
            double translationHeight = double.Parse(commandInfo.Object[3].ToString());
            double angle = double.Parse(commandInfo.Object[4].ToString());
            double oldAngle = double.Parse(commandInfo.Object[5].ToString());

            if (frameworkElement is Image)
            {
                System.Windows.Controls.Image image = frameworkElement as System.Windows.Controls.Image;
                if (image != null)
                {
                    // Position and size belong to the ContentControl that directly holds the
                    // image, while the rotation goes on the image itself. Example: Width 150 with
                    // delta -30 becomes 120.
                    ContentControl imginControl = image.Parent as ContentControl;
                    if (imginControl != null)
                    {
                        imginControl.Margin = new Thickness(imginControl.Margin.Left + translationX, imginControl.Margin.Top + translationY, imginControl.Margin.Right, imginControl.Margin.Bottom);
                        imginControl.Width += translationWidth;
                        imginControl.Height += translationHeight;
                    }
                    RotateTransform transform = new RotateTransform(angle);
                    image.LayoutTransform = transform;
                    // The deltas are recorded unchanged and the angles swapped. An element that is
                    // not an Image is neither changed nor recorded.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.EditImageProperty, translationX, translationY, translationWidth, translationHeight, oldAngle, angle);
                }
            }
        }

        /// <summary>
        /// 重做编辑表格的属性
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoEditTableProperty(FrameworkElement frameworkElement, FrameworkElement gridTable, CommandInfo commandInfo)
        {
            // Fourteen positional values: X and Y deltas, size deltas, the angle pair, a row
            // action with row and oldRow, a column action with tbCol and oldTbCol, and lineWidth
            // and oldLineWidth.
            double translationX = double.Parse(commandInfo.Object[0].ToString());
            double translationY = double.Parse(commandInfo.Object[1].ToString());
            double translationWidth = double.Parse(commandInfo.Object[2].ToString());
            double translationHeight = double.Parse(commandInfo.Object[3].ToString());
            double angle = double.Parse(commandInfo.Object[4].ToString());
            double oldAngle = double.Parse(commandInfo.Object[5].ToString());
            string rowAction = commandInfo.Object[6].ToString();
            int row = Convert.ToInt32(commandInfo.Object[7]);
            int oldRow = Convert.ToInt32(commandInfo.Object[8]);
            string colAction = commandInfo.Object[9].ToString();
            int tbCol = Convert.ToInt32(commandInfo.Object[10]);
            int oldTbCol = Convert.ToInt32(commandInfo.Object[11]);
            int lineWidth = Convert.ToInt32(commandInfo.Object[12]);
            int oldLineWidth = Convert.ToInt32(commandInfo.Object[13]);

            if (frameworkElement is ContentControl)
            {
                ContentControl contentControl = frameworkElement as ContentControl;
                if (contentControl != null)
                {
                    contentControl.Margin = new Thickness(contentControl.Margin.Left + translationX, contentControl.Margin.Top + translationY, contentControl.Margin.Right, contentControl.Margin.Bottom);
                    contentControl.Width += translationWidth;
                    contentControl.Height += translationHeight;
                }
                RotateTransform transform = new RotateTransform(angle);
                // The rotation is set on the table frame itself and replaces any earlier
                // LayoutTransform.
                contentControl.LayoutTransform = transform;


                // The row action is flipped on replay. "addRow" is replayed by deleting with
                // (oldRow, row) and returns as "deleteRow"; "deleteRow" re-adds rows and returns
                // as "addRow". Any other text leaves the rows alone and is recorded unchanged.
                if (!string.IsNullOrEmpty(rowAction))
                {
                    Grid tableGrid = gridTable as Grid;
                    if (rowAction.Equals("addRow"))
                    {
                        SetDeleteTableRow(tableGrid, oldRow, row);
                        rowAction = "deleteRow";
                    }
                    else if (rowAction.Equals("deleteRow"))
                    {
                        SetAddTableRow(tableGrid, row, oldRow, 1, 4);
                        // newRow is a field shared with the table-editing code, set here to oldRow
                        // after the rows are re-added.
                        newRow = oldRow;
                        rowAction = "addRow";
                    }
                }
                // Columns follow the same flip as rows, using tbCol, oldTbCol and the shared
                // newCol field.
                if (!string.IsNullOrEmpty(colAction))
                {
                    Grid tableGrid = gridTable as Grid;
                    if (colAction.Equals("addCol"))
                    {
                        SetDeleteTableCol(tableGrid, oldTbCol, tbCol);
                        colAction = "deleteCol";
                    }
                    else if (colAction.Equals("deleteCol"))
                    {
                        SetAddTableCol(tableGrid, tbCol, oldTbCol, 1, 4);
                        newCol = oldTbCol;
                        colAction = "addCol";
                    }
                }
                // Only oldLineWidth is applied, and only when it differs from lineWidth.
                if (lineWidth != oldLineWidth)
                {
                    Grid tableGrid = gridTable as Grid;
                    SetTableLineStyle(tableGrid, oldLineWidth);
                }
                // The action words are flipped and the angles swapped, but the row, column and
                // line-width values keep their original order.
                CommandStack.AddUndoTable(frameworkElement, gridTable, CommandTypes.EditTableProperty,
                    translationX, translationY, translationWidth, translationHeight, oldAngle, angle, rowAction, row, oldRow, colAction, tbCol, oldTbCol, lineWidth, oldLineWidth);
            }
        }

        /// <summary>
        /// 重做编辑表格的属性
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="commandInfo"></param>
        private void RedoEditTableProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo != null)
            {
                // Object[0] is one RedoCommandInfoModel. The element type decides whether it
                // describes a cell's span (QuinTextBox) or the whole table frame (ContentControl).
                RedoCommandInfoModel rci = commandInfo.Object[0] as RedoCommandInfoModel;
                if (rci != null)
                {
                    // The mirror model starts empty and only the fields of the matching branch are
                    // filled. It is pushed even when the element matched neither branch.
                    RedoCommandInfoModel redoModel = new RedoCommandInfoModel();
                    if (frameworkElement is QuinTextBox)
                    {
                        QuinTextBox rtb = frameworkElement as QuinTextBox;
                        if (rtb != null)
                        {
                            // Restores the cell's previous row and column spans.
                            rtb.SetValue(Grid.RowSpanProperty, rci.OldCellAccountRows);
                            rtb.SetValue(Grid.ColumnSpanProperty, rci.OldCellAccountColumns);
                            // Example: old 2 by 2, new 1 by 1 gives spans 2 and 2 and ZIndex 100,
                            // so the larger cell draws above lower-ZIndex siblings. When both old
                            // spans are smaller, ZIndex drops to 1. When one shrinks and the other
                            // is equal, ZIndex is left as it was.
                            if (rci.OldCellAccountRows > rci.NewCellAccountRows || rci.OldCellAccountColumns > rci.NewCellAccountColumns)
                            {
                                rtb.SetValue(Panel.ZIndexProperty, 100);
                            }
                            else if (rci.OldCellAccountRows < rci.NewCellAccountRows
                                && rci.OldCellAccountColumns < rci.NewCellAccountColumns)
                            {
                                rtb.SetValue(Panel.ZIndexProperty, 1);
                            }
                            redoModel.OldCellAccountColumns = rci.NewCellAccountColumns;
                            redoModel.OldCellAccountRows = rci.NewCellAccountRows;
                            redoModel.NewCellAccountColumns = rci.OldCellAccountColumns;
                            redoModel.NewCellAccountRows = rci.OldCellAccountRows;
                            // The cell's name goes into the mirror model so the undo replay can
                            // tell which cell the spans belong to.
                            redoModel.CheckCellName = rtb.Name;
                        }
                    }
                    else if (frameworkElement is ContentControl)
                    {
                        ContentControl contentControl = frameworkElement as ContentControl;
                        if (contentControl != null)
                        {
                            // OldPointX, OldPointY, OldControlWidth and OldControlHeight act as
                            // deltas added to the frame. They are copied unchanged into the mirror
                            // model.
                            contentControl.Margin = new Thickness(contentControl.Margin.Left + rci.OldPointX, contentControl.Margin.Top + rci.OldPointY, contentControl.Margin.Right, contentControl.Margin.Bottom);
                            contentControl.Width += rci.OldControlWidth;
                            contentControl.Height += rci.OldControlHeight;
                            redoModel.OldPointX = rci.OldPointX;
                            redoModel.OldPointY = rci.OldPointY;
                            redoModel.OldControlWidth = rci.OldControlWidth;
                            redoModel.OldControlHeight = rci.OldControlHeight;
                            // Rotation and all table changes are applied only when the frame's
                            // content is a Grid.
                            Grid grid = contentControl.Content as Grid;
                            if (grid != null)
                            {
                                RotateTransform transform = new RotateTransform(rci.OldRotate);
                                contentControl.LayoutTransform = transform;
                                redoModel.OldRotate = rci.NewRotate;
                                redoModel.NewRotate = rci.OldRotate;
                                Grid dataGrid = null;
                                Rectangle backRec = null;
                                // Every child must be a FrameworkElement, or the foreach cast
                                // throws. The last Grid child found is treated as the data grid.
                                foreach (FrameworkElement gridRec in grid.Children)
                                {
                                    if (gridRec is Rectangle)
                                    {
                                        backRec = gridRec as Rectangle;
                                    }
                                    if (gridRec is Grid)
                                    {
                                        dataGrid = gridRec as Grid;
                                    }

                                }
                                if (dataGrid != null)
                                {
                                    // The line width is applied first, on the outer Grid, using
                                    // the current NewTableRows and NewTableCol. The width is
                                    // scaled by Global.dpiPara and rounded half to even by
                                    // Convert.ToInt32. Example: width 3 with a factor of 1.5 gives
                                    // 4.5, which becomes 4.
                                    if (rci.tableNewLineWidth != rci.tableOldLineWidth)//线宽
                                    {
                                        UpdateTableLayout(grid, Convert.ToInt32(rci.tableOldLineWidth * Global.dpiPara), rci.NewTableRows, rci.NewTableCol);
                                    }
                                    // Example: New 5 and Old 3 calls SetDeleteTableRow(dataGrid,
                                    // 3, 5). New 2 and Old 4 calls SetAddTableRow(dataGrid, 2, 4,
                                    // 1, 4) and sets the shared newRow field to 4. Equal counts
                                    // leave the rows alone.
                                    if (rci.NewTableRows > rci.OldTableRows)
                                    {
                                        SetDeleteTableRow(dataGrid, rci.OldTableRows, rci.NewTableRows);
                                    }
                                    else if (rci.NewTableRows < rci.OldTableRows)
                                    {
                                        SetAddTableRow(dataGrid, rci.NewTableRows, rci.OldTableRows, 1, 4);
                                        newRow = rci.OldTableRows;
                                    }
                                    // Columns follow the same rule as rows, reading the property
                                    // OldTabelCol and setting the shared newCol field when columns
                                    // are re-added.
                                    if (rci.NewTableCol > rci.OldTabelCol)
                                    {
                                        SetDeleteTableCol(dataGrid, rci.OldTabelCol, rci.NewTableCol);
                                    }
                                    else if (rci.NewTableCol < rci.OldTabelCol)
                                    {
                                        SetAddTableCol(dataGrid, rci.NewTableCol, rci.OldTabelCol, 1, 4);
                                        newCol = rci.OldTabelCol;
                                    }
                                    // The style is applied and swapped only when it differs.
                                    // Otherwise the mirror model keeps default style fields.
                                    if (!(rci.OldTableStyle == rci.NewTableStyle))
                                    {
                                        SetTableLineStyle(dataGrid, rci.OldTableStyle);
                                        redoModel.NewTableStyle = rci.OldTableStyle;
                                        redoModel.OldTableStyle = rci.NewTableStyle;
                                    }
                                    // The mirror swaps row counts, column counts and line widths,
                                    // so the undo replay applies the values this redo replaced.
                                    redoModel.OldTableRows = rci.NewTableRows;
                                    redoModel.NewTableRows = rci.OldTableRows;
                                    redoModel.NewTableCol = rci.OldTabelCol;
                                    redoModel.OldTabelCol = rci.NewTableCol;
                                    redoModel.tableNewLineWidth = rci.tableOldLineWidth;
                                    redoModel.tableOldLineWidth = rci.tableNewLineWidth;
                                }
                            }
                        }
                    }
                    // Pushes the mirror model with the original element and the EditTableProperty
                    // type.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.EditTableProperty, redoModel);
                }
            }
        }



        #endregion
    }
}
