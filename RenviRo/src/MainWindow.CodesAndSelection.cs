/*
 * Handles adding and editing shapes and QR codes on the current print grid, opening the code and
 * time-stamp dialogs, and tracking which placed controls are selected. A toolbar button opens a
 * modal dialog. The dialog raises TransfEvent with a model, and the handler either builds a new
 * ContentControl on the print grid or rebuilds an existing one found by name, depending on the
 * model's IsAgain flag. Each placed control keeps its model in Tag, is registered by name and is
 * recorded on CommandStack for undo. Double-clicking a code image rebuilds a model from the
 * control with IsAgain set and reopens the dialog, so the same handlers then do the edit.
 * Selection lives in the shared fields checkControlName (the last clicked control) and
 * checkAllList (all selected names), which every path here rewrites.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TorveRex;
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using TabControlWithClose;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 新增图形
        /// </summary>
        /// <param name="shapeModel"></param>
        private void ShapeWindow_TransfEvent(ShapeModel shapeModel)
        {
            // A null model means the dialog returned nothing, so nothing is drawn and the document
            // is not marked as edited.
            if (shapeModel != null)
            {
                // Marks the document as changed before any drawing happens, even if no print grid
                // is found below.
                Global.isEdit = true;
                // Both branches need the grid of the active tab; without one the model is dropped
                // silently.
                Grid printGrid = GetPrintGrid();
                if (printGrid != null)
                {
                    // The timestamp, to a ten-thousandth of a second, is the only thing that makes
                    // element names differ. RegisterName rejects a second registration of the same
                    // name in one name scope.
                    string strTime = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    // Scales the model's line width by Global.dpiPara to get device units. For
                    // example, a width of 0.2 with a dpiPara of 3 gives 0.6, which the later
                    // checks raise to 1.
                    DPI dPI = new DPI();
                    //线条宽度mm
                    double lineWidthPX = shapeModel.LineWidth * Global.dpiPara;
                    // IsAgain false means a new shape. True means the dialog edited a shape that
                    // is already on the grid and named by StrControlName.
                    if (!shapeModel.IsAgain)//第一次添加
                    {
                        // Deselects everything first, so the new shape ends up as the only
                        // selected control.
                        GetClearSelect(printGrid, false);

                        //指定名字，创建图形控件
                        string strContrName = "cc_" + ControlNameEnum.shape + "_" + strTime;
                        
                        // The 100×100 size is only a starting value. The printer-type branch below
                        // always replaces it.
                        ContentControl contrShape = new ContentControl()
                        {
                            Width = 100,
                            Height = 100,
                            Name = strContrName,
                            Margin = new Thickness(0, 0, 0, 0),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top
                        };

                        // DesignerItemStyle is looked up from resources. FindResource throws if
                        // the key is missing, so the style must be defined for shapes to be added.
                        Style styleShape = (Style)FindResource("DesignerItemStyle");

                        contrShape.Style = styleShape;

                        // The same handler is wired to both buttons. Inside it, e.LeftButton and
                        // e.RightButton decide between plain select and context-menu selection.
                        contrShape.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                        // Right-clicking a shape runs the selection logic too, so the context menu
                        // acts on what was clicked.
                        contrShape.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;

                        // Thermal printers get a fixed 15×dpiPara square. Other printers make the
                        // shape fill the print grid.
                        if (Global.printerInfoModel.supportHeatSensitive)//热敏
                        {
                            contrShape.Height = 15 * Global.dpiPara;
                            contrShape.Width = 15 * Global.dpiPara;
                        }
                        else//碳粉 
                        {
                            // Starts from the whole print grid; shape types "2" and "3" then
                            // shrink to a square below.
                            contrShape.Height = printGrid.ActualHeight;
                            contrShape.Width = printGrid.ActualWidth;

                            // Types "2" and "3" become a square whose side is the grid's shorter
                            // side. For example, a 300×200 grid gives 200×200.
                            if (shapeModel.ShapeType.Equals("2") || shapeModel.ShapeType.Equals("3"))//方块圆
                            {
                                if (printGrid.ActualHeight > printGrid.ActualWidth)
                                {
                                    contrShape.Height = printGrid.ActualWidth;
                                    contrShape.Width = printGrid.ActualWidth;
                                }
                                else
                                {
                                    contrShape.Height = printGrid.ActualHeight;
                                    contrShape.Width = printGrid.ActualHeight;
                                }
                            }
                        }

                        //记录数据

                        contrShape.Tag = shapeModel;

                        //控件绝对位置

                        contrShape.Margin = new Thickness(contrShape.Margin.Left, contrShape.Margin.Top, -(maxContrSize - contrShape.Margin.Left - contrShape.Width), -(maxContrSize - contrShape.Margin.Top - contrShape.Height));

                        // The control must be in the grid's tree before RegisterName so that
                        // FindName on the print grid can later find it. The edit branch and
                        // GetQRCode depend on this.
                        printGrid.Children.Add(contrShape);

                        // Registering under the timestamped name is what lets the edit path find
                        // this control again through shapeModel.StrControlName.
                        printGrid.RegisterName(strContrName, contrShape);

                        //创建内容Grid

                        Grid gridShape = new Grid()
                        {
                            Margin = new Thickness(0),
                            Name = "grid_" + ControlNameEnum.shape + "_" + strTime,
                            Background = Brushes.Transparent
                        };

                        // The inner grid carries the drawn element and, later, the rotation
                        // transform the edit branch reads back as LayoutTransform.
                        contrShape.Content = gridShape;
                        // The shared ContextMenu resource is put on the inner grid, so
                        // right-clicks on empty parts of a shape still open it.
                        gridShape.ContextMenu = (ContextMenu)FindResource("ContextMenu");

                        // Left presses on the inner grid also go to
                        // GridText_PreviewMouseLeftButtonDown, as well as the ContentControl's own
                        // preview handler.
                        gridShape.PreviewMouseLeftButtonDown += GridText_PreviewMouseLeftButtonDown;

                        contrShape.Content = gridShape;

                        // The grid's name is registered through the ContentControl, so the
                        // controls below are registered as well and can be looked up by name.
                        contrShape.RegisterName(gridShape.Name, gridShape);

                        // Types "0" and "1" are drawn as a Border. "1" differs only by a corner
                        // radius of 5.
                        if (shapeModel.ShapeType.Equals("0") || shapeModel.ShapeType.Equals("1"))//矩形
                        {
                            // The Border is named "border" plus the shape enum and timestamp, with
                            // no separating underscore, unlike the other names built here.
                            System.Windows.Controls.Border borShape = new System.Windows.Controls.Border()
                            {
                                Name = "border" + ControlNameEnum.shape + "_" + strTime,
                                //线条宽度
                                BorderThickness = new Thickness(lineWidthPX),
                                Margin = new Thickness(0),
                                BorderBrush = Brushes.Black,
                                Background = Brushes.Transparent,
                                CornerRadius = new CornerRadius(0)
                            };

                            //圆角矩形
                            if (shapeModel.ShapeType.Equals("1"))
                            {
                                // A corner radius of 5 is what makes type "1" a rounded rectangle.
                                // Type "0" keeps square corners.
                                borShape.CornerRadius = new CornerRadius(5);
                            }

                            //是否填充

                            if (shapeModel.IsFill)
                            {
                                // Filling sets the Border's background to black. The outline stays
                                // black in both cases, so a filled shape is solid.
                                borShape.Background = Brushes.Black;
                            }

                            //如果线条宽度<1，将线条宽度置为1；

                            if (lineWidthPX < 1)
                            {
                                // Keeps the outline visible. A scaled width below one unit is
                                // raised to exactly 1.
                                borShape.BorderThickness = new Thickness(1);
                            }

                            gridShape.Children.Add(borShape);

                            // Registered so the border can be found by name within this shape.
                            gridShape.RegisterName(borShape.Name, borShape);
                        }
                        else if (shapeModel.ShapeType.Equals("2") || shapeModel.ShapeType.Equals("3"))  //椭圆及圆形
                        {
                            // Types "2" and "3" are drawn as an Ellipse. The ellipse stretches to
                            // the square control chosen above, unless type "3" changes the height
                            // below.
                            System.Windows.Shapes.Ellipse elliShape = new Ellipse()
                            {
                                Name = ControlNameEnum.shape + "_" + strTime,
                                Stroke = Brushes.Black,
                                //线条宽度
                                StrokeThickness = lineWidthPX,
                                Fill = Brushes.Transparent,
                                Margin = new Thickness(0)
                            };

                            // The ellipse gets the ContextMenu directly, because it sits over the
                            // inner grid and takes the right-clicks in its area.
                            elliShape.ContextMenu = (ContextMenu)FindResource("ContextMenu");

                            gridShape.Children.Add(elliShape);
                            gridShape.RegisterName(elliShape.Name, elliShape);

                            //如果是圆形
                            if ("3".Equals(shapeModel.ShapeType))
                            {
                                // Type "3" halves the height after the square size was chosen. For
                                // example, 200×200 becomes 200×100. The margins above were
                                // computed from the earlier height.
                                contrShape.Height = contrShape.Width / 2;
                            }


                            //是否填充

                            if (shapeModel.IsFill)//填充
                            {
                                // Filling the ellipse turns it solid black, the same as the Border
                                // case.
                                elliShape.Fill = Brushes.Black;
                            }

                            //如果线条宽度<1，将线条宽度置为1；

                            if (lineWidthPX < 1)
                            {
                                // Same rule as for the Border: a scaled stroke below 1 becomes 1.
                                elliShape.StrokeThickness = 1;
                            }
                        }
                        // Resets selection state so the new shape is both the last clicked control
                        // and the only entry in checkAllList.
                        checkControlName = contrShape.Name;
                        // The list is created lazily. Other handlers treat null and empty
                        // differently, so it is cleared rather than replaced when it already
                        // exists.
                        if (checkAllList == null)
                        {
                            checkAllList = new List<string>();
                        }
                        else
                        {
                            checkAllList.Clear();
                        }
                        checkAllList.Add(contrShape.Name);

                        // Marks the control as selected so the designer style can show its
                        // selection look.
                        Selector.SetIsSelected(contrShape, true);
                        // Refreshes the align buttons for the new selection count.
                        SetAlignIsEnabled();
                        // Records the addition so undo can remove this control.
                        CommandStack.AddUndo(contrShape, CommandTypes.Add);
                        // Re-applies drag handling so the newly added control can be moved.
                        SetDrag();
                    }
                    else//编辑图形
                    {
                        // Edit path: the control is found by the name the dialog was given. If the
                        // lookup fails, nothing changes and no undo entry is recorded.
                        ContentControl contrShape = printGrid.FindName(shapeModel.StrControlName) as ContentControl;
                        if (contrShape != null)
                        {
                            // These defaults are stored as the "old" values if the control's Tag
                            // does not hold a ShapeModel.
                            string oldShapeType = "0";
                            double oldLineWidth = 0;
                            bool oldfill = false;
                            //重做 撤销 使用数据
                            ShapeModel shape = contrShape.Tag as ShapeModel;
                            if (shape != null)
                            {
                                oldShapeType = shape.ShapeType;
                                oldLineWidth = shape.LineWidth;
                                oldfill = shape.IsFill;
                            }

                            // The new model replaces the old one in Tag. Later clicks and edits
                            // read this one.
                            contrShape.Tag = shapeModel;

                            double oldPointx = 0;
                            double oldPointy = 0;
                            double oldControlWidth = 0;
                            double oldControlHeigth = 0;
                            double oldRotate = 0;

                            // Without an inner Grid nothing is redrawn, moved or recorded,
                            // although Tag has already been replaced.
                            Grid gridShape = contrShape.Content as Grid;
                            if (gridShape != null)
                            {

                                // The previous rotation comes from the inner grid's
                                // LayoutTransform. If there is no RotateTransform it counts as 0.
                                RotateTransform rtf = gridShape.LayoutTransform as RotateTransform;
                                if (rtf != null)
                                {
                                    oldRotate = rtf.Angle;
                                }

                                // Drops the old drawing so the border or ellipse can be rebuilt
                                // from the new model's type, line width and fill.
                                gridShape.Children.Clear();

                                // Rebuilds the shape exactly as the add path does. The type may
                                // change between rectangle and ellipse during an edit.
                                if (shapeModel.ShapeType.Equals("0") || shapeModel.ShapeType.Equals("1"))//矩形
                                {
                                    System.Windows.Controls.Border borShape = new System.Windows.Controls.Border()
                                    {
                                        Name = "border" + ControlNameEnum.shape + "_" + strTime,
                                        //线条宽度
                                        BorderThickness = new Thickness(lineWidthPX),
                                        Margin = new Thickness(0),
                                        BorderBrush = Brushes.Black,
                                        Background = Brushes.Transparent,
                                        CornerRadius = new CornerRadius(0)
                                    };

                                    //圆角矩形
                                    if (shapeModel.ShapeType.Equals("1"))
                                    {
                                        // Type "1" again gets the radius-5 corners.
                                        borShape.CornerRadius = new CornerRadius(5);
                                    }

                                    //是否填充

                                    if (shapeModel.IsFill)
                                    {
                                        // Fill again means a black background.
                                        borShape.Background = Brushes.Black;
                                    }

                                    //如果线条宽度<1，将线条宽度置为1；

                                    if (lineWidthPX < 1)
                                    {
                                        // Same minimum stroke of 1 as in the add path.
                                        borShape.BorderThickness = new Thickness(1);
                                    }

                                    gridShape.Children.Add(borShape);
                                    // The new element has a fresh timestamped name, so it does not
                                    // collide with the name of the one just cleared.
                                    gridShape.RegisterName(borShape.Name, borShape);
                                }
                                else if (shapeModel.ShapeType.Equals("2") || shapeModel.ShapeType.Equals("3"))  //椭圆及圆形
                                {
                                    // Ellipse rebuild for types "2" and "3". Here type "3" is
                                    // sized through Elength below, not by halving the control's
                                    // height.
                                    System.Windows.Shapes.Ellipse elliShape = new Ellipse()
                                    {
                                        Name = ControlNameEnum.shape + "_" + strTime,
                                        Stroke = Brushes.Black,
                                        //线条宽度
                                        StrokeThickness = lineWidthPX,
                                        Fill = Brushes.Transparent,
                                        Margin = new Thickness(0)
                                    };

                                    // The rebuilt ellipse needs its own ContextMenu again, because
                                    // it is a new object.
                                    elliShape.ContextMenu = (ContextMenu)FindResource("ContextMenu");

                                    gridShape.Children.Add(elliShape);
                                    gridShape.RegisterName(elliShape.Name, elliShape);

                                    //是否填充

                                    if (shapeModel.IsFill)//填充
                                    {
                                        // Fill turns the ellipse solid black.
                                        elliShape.Fill = Brushes.Black;
                                    }

                                    //如果线条宽度<1，将线条宽度置为1；

                                    if (lineWidthPX < 1)
                                    {
                                        // Stroke below 1 is raised to 1.
                                        elliShape.StrokeThickness = 1;
                                    }
                                }
                                // Stores the movement as new position minus current margin. For
                                // example, Hlength 50 with Margin.Left 30 records 20 for undo.
                                oldPointx = shapeModel.Hlength - contrShape.Margin.Left;
                                oldPointy = shapeModel.Vlength - contrShape.Margin.Top;
                                // Both branches apply the same margin. Only left and top come from
                                // the model; right and bottom are kept.
                                if (isHorizontal)
                                {
                                    contrShape.Margin = new Thickness(shapeModel.Hlength, shapeModel.Vlength, contrShape.Margin.Right, contrShape.Margin.Bottom);
                                }
                                else
                                {
                                    contrShape.Margin = new Thickness(shapeModel.Hlength, shapeModel.Vlength, contrShape.Margin.Right, contrShape.Margin.Bottom);
                                }
                                //矩形圆形大小
                                if ("3".Equals(shapeModel.ShapeType)) //圆形
                                {
                                    // For type "3" the height is always set to half the control's
                                    // current width, whatever height the dialog sent.
                                    shapeModel.Elength = contrShape.Width / 2;
                                }
                                else if ("2".Equals(shapeModel.ShapeType))  //方形 
                                {
                                    // For type "2" both sides become the larger of the two values.
                                    // For example, Wlength 80 and Elength 60 both become 80.
                                    if (shapeModel.Wlength > shapeModel.Elength)
                                    {
                                        shapeModel.Elength = shapeModel.Wlength;
                                    }
                                    else
                                    {
                                        shapeModel.Wlength = shapeModel.Elength;
                                    }
                                }
                                // Size changes are also stored as deltas (new minus current)
                                // before the new size is applied.
                                oldControlWidth = shapeModel.Wlength - contrShape.Width;
                                oldControlHeigth = shapeModel.Elength - contrShape.Height;
                                // Elength is the height and Wlength the width, before the rotation
                                // check below may swap them.
                                contrShape.Height = shapeModel.Elength;
                                contrShape.Width = shapeModel.Wlength;

                                // The rotation goes on the inner grid as a LayoutTransform, so the
                                // rotated size takes part in layout. The next edit reads the angle
                                // back from here.
                                RotateTransform rotat = new RotateTransform(shapeModel.Rotate);
                                gridShape.LayoutTransform = rotat;
                                //修改宽高 旋转0 180 互换宽高
                                if (shapeModel.Rotate == 0 || shapeModel.Rotate == 180)
                                {
                                    if (oldRotate == 90 || oldRotate == 270)
                                    {
                                        contrShape.Height = shapeModel.Wlength;
                                        contrShape.Width = shapeModel.Elength;
                                    }
                                }
                                else if (shapeModel.Rotate == 90 || shapeModel.Rotate == 270)
                                {
                                    if (oldRotate == 0 || oldRotate == 180)
                                    {
                                        contrShape.Height = shapeModel.Wlength;
                                        contrShape.Width = shapeModel.Elength;
                                    }
                                }

                                // Holds both old and new values (position and size deltas,
                                // rotation, line width, fill, type) so the command stack can undo
                                // or redo this edit.
                                RedoCommandInfoModel redoCommand = new RedoCommandInfoModel();
                                redoCommand.ControlName = contrShape.Name;
                                redoCommand.OldPointX = oldPointx;
                                redoCommand.OldPointY = oldPointy;
                                redoCommand.OldControlWidth = oldControlWidth;
                                redoCommand.OldControlHeight = oldControlHeigth;
                                redoCommand.OldRotate = oldRotate;
                                redoCommand.NewRotate = shapeModel.Rotate;
                                redoCommand.OldLineWidth = oldLineWidth;
                                redoCommand.NewLineWidth = shapeModel.LineWidth;
                                redoCommand.OldIsFill = oldfill;
                                redoCommand.NewIsFill = shapeModel.IsFill;
                                redoCommand.OldShapeType = oldShapeType;
                                redoCommand.NewShapeType = shapeModel.ShapeType;
                                // Recorded as a ShapeProperty command, unlike the add path, which
                                // records a plain Add.
                                CommandStack.AddUndo(contrShape, CommandTypes.ShapeProperty, redoCommand);
                            }

                        }
                    }

                }

            }
        }

        /// <summary>
        /// 条形码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_BarCode_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens only when a tab is selected, because the barcode is placed on that
            // tab's print grid.
            UCTabItemWithClose tabItmeSel = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (tabItmeSel == null)
            {
                return;
            }
            BarCodeWindow2 barCodeWindow = new BarCodeWindow2();
            barCodeWindow.Owner = this;
            barCodeWindow.ShowInTaskbar = false;
            // The handler is attached before ShowDialog because ShowDialog blocks until the dialog
            // closes, and the model arrives through this event while it is open.
            barCodeWindow.TransfEvent += BarCodeWindow_TransfEvent;
            // Modal, owned by this window and hidden from the taskbar, so the user must finish or
            // cancel before editing the label again.
            barCodeWindow.ShowDialog();
        }

        /// <summary>
        /// 生成条形码
        /// </summary>
        /// <param name="barCodeModel"></param>
        private void BarCodeWindow_TransfEvent(BarCodeModel barCodeModel)
        {
            if (barCodeModel != null)
            {
                // Clears isColName before drawing, so a barcode coming from this dialog is treated
                // as not yet bound to a data column.
                barCodeModel.isColName = false;
                // Drawing and editing of the barcode is done by GetBarCodeNew; the model's IsAgain
                // tells whether this is a new barcode or a redraw.
                GetBarCodeNew(barCodeModel, false);
            }
        }
        /// <summary>
        /// 控件预览鼠标左键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast has no null check, so this handler must only be attached to
            // ContentControls. The add paths in this file attach it that way.
            ContentControl contentControl = sender as ContentControl;
            // Any press on a control cancels a drag-drop that is in progress.
            isDragDropInEffect = false;
            // With Ctrl held, a click toggles the control in or out of the multi-selection instead
            // of replacing it.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))//ctrl多选
            {
                if (checkAllList != null)//多选
                {

                    // Clicking a control that is already selected removes it. When the list
                    // becomes empty, checkControlName is reset to "".
                    if (checkAllList.Contains(contentControl.Name))
                    {
                        Selector.SetIsSelected(contentControl, false);
                        checkAllList.Remove(contentControl.Name);
                        if (checkAllList.Count <= 0)
                        {
                            checkControlName = "";
                        }

                        // Re-applies IsSelected to every name still in the list.
                        SetCheckControl();
                    }
                    else
                    {
                        Selector.SetIsSelected(contentControl, true);
                        checkAllList.Add(contentControl.Name);

                        SetCheckControl();
                    }
                }
                else
                {
                    // First Ctrl-click with no list yet: the previously clicked control, if any,
                    // and this one become the multi-selection.
                    Selector.SetIsSelected(contentControl, true);
                    checkAllList = new List<string>();
                    if (checkControlName != "")
                    {
                        checkAllList.Add(checkControlName);

                    }
                    checkAllList.Add(contentControl.Name);
                    SetCheckControl();
                    checkControlName = contentControl.Name;
                }
            }
            else//点击单选
            {
                // Only a left press clears the old selection. A right press keeps the current
                // multi-selection so the context menu can act on all of it.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //先清除之前的选中；再次点击正在输入的文本框不会重新获得焦点，保留其名称
                    string rtbName = checkRichTextBoxName;
                    // GetClearSelect also clears checkRichTextBoxName, so it is saved and put
                    // back. Otherwise a text box that is being edited and clicked again would lose
                    // its name.
                    GetClearSelect(GetPrintGrid(), false);
                    checkRichTextBoxName = rtbName;
                }
                Selector.SetIsSelected(contentControl, true);
                checkControlName = contentControl.Name;
                if (checkAllList == null)
                {
                    checkAllList = new List<string>();
                    checkAllList.Add(checkControlName);
                }
                else
                {
                    // The left button replaces the whole list with the clicked control.
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        checkAllList.Clear();
                        checkAllList.Add(checkControlName);
                    }
                    else if (e.RightButton == MouseButtonState.Pressed)
                    {
                        // Right-clicking a control outside the current selection makes that
                        // control the only one selected before the menu opens.
                        if (!checkAllList.Contains(checkControlName))
                        {
                            GetClearSelect(GetPrintGrid(), false);
                            Selector.SetIsSelected(contentControl, true);
                            if (checkAllList == null)
                            {
                                checkAllList = new List<string>();
                            }
                            checkAllList.Add(contentControl.Name);
                        }
                        // The last item of the shared context menu is disabled while more than one
                        // control is selected, and enabled again for a single one. The menu is one
                        // shared resource, so every later right-click sets this again.
                        if (checkAllList.Count > 1)
                        {
                            ContextMenu cm = (ContextMenu)FindResource("ContextMenu");
                            MenuItem mi = cm.Items[cm.Items.Count - 1] as MenuItem;
                            if (mi != null)
                            {
                                mi.IsEnabled = false;
                            }
                        }
                        else
                        {
                            ContextMenu cm = (ContextMenu)FindResource("ContextMenu");
                            MenuItem mi = cm.Items[cm.Items.Count - 1] as MenuItem;
                            if (mi != null)
                            {
                                mi.IsEnabled = true;
                            }
                        }
                    }
                }

                // The font combo boxes are updated from the clicked control. The name is checked
                // against timeStamp first, then text, then barCode, and the first match wins.
                if (contentControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                {
                    Grid gridTimeStamp = contentControl.Content as Grid;
                    if (gridTimeStamp != null)
                    {
                        TextBlock textBlock = null;
                        // If the grid holds several TextBlocks, the last one found sets the font
                        // shown.
                        foreach (var item in gridTimeStamp.Children)
                        {
                            if (item is TextBlock)
                            {
                                textBlock = item as TextBlock;
                            }
                        }
                        //当前字号 
                        if (textBlock != null)
                        {
                            cb_FontSize.Text = textBlock.FontSize.ToString();
                            cb_FontFamily.Text = textBlock.FontFamily.ToString();

                        }
                    }
                }
                else if (contentControl.Name.Contains(ControlNameEnum.text.ToString()))
                {
                    Grid gridText = contentControl.Content as Grid;
                    if (gridText != null)
                    {
                        // Only the grid's first child is checked. It may be a QuinTextBox or a
                        // CyvezaLabel, and each holds a named inner TextBox whose font is shown.
                        QuinTextBox tb = gridText.Children[0] as QuinTextBox;
                        if (tb != null)
                        {
                            TextBox qtb = tb.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                            if (qtb != null)
                            {
                                cb_FontFamily.Text = qtb.FontFamily.ToString();
                                cb_FontSize.Text = qtb.FontSize.ToString();
                            }
                        }

                        CyvezaLabel cyvezaLabel = gridText.Children[0] as CyvezaLabel;
                        if (cyvezaLabel != null)
                        {
                            TextBox atb = cyvezaLabel.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                            if (atb != null)
                            {
                                cb_FontFamily.Text = atb.FontFamily.ToString();
                                cb_FontSize.Text = atb.FontSize.ToString();
                            }
                        }
                    }
                }
                else if (contentControl.Name.Contains(ControlNameEnum.barCode.ToString()))
                {
                    // A barcode's font comes from its stored model, not from a visual element.
                    BarCodeModel barModel = contentControl.Tag as BarCodeModel;
                    if (barModel != null)
                    {
                        cb_FontSize.Text = barModel.fontSize.ToString();
                        cb_FontFamily.Text = barModel.fontFamily;
                    }
                }

            }
            // Runs after every click path, so the align buttons always match the final selection
            // count.
            SetAlignIsEnabled();
        }

        /// <summary>
        /// 选中文本 查询当前字号
        /// </summary>
        /// <param name="fontsize"></param>
        private void Set_cb_FontSize(string fontsize)
        {
            // Index 0 is the fallback and is always read at the end, so fsList must not be empty.
            int index = 0;
            // Convert.ToInt32 throws FormatException for text that is not an integer, such as a
            // size with a decimal point.
            int size = Convert.ToInt32(fontsize);
            //fsList 已排序
            for (int i = 0; i < fsList.Count; i++)
            {
                // Each list size is scaled by dpiPara and rounded to an int, then compared with
                // the requested size.
                int s = Convert.ToInt32(fsList[i].fontSize * Global.dpiPara) - size;
                if (s > 0)
                {
                    index = i;
                }
                else
                {
                    // Stops at the first entry whose scaled size is not larger than the request.
                    // An exact match picks that entry; otherwise it picks the entry before it. For
                    // example, scaled sizes 40, 30, 20 and a request of 25 stop at 20 and select
                    // 30. If every entry is larger, the last one is selected.
                    index = (s == 0 || i == 0) ? i : i - 1;
                    break;
                }
            }
            // The combo box shows the entry's fontSizeZH label, not the number that was passed in.
            cb_FontSize.Text = fsList[index].fontSizeZH;
        }

        /// <summary> 
        /// 设置已选中控件  高亮  
        /// </summary>
        private void SetCheckControl()
        {
            Grid gridPrint = GetPrintGrid();
            // Does nothing when no grid is found or when no multi-selection list exists.
            if (gridPrint != null && checkAllList != null)
            {
                foreach (var control in gridPrint.Children)//设置已选中的是有十字线，其余取消十字线并失去焦点
                {
                    if (control is ContentControl)
                    {
                        ContentControl newControl = control as ContentControl;
                        if (newControl != null)
                        {
                            // Only turns selection on for listed names. Controls not in the list
                            // are left in whatever state they already have.
                            if (checkAllList.Contains(newControl.Name))
                            {
                                Selector.SetIsSelected(newControl, true);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 放大图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            //双击 放大图片
            if (e.ClickCount == 2)
            {
                // Double-click only. It cancels dragging and reopens the matching dialog with the
                // current settings.
                isDragDropInEffect = false;
                double angle = 0;
                if (sender is System.Windows.Controls.Image)//放大图片
                {
                    System.Windows.Controls.Image image = (System.Windows.Controls.Image)sender;

                    string oldName = image.Name;

                    // The image name is split on '_'. The first part picks barcode ("bar") or QR
                    // code ("image" followed by the QRCode enum name).
                    string[] strNameType = oldName.Split('_');
                    if (strNameType[0] == "bar")
                    {
                        // A barcode image sits in a Grid inside the ContentControl. Its rotation
                        // is read from that grid's LayoutTransform.
                        Grid gridControl = image.Parent as Grid;
                        if (gridControl != null)
                        {
                            ContentControl contrControl = gridControl.Parent as ContentControl;
                            RotateTransform rtf = gridControl.LayoutTransform as RotateTransform;
                            if (rtf != null)
                            {
                                angle = rtf.Angle;
                            }
                            Grid printGrid = GetPrintGrid();
                            // The position is taken relative to the print grid and becomes
                            // Hlength/Vlength in the model sent back.
                            Point p = contrControl.TranslatePoint(new Point(), printGrid);

                            bool displayText = true;
                            string textAlignMargin = "";
                            string starCode = "";

                            double linewidth = 0;
                            int multiple = 1;
                            // If there is no stored BarCodeModel, the defaults are used: text
                            // shown, empty alignment and start code, line width 0 and multiple 1.
                            BarCodeModel oldBarCodeModel = contrControl.Tag as BarCodeModel;
                            if (oldBarCodeModel != null)
                            {
                                displayText = oldBarCodeModel.DisplayText;
                                textAlignMargin = oldBarCodeModel.textAlign;
                                starCode = oldBarCodeModel.StarCode;
                                linewidth = oldBarCodeModel.PointWidth;
                                multiple = oldBarCodeModel.Multiple;
                            }

                            string barCodeText = "";

                            // The text of the last TextBlock is used. A TextPropertyModel in its
                            // Tag replaces that with the model's barCodeText.
                            foreach (var item in gridControl.Children)
                            {
                                if (item is TextBlock)
                                {
                                    TextBlock tb = item as TextBlock;
                                    if (tb != null)
                                    {
                                        barCodeText = tb.Text;
                                        if (tb.Tag != null)
                                        {
                                            TextPropertyModel textProp = tb.Tag as TextPropertyModel;
                                            if (textProp != null)
                                            {
                                                barCodeText = textProp.barCodeText;
                                            }
                                        }
                                    }
                                }
                            }
                            string colName = "";
                            // The inner grid's Tag holds the bound data column name, if any.
                            if (gridControl.Tag != null)
                            {
                                colName = gridControl.Tag.ToString();
                            }
                            // Name parts 1 and 2 are parsed as integer bar type and width, so a
                            // barcode image name must carry numbers there or Convert.ToInt32
                            // throws. IsAgain and ControlName tell the handler to redraw this
                            // control instead of adding a new one.
                            BarCodeModel barCodeModel = new BarCodeModel()
                            {
                                BarType = Convert.ToInt32(strNameType[1]),
                                BarWidth = Convert.ToInt32(strNameType[2]),
                                DisplayText = displayText,
                                textAlign = textAlignMargin,
                                StarCode = starCode,
                                Content = barCodeText,
                                IsAgain = true,
                                PreImageName = oldName,
                                Hlength = p.X,
                                Vlength = p.Y,
                                Wlength = contrControl.ActualWidth,
                                Elength = contrControl.ActualHeight,
                                IsSaveSize = true,
                                Rotate = angle,
                                colName = colName,
                                dBlank = dBlankPX,
                                paperMargin = PaperMargin,
                                isHorizontal = isHorizontal,
                                PointWidth = linewidth,
                                Multiple = multiple,
                                ControlName = contrControl.Name
                            };

                            // The model is passed to the constructor so the dialog opens filled
                            // in. Its result goes to the same handler used for new barcodes.
                            BarCodeWindow2 barCode2wnd = new BarCodeWindow2(barCodeModel);
                            barCode2wnd.Owner = this;
                            barCode2wnd.ShowInTaskbar = false;
                            barCode2wnd.TransfEvent += BarCodeWindow_TransfEvent;
                            barCode2wnd.ShowDialog();
                        }

                    }
                    else if (strNameType[0] == "image" && strNameType.Length > 1 && strNameType[1] == ControlNameEnum.QRCode.ToString())
                    {
                        // A QR image is the direct content of its ContentControl, and its own
                        // LayoutTransform holds the rotation.
                        ContentControl contrControl = image.Parent as ContentControl;
                        RotateTransform rtf = image.LayoutTransform as RotateTransform;
                        if (rtf != null)
                        {
                            angle = rtf.Angle;
                        }
                        // The image Tag has the form BarType_CheckType, with _colName added when
                        // the code is bound to a column. This matches the Tag GetQRCode writes.
                        string[] barCode_CheckType = image.Tag.ToString().Split('_');
                        string colName = "";
                        if (barCode_CheckType.Length >= 3)//数据列属性名称
                        {
                            colName = barCode_CheckType[2];
                        }
                        Grid printGrid = GetPrintGrid();
                        Point p = contrControl.TranslatePoint(new Point(), printGrid);
                        QRCodeModel oldQRCode = contrControl.Tag as QRCodeModel;
                        // Settings come from the stored QRCodeModel when there is one. Otherwise
                        // they are parsed from the image Tag and the control's Tag text.
                        QRCodeModel qrCodeModel = new QRCodeModel()
                        {
                            IsAgain = true,
                            PreImageName = oldName,
                            Content = oldQRCode != null ? oldQRCode.Content : contrControl.Tag.ToString(),
                            FilePath = image.Tag.ToString(),
                            Hlength = p.X,
                            Vlength = p.Y,
                            Wlength = contrControl.ActualWidth,
                            Elength = contrControl.ActualHeight,
                            IsSaveSize = true,
                            Rotate = angle,
                            dBlank = dBlankPX,
                            paperMargin = PaperMargin,
                            isHorizontal = isHorizontal,
                            BarType = oldQRCode != null ? oldQRCode.BarType : barCode_CheckType[0],
                            CheckType = oldQRCode != null ? oldQRCode.CheckType : barCode_CheckType[1],
                            colName = oldQRCode != null ? oldQRCode.colName : colName,
                            ControlName = contrControl.Name
                        };

                        // Reopens the QR dialog with IsAgain set, so QRCodeWindow_TransfEvent will
                        // redraw the existing control.
                        QRCodeWindow qRCodeWindow = new QRCodeWindow(qrCodeModel);
                        qRCodeWindow.Owner = this;
                        qRCodeWindow.ShowInTaskbar = false;
                        qRCodeWindow.TransfEvent += QRCodeWindow_TransfEvent;
                        qRCodeWindow.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// 二维码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_QRcode_Click(object sender, RoutedEventArgs e)
        {
            // As with barcodes, a selected tab is required because the code goes on its print
            // grid.
            UCTabItemWithClose tabItmeSel = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (tabItmeSel == null)
            {
                return;
            }
            QRCodeWindow qRCodeWindow = new QRCodeWindow();
            qRCodeWindow.Owner = this;
            qRCodeWindow.ShowInTaskbar = false;
            qRCodeWindow.TransfEvent += QRCodeWindow_TransfEvent;
            qRCodeWindow.ShowDialog();
        }
        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="qRCodeModel"></param>
        private void QRCodeWindow_TransfEvent(QRCodeModel qRCodeModel)
        {
            if (qRCodeModel != null)
            {
                // Clears isColName so a new code can be bound to a column. GetQRCode sets it back
                // to true if the content cannot be encoded.
                qRCodeModel.isColName = false;
                GetQRCode(qRCodeModel);
            }
        }


        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="qRCodeModel"></param>
        private void GetQRCode(QRCodeModel qRCodeModel)
        {
            if (qRCodeModel != null)
            {
                Global.isEdit = true;
                bool isInvalidCode = false;
                CreateQRCodeHelper createQRCodeHelper = new CreateQRCodeHelper();
                // Always builds the image at 120×120; the image is stretched to the control's size
                // when shown. A null result means the content could not be encoded.
                ImageSource imageSource = createQRCodeHelper.Create2DCode(qRCodeModel.Content, qRCodeModel.BarType, qRCodeModel.CheckType, 120, 120);
                if (imageSource == null)//报错 显示 用户
                {
                    // Falls back to a bundled placeholder image loaded by pack URI, so the user
                    // sees that the code is invalid instead of an empty control.
                    BitmapImage bimage = new BitmapImage();
                    //开始初始化
                    bimage.BeginInit();
                    //指定URI位置，图像是解决方案下的Images目录下面
                    bimage.UriSource = new Uri("pack://application:,,,/Image/invalid.png");
                    //完成初始化
                    bimage.EndInit();

                    imageSource = bimage;
                    // Marking isColName true on failure keeps an invalid new code out of the
                    // data-binding dictionary below.
                    qRCodeModel.isColName = true;
                    isInvalidCode = true;
                }

                Grid printGrid = GetPrintGrid();
                string strTime = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                //之前添加过的 重绘
                if (qRCodeModel.IsAgain)
                {
                    double oldPointx = 0;
                    double oldPointy = 0;
                    double oldControlWidth = 0;
                    double oldControlHeigth = 0;
                    double oldRotate = 0;
                    // Redraw path: the control is found by the name carried in the model. If it is
                    // not found, the new image is dropped and no undo entry is recorded.
                    ContentControl contrControl = printGrid.FindName(qRCodeModel.ControlName) as ContentControl;
                    if (contrControl != null)
                    {
                        contrControl.Tag = qRCodeModel;
                        // The content is cast to Image without a check, which holds for controls
                        // created by the add branch below.
                        System.Windows.Controls.Image image = contrControl.Content as System.Windows.Controls.Image;

                        // The old angle is read before the transform is replaced, so undo can
                        // restore it.
                        RotateTransform rtf = image.LayoutTransform as RotateTransform;
                        if (rtf != null)
                        {
                            oldRotate = rtf.Angle;
                        }
                        image.Source = imageSource;

                        //旋转
                        RotateTransform rotat = new RotateTransform(qRCodeModel.Rotate);
                        // The rotation goes on the image itself as a LayoutTransform, which is
                        // where the double-click handler reads it back.
                        image.LayoutTransform = rotat;

                        if (importDic != null)//有绑定数据
                        {
                            // The old entry is removed before the new one is added, because
                            // Dictionary.Add throws on a key that already exists.
                            importDic.Remove(qRCodeModel.ControlName);
                            importDic.Add(contrControl.Name, qRCodeModel.colName);
                        }
                        oldPointx = qRCodeModel.Hlength - contrControl.Margin.Left;
                        oldPointy = qRCodeModel.Vlength - contrControl.Margin.Top;
                        // The position from the dialog is applied only when there is no bound
                        // data.
                        if (importDic == null)
                        {
                            if (isHorizontal)
                            {
                                contrControl.Margin = new Thickness(qRCodeModel.Hlength, qRCodeModel.Vlength, contrControl.Margin.Right, contrControl.Margin.Bottom);
                            }
                            else
                            {
                                contrControl.Margin = new Thickness(qRCodeModel.Hlength, qRCodeModel.Vlength, contrControl.Margin.Right, contrControl.Margin.Bottom);
                            }
                        }
                        // As with shapes, position and size changes are stored as new minus
                        // current so undo can reverse them.
                        oldControlWidth = qRCodeModel.Wlength - contrControl.Width;
                        oldControlHeigth = qRCodeModel.Elength - contrControl.Height;
                        contrControl.Height = qRCodeModel.Elength;
                        contrControl.Width = qRCodeModel.Wlength;
                        // The undo entry is keyed on the image rather than the ContentControl and
                        // stores the position, size and rotation deltas.
                        CommandStack.AddUndo(image, CommandTypes.EditImageProperty,
                            oldPointx, oldPointy, oldControlWidth, oldControlHeigth, oldRotate,
                            qRCodeModel.Rotate
                            );
                    }
                }
                else//新增
                {
                    //清除以选
                    GetClearSelect(printGrid, false);

                    // The new code is a square based on the print grid's height in horizontal
                    // layout and on its width otherwise. The 4 units taken off match the 2-unit
                    // margin on each side.
                    double controlWidthHeight = 0;
                    if (isHorizontal)
                    {
                        controlWidthHeight = printGrid.ActualHeight;
                    }
                    else
                    {
                        controlWidthHeight = printGrid.ActualWidth;
                    }

                    //指定名字，创建二维码控件
                    ContentControl contrQRCode = new ContentControl()
                    {
                        Width = controlWidthHeight - 4,
                        Height = controlWidthHeight - 4,
                        Name = "cc_" + ControlNameEnum.QRCode + "_" + strTime,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(2)
                    };

                    Style styleQRCode = (Style)FindResource("DesignerItemStyle");

                    contrQRCode.Style = styleQRCode;

                    contrQRCode.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                    contrQRCode.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;

                    //记录数据

                    contrQRCode.Tag = qRCodeModel;

                    // Thermal printers replace that with a fixed 15×dpiPara square, the same as
                    // new shapes.
                    if (Global.printerInfoModel.supportHeatSensitive)//热敏
                    {
                        contrQRCode.Width = 15 * Global.dpiPara;
                        contrQRCode.Height = 15 * Global.dpiPara;
                    }

                    //控件绝对位置

                    contrQRCode.Margin = new Thickness(contrQRCode.Margin.Left, contrQRCode.Margin.Top, -(maxContrSize - contrQRCode.Margin.Left - contrQRCode.Width), -(maxContrSize - contrQRCode.Margin.Top - contrQRCode.Height));

                    System.Windows.Controls.Image imageQRCode = new System.Windows.Controls.Image()
                    {
                        Name = "image_" + ControlNameEnum.QRCode + "_" + strTime,
                        Stretch = Stretch.Fill,

                    };
                    imageQRCode.Source = imageSource;
                    // Writes the BarType_CheckType tag that the double-click handler splits to
                    // rebuild the model.
                    imageQRCode.Tag = qRCodeModel.BarType + "_" + qRCodeModel.CheckType;

                    //条形码点击事件 放大
                    imageQRCode.MouseLeftButtonDown += Image_MouseLeftButtonDown;

                    imageQRCode.PreviewMouseRightButtonDown += Image_PreviewMouseRightButtonDown;

                    imageQRCode.ContextMenu = (ContextMenu)FindResource("ContextMenu");
                    contrQRCode.Content = imageQRCode;

                    printGrid.Children.Add(contrQRCode);

                    // The container is registered on the print grid so the redraw path can find it
                    // by name. The image is registered through the container.
                    printGrid.RegisterName(contrQRCode.Name, contrQRCode);
                    contrQRCode.RegisterName(imageQRCode.Name, imageQRCode);

                    //数据绑定显示条码名称
                    if (!qRCodeModel.isColName)
                    {
                        if (importDic != null)
                        {
                            importDic.Add(contrQRCode.Name, qRCodeModel.colName);
                            imageQRCode.Tag += "_" + qRCodeModel.colName;
                        }
                    }
                    // The new code becomes the last clicked control and is selected. checkAllList
                    // is not changed here, unlike in the shape path.
                    checkControlName = contrQRCode.Name;

                    Selector.SetIsSelected(contrQRCode, true);
                    SetAlignIsEnabled();
                    // Records the addition for undo and re-applies drag handling to the new
                    // control.
                    CommandStack.AddUndo(contrQRCode, CommandTypes.Add);
                    SetDrag();
                }
            }
        }

        /// <summary>
        /// 时间戳
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_TimeStamp_Click(object sender, RoutedEventArgs e)
        {
            // The time-stamp dialog also needs a selected tab, because its result goes on that
            // tab's print grid.
            UCTabItemWithClose tabItmeSel = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (tabItmeSel == null)
            {
                return;
            }
            TimeStampWindow timeStampWindow = new TimeStampWindow();
            timeStampWindow.Owner = this;
            timeStampWindow.ShowInTaskbar = false;
            // TimeWindow_TransfEvent receives the dialog's result. It is attached before the
            // blocking ShowDialog call, the same as the other dialogs.
            timeStampWindow.TransfEvent += TimeWindow_TransfEvent;
            timeStampWindow.ShowDialog();
        }
    }
}
