/*
 * Reverses the most recent recorded edit on the print canvas. It pops a CommandInfo off
 * CommandStack's undo stack and dispatches on its CommandType to a handler that puts the earlier
 * state back. After restoring, the handlers push an inverse record through CommandStack.AddRedo or
 * AddRedoTable. In that record, old and new values are swapped, or Add and Delete are exchanged,
 * so a later redo can replay the change. Position and size changes are stored as deltas and undone
 * by subtracting them from Margin, Width and Height. Rotations are restored by assigning a fresh
 * RotateTransform with the old angle, and several handlers find controls by name in the print
 * grid's name scope.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using RenviRo.Tools;
using RenviRo.UserControlDemo;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 撤销
        /// <summary>
        /// 撤销上一步操作
        /// </summary>
        public void UndoCommand(bool isKeyboard)
        {
            // With nothing to undo, the method shows a localized tip from the application
            // resources and returns without touching the canvas.
            if (CommandStack.UndoStack.Count == 0)
            {
                MessageBox.Show(Application.Current.FindResource("str_Tip11").ToString());
                return;
            }

            // Pop removes the entry before any handler runs. A handler that returns early
            // therefore pushes no redo record, and that step is lost from both stacks.
            CommandInfo commandInfo = CommandStack.UndoStack.Pop() as CommandInfo;
            FrameworkElement element = commandInfo.Felement;
            switch (commandInfo.CommandType)
            {
                case CommandTypes.Move:
                    // A move record holds the X and Y offsets that were applied. Parsing through
                    // ToString accepts them whether they were stored as boxed numbers or as
                    // strings.
                    double moveX = double.Parse(commandInfo.Object[0].ToString());
                    double moveY = double.Parse(commandInfo.Object[1].ToString());
                    UndoMove(element, moveX, moveY);
                    break;
                case CommandTypes.Zoom:
                    double zoomX = double.Parse(commandInfo.Object[0].ToString());
                    double zoomY = double.Parse(commandInfo.Object[1].ToString());
                    // A zoom record also carries the barcode multiple before the zoom (index 2)
                    // and after it (index 3). Both are passed on so the barcode can be redrawn at
                    // the old multiple and the redo record can hold them swapped.
                    int oldMultiple = Convert.ToInt32(commandInfo.Object[2].ToString());
                    int newMultiple = Convert.ToInt32(commandInfo.Object[3].ToString());
                    UndoZoom(element, zoomX, zoomY, oldMultiple, newMultiple);
                    break;
                case CommandTypes.Rotate:
                    UndoRotate(element, commandInfo);
                    break;
                case CommandTypes.Transparency:
                    break;
                case CommandTypes.Brightness:
                    break;
                case CommandTypes.PanelIndex:
                    break;
                // Add and Delete are inverses here: undoing an addition calls UndoDelete to remove
                // the element, and undoing a deletion calls UndoAdd to put it back.
                case CommandTypes.Add:
                    UndoDelete(element);
                    break;
                case CommandTypes.Delete:
                    UndoAdd(element);
                    break;
                case CommandTypes.RichTextBoxEdit:
                    UndoRtbEdit(element, commandInfo);
                    break;
                case CommandTypes.EditRtbProperty:
                    UndoEditRtbProperty(element, commandInfo);
                    break;
                case CommandTypes.EditImageProperty:
                    UndoEditImageProperty(element, commandInfo);
                    break;
                case CommandTypes.EditTableProperty:
                    UndoEditTableProperty(element, commandInfo);
                    break;
                case CommandTypes.EditBarCodeProperty:
                    UndoEditBarCodeProperty(element, commandInfo);
                    break;
                case CommandTypes.TextFontFamily:
                    UndoTextFontFamilyProperty(element, commandInfo);
                    break;
                case CommandTypes.TextFontSize:
                    UndoTextFontSizeProperty(element, commandInfo);
                    break;
                case CommandTypes.AddSerialize:
                    UndoAddSerialize(element, commandInfo);
                    break;
                case CommandTypes.TextAntiWhiteProperty:
                    UndoTextAntiWhiteProperty(element, commandInfo);
                    break;
                case CommandTypes.ControlAlign:
                    UndoControlAlign(element, commandInfo);
                    break;
                case CommandTypes.FontWeight:
                    UndoFontWeight(element, commandInfo);
                    break;
                case CommandTypes.FontItalic:
                    UndoFontItalic(element, commandInfo);
                    break;
                case CommandTypes.FontUnderline:
                    UndoFontUnderline(element, commandInfo);
                    break;
                case CommandTypes.TextAlignment:
                    UndoTextAlignment(element, commandInfo);
                    break;
                case CommandTypes.ShapeProperty:
                    UndoShapeProperty(element, commandInfo);
                    break;
                case CommandTypes.LineProperty:
                    UndoLineProperty(element, commandInfo);
                    break;
                case CommandTypes.TextEdit:
                    UndoTextEdit(element, commandInfo);
                    break;
            }
        }

        //撤销删除：把元素重新加回画布
        private void UndoAdd(FrameworkElement frameworkElement)
        {
            // The element is reinserted into the same grid that the rotate and alignment handlers
            // later search with FindName.
            Grid printGrid = GetPrintGrid();
            if (frameworkElement != null)
            {
                printGrid.Children.Add(frameworkElement);
                // Adding to Children does not make the element findable by name again.
                // RegisterName puts it back into the scope that FindName searches, and WPF rejects
                // a name that is already registered in that scope.
                printGrid.RegisterName(frameworkElement.Name, frameworkElement);
                // Tables keep names for their inner grid and cells at deeper levels, so those
                // names are registered separately.
                if (frameworkElement.Name.Contains("cc_table"))
                {
                    ContentControl tableControl = frameworkElement as ContentControl;
                    if (tableControl != null)
                    {
                        RegisterCcTable(tableControl);
                    }
                }
                // The redo record is typed Add with an empty payload and keeps the same element
                // instance, so redoing acts on the object with all its current state.
                CommandStack.AddRedo(frameworkElement, CommandTypes.Add, new object[0]);
            }
        }

        //重新注册表格及其单元格名称
        private void RegisterCcTable(ContentControl contentControl)
        {
            // Only a ContentControl whose Content is a Grid is treated as a table. Anything else
            // returns before any name is registered.
            Grid tableGrid = contentControl.Content as Grid;
            if (tableGrid == null)
            {
                return;
            }
            // Names are registered one level at a time, each through its parent: the table grid
            // through the content control, cell grids through the table grid, and cell contents
            // through their cell grid.
            contentControl.RegisterName(tableGrid.Name, tableGrid);
            foreach (FrameworkElement child in tableGrid.Children)
            {
                // Null children are skipped. Children that are not Grids are passed over without
                // registration.
                if (child == null)
                {
                    continue;
                }
                Grid cellGrid = child as Grid;
                if (cellGrid != null)
                {
                    tableGrid.RegisterName(cellGrid.Name, cellGrid);
                    foreach (FrameworkElement cellChild in cellGrid.Children)
                    {
                        // Every child of a cell is registered under its own Name, so each child
                        // needs a name that is distinct within that scope.
                        cellGrid.RegisterName(cellChild.Name, cellChild);
                    }
                }
            }
        }

        //撤销添加：把元素从画布移除
        private void UndoDelete(FrameworkElement frameworkElement)
        {
            Grid printGrid = GetPrintGrid();
            if (frameworkElement != null)
            {
                // Only the element is detached from the grid. The instance itself lives on in the
                // redo record so it can be reinserted unchanged.
                printGrid.Children.Remove(frameworkElement);
                CommandStack.AddRedo(frameworkElement, CommandTypes.Delete, new object[0]);
            }
        }

        //撤销移动
        private void UndoMove(FrameworkElement frameworkElement, double translationX, double translationY)
        {
            // Subtracting the recorded offsets from Left and Top moves the element back, while
            // Right and Bottom stay as they are. Example: Left is 120 after a move of +30, and
            // undo sets it to 90.
            frameworkElement.Margin = new Thickness(frameworkElement.Margin.Left - translationX, frameworkElement.Margin.Top - translationY, frameworkElement.Margin.Right, frameworkElement.Margin.Bottom);
            // The redo record keeps the same offsets, not negated, so the redo side can add them
            // again.
            CommandStack.AddRedo(frameworkElement, CommandTypes.Move, new object[] { translationX, translationY });
        }

        //撤销缩放，条码需要按原倍数重新生成
        private void UndoZoom(FrameworkElement frameworkElement, double translationX, double translationY, int oldBarcodeMultiple = 0, int newBarcodeMultiple = 0)
        {
            // The zoom was recorded as width and height deltas. Example: a width of 200 after
            // growing by 50 returns to 150.
            frameworkElement.Width = frameworkElement.Width - translationX;
            frameworkElement.Height = frameworkElement.Height - translationY;
            // A barcode's picture is generated from its BarCodeModel at a given Multiple. Resizing
            // the control does not redraw it, so the image is rebuilt at the old multiple.
            if (frameworkElement.Name.Contains(ControlNameEnum.barCode.ToString()))
            {
                BarCodeModel barCodeModel = frameworkElement.Tag as BarCodeModel;
                if (barCodeModel != null)
                {
                    barCodeModel.Multiple = oldBarcodeMultiple;
                    BarCodeHelper barCodeHelper = new BarCodeHelper();
                    DrawingImage barCodeImage = barCodeHelper.CreaterBarCode(barCodeModel);
                    if (frameworkElement is ContentControl)
                    {
                        ContentControl contentControl = frameworkElement as ContentControl;
                        Grid contentGrid = contentControl.Content as Grid;
                        if (contentGrid != null)
                        {
                            // The barcode image is expected as the first child of the content
                            // grid. If that child is not an Image, the model is still updated but
                            // the picture stays as it is.
                            Image image = contentGrid.Children[0] as Image;
                            if (image != null)
                            {
                                image.Source = barCodeImage;
                            }
                        }
                        contentControl.Tag = barCodeModel;
                    }
                }
            }
            // Indices 2 and 3 are swapped so that, read the same way as here, index 2 holds the
            // multiple reached by the original zoom.
            CommandStack.AddRedo(frameworkElement, CommandTypes.Zoom, new object[] { translationX, translationY, newBarcodeMultiple, oldBarcodeMultiple });
        }

        //撤销旋转
        private void UndoRotate(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo == null)
            {
                return;
            }
            // A rotation record holds a list with one entry per rotated control, giving its name
            // and its old and new angles. A missing or empty list returns before a redo record is
            // pushed.
            List<RedoCommandInfoModel> rotateList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
            if (rotateList == null || rotateList.Count <= 0)
            {
                return;
            }
            Grid printGrid = GetPrintGrid();
            List<RedoCommandInfoModel> redoList = new List<RedoCommandInfoModel>();
            foreach (RedoCommandInfoModel info in rotateList)
            {
                // Controls are looked up by name in the print grid's scope. Names that are not
                // found, or that do not resolve to a ContentControl, are skipped and left out of
                // the redo list.
                ContentControl control = printGrid.FindName(info.ControlName) as ContentControl;
                if (control == null)
                {
                    continue;
                }
                // A new transform with the absolute old angle replaces whatever was there. It does
                // not rotate back by the difference.
                RotateTransform rotateTransform = new RotateTransform(info.OldRotate);
                // A substring of the control's name decides where the transform goes. For
                // barcodes, lines, shapes and tables it goes on the content grid.
                bool isGridContent = control.Name.Contains(ControlNameEnum.barCode.ToString())
                    || control.Name.Contains(ControlNameEnum.line.ToString())
                    || control.Name.Contains(ControlNameEnum.shape.ToString())
                    || control.Name.Contains(ControlNameEnum.table.ToString());
                if (isGridContent)
                {
                    Grid contentGrid = control.Content as Grid;
                    if (contentGrid != null)
                    {
                        contentGrid.LayoutTransform = rotateTransform;
                    }
                    // When the change is not a half turn, the control's width and height are
                    // exchanged, using the last laid-out ActualWidth and ActualHeight. Example: a
                    // change from 0 to 90 differs by 90, so they swap; a change from 90 to 270
                    // differs by 180, so they stay.
                    int angle = (int)Math.Abs(info.OldRotate - info.NewRotate);
                    if (angle != 180)
                    {
                        control.Height = control.ActualWidth;
                        control.Width = control.ActualHeight;
                    }
                }
                else if (control.Name.Contains(ControlNameEnum.text.ToString()))
                {
                    // For text controls, the rotation goes on the QuinTextBox that is the grid's
                    // first child. The box's fixed dimension is then moved by RestoreTextSize
                    // rather than swapped.
                    Grid contentGrid = control.Content as Grid;
                    if (contentGrid != null)
                    {
                        QuinTextBox textBox = contentGrid.Children[0] as QuinTextBox;
                        if (textBox != null)
                        {
                            textBox.LayoutTransform = rotateTransform;
                        }
                    }
                    RestoreTextSize(control, info.OldRotate);
                }
                else if (control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                {
                    // For timestamps, the rotation goes on the TextBlock that is the grid's first
                    // child, and sizing follows the same rule as for text.
                    Grid contentGrid = control.Content as Grid;
                    if (contentGrid != null)
                    {
                        TextBlock textBlock = contentGrid.Children[0] as TextBlock;
                        if (textBlock != null)
                        {
                            textBlock.LayoutTransform = rotateTransform;
                        }
                    }
                    RestoreTextSize(control, info.OldRotate);
                }
                else
                {
                    // Any other control kind has its Content rotated directly, and its width and
                    // height are swapped by the same half-turn rule.
                    FrameworkElement content = control.Content as FrameworkElement;
                    if (content != null)
                    {
                        content.LayoutTransform = rotateTransform;
                    }
                    int angle = (int)Math.Abs(info.OldRotate - info.NewRotate);
                    if (angle != 180)
                    {
                        control.Height = control.ActualWidth;
                        control.Width = control.ActualHeight;
                    }
                }
                // The redo entry swaps the angles, so applying it the same way re-applies the
                // original rotation. Only controls that were actually found get an entry.
                RedoCommandInfoModel redoInfo = new RedoCommandInfoModel();
                redoInfo.ControlName = control.Name;
                redoInfo.OldRotate = info.NewRotate;
                redoInfo.NewRotate = info.OldRotate;
                redoList.Add(redoInfo);
            }
            CommandStack.AddRedo(frameworkElement, CommandTypes.Rotate, new object[] { redoList });
        }

        //文字类控件旋转后交换固定的宽高
        private void RestoreTextSize(ContentControl control, double rotate)
        {
            // Text controls keep one fixed dimension and let the other size to content, with NaN
            // meaning auto. At 0 or 180 degrees a fixed Height moves to Width: for example, Width
            // NaN and Height 80 become Width 80 and Height auto. Only exact right-angle values are
            // handled; any other angle, such as 45, leaves the size untouched.
            if (rotate == 0d || rotate == 180d)
            {
                if (!double.IsNaN(control.Height))
                {
                    control.Width = control.Height;
                    control.Height = double.NaN;
                }
            }
            else if (rotate == 90d || rotate == 270d)
            {
                // At 90 or 270 degrees the reverse happens: a fixed Width becomes the Height and
                // Width goes to auto. If Width is already auto, nothing changes.
                if (!double.IsNaN(control.Width))
                {
                    control.Height = control.Width;
                    control.Width = double.NaN;
                }
            }
        }

        //撤销富文本编辑
        private void UndoRtbEdit(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // For a plain TextBox, the control's own undo stack reverts its most recent edit. The
            // redo record carries no payload.
            if (frameworkElement is TextBox)
            {
                TextBox textBox = frameworkElement as TextBox;
                textBox.Undo();
                CommandStack.AddRedo(frameworkElement, CommandTypes.RichTextBoxEdit, new object[0]);
                return;
            }
            if (commandInfo == null)
            {
                return;
            }
            // Otherwise Object[0] is a list of text-alignment changes for rich text boxes, each
            // found by name in the print grid.
            List<RedoCommandInfoModel> alignList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
            if (alignList == null || alignList.Count <= 0)
            {
                return;
            }
            Grid printGrid = GetPrintGrid();
            List<RedoCommandInfoModel> redoList = new List<RedoCommandInfoModel>();
            foreach (RedoCommandInfoModel info in alignList)
            {
                RichTextBox richTextBox = printGrid.FindName(info.ControlName) as RichTextBox;
                if (richTextBox == null)
                {
                    continue;
                }
                // The alignment codes are "0" Left, "1" Right, "2" Center and "3" Justify. Any
                // other value leaves the document's alignment as it is, but a redo entry is still
                // added.
                if ("0".Equals(info.OldTextAlignment))
                {
                    richTextBox.Document.TextAlignment = TextAlignment.Left;
                }
                else if ("1".Equals(info.OldTextAlignment))
                {
                    richTextBox.Document.TextAlignment = TextAlignment.Right;
                }
                else if ("2".Equals(info.OldTextAlignment))
                {
                    richTextBox.Document.TextAlignment = TextAlignment.Center;
                }
                else if ("3".Equals(info.OldTextAlignment))
                {
                    richTextBox.Document.TextAlignment = TextAlignment.Justify;
                }
                RedoCommandInfoModel redoInfo = new RedoCommandInfoModel();
                redoInfo.ControlName = richTextBox.Name;
                redoInfo.OldTextAlignment = info.NewTextAlignment;
                redoInfo.NewTextAlignment = info.OldTextAlignment;
                redoList.Add(redoInfo);
            }
            // The redo record has no element because each entry names its own control.
            CommandStack.AddRedo(null, CommandTypes.RichTextBoxEdit, new object[] { redoList });
        }

        //撤销对齐方式
        private void UndoTextAlignment(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo == null)
            {
                return;
            }
            // The record is a list of per-control alignment changes. As with rotation, a missing
            // or empty list returns without pushing a redo record.
            List<RedoCommandInfoModel> alignList = commandInfo.Object[0] as List<RedoCommandInfoModel>;
            if (alignList == null || alignList.Count <= 0)
            {
                return;
            }
            Grid printGrid = GetPrintGrid();
            List<RedoCommandInfoModel> redoList = new List<RedoCommandInfoModel>();
            foreach (RedoCommandInfoModel info in alignList)
            {
                ContentControl control = printGrid.FindName(info.ControlName) as ContentControl;
                if (control == null)
                {
                    continue;
                }
                Grid contentGrid = control.Content as Grid;
                if (contentGrid != null)
                {
                    // For text and table controls, the editable TextBox sits inside the
                    // QuinTextBox and is reached by its fixed name in that control's scope.
                    if (control.Name.Contains(ControlNameEnum.text.ToString()) || control.Name.Contains(ControlNameEnum.table.ToString()))
                    {
                        QuinTextBox quinTextBox = contentGrid.Children[0] as QuinTextBox;
                        if (quinTextBox != null)
                        {
                            TextBox textBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                            if (textBox != null)
                            {
                                if ("0".Equals(info.OldTextAlignment))
                                {
                                    textBox.TextAlignment = TextAlignment.Left;
                                }
                                else if ("1".Equals(info.OldTextAlignment))
                                {
                                    textBox.TextAlignment = TextAlignment.Right;
                                }
                                else if ("2".Equals(info.OldTextAlignment))
                                {
                                    textBox.TextAlignment = TextAlignment.Center;
                                }
                                else if ("3".Equals(info.OldTextAlignment))
                                {
                                    textBox.TextAlignment = TextAlignment.Justify;
                                }
                            }
                        }
                    }
                    else if (control.Name.Contains(ControlNameEnum.barCode.ToString()) || control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                    {
                        //取最后一个文本块
                        TextBlock textBlock = null;
                        // Earlier TextBlocks in the grid keep their alignment. If the grid has no
                        // TextBlock, nothing is changed.
                        foreach (object child in contentGrid.Children)
                        {
                            if (child is TextBlock)
                            {
                                textBlock = child as TextBlock;
                            }
                        }
                        if (textBlock != null)
                        {
                            if ("0".Equals(info.OldTextAlignment))
                            {
                                textBlock.TextAlignment = TextAlignment.Left;
                            }
                            else if ("1".Equals(info.OldTextAlignment))
                            {
                                textBlock.TextAlignment = TextAlignment.Right;
                            }
                            else if ("2".Equals(info.OldTextAlignment))
                            {
                                textBlock.TextAlignment = TextAlignment.Center;
                            }
                            else if ("3".Equals(info.OldTextAlignment))
                            {
                                textBlock.TextAlignment = TextAlignment.Justify;
                            }
                        }
                    }
                }
                // A redo entry is added for every control found, even when its content grid or
                // inner text element was missing and no alignment was changed.
                RedoCommandInfoModel redoInfo = new RedoCommandInfoModel();
                redoInfo.ControlName = control.Name;
                redoInfo.OldTextAlignment = info.NewTextAlignment;
                redoInfo.NewTextAlignment = info.OldTextAlignment;
                redoList.Add(redoInfo);
            }
            CommandStack.AddRedo(null, CommandTypes.TextAlignment, new object[] { redoList });
        }

        //撤销形状属性修改
        private void UndoShapeProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo == null)
            {
                return;
            }
            // A shape record holds a single RedoCommandInfoModel in Object[0], and it applies to
            // the recorded element itself rather than to a named list.
            RedoCommandInfoModel info = commandInfo.Object[0] as RedoCommandInfoModel;
            if (info == null)
            {
                return;
            }
            ContentControl control = frameworkElement as ContentControl;
            if (control == null)
            {
                return;
            }
            // The ShapeModel on Tag is reset first so the stored settings match the drawing
            // rebuilt below. If Tag is not a ShapeModel, only the drawing is rebuilt.
            ShapeModel shapeModel = control.Tag as ShapeModel;
            if (shapeModel != null)
            {
                shapeModel.ShapeType = info.OldShapeType;
                shapeModel.LineWidth = info.OldLineWidth;
                shapeModel.IsFill = info.OldIsFill;
                control.Tag = shapeModel;
            }
            // The stored line width is multiplied by Global.dpiPara before drawing. For example,
            // if that factor were 1.5, a stored width of 2 would draw 3 units thick.
            double lineWidth = info.OldLineWidth * Global.dpiPara;
            Grid contentGrid = control.Content as Grid;
            if (contentGrid == null)
            {
                return;
            }
            // The suffix is the current time down to ten-thousandths of a second. It gives each
            // rebuilt child a name that differs from children created at another moment.
            string timeSuffix = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            // The old drawing is discarded entirely and redrawn from the old type, width and fill,
            // rather than edited in place.
            contentGrid.Children.Clear();
            //0 矩形  1 圆角矩形  2、3 椭圆
            if (info.OldShapeType.Equals("0") || info.OldShapeType.Equals("1"))
            {
                // Types "0" and "1" are drawn as a Border, and type "1" gets rounded corners of
                // radius 5. Filled shapes get a black background. A scaled width below 1 is raised
                // to 1, so 0.5 draws as 1.
                Border border = new Border()
                {
                    Name = "border" + ControlNameEnum.shape.ToString() + "_" + timeSuffix,
                    BorderThickness = new Thickness(lineWidth),
                    Margin = new Thickness(0d),
                    BorderBrush = Brushes.Black,
                    Background = Brushes.Transparent,
                    CornerRadius = new CornerRadius(0d)
                };
                if (info.OldShapeType.Equals("1"))
                {
                    border.CornerRadius = new CornerRadius(5d);
                }
                if (info.OldIsFill)
                {
                    border.Background = Brushes.Black;
                }
                if (lineWidth < 1d)
                {
                    border.BorderThickness = new Thickness(1d);
                }
                contentGrid.Children.Add(border);
                contentGrid.RegisterName(border.Name, border);
            }
            else if (info.OldShapeType.Equals("2") || info.OldShapeType.Equals("3"))
            {
                // Types "2" and "3" are drawn as an Ellipse that takes the window's ContextMenu
                // resource. Any other type code leaves the grid empty.
                Ellipse ellipse = new Ellipse()
                {
                    Name = ControlNameEnum.shape.ToString() + "_" + timeSuffix,
                    Stroke = Brushes.Black,
                    StrokeThickness = lineWidth,
                    Fill = Brushes.Transparent,
                    Margin = new Thickness(0d)
                };
                ellipse.ContextMenu = (ContextMenu)this.FindResource("ContextMenu");
                contentGrid.Children.Add(ellipse);
                contentGrid.RegisterName(ellipse.Name, ellipse);
                if (info.OldIsFill)
                {
                    ellipse.Fill = Brushes.Black;
                }
                if (lineWidth < 1d)
                {
                    ellipse.StrokeThickness = 1d;
                }
            }
            // Position and size are stored as deltas and subtracted, as in the move and zoom undo
            // paths.
            control.Margin = new Thickness(control.Margin.Left - info.OldPointX, control.Margin.Top - info.OldPointY, control.Margin.Right, control.Margin.Bottom);
            control.Width = control.Width - info.OldControlWidth;
            control.Height = control.Height - info.OldControlHeight;
            // The width and height swap uses the same half-turn rule as rotation undo: they are
            // exchanged unless the angles differ by exactly 180.
            int angle = (int)Math.Abs(info.OldRotate - info.NewRotate);
            if (angle != 180)
            {
                control.Height = control.ActualWidth;
                control.Width = control.ActualHeight;
            }
            RotateTransform rotateTransform = new RotateTransform(info.OldRotate);
            contentGrid.LayoutTransform = rotateTransform;
            // The redo record copies the position and size deltas unchanged but swaps the
            // rotation, line width, fill and shape type, so redo redraws the newer shape.
            RedoCommandInfoModel redoInfo = new RedoCommandInfoModel();
            redoInfo.ControlName = control.Name;
            redoInfo.OldPointX = info.OldPointX;
            redoInfo.OldPointY = info.OldPointY;
            redoInfo.OldControlWidth = info.OldControlWidth;
            redoInfo.OldControlHeight = info.OldControlHeight;
            redoInfo.OldRotate = info.NewRotate;
            redoInfo.NewRotate = info.OldRotate;
            redoInfo.OldLineWidth = info.NewLineWidth;
            redoInfo.NewLineWidth = info.OldLineWidth;
            redoInfo.OldIsFill = info.NewIsFill;
            redoInfo.NewIsFill = info.OldIsFill;
            redoInfo.OldShapeType = info.NewShapeType;
            redoInfo.NewShapeType = info.OldShapeType;
            CommandStack.AddRedo(control, CommandTypes.ShapeProperty, new object[] { redoInfo });
        }

        //撤销线条属性修改
        private void UndoLineProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (commandInfo == null)
            {
                return;
            }
            // A line record likewise holds one RedoCommandInfoModel and targets the recorded
            // element.
            RedoCommandInfoModel info = commandInfo.Object[0] as RedoCommandInfoModel;
            if (info == null)
            {
                return;
            }
            ContentControl control = frameworkElement as ContentControl;
            if (control == null)
            {
                return;
            }
            // The LineModel on Tag is reset first to keep the stored settings in step with the
            // rebuilt line.
            LineModel lineModel = control.Tag as LineModel;
            if (lineModel != null)
            {
                lineModel.LineType = info.OldLineType;
                lineModel.DotLineInterval = info.OldDotLineInterval;
                control.Tag = lineModel;
            }
            // The dash interval is scaled by the same Global.dpiPara factor used for shape line
            // widths.
            double interval = info.OldDotLineInterval * Global.dpiPara;
            Grid contentGrid = control.Content as Grid;
            if (contentGrid == null)
            {
                return;
            }
            string timeSuffix = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            contentGrid.Children.Clear();
            //0 实线  1 虚线
            bool isDotLine = false;
            // "0" is a solid line and "1" a dotted one. Any other code falls through to solid.
            if (info.OldLineType.Equals("0"))
            {
                isDotLine = false;
            }
            else if (info.OldLineType.Equals("1"))
            {
                isDotLine = true;
            }
            // The new line is given the scaled interval and the control's current Height, and it
            // stretches to fill the content grid.
            UC_Line line = new UC_Line(interval, control.Height, isDotLine)
            {
                Name = "ucline_" + ControlNameEnum.line.ToString() + "_" + timeSuffix,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            contentGrid.Children.Add(line);
            contentGrid.RegisterName(line.Name, line);
            // As with shapes, the position and size deltas are subtracted and the width and height
            // swap unless the change was a half turn.
            control.Margin = new Thickness(control.Margin.Left - info.OldPointX, control.Margin.Top - info.OldPointY, control.Margin.Right, control.Margin.Bottom);
            control.Width = control.Width - info.OldControlWidth;
            control.Height = control.Height - info.OldControlHeight;
            int angle = (int)Math.Abs(info.OldRotate - info.NewRotate);
            if (angle != 180)
            {
                control.Height = control.ActualWidth;
                control.Width = control.ActualHeight;
            }
            RotateTransform rotateTransform = new RotateTransform(info.OldRotate);
            contentGrid.LayoutTransform = rotateTransform;
            // The redo record keeps the deltas as they are but swaps the angles, line type and
            // dash interval.
            RedoCommandInfoModel redoInfo = new RedoCommandInfoModel();
            redoInfo.ControlName = control.Name;
            redoInfo.OldPointX = info.OldPointX;
            redoInfo.OldPointY = info.OldPointY;
            redoInfo.OldControlWidth = info.OldControlWidth;
            redoInfo.OldControlHeight = info.OldControlHeight;
            redoInfo.OldRotate = info.NewRotate;
            redoInfo.NewRotate = info.OldRotate;
            redoInfo.OldLineType = info.NewLineType;
            redoInfo.NewLineType = info.OldLineType;
            redoInfo.OldDotLineInterval = info.NewDotLineInterval;
            redoInfo.NewDotLineInterval = info.OldDotLineInterval;
            CommandStack.AddRedo(control, CommandTypes.LineProperty, new object[] { redoInfo });
        }

        //撤销富文本属性修改
        private void UndoEditRtbProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // The record's layout is: X offset, Y offset, old angle, new angle, then a flag saying
            // whether the text changed. The flag is cast directly, so it must be stored as a boxed
            // bool.
            double translationX = double.Parse(commandInfo.Object[0].ToString());
            double translationY = double.Parse(commandInfo.Object[1].ToString());
            double oldRotate = double.Parse(commandInfo.Object[2].ToString());
            double newRotate = double.Parse(commandInfo.Object[3].ToString());
            bool isTextChanged = (bool)commandInfo.Object[4];
            ContentControl contentControl = frameworkElement as ContentControl;
            // Text and timestamp wrappers are ContentControls. Their Content must be a Grid whose
            // first child is the rotated element, and the text-changed flag is only carried into
            // the redo record.
            if (contentControl != null)
            {
                //文本、时间戳：移动外框，旋转其中的文字
                contentControl.Margin = new Thickness(contentControl.Margin.Left - translationX, contentControl.Margin.Top - translationY, contentControl.Margin.Right, contentControl.Margin.Bottom);
                ((contentControl.Content as Grid).Children[0] as FrameworkElement).LayoutTransform = new RotateTransform(oldRotate);
                RestoreTextSize(contentControl, oldRotate);
                CommandStack.AddRedo(frameworkElement, CommandTypes.EditRtbProperty, new object[] { translationX, translationY, newRotate, oldRotate, isTextChanged });
                return;
            }
            RichTextBox richTextBox = frameworkElement as RichTextBox;
            if (richTextBox == null)
            {
                return;
            }
            // A rich text box is positioned through its parent DockPanel. If the parent is
            // something else, only the rotation and text are restored.
            DockPanel dockPanel = richTextBox.Parent as DockPanel;
            if (dockPanel != null)
            {
                dockPanel.Margin = new Thickness(dockPanel.Margin.Left - translationX, dockPanel.Margin.Top - translationY, dockPanel.Margin.Right, dockPanel.Margin.Bottom);
            }
            RotateTransform rotateTransform = new RotateTransform(oldRotate);
            richTextBox.LayoutTransform = rotateTransform;
            // A text change is reverted by one step of the rich text box's own undo stack.
            if (isTextChanged)
            {
                richTextBox.Undo();
            }
            // Both branches push a redo record with the two angles swapped and the offsets and
            // flag unchanged.
            CommandStack.AddRedo(frameworkElement, CommandTypes.EditRtbProperty, new object[] { translationX, translationY, newRotate, oldRotate, isTextChanged });
        }

        //撤销图片属性修改
        private void UndoEditImageProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // The record's layout is: X and Y offsets, width and height deltas, old angle, new
            // angle.
            double translationX = double.Parse(commandInfo.Object[0].ToString());
            double translationY = double.Parse(commandInfo.Object[1].ToString());
            double changeWidth = double.Parse(commandInfo.Object[2].ToString());
            double changeHeight = double.Parse(commandInfo.Object[3].ToString());
            double oldRotate = double.Parse(commandInfo.Object[4].ToString());
            double newRotate = double.Parse(commandInfo.Object[5].ToString());
            // The record targets the Image, but position and size live on its parent
            // ContentControl. If the parent is something else, only the rotation is restored.
            Image image = frameworkElement as Image;
            if (image == null)
            {
                return;
            }
            ContentControl control = image.Parent as ContentControl;
            if (control != null)
            {
                control.Margin = new Thickness(control.Margin.Left - translationX, control.Margin.Top - translationY, control.Margin.Right, control.Margin.Bottom);
                control.Width = control.Width - changeWidth;
                control.Height = control.Height - changeHeight;
            }
            RotateTransform rotateTransform = new RotateTransform(oldRotate);
            // The rotation goes on the image itself, not on its container.
            image.LayoutTransform = rotateTransform;
            CommandStack.AddRedo(frameworkElement, CommandTypes.EditImageProperty, new object[] { translationX, translationY, changeWidth, changeHeight, newRotate, oldRotate });
        }

        //撤销表格属性修改（位置、尺寸、旋转、行列增删、线型）
        private void UndoEditTableProperty(FrameworkElement frameworkElement, FrameworkElement gridTable, CommandInfo commandInfo)
        {
            // The record holds 14 values. In order they are: X and Y offsets, width and height
            // deltas, old and new angles, then the row action, index and count, the column action,
            // index and count, and finally the old and new line styles.
            double translationX = double.Parse(commandInfo.Object[0].ToString());
            double translationY = double.Parse(commandInfo.Object[1].ToString());
            double changeWidth = double.Parse(commandInfo.Object[2].ToString());
            double changeHeight = double.Parse(commandInfo.Object[3].ToString());
            double oldRotate = double.Parse(commandInfo.Object[4].ToString());
            double newRotate = double.Parse(commandInfo.Object[5].ToString());
            string rowAction = commandInfo.Object[6].ToString();
            int rowIndex = Convert.ToInt32(commandInfo.Object[7]);
            int rowCount = Convert.ToInt32(commandInfo.Object[8]);
            string colAction = commandInfo.Object[9].ToString();
            int colIndex = Convert.ToInt32(commandInfo.Object[10]);
            int colCount = Convert.ToInt32(commandInfo.Object[11]);
            int oldLineStyle = Convert.ToInt32(commandInfo.Object[12]);
            int newLineStyle = Convert.ToInt32(commandInfo.Object[13]);
            ContentControl control = frameworkElement as ContentControl;
            if (control == null)
            {
                return;
            }
            control.Margin = new Thickness(control.Margin.Left - translationX, control.Margin.Top - translationY, control.Margin.Right, control.Margin.Bottom);
            control.Width = control.Width - changeWidth;
            control.Height = control.Height - changeHeight;
            RotateTransform rotateTransform = new RotateTransform(oldRotate);
            // Unlike the other undo paths, the table's rotation is applied to the ContentControl
            // itself.
            control.LayoutTransform = rotateTransform;
            // A row action is undone by its opposite: rows that were added at rowIndex are
            // deleted, and rows that were deleted are added back with newRow set to rowIndex. The
            // action string is flipped so the redo record describes the inverse.
            if (!string.IsNullOrEmpty(rowAction))
            {
                Grid tableGrid = gridTable as Grid;
                if (rowAction.Equals("addRow"))
                {
                    SetDeleteTableRow(tableGrid, rowIndex, rowCount);
                    rowAction = "deleteRow";
                }
                else if (rowAction.Equals("deleteRow"))
                {
                    SetAddTableRow(tableGrid, rowCount, rowIndex, 1, 4);
                    newRow = rowIndex;
                    rowAction = "addRow";
                }
            }
            // Column actions are inverted in the same way, using colIndex and colCount, and newCol
            // is set when columns are added back.
            if (!string.IsNullOrEmpty(colAction))
            {
                Grid tableGrid = gridTable as Grid;
                if (colAction.Equals("addCol"))
                {
                    SetDeleteTableCol(tableGrid, colIndex, colCount);
                    colAction = "deleteCol";
                }
                else if (colAction.Equals("deleteCol"))
                {
                    SetAddTableCol(tableGrid, colCount, colIndex, 1, 4);
                    newCol = colIndex;
                    colAction = "addCol";
                }
            }
            // The old line style is redrawn only when the style actually changed.
            if (oldLineStyle != newLineStyle)
            {
                Grid tableGrid = gridTable as Grid;
                SetTableLineStyle(tableGrid, oldLineStyle);
            }
            // The table redo record carries both the control and the inner table grid. The angles
            // are swapped and the flipped row and column actions are stored, so redo applies the
            // original operation again.
            CommandStack.AddRedoTable(frameworkElement, gridTable, CommandTypes.EditTableProperty, new object[] { translationX, translationY, changeWidth, changeHeight, newRotate, oldRotate, rowAction, rowIndex, rowCount, colAction, colIndex, colCount, oldLineStyle, newLineStyle });
        }
        #endregion
    }
}
