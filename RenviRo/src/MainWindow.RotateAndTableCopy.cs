/*
 * Rotates the selected design elements in the active tab, handles copy and cut from a context
 * menu, and writes a table element as JSON for the clipboard. SetRotate resolves each name in
 * checkAllList through the grid from GetPrintGrid. It walks from the selected element to the part
 * to turn and its ContentControl wrapper, sets a LayoutTransform, adjusts the wrapper's size, and
 * pushes all angle changes as one undo command on CommandStack. tab_Cut_Click runs tab_Copy_Click
 * and then, for whole-element cuts, btn_Delete_Click. tab_Copy_Click either cuts or copies text in
 * a focused inner text box or passes the element's wrapper to GetCopy. GetTableCopy wraps
 * GetControlToJson's output in a content array for the clipboard, while GetTableControlToJson
 * writes a table's location, cells, text formatting and style.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using TorveRex;
using RenviRo.UserControlDemo;
using TabControlWithClose;

namespace RenviRo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region  Rotated
        /// <summary>
        /// Rotate the selected controls to the given angle
        /// </summary>
        /// <param name="cRotate"></param>
        private void SetRotate(double cRotate)
        {
            // Nothing happens when no elements are selected. Otherwise one Rotate undo entry is
            // pushed at the end, even if every item was skipped, and in that case its list is
            // empty.
            if (checkAllList != null && checkAllList.Count > 0)
            {
                // oldRotate is reset to 0 for each item, so an element with no RotateTransform is
                // recorded as turned from 0.
                double oldRotate = 0;
                FrameworkElement item = null;
                // Selected names are looked up in the name scope of the active tab's print grid. A
                // name not found there is skipped without a record.
                Grid PrintGrid = GetPrintGrid();
                // Holds one old/new angle pair for each element that really changes, so a single
                // undo turns the whole selection back.
                List<RedoCommandInfoModel> Rotatelist = new List<RedoCommandInfoModel>();
                foreach (string controlName in checkAllList)
                {
                    oldRotate = 0;
                    item = PrintGrid.FindName(controlName) as FrameworkElement;
                    if (item != null)
                    {
                        // Branches are tried in order by substring match on the element name, so a
                        // name containing several keys takes the first branch that matches. Names
                        // matching none of them fall through to the generic branch at the end.
                        if (item.Name.Contains(ControlNameEnum.text.ToString()))
                        {
                            // A text element may be selected as its inner text box or label, as
                            // the Grid holding it, or as the outer ContentControl. Each case is
                            // walked to that Grid so the code below works the same way for all of
                            // them.
                            ContentControl Element = null;
                            Grid g = null;
                            QuinTextBox qt = null;
                            CyvezaLabel ql = null;
                            if (item is QuinTextBox)
                            {
                                qt = item as QuinTextBox;
                                if (qt != null)
                                {
                                    g = qt.Parent as Grid;
                                }
                            }
                            else if (item is Grid)
                            {
                                g = item as Grid;
                            }
                            else if (item is ContentControl)
                            {
                                Element = item as ContentControl;
                                if (Element != null)
                                {
                                    g = Element.Content as Grid;
                                }
                            }
                            else if (item is CyvezaLabel)
                            {
                                ql = item as CyvezaLabel;
                                if (ql != null)
                                {
                                    g = ql.Parent as Grid;
                                }
                            }

                            // Once the Grid is known, the wrapper and the inner control are
                            // derived again from it: the wrapper is the Grid's ContentControl
                            // parent and the inner control is its first child, whichever form was
                            // selected.
                            if (g != null)
                            {
                                Element = g.Parent as ContentControl;
                                qt = g.Children[0] as QuinTextBox;
                                ql = g.Children[0] as CyvezaLabel;
                            }

                            if (Element != null)
                            {
                                // The wrapper is resized here, before the same-angle check below,
                                // so the size change applies even when the element is then
                                // skipped.
                                if ( cRotate == 0 || cRotate == 180)
                                {
                                    if (!double.IsNaN(Element.Height))
                                    {
                                        // Example for 0 or 180 with a fixed Height: a wrapper 100
                                        // wide and 30 high becomes 30 wide. A text box wrapper
                                        // then gets automatic height, while a label wrapper gets
                                        // height 100, a full swap.
                                        var h = Element.Width;
                                        Element.Width = Element.Height;
                                        if (qt != null)
                                        {
                                            Element.Height = double.NaN;
                                        }
                                        if (ql != null)
                                        {
                                            Element.Height = h;
                                        }
                                    }
                                }
                                else if (cRotate == 90 || cRotate == 270)
                                {
                                    if (!double.IsNaN(Element.Width))
                                    {
                                        // Mirror case for 90 or 270 with a fixed Width: Width 100
                                        // and Height 30 give Height 100. A text box wrapper then
                                        // gets automatic width, while a label wrapper gets width
                                        // 30.
                                        var w = Element.Height;
                                        Element.Height = Element.Width;
                                        if (qt != null)
                                        {
                                            Element.Width = double.NaN;
                                        }
                                        if (ql != null)
                                        {
                                            Element.Width = w;
                                        }
                                    }
                                }
                            }

                            // The angle is set as a LayoutTransform rather than a RenderTransform,
                            // so layout measures the turned element and its parent makes room for
                            // the rotated size.
                            RotateTransform renderTransform = null;
                            if (qt != null)
                            {
                                renderTransform = qt.LayoutTransform as RotateTransform;
                                if (renderTransform != null)
                                {
                                    oldRotate = renderTransform.Angle;
                                    // The current angle is cut to an int before it is compared
                                    // with the target. 90.0 matches 90 and the element is skipped
                                    // without an undo record, but 89.6 becomes 89 and the element
                                    // is turned again.
                                    if ((int)oldRotate == cRotate)
                                        continue;
                                }
                                // A new RotateTransform replaces any earlier one instead of
                                // changing its Angle.
                                RotateTransform rotateTransform = new RotateTransform(cRotate);
                                qt.LayoutTransform = rotateTransform;
                            }
                            if (ql != null)
                            {
                                renderTransform = ql.LayoutTransform as RotateTransform;
                                if (renderTransform != null)
                                {
                                    oldRotate = renderTransform.Angle;
                                    if ((int)oldRotate == cRotate)
                                        continue;
                                }
                                RotateTransform rotateTransform = new RotateTransform(cRotate);
                                ql.LayoutTransform = rotateTransform;
                            }
                            // The record keys the element by its wrapper's name.
                            RedoCommandInfoModel Rotateinfo = new RedoCommandInfoModel();
                            Rotateinfo.ControlName = Element.Name;
                            Rotateinfo.OldRotate = oldRotate;
                            Rotateinfo.NewRotate = cRotate;
                            Rotatelist.Add(Rotateinfo);
                        }
                        else if (item.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                        {
                            // A timestamp is resolved like a text element: from its TextBlock, its
                            // Grid or the ContentControl down to the Grid, then back up to the
                            // wrapper and to the TextBlock as the Grid's first child.
                            ContentControl Element = null;
                            Grid g = null;
                            TextBlock textBlock = null;
                            if (item is TextBlock)
                            {
                                textBlock = item as TextBlock;
                                if (textBlock != null)
                                {
                                    g = textBlock.Parent as Grid;
                                }
                            }
                            else if (item is Grid)
                            {
                                g = item as Grid;
                            }
                            else if (item is ContentControl)
                            {
                                Element = item as ContentControl;
                                g = Element.Content as Grid;
                            }

                            if (g != null)
                            {
                                Element = g.Parent as ContentControl;
                                textBlock = g.Children[0] as TextBlock;
                            }
                            if (Element != null)
                            {
                                // Unlike a text label, a timestamp wrapper always goes to
                                // automatic size on the axis it frees. At 0 or 180 a fixed Height
                                // becomes the Width and Height goes automatic. At 90 or 270 a
                                // fixed Width becomes the Height and Width goes automatic.
                                if (cRotate == 0 || cRotate == 180)
                                {
                                    if (!double.IsNaN(Element.Height))
                                    {
                                        Element.Width = Element.Height;
                                        Element.Height = double.NaN;
                                    }
                                }
                                else if (cRotate == 90 || cRotate == 270)
                                {
                                    if (!double.IsNaN(Element.Width))
                                    {
                                        Element.Height = Element.Width;
                                        Element.Width = double.NaN;
                                    }
                                }
                            }
                            // The TextBlock is used here without a null check, so this branch
                            // expects the resolved Grid's first child to be a TextBlock.
                            RotateTransform renderTransform = textBlock.LayoutTransform as RotateTransform;
                            if (renderTransform != null)
                            {
                                oldRotate = renderTransform.Angle;
                                if ((int)oldRotate == cRotate)
                                    continue;
                            }
                            RotateTransform rotateTransform = new RotateTransform(cRotate);
                            textBlock.LayoutTransform = rotateTransform;

                            RedoCommandInfoModel Rotateinfo = new RedoCommandInfoModel();
                            Rotateinfo.ControlName = Element.Name;
                            Rotateinfo.OldRotate = oldRotate;
                            Rotateinfo.NewRotate = cRotate;
                            Rotatelist.Add(Rotateinfo);
                        }
                        else if (item.Name.Contains(ControlNameEnum.barCode.ToString()))
                        {
                            // A barcode may be selected as its caption TextBlock, its Image, their
                            // Grid or the wrapper. The transform is set on the Grid, so the image
                            // and the caption turn together.
                            ContentControl Element = null;
                            Grid g = null;
                            TextBlock txt = null;
                            Image img = null;
                            if (item is TextBlock)
                            {
                                txt = item as TextBlock;
                                if (txt != null)
                                {
                                    g = txt.Parent as Grid;
                                }
                            }
                            else if (item is Image)
                            {
                                img = item as Image;
                                if (img != null)
                                {
                                    g = img.Parent as Grid;
                                }
                            }
                            else if (item is Grid)
                            {
                                g = item as Grid;
                            }
                            else if (item is ContentControl)
                            {
                                Element = item as ContentControl;
                                g = Element.Content as Grid;
                            }
                            if (g != null)
                            {
                                Element = g.Parent as ContentControl;
                                RotateTransform renderTransform = g.LayoutTransform as RotateTransform;
                                if (renderTransform != null)
                                {
                                    oldRotate = renderTransform.Angle;
                                    if ((int)oldRotate == cRotate)
                                        continue;
                                }
                                RotateTransform rotateTransform = new RotateTransform(cRotate);
                                g.LayoutTransform = rotateTransform;
                            }
                            if (Element != null)
                            {
                                // The wrapper is resized only when the turn crosses between the
                                // horizontal pair (0, 180) and the vertical pair (90, 270). Going
                                // from 0 to 90 with an actual size of 200 by 50 sets Height 200
                                // and Width 50, while going from 90 to 270 leaves it as it is.
                                // ActualWidth and ActualHeight still hold the last layout pass,
                                // taken before the new transform was measured.
                                int IOldRotate = (int)oldRotate;
                                if (cRotate == 0 || cRotate == 180)
                                {
                                    if (IOldRotate == 90 || IOldRotate == 270)
                                    {
                                        Element.Height = Element.ActualWidth;
                                        Element.Width = Element.ActualHeight;
                                    }
                                }
                                else if (cRotate == 90 || cRotate == 270)
                                {
                                    if (IOldRotate == 0 || IOldRotate == 180)
                                    {
                                        Element.Height = Element.ActualWidth;
                                        Element.Width = Element.ActualHeight;
                                    }
                                }
                            }
                            RedoCommandInfoModel Rotateinfo = new RedoCommandInfoModel();
                            Rotateinfo.ControlName = Element.Name;
                            Rotateinfo.OldRotate = oldRotate;
                            Rotateinfo.NewRotate = cRotate;
                            Rotatelist.Add(Rotateinfo);
                        }
                        else if (item.Name.Contains(ControlNameEnum.shape.ToString()) || item.Name.Contains(ControlNameEnum.line.ToString()))
                        {
                            // Shapes and lines turn their Grid. A selected Ellipse climbs to its
                            // parent Grid.
                            Grid g = null;
                            ContentControl Element = null;
                            if (item is Grid)
                            {
                                g = item as Grid;
                            }
                            else if (item is System.Windows.Shapes.Ellipse)
                            {
                                g = item.Parent as Grid;
                            }
                            else if (item is ContentControl)
                            {
                                Element = item as ContentControl;
                                g = Element.Content as Grid;
                            }
                            if (g != null)
                            {
                                RotateTransform renderTransform = g.LayoutTransform as RotateTransform;
                                if (renderTransform != null)
                                {
                                    oldRotate = renderTransform.Angle;
                                    if ((int)oldRotate == cRotate)
                                        continue;
                                }
                                RotateTransform rotateTransform = new RotateTransform(cRotate);
                                g.LayoutTransform = rotateTransform;
                                // The wrapper is taken from the Grid's parent after the transform
                                // is set, so a wrapper that was selected directly is replaced by
                                // the Grid's real parent.
                                Element = g.Parent as ContentControl;
                                if (Element != null)
                                {
                                    int IOldRotate = (int)oldRotate;
                                    if (cRotate == 0 || cRotate == 180)
                                    {
                                        if (IOldRotate == 90 || IOldRotate == 270)
                                        {
                                            Element.Height = Element.ActualWidth;
                                            Element.Width = Element.ActualHeight;
                                        }
                                    }
                                    else if (cRotate == 90 || cRotate == 270)
                                    {
                                        if (IOldRotate == 0 || IOldRotate == 180)
                                        {
                                            Element.Height = Element.ActualWidth;
                                            Element.Width = Element.ActualHeight;
                                        }
                                    }
                                }
                                RedoCommandInfoModel Rotateinfo = new RedoCommandInfoModel();
                                Rotateinfo.ControlName = Element.Name;
                                Rotateinfo.OldRotate = oldRotate;
                                Rotateinfo.NewRotate = cRotate;
                                Rotatelist.Add(Rotateinfo);
                            }
                        }
                        else if (item.Name.Contains(ControlNameEnum.table.ToString()))
                        {
                            // A table cell's QuinTextBox sits two Grid levels below the wrapper.
                            // The walk therefore goes from the box to its Grid, then to that
                            // Grid's parent Grid, which is the one that carries the rotation.
                            ContentControl Element = null;
                            Grid g = null;
                            if (item is QuinTextBox)
                            {
                                QuinTextBox qt = item as QuinTextBox;
                                if (qt != null)
                                {
                                    Grid g1 = qt.Parent as Grid;
                                    if (g1 != null)
                                    {
                                        g = g1.Parent as Grid;
                                    }
                                }
                            }
                            else if (item is Grid)
                            {
                                g = item as Grid;
                            }
                            else if (item is ContentControl)
                            {
                                Element = item as ContentControl;
                                if (Element != null)
                                {
                                    g = Element.Content as Grid;
                                }
                            }

                            if (g != null)
                            {
                                Element = g.Parent as ContentControl;
                                // A table is turned and recorded only when its Grid sits directly
                                // in a ContentControl. Otherwise this item is left unchanged.
                                if (Element != null)
                                {
                                    RotateTransform renderTransform = g.LayoutTransform as RotateTransform;
                                    if (renderTransform != null)
                                    {
                                        oldRotate = renderTransform.Angle;
                                        if ((int)oldRotate == cRotate)
                                            continue;
                                    }
                                    RotateTransform rotateTransform = new RotateTransform(cRotate);
                                    g.LayoutTransform = rotateTransform;
                                    int IOldRotate = (int)oldRotate;
                                    if (cRotate == 0 || cRotate == 180)
                                    {
                                        if (IOldRotate == 90 || IOldRotate == 270)
                                        {
                                            Element.Height = Element.ActualWidth;
                                            Element.Width = Element.ActualHeight;
                                        }
                                    }
                                    else if (cRotate == 90 || cRotate == 270)
                                    {
                                        if (IOldRotate == 0 || IOldRotate == 180)
                                        {
                                            Element.Height = Element.ActualWidth;
                                            Element.Width = Element.ActualHeight;
                                        }
                                    }
                                    RedoCommandInfoModel Rotateinfo = new RedoCommandInfoModel();
                                    Rotateinfo.ControlName = Element.Name;
                                    Rotateinfo.OldRotate = oldRotate;
                                    Rotateinfo.NewRotate = cRotate;
                                    Rotatelist.Add(Rotateinfo);
                                }
                            }
                        }
                        else
                        {
                            // Any other kind turns the wrapper's content. When the selected
                            // element is not a ContentControl, the element itself is turned and
                            // its parent is used as the wrapper.
                            ContentControl Element = null;
                            FrameworkElement g = null;
                            if (item is ContentControl)
                            {
                                Element = item as ContentControl;
                                g = Element.Content as FrameworkElement;
                            }
                            else
                            {
                                g = item;
                                Element = item.Parent as ContentControl;
                            }
                            if (g != null)
                            {
                                RotateTransform renderTransform = g.LayoutTransform as RotateTransform;
                                if (renderTransform != null)
                                {
                                    oldRotate = renderTransform.Angle;
                                    if ((int)oldRotate == cRotate)
                                        continue;
                                }
                                RotateTransform rotateTransform = new RotateTransform(cRotate);
                                g.LayoutTransform = rotateTransform;
                                if (Element != null)
                                {
                                    int IOldRotate = (int)oldRotate;
                                    if (cRotate == 0 || cRotate == 180)
                                    {
                                        if (IOldRotate == 90 || IOldRotate == 270)
                                        {
                                            Element.Height = Element.ActualWidth;
                                            Element.Width = Element.ActualHeight;
                                        }
                                    }
                                    else if (cRotate == 90 || cRotate == 270)
                                    {
                                        if (IOldRotate == 0 || IOldRotate == 180)
                                        {
                                            Element.Height = Element.ActualWidth;
                                            Element.Width = Element.ActualHeight;
                                        }
                                    }
                                }
                                RedoCommandInfoModel Rotateinfo = new RedoCommandInfoModel();
                                Rotateinfo.ControlName = Element.Name;
                                Rotateinfo.OldRotate = oldRotate;
                                Rotateinfo.NewRotate = cRotate;
                                Rotatelist.Add(Rotateinfo);
                            }
                        }
                    }
                }
                // Pushes all collected pairs as one Rotate command, passing null as the first
                // argument.
                CommandStack.AddUndo(null, CommandTypes.Rotate, Rotatelist);
            }
        }
        #endregion
        #region Copy/Paste/Cut
        /// <summary>
        ///Get the preview container of the current tab
        /// </summary>
        /// <returns></returns>
        private Grid GetPrintGrid()
        {
            // Walks a fixed structure in the selected tab. It goes from the tab item's UC_AddLable
            // content Grid to its first child Grid, then that Grid's first child ScrollViewer,
            // then the ScrollViewer's content Grid, and searches two further Grid levels below
            // that. It returns null when there is no tab control, no selected tab, or no match.
            // The direct casts expect exactly this shape, so a tab laid out differently makes them
            // fail.
            if (tabControl_1 != null)
            {
                UCTabItemWithClose ti = (UCTabItemWithClose)tabControl_1.SelectedItem;
                if (ti != null)
                {
                    UC_AddLable tabUC = (UC_AddLable)ti.Content;
                    Grid grid = tabUC.Content as Grid;
                    Grid scrollgrid = grid.Children[0] as Grid;
                    ScrollViewer scroll = scrollgrid.Children[0] as ScrollViewer;
                    Grid printGrid = scroll.Content as Grid;
                    foreach (UIElement element in printGrid.Children)
                    {
                        if (element is Grid)
                        {
                            Grid leftPrintGrid = (Grid)element;
                            // This foreach casts each child to Grid, so every child of this panel
                            // has to be a Grid.
                            foreach (Grid PrintGrid1 in leftPrintGrid.Children)
                            {
                                if (PrintGrid1 != null)
                                {
                                    foreach (UIElement child in PrintGrid1.Children)
                                    {
                                        if (child != null && child is Grid)
                                        {
                                            Grid parentGrid = (Grid)child;
                                            // The result is the first Grid found at the deepest
                                            // level, scanning children in order. Page grids and
                                            // their children that hold no such Grid are passed
                                            // over.
                                            foreach (UIElement child1 in parentGrid.Children)
                                            {
                                                if (child1 != null && child1 is Grid)
                                                {
                                                    return (Grid)child1;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Get the print preview container of the current tab
        /// </summary>
        /// <returns></returns>
        private Grid GetPrintPreviewGrid()
        {
            // Follows the same path as GetPrintGrid but stops two levels higher, returning the
            // first non-null child of the first Grid under the scroll content. GetPrintGrid
            // searches inside grids at this level.
            if (tabControl_1 != null)
            {
                UCTabItemWithClose ti = (UCTabItemWithClose)tabControl_1.SelectedItem;
                if (ti != null)
                {
                    UC_AddLable tabUC = (UC_AddLable)ti.Content;
                    Grid grid = tabUC.Content as Grid;
                    Grid scrollgrid = grid.Children[0] as Grid;
                    ScrollViewer scroll = scrollgrid.Children[0] as ScrollViewer;
                    Grid printGrid = scroll.Content as Grid;
                    foreach (UIElement element in printGrid.Children)
                    {
                        if (element is Grid)
                        {
                            Grid leftPrintGrid = (Grid)element;
                            foreach (Grid PrintGrid1 in leftPrintGrid.Children)
                            {
                                if (PrintGrid1 != null)
                                {
                                    return PrintGrid1;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// cut
        /// </summary>
        private void tab_Cut_Click(object sender, RoutedEventArgs e)
        {
            // The target is the element the context menu was opened on, read through the clicked
            // MenuItem's parent ContextMenu. The handler expects to be raised by a MenuItem placed
            // directly in a ContextMenu.
            UIElement element = ((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget;
            if (element is QuinTextBox)
            {
                // Starts as a whole-element cut: the element is copied and then deleted.
                bool isDelete = true;//failed to cut text, continue to delete the label
                QuinTextBox quinTextBox = element as QuinTextBox;
                if (quinTextBox != null)
                {
                    TextBox rtb = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                    // When the inner text box named by CustomNameEnum.CustomTextBox has focus,
                    // only the text is cut. tab_Copy_Click receives this same menu item,
                    // recognises the cut header and calls Cut on the text box, so the element
                    // stays in place.
                    if (rtb != null && rtb.IsFocused)
                    {
                        isDelete = false;
                    }
                }
                if (isDelete)
                {
                    tab_Copy_Click(sender, e);
                    btn_Delete_Click(sender, e);
                }
                else
                {
                    tab_Copy_Click(sender, e);
                }
            }
            else if (element is Grid)
            {
                // A Grid target is always cut as a whole element. Targets of any other type do
                // nothing.
                tab_Copy_Click(sender, e);
                btn_Delete_Click(sender, e);
            }
        }
        /// <summary>
        ///copy
        /// </summary>
        private void tab_Copy_Click(object sender, RoutedEventArgs e)
        {
            // Every copy clears isDragDropInEffect, including cuts routed here from tab_Cut_Click.
            isDragDropInEffect = false;
            UIElement element = ((e.Source as MenuItem).Parent as ContextMenu).PlacementTarget;
            if (element is QuinTextBox)
            {
                QuinTextBox quinTextBox = element as QuinTextBox;
                TextBox rtb = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                if (quinTextBox != null)
                {
                    bool isCut = false;
                    MenuItem menuItem = e.Source as MenuItem;
                    if (menuItem != null)
                    {
                        ContextMenu contextMenu = menuItem.Parent as ContextMenu;
                        if (contextMenu != null)
                        {
                            // Cut or copy is decided by comparing the menu header with the str_Cut
                            // resource text, so one handler serves both menu items. Any header
                            // that differs from that text is treated as copy.
                            if (menuItem.Header.ToString().Equals(Application.Current.FindResource("str_Cut").ToString()))
                            {
                                isCut = true;
                            }
                            else
                            {
                                // isClose is set to false only on the copy path.
                                isClose = false;
                            }
                        }
                    }
                    // Text is copied or cut only when this box's name equals checkRichTextBoxName
                    // and its inner text box has focus. The handler then returns without copying
                    // the whole element.
                    if (checkRichTextBoxName == quinTextBox.Name && rtb.IsFocused)
                    {
                        if (isCut)
                            rtb.Cut();
                        else
                            rtb.Copy();
                        return;
                    }
                }
                // Otherwise the whole element is copied. The QuinTextBox sits two Grid levels
                // below its ContentControl wrapper, the same nesting SetRotate walks for table
                // cells, and that wrapper is passed to GetCopy.
                Grid g = quinTextBox.Parent as Grid;
                if (g != null)
                {
                    Grid g1 = g.Parent as Grid;
                    if (g1 != null)
                    {
                        ContentControl contentControl = g1.Parent as ContentControl;
                        if (contentControl != null)
                        {
                            GetCopy(contentControl, false, true);
                        }
                    }
                }
            }
            else if (element is Grid)
            {
                // A Grid target is copied through its ContentControl parent. A Grid whose parent
                // is anything else copies nothing.
                Grid elementGrid = element as Grid;
                if (elementGrid != null)
                {
                    ContentControl contentControl = elementGrid.Parent as ContentControl;
                    if (contentControl != null)
                    {
                        GetCopy(contentControl, false, true);
                    }
                }
            }


        }
        /// <summary>
        /// Puts a table wrapper on the clipboard as text of the form {"content":[...]}, built
        /// around the output of GetControlToJson. Null input, or input that is not a
        /// ContentControl, does nothing.
        /// </summary>
        private void GetTableCopy(UIElement Element)
        {
            if (Element != null)
            {
                // PasteNum is reset to 0 on each table copy.
                PasteNum = 0;
                Grid PrintGrid = GetPrintGrid();
                ContentControl tableContr = Element as ContentControl;
                if (tableContr != null)
                {
                    int zIndex = Panel.GetZIndex(tableContr);
                    // The TranslatePoint result is overwritten straight away, so the position sent
                    // is the wrapper's left and top margin, not its offset within the print grid.
                    Point point = tableContr.TranslatePoint(new Point(), PrintGrid);
                    point.X = tableContr.Margin.Left;
                    point.Y = tableContr.Margin.Top;
                    Grid g1 = tableContr.Content as Grid;
                    RotateTransform renderTransform = null;
                    if (g1 != null)
                    {
                        // The angle is read from the content Grid's RotateTransform, the place
                        // where SetRotate sets it for tables. It is 0 when there is none.
                        renderTransform = g1.LayoutTransform as RotateTransform;
                    }
                    double rotate = 0;
                    if (renderTransform != null)
                    {
                        rotate = renderTransform.Angle;
                    }
                    double x = point.X;
                    double y = point.Y;
                    // Both angle groups use the margins, so x and y equal the left and top margins
                    // for any angle.
                    if (rotate == 0 || rotate == 180)
                    {
                        x = tableContr.Margin.Left;
                        y = tableContr.Margin.Top;
                    }
                    else if (rotate == 90 || rotate == 270)
                    {
                        x = tableContr.Margin.Left;
                        y = tableContr.Margin.Top;
                    }
                    // These are the rendered sizes. A wrapper that has not been laid out yet
                    // reports 0.
                    double height = tableContr.ActualHeight;
                    double width = tableContr.ActualWidth;

                    string strJson = "{\"content\":[";
                    string controlJson = GetControlToJson(tableContr, zIndex, rotate, x, y, height, width);
                    strJson += controlJson;
                    // Removes the last character of the text built so far, which is the last
                    // character of GetControlToJson's output, before the array is closed.
                    strJson = strJson.Remove(strJson.Length - 1, 1);
                    strJson += "]}";
                    // With copy set to true the text stays on the clipboard after the application
                    // exits. The call retries up to 5 times, 20 ms apart, while the clipboard is
                    // busy.
                    System.Windows.Forms.Clipboard.SetDataObject(strJson, true, 5, 20);
                }
            }
        }
        /// <summary>
        /// table to string
        /// </summary>
        /// <param name="item">Item</param>
        /// <param name="zIndex">hierarchy</param>
        /// <param name="point">coordinates</param>
        /// <param name="rotate">rotation</param>
        /// <returns>jsonstring</returns>
        public string GetTableControlToJson(UIElement item, int zIndex, Point point, double rotate)
        {
            // Builds the JSON object for one table wrapper. Input that is not a ContentControl
            // yields an empty string.
            StringBuilder json = new StringBuilder();
            if (item is ContentControl)
            {
                ContentControl tableContrl = (ContentControl)item;
                if (tableContrl != null)
                {
                    double Contrheight = 0;
                    double Contrwidth = 0;

                    // The rendered size is preferred, with the set size as a fallback. An
                    // automatic size is NaN, which fails the > 0 test, so an unmeasured table with
                    // automatic size reports 0.
                    if (tableContrl.ActualHeight > 0)
                    {
                        Contrheight = tableContrl.ActualHeight;
                    }
                    else if (tableContrl.Height > 0)
                    {
                        Contrheight = tableContrl.Height;
                    }
                    if (tableContrl.ActualWidth > 0)
                    {
                        Contrwidth = tableContrl.ActualWidth;
                    }
                    else if (tableContrl.Width > 0)
                    {
                        Contrwidth = tableContrl.Width;
                    }
                    json.Append("{");
                    json.Append("\"location\": {");
                    // The invariant culture keeps a decimal point in these numbers: an x of 12.5
                    // is written as 12.5 even under a culture that uses a comma. centerY, scale
                    // and centerX are written as 0 and alpha as 1.
                    json.AppendFormat(CultureInfo.InvariantCulture, "\"x\": {0},\"height\": {1},\"centerY\": {2},\"alpha\": {3},\"width\": {4},\"scale\": {5},\"centerX\": {6},\"rotate\": {7},\"y\": {8}", point.X, Contrheight, 0, 1, Contrwidth, 0, 0, rotate, point.Y);
                    json.Append("},");
                    json.Append("\"metaData\": { ");
                    // The direct cast requires the wrapper's content to be a Grid.
                    Grid myGrid = (Grid)tableContrl.Content;

                    if (myGrid != null)
                    {
                        // Only the first Grid child of the content Grid is written as the table,
                        // because the break at the end of this branch stops the loop.
                        foreach (object child in myGrid.Children)
                        {
                            if (child is Grid)
                            {
                                json.Append("\"type\": \"table\", \"table\": [");
                                Grid contGrid = (Grid)child;
                                if (contGrid != null)
                                {
                                    foreach (object cell in contGrid.Children)
                                    {
                                        // Only RichTextBox children become cells. Other children
                                        // of the cell grid are ignored.
                                        if (cell is RichTextBox)
                                        {
                                            RichTextBox rtb = cell as RichTextBox;
                                            TextRange rang = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                                            string rtbContent = "";
                                            // Line breaks become <br/>, and one trailing <br/>
                                            // left by the end of the last paragraph is trimmed.
                                            // For example, "A\r\nB\r\n" becomes "A<br/>B<br/>" and
                                            // then "A<br/>B". Only one trailing break is removed.
                                            rtbContent = rang.Text.ToString().Replace(Environment.NewLine, "<br/>");
                                            if (rtbContent.Length >= 5)
                                            {
                                                string lastColStr = rtbContent.Substring(rtbContent.Length - 5, 5);
                                                if ("<br/>".Equals(lastColStr))
                                                {
                                                    rtbContent = rtbContent.Remove(rtbContent.Length - 5, 5);
                                                }
                                            }
                                            TextAlignment textAlignment = rtb.Document.TextAlignment;
                                            string isBold = "false";
                                            string isItalic = "false";
                                            string isUnderLine = "false";
                                            string isWhiteOnBlack = "false";
                                            // SelectAll changes the box's selection as a side
                                            // effect. The checks that follow read formatting
                                            // across the whole document.
                                            rtb.SelectAll();
                                            object bold = rtb.Selection.GetPropertyValue(RichTextBox.FontWeightProperty);
                                            // Formatting that is mixed across the text reads as
                                            // UnsetValue, so a cell is reported as bold only when
                                            // all of its text has exactly the Bold weight.
                                            if (bold == DependencyProperty.UnsetValue)
                                                isBold = "false"; // not bold
                                            else
                                            {
                                                if (FontWeights.Bold == (FontWeight)bold)
                                                    isBold = "true"; //bold
                                                else
                                                    isBold = "false";
                                            }
                                            //Italic
                                            object italic = rtb.Selection.GetPropertyValue(RichTextBox.FontStyleProperty);
                                            // Mixed styles also report false here. The underline
                                            // check that follows is true only when the decoration
                                            // value is the TextDecorations.Underline object
                                            // itself.
                                            if (italic == DependencyProperty.UnsetValue)
                                                isItalic = "false"; // not italic
                                            else
                                            {
                                                if ((FontStyle)italic == FontStyles.Italic)
                                                    isItalic = "true"; //italic
                                                else
                                                    isItalic = "false"; 
                                            }
                                            // Underline
                                            if (rtb.Selection.GetPropertyValue(Inline.TextDecorationsProperty) == TextDecorations.Underline)
                                                isUnderLine = "true";
                                            else
                                                isUnderLine = "false"; 
                                            // Compares the string form of the background with that
                                            // of Brushes.Black, so any solid brush of the same
                                            // colour counts as white on black.
                                            if (rtb.Background.ToString() == Brushes.Black.ToString())
                                            {
                                                isWhiteOnBlack = "true";
                                            }
                                            else
                                                isWhiteOnBlack = "false";
                                            // Grid row and column are halved with integer
                                            // division: a cell at grid row 4 and column 3 becomes
                                            // row 2 and column 1. Spans are written as they are
                                            // set on the grid, without halving.
                                            int row = Convert.ToInt32(rtb.GetValue(Grid.RowProperty)) / 2;
                                            int col = Convert.ToInt32(rtb.GetValue(Grid.ColumnProperty)) / 2;
                                            int colSpan = Grid.GetColumnSpan(rtb);
                                            int rowSpan = Grid.GetRowSpan(rtb);
                                            double fontSize = 1;
                                            // Font size comes from the TextPropertyModel in the
                                            // cell's Tag when there is one, parsed from its string
                                            // with the current culture. Otherwise the box's own
                                            // FontSize is used.
                                            TextPropertyModel TextProperty = rtb.Tag as TextPropertyModel;
                                            if (TextProperty != null)
                                            {
                                                fontSize = double.Parse(TextProperty.FontSize);
                                            }
                                            else
                                            {
                                                fontSize = rtb.FontSize;
                                            }

                                            json.Append("{");
                                            // The height and width written for each cell are its
                                            // rendered size.
                                            json.AppendFormat(CultureInfo.InvariantCulture, "\"row\": {0},\"col\": {1},\"height\": {2},\"width\": {3},\"colSpan\": {4},\"rowSpan\": {5},", row, col, rtb.ActualHeight, rtb.ActualWidth, colSpan, rowSpan);
                                            json.Append("\"textInfo\":{");
                                            // This call passes no culture, so fontSize is
                                            // formatted with the current culture. Text is passed
                                            // through EscapeJsonText, fontAli is the TextAlignment
                                            // name such as Center, and fontName is the family's
                                            // string form. fontId, fontUrl, fontSpacing 0,
                                            // lineSpacing 1 and autoWrap true are the same for
                                            // every cell.
                                            json.AppendFormat("\"textContent\": \"{0}\",\"fontSize\" : \"{1}\",\"fontId\":\"{2}\",\"fontName\": \"{3}\",\"fontUrl\": \"{4}\",\"fontAli\": \"{5}\",\"isBold\": {6},\"isItalic\": {7},\"isUnderLine\": {8},\"fontSpacing\":{9},\"lineSpacing\":{10},\"autoWrap\":{11},\"isWhiteOnBlack\": {12}", EscapeJsonText(rtbContent), fontSize, "", rtb.FontFamily.ToString(), "http://fonts.example/upload_file/common/typeface/2558473750708288.ttf", textAlignment, isBold, isItalic, isUnderLine, 0, 1, "true", isWhiteOnBlack);
                                            json.Append("}");
                                            json.Append("},");
                                        }
                                    }
                                    // Drops the comma written after the last cell.
                                    json.Remove(json.Length - 1, 1);

                                }
                                json.Append("],");
                                // A table with no Tag gets "1" stored in its Tag, which is then
                                // written as wireStyle, so writing a table can change its Tag.
                                if (tableContrl.Tag == null)
                                {
                                    tableContrl.Tag = "1";
                                }
                                json.Append("\"style\": {");
                                // wireThickness and formFrameThickness are always "1" and
                                // formFrameStyle is empty.
                                json.AppendFormat("\"wireStyle\": \"{0}\",\"wireThickness\": \"{1}\",\"formFrameStyle\": \"{2}\",\"formFrameThickness\": \"{3}\" ", tableContrl.Tag.ToString(), "1", "", "1");
                                json.Append("}");
                                break;
                            }
                        }
                    }
                    // metaData is closed even when no Grid child was found, in which case it stays
                    // empty. The object ends with the z-index passed in.
                    json.Append("},");
                    json.AppendFormat("\"index\":{0}", zIndex);
                    json.Append("}");
                }
            }
            return json.ToString();
        }
        /// <summary>
        /// Paste
        /// </summary>
        private void tab_Paste_Click(object sender, RoutedEventArgs e)
        {
            // Paste from the tab menu runs the same code as cm_Paste_Click, with the same sender
            // and arguments.
            cm_Paste_Click(sender, e);
        }
        #endregion
    }
}
