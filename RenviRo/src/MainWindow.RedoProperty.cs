/*
 * Replays stored property edits on the print layout's controls as redo steps, with one handler per
 * command type, all on the MainWindow partial class. A handler reads its values from
 * CommandInfo.Object, finds its targets in the print grid by name through GetPrintGrid and
 * FindName, and changes fonts, colors, position, size, rotation or barcode images. It then pushes
 * a mirrored entry with CommandStack.AddUndo so the step can be reversed. A RichTextBox target
 * carries a [new, old] pair; other targets come as a list of RedoCommandInfoModel whose Old fields
 * hold the value to apply, and the pushed list swaps Old and New. RedoAddSerialize also rewrites
 * the shared importDic and dtSource fields and the data grid layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reapplies a barcode edit. Object holds, in this order, X and Y offsets, width and height
        /// deltas, then angle, show-content flag, content string and BarCodeModel as pairs, each
        /// pair with its suffix-1 value first; the suffix-1 value is the one applied. The element
        /// must be the Grid inside the barcode's ContentControl, and any other element leaves
        /// everything untouched and pushes nothing.
        /// </summary>
        private void RedoEditBarCodeProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            // Numbers go through ToString and Double.Parse, so a boxed double, an int or a numeric
            // string all parse; Double.Parse with no format provider uses the current culture.
            double X1 = Double.Parse(commandInfo.Object[0].ToString());
            double Y1 = Double.Parse(commandInfo.Object[1].ToString());
            double W1 = Double.Parse(commandInfo.Object[2].ToString());
            double H1 = Double.Parse(commandInfo.Object[3].ToString());
            double R1 = Double.Parse(commandInfo.Object[4].ToString());
            double R0 = Double.Parse(commandInfo.Object[5].ToString());
            // These are direct unboxing casts, so these slots must hold boxed bools, or the cast
            // throws.
            bool isShowContent1 = (bool)commandInfo.Object[6];
            bool isShowContent0 = (bool)commandInfo.Object[7];
            string content1 = commandInfo.Object[8].ToString();
            string content0 = commandInfo.Object[9].ToString();
            // The models are read with as, so a slot holding another type gives null; a null
            // codeModel1 skips the image rebuild below.
            TorveRex.BarCodeModel codeModel1 = commandInfo.Object[10] as TorveRex.BarCodeModel;
            TorveRex.BarCodeModel codeModel0 = commandInfo.Object[11] as TorveRex.BarCodeModel;

            if (frameworkElement is Grid)
            {
                Grid grid_Main = frameworkElement as Grid;
                if (grid_Main != null)
                {
                    ContentControl contentControl = grid_Main.Parent as ContentControl;
                    if (contentControl != null)
                    {

                        // Offsets are added to the left and top margins, and size deltas are
                        // subtracted from width and height, while the right and bottom margins are
                        // kept. With Margin.Left 100 and X1 -20 the new left is 80; with Width 200
                        // and W1 30 the new width is 170.
                        contentControl.Margin = new Thickness(contentControl.Margin.Left + X1, contentControl.Margin.Top + Y1, contentControl.Margin.Right, contentControl.Margin.Bottom);
                        contentControl.Width = contentControl.Width - W1;
                        contentControl.Height = contentControl.Height - H1;

                        // Compares the two angles as a whole-degree absolute difference; the int
                        // cast truncates, so R1 90.6 and R0 0 count as 90. A difference of 90
                        // swaps the sides, 270 against 90 gives 180 and no swap, and equal angles
                        // give 0. Any other difference, 45 included, also swaps.
                        int diffAngle = (int)Math.Abs(R1 - R0);
                        if (diffAngle != 180 && diffAngle != 0)
                        {
                            // Swaps the box's sides using ActualWidth and ActualHeight, the sizes
                            // from the last layout pass, so the rotated content gets a box of
                            // turned proportions.
                            contentControl.Height = contentControl.ActualWidth;
                            contentControl.Width = contentControl.ActualHeight;
                        }
                    }
                    // The rotation is set even when no ContentControl parent was found. Because it
                    // is a LayoutTransform rather than a RenderTransform, layout measures the
                    // rotated bounds.
                    RotateTransform rotateTransform = new RotateTransform(R1);
                    grid_Main.LayoutTransform = rotateTransform;

                    if (codeModel1 != null)
                    {
                        // Rebuilds the barcode drawing from the target model and puts it in the
                        // grid's first child when that child is an Image. The model is then stored
                        // in the ContentControl's Tag, where the font-size redo reads it back as a
                        // BarCodeModel.
                        Tools.BarCodeHelper barcoder = new Tools.BarCodeHelper();
                        System.Windows.Media.DrawingImage imgBar = barcoder.CreaterBarCode(codeModel1);
                        Image image = grid_Main.Children[0] as Image;
                        if (image != null) image.Source = imgBar;
                        contentControl.Tag = codeModel1;
                    }

                    // Pushes the inverse entry. The offsets and deltas go in unchanged, while each
                    // angle, flag, content and model pair is swapped, so the slot this method read
                    // as the applied value now holds the previous one. The show-content flags and
                    // content strings are not applied to any visual here; they are only carried
                    // into this entry.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.EditBarCodeProperty, new object[] { X1, Y1, W1, H1, R0, R1, isShowContent0, isShowContent1, content0, content1, codeModel0, codeModel1 });
                }
            }
        }


        /// <summary>
        /// Reapplies a font-family change. For a RichTextBox, Object holds the new font name and
        /// then the old one. For any other element, Object[0] is a list of RedoCommandInfoModel
        /// naming controls in the print grid, and each item's OldFontFamily is applied.
        /// </summary>
        private void RedoTextFontFamilyProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (frameworkElement is RichTextBox)
            {
                string newFontName = commandInfo.Object[0].ToString();
                string oldFontName = commandInfo.Object[1].ToString();

                RichTextBox rtb = frameworkElement as RichTextBox;
                if (rtb != null)
                {
                    // Selecting all text first makes ApplyPropertyValue reach every run,
                    // overriding per-run fonts. Setting the box's own FontFamily as well gives the
                    // default that runs without their own value inherit. The whole text is left
                    // selected afterwards.
                    rtb.SelectAll();
                    rtb.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, newFontName);
                    rtb.FontFamily = new System.Windows.Media.FontFamily(newFontName);
                    // The pushed pair is [old, new], the reverse of the read order, so replaying
                    // it puts the previous font back.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.TextFontFamily, new object[] { oldFontName, newFontName });
                }
            }
            else
            {
                // Only reached when the element is not a RichTextBox; a list that is null, of
                // another type or empty pushes nothing.
                if (commandInfo != null)
                {
                    List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;
                    if (_controllList != null && _controllList.Count > 0)
                    {
                        // Each stored ControlName is resolved with FindName on the print grid, and
                        // names that resolve to nothing are skipped.
                        Grid grid_main = GetPrintGrid();

                        List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();

                        foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                        {
                            // The frameworkElement parameter is reused here as the loop's current
                            // target.
                            frameworkElement = grid_main.FindName(item.ControlName) as FrameworkElement;
                            if (frameworkElement != null)
                            {
                                ContentControl control = frameworkElement as ContentControl;
                                if (control != null)
                                {
                                    Grid grid_model = control.Content as Grid;
                                    if (grid_model != null)
                                    {
                                        // Names are matched by substring and text is tested first,
                                        // so a name containing text takes this branch even if it
                                        // also contains another tag.
                                        if (frameworkElement.Name.Contains(ControlNameEnum.text.ToString()))
                                        {
                                            // Expects the content grid's first child to be a
                                            // QuinTextBox and looks up its inner TextBox by the
                                            // CustomNameEnum.CustomTextBox name. A grid with no
                                            // children would make Children[0] throw.
                                            var quinText = grid_model.Children[0] as UserControlDemo.QuinTextBox;
                                            if (quinText != null)
                                            {
                                                TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                if (CustomTextBox != null)
                                                {
                                                    // The inverse record swaps the fonts so that its Old
                                                    // field carries the value for the next replay. For
                                                    // example, an item with Old Arial and New Tahoma
                                                    // applies Arial and records Old Tahoma, New Arial.
                                                    TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                                    _redoCommandInfoModel.ControlName = control.Name;
                                                    _redoCommandInfoModel.OldFontFamily = item.NewFontFamily;
                                                    _redoCommandInfoModel.NewFontFamily = item.OldFontFamily;
                                                    _undoControllList.Add(_redoCommandInfoModel);

                                                    CustomTextBox.FontFamily = new System.Windows.Media.FontFamily(item.OldFontFamily);
                                                }
                                            }
                                        }
                                        else if (frameworkElement.Name.Contains(ControlNameEnum.barCode.ToString()) || frameworkElement.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                        {
                                            // If the grid holds several TextBlocks, the loop keeps
                                            // the last one.
                                            TextBlock textBlock = null;
                                            foreach (var child in grid_model.Children)
                                            {
                                                if (child is TextBlock)
                                                {
                                                    textBlock = child as TextBlock;
                                                }
                                            }

                                            // Controls without a TextBlock, and names matching no
                                            // branch, add no record, so the pushed list can be
                                            // shorter than the input or even empty.
                                            if (textBlock != null)
                                            {
                                                TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                                _redoCommandInfoModel.ControlName = control.Name;
                                                _redoCommandInfoModel.OldFontFamily = item.NewFontFamily;
                                                _redoCommandInfoModel.NewFontFamily = item.OldFontFamily;
                                                _undoControllList.Add(_redoCommandInfoModel);

                                                textBlock.FontFamily = new System.Windows.Media.FontFamily(item.OldFontFamily);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Pushed with a null element, because the targets travel by name inside
                        // the records; an empty list is still pushed.
                        CommandStack.AddUndo(null, CommandTypes.TextFontFamily, new object[] { _undoControllList });
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies a font-size change in the same two shapes as the font-family redo. A
        /// RichTextBox takes Object[0] as the new size and Object[1] as the old, both parsed from
        /// their string form, while other elements take a list whose OldFontSize is applied. Text
        /// and table, time-stamp, and barcode controls are each updated in their own way.
        /// </summary>
        private void RedoTextFontSizeProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (frameworkElement is RichTextBox)
            {
                double Size1 = Double.Parse(commandInfo.Object[0].ToString());
                double Size0 = Double.Parse(commandInfo.Object[1].ToString());
                RichTextBox rtb = frameworkElement as RichTextBox;
                if (rtb != null)
                {
                    rtb.SelectAll();
                    // The on-screen size is Size1 multiplied by FontSizeScale, while the Tag model
                    // keeps the unscaled Size1 as a string. With Size1 12, the model stores "12"
                    // and the box shows 12 times FontSizeScale.
                    rtb.Selection.ApplyPropertyValue(Inline.FontSizeProperty, (Size1 * FontSizeScale));
                    rtb.FontSize = (Size1 * FontSizeScale);
                    // Requires Tag to hold a TextPropertyModel; the same object is written back
                    // after its FontSize string changes.
                    TorveRex.TextPropertyModel defaultModel = rtb.Tag as TorveRex.TextPropertyModel;
                    defaultModel.FontSize = Size1.ToString();
                    rtb.Tag = defaultModel;
                    // Pushed as old then new, the reverse of the read order.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.TextFontSize, new object[] { Size0, Size1 });
                }
            }
            else
            {
                if (commandInfo != null)
                {
                    List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;
                    if (_controllList != null && _controllList.Count > 0)
                    {
                        Grid grid_main = GetPrintGrid();
                        List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();

                        foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                        {
                            // Lookups are cast straight to ContentControl, so names that resolve
                            // to other element types are skipped.
                            ContentControl control = grid_main.FindName(item.ControlName) as ContentControl;
                            if (control != null)
                            {
                                Grid grid_model = control.Content as Grid;
                                if (grid_model != null)
                                {
                                    // Text and table controls share the QuinTextBox path. The size
                                    // is set on the inner TextBox and mirrored into the
                                    // TextPropertyModel in the ContentControl's Tag, as both the
                                    // numeric FontSize string and FontSizeZH.
                                    if (control.Name.Contains(ControlNameEnum.text.ToString()) || control.Name.Contains(ControlNameEnum.table.ToString()))
                                    {
                                        var quinText = grid_model.Children[0] as UserControlDemo.QuinTextBox;
                                        if (quinText != null)
                                        {
                                            TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                            if (CustomTextBox != null)
                                            {
                                                CustomTextBox.FontSize = item.OldFontSize;
                                                // Expects the ContentControl's Tag to hold a
                                                // TextPropertyModel, since its fields are written
                                                // without a null check.
                                                TorveRex.TextPropertyModel defaultModel = control.Tag as TorveRex.TextPropertyModel;
                                                defaultModel.FontSize = item.OldFontSize.ToString();
                                                defaultModel.FontSizeZH = item.OldFontSizeZH;
                                                control.Tag = defaultModel;

                                                // The inverse record swaps both the numeric size
                                                // pair and the FontSizeZH pair, so the next replay
                                                // restores them together.
                                                TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                                _redoCommandInfoModel.ControlName = control.Name;
                                                _redoCommandInfoModel.OldFontSize = item.NewFontSize;
                                                _redoCommandInfoModel.NewFontSize = item.OldFontSize;
                                                _redoCommandInfoModel.OldFontSizeZH = item.NewFontSizeZH;
                                                _redoCommandInfoModel.NewFontSizeZH = item.OldFontSizeZH;
                                                _undoControllList.Add(_redoCommandInfoModel);
                                            }
                                        }
                                    }
                                    else if (control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                    {
                                        TextBlock textBlock = null;
                                        Image image = null;
                                        foreach (var child in grid_model.Children)
                                        {
                                            if (child is TextBlock)
                                            {
                                                textBlock = child as TextBlock;
                                            }
                                            if (child is Image)
                                            {
                                                image = child as Image;
                                            }
                                        }


                                        if (textBlock != null)
                                        {
                                            textBlock.FontSize = item.OldFontSize;
                                            // LineHeight is set to the same value as the font
                                            // size, so each line of the stamp is as tall as its
                                            // font: size 14 gives LineHeight 14.
                                            textBlock.LineHeight = item.OldFontSize;
                                            TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                            _redoCommandInfoModel.ControlName = control.Name;
                                            _redoCommandInfoModel.OldFontSize = item.NewFontSize;
                                            _redoCommandInfoModel.NewFontSize = item.OldFontSize;
                                            _redoCommandInfoModel.OldFontSizeZH = item.NewFontSizeZH;
                                            _redoCommandInfoModel.NewFontSizeZH = item.OldFontSizeZH;
                                            _undoControllList.Add(_redoCommandInfoModel);
                                        }
                                    }
                                    else if (control.Name.Contains(ControlNameEnum.barCode.ToString()))
                                    {
                                        // A barcode's text size lives in the BarCodeModel kept in
                                        // the Tag, so the image has to be regenerated instead of
                                        // setting a font property. A Tag of another type skips the
                                        // control and adds no record.
                                        TorveRex.BarCodeModel _model = control.Tag as TorveRex.BarCodeModel;
                                        if (_model != null)
                                        {
                                            Image image = null;
                                            foreach (var child in grid_model.Children)
                                            {
                                                if (child is Image)
                                                {
                                                    image = child as Image;
                                                }
                                            }

                                            // The double size goes through ToString and
                                            // float.Parse to fill the model's float field, so 10.5
                                            // becomes 10.5f.
                                            _model.fontSize = float.Parse(item.OldFontSize.ToString());
                                            var barcoder = new Tools.BarCodeHelper();
                                            // The regenerated drawing replaces the Source of the
                                            // last Image child found, and the same model object
                                            // goes back into Tag.
                                            image.Source = barcoder.CreaterBarCode(_model);
                                            control.Tag = _model;

                                            // Only the numeric sizes are swapped here; barcode
                                            // records leave the FontSizeZH fields unset.
                                            TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                            _redoCommandInfoModel.ControlName = control.Name;
                                            _redoCommandInfoModel.OldFontSize = item.NewFontSize;
                                            _redoCommandInfoModel.NewFontSize = item.OldFontSize;
                                            _undoControllList.Add(_redoCommandInfoModel);
                                        }
                                    }
                                }
                            }
                        }

                        // Pushed even when no control matched, in which case the list is empty.
                        CommandStack.AddUndo(null, CommandTypes.TextFontSize, new object[] { _undoControllList });
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies a serial data import. CommandInfo carries the oldDt table, which is applied
        /// here, and the newDt table, and Object holds two comma-separated name lists paired by
        /// position. The names are registered in importDic, the data grid is rebound or hidden, and
        /// a text control is made read-only.
        /// </summary>
        private void RedoAddSerialize(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            DataTable dt = commandInfo.oldDt;
            DataTable newDtSource = commandInfo.newDt;
            string controlNames = commandInfo.Object[0].ToString();
            string oldControlNames = commandInfo.Object[1].ToString();

            // Split pairs the two lists by index, so "t1,t2" with "a,b" maps t1 to a and t2 to b.
            // The second list needs at least as many entries as the first, or the indexing below
            // throws.
            string[] controlName = controlNames.Split(',');
            string[] oldControlName = oldControlNames.Split(',');
            for (int i = 0; i < controlName.Length; i++)
            {
                if (importDic != null)
                {
                    // A name already present keeps its earlier value, and a name repeated inside
                    // controlNames is added only once, with its first partner.
                    if (!importDic.ContainsKey(controlName[i]))
                    {
                        importDic.Add(controlName[i], oldControlName[i]);
                    }
                }
                else
                {
                    // importDic is created on the first name when it does not exist yet.
                    importDic = new Dictionary<string, string>();
                    importDic.Add(controlName[i], oldControlName[i]);
                }
            }

            if (dtSource == null)
            {
                dtSource = new DataTable();
            }
            if (dt != null)
            {
                // dtSource becomes a copy of oldDt, so later edits to dtSource do not change the
                // table stored in the command.
                dtSource = dt.Copy();
            }
            else
            {
                // With no table, the data grid is emptied, the table area and gs_2 are collapsed,
                // and LayoutRoot is set to span three grid rows.
                dtSource = null;
                dataGrid1.ItemsSource = null;
                Grid.SetRowSpan(LayoutRoot, 3);
                grid_Table.Visibility = System.Windows.Visibility.Collapsed;
                gs_2.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The grid is rebound only when a table is present.
            if (dtSource != null)
            {
                SetDataGridBinding(dtSource);
            }


            // frameworkElement must not be null here. A control whose name contains text has its
            // inner TextBox made read-only.
            if (frameworkElement.Name.Contains(ControlNameEnum.text.ToString()))
            {
                var main = frameworkElement as ContentControl;
                if (main != null)
                {
                    var grid = main.Content as Grid;
                    if (grid != null)
                    {
                        var quinText = grid.Children[0] as UserControlDemo.QuinTextBox;
                        if (quinText != null)
                        {
                            TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                            if (CustomTextBox != null)
                            {
                                CustomTextBox.IsReadOnly = true;
                            }
                        }
                    }
                }
            }

            // The serialize entry takes both tables, newDt first and oldDt second, plus the two
            // name strings unchanged.
            CommandStack.AddSerializeUndo(frameworkElement, CommandTypes.AddSerialize, newDtSource, dt, new object[] { controlNames, oldControlNames });
        }

        /// <summary>
        /// Reapplies the inverted-text setting, stored as the string "Transparent" or "Black". A
        /// RichTextBox reads the new value from Object[0] and the old one from Object[1]; other
        /// elements take a list whose OldWhiteOnBlack is applied to each named control.
        /// </summary>
        private void RedoTextAntiWhiteProperty(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            if (frameworkElement is RichTextBox)
            {
                string newWhiteOnBlack = commandInfo.Object[0].ToString();
                string oldWhiteOnBlack = commandInfo.Object[1].ToString();

                RichTextBox rtb = frameworkElement as RichTextBox;
                if (rtb != null)
                {
                    //文字反白 需要把选中字体的前景背景色清空
                    if ("Transparent".Equals(newWhiteOnBlack))
                    {
                        // "Transparent" gives normal text: black on a transparent background.
                        rtb.Background = System.Windows.Media.Brushes.Transparent;
                        rtb.Foreground = System.Windows.Media.Brushes.Black;
                    }
                    //文字反白 设置选中字体前景背景色
                    else if ("Black".Equals(newWhiteOnBlack))
                    {
                        // "Black" gives inverted text: white on black.
                        rtb.Background = System.Windows.Media.Brushes.Black;
                        rtb.Foreground = System.Windows.Media.Brushes.White;
                    }
                    // Pushed as [old, new], reversing the read order. The push also happens when
                    // the value matched neither string, in which case no colors changed.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.TextAntiWhiteProperty, new object[] { oldWhiteOnBlack, newWhiteOnBlack });
                }
            }
            else
            {
                // This branch fetches the print grid before reading the list, and a null grid
                // pushes nothing.
                Grid grid_main = GetPrintGrid();
                if (grid_main != null)
                {
                    List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;
                    if (_controllList != null && _controllList.Count > 0)
                    {

                        List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();

                        foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                        {
                            ContentControl control = grid_main.FindName(item.ControlName) as ContentControl;
                            if (control != null)
                            {
                                Grid grid_model = control.Content as Grid;
                                if (grid_model != null)
                                {

                                    // Text and table controls recolor their inner TextBox. The
                                    // strings are compared by exact, case-sensitive match.
                                    if (control.Name.Contains(ControlNameEnum.text.ToString()) || control.Name.Contains(ControlNameEnum.table.ToString()))
                                    {
                                        var quinText = grid_model.Children[0] as UserControlDemo.QuinTextBox;
                                        if (quinText != null)
                                        {
                                            TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                            if (CustomTextBox != null)
                                            {
                                                //文字反白 需要把选中字体的前景背景色清空
                                                if ("Transparent".Equals(item.OldWhiteOnBlack))
                                                {
                                                    // Colors are set on the whole TextBox, not on a
                                                    // selection.
                                                    CustomTextBox.Background = System.Windows.Media.Brushes.Transparent;
                                                    CustomTextBox.Foreground = System.Windows.Media.Brushes.Black;
                                                }
                                                //文字反白 设置选中字体前景背景色
                                                else if ("Black".Equals(item.OldWhiteOnBlack))
                                                {
                                                    CustomTextBox.Background = System.Windows.Media.Brushes.Black;
                                                    CustomTextBox.Foreground = System.Windows.Media.Brushes.White;
                                                }
                                            }
                                        }
                                    }
                                    else if (control.Name.Contains(ControlNameEnum.barCode.ToString()) || control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                    {
                                        // As in the other handlers, the last TextBlock child is
                                        // the one kept.
                                        TextBlock textBlock = null;
                                        foreach (var child in grid_model.Children)
                                        {
                                            if (child is TextBlock)
                                            {
                                                textBlock = child as TextBlock;
                                            }
                                        }
                                        if (textBlock != null)
                                        {
                                            //文字反白 需要把选中字体的前景背景色清空
                                            if ("Transparent".Equals(item.OldWhiteOnBlack))
                                            {
                                                textBlock.Background = System.Windows.Media.Brushes.Transparent;
                                                textBlock.Foreground = System.Windows.Media.Brushes.Black;
                                            }
                                            //文字反白 设置选中字体前景背景色
                                            else if ("Black".Equals(item.OldWhiteOnBlack))
                                            {
                                                textBlock.Background = System.Windows.Media.Brushes.Black;
                                                textBlock.Foreground = System.Windows.Media.Brushes.White;
                                            }
                                        }
                                    }
                                }

                                // A record is added for every control found by name, even when its
                                // content is not a Grid or its name matches no branch.
                                TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                _redoCommandInfoModel.ControlName = control.Name;
                                _redoCommandInfoModel.OldWhiteOnBlack = item.NewWhiteOnBlack;
                                _redoCommandInfoModel.NewWhiteOnBlack = item.OldWhiteOnBlack;
                                _undoControllList.Add(_redoCommandInfoModel);
                            }
                        }

                        // Pushed with a null element; the list is empty if no name resolved.
                        CommandStack.AddUndo(null, CommandTypes.TextAntiWhiteProperty, new object[] { _undoControllList });
                    }
                }
            }
        }


        /// <summary>
        /// Moves each named control to the left and top margins stored in its item's BeforeMoveX
        /// and BeforeMoveY, keeping its right and bottom margins. It then pushes records holding
        /// the positions each control had just before the move.
        /// </summary>
        private void RedoControlAlign(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            Grid grid_main = GetPrintGrid();
            if (grid_main != null)
            {
                List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;
                if (_controllList != null && _controllList.Count > 0)
                {
                    List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();

                    foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                    {
                        // The parameter is reused as the loop variable, so after the loop it holds
                        // the last lookup result, which may be null.
                        frameworkElement = grid_main.FindName(item.ControlName) as FrameworkElement;
                        if (frameworkElement != null)
                        {
                            // The current margin is captured before the assignment below;
                            // capturing it afterwards would record the new position and make the
                            // undo do nothing. For example, a control at 40,10 with an item
                            // holding 100,20 moves to 100,20 and records 40,10.
                            TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                            _redoCommandInfoModel.ControlName = frameworkElement.Name;
                            _redoCommandInfoModel.BeforeMoveX = frameworkElement.Margin.Left;
                            _redoCommandInfoModel.BeforeMoveY = frameworkElement.Margin.Top;
                            _undoControllList.Add(_redoCommandInfoModel);

                            frameworkElement.Margin = new Thickness(item.BeforeMoveX, item.BeforeMoveY, frameworkElement.Margin.Right, frameworkElement.Margin.Bottom);
                        }
                    }
                    // Unlike the other list-based handlers, this passes the last looked-up element
                    // rather than null.
                    CommandStack.AddUndo(frameworkElement, CommandTypes.ControlAlign, new object[] { _undoControllList });

                }
            }
        }

        /// <summary>
        /// Sets bold or normal weight on each named control from its item's OldBold flag, then
        /// pushes records with the flags swapped.
        /// </summary>
        private void RedoFontWeight(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {

            Grid grid_main = GetPrintGrid();
            if (grid_main != null)
            {
                List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;

                if (_controllList != null && _controllList.Count > 0)
                {
                    List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();
                    foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                    {
                        ContentControl control = grid_main.FindName(item.ControlName) as ContentControl;
                        if (control != null)
                        {
                            Grid grid_model = control.Content as Grid;
                            if (grid_model != null)
                            {
                                // Text and table controls get the weight on their inner TextBox,
                                // while barcode and time-stamp controls get it on their last
                                // TextBlock child.
                                if (control.Name.Contains(ControlNameEnum.text.ToString()) || control.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    var quinText = grid_model.Children[0] as UserControlDemo.QuinTextBox;
                                    if (quinText != null)
                                    {
                                        TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                        if (CustomTextBox != null)
                                        {
                                            // Only two weights are used: true gives Bold and false
                                            // gives Normal, so any other weight the control had is
                                            // replaced.
                                            if (item.OldBold)
                                            {
                                                CustomTextBox.FontWeight = FontWeights.Bold;
                                            }
                                            else
                                            {
                                                CustomTextBox.FontWeight = FontWeights.Normal;
                                            }
                                        }
                                    }
                                }
                                else if (control.Name.Contains(ControlNameEnum.barCode.ToString()) || control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    TextBlock textBlock = null;
                                    Image image = null;
                                    foreach (var child in grid_model.Children)
                                    {
                                        if (child is TextBlock)
                                        {
                                            textBlock = child as TextBlock;
                                        }
                                        if (child is Image)
                                        {
                                            image = child as Image;
                                        }
                                    }
                                    if (textBlock != null)
                                    {
                                        if (item.OldBold)
                                        {
                                            textBlock.FontWeight = FontWeights.Bold;
                                        }
                                        else
                                        {
                                            textBlock.FontWeight = FontWeights.Normal;
                                        }
                                    }
                                }

                                // A record is added for every control whose content is a Grid,
                                // whichever branch ran; controls whose content is not a Grid get
                                // no record.
                                TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                                _redoCommandInfoModel.ControlName = control.Name;
                                _redoCommandInfoModel.OldBold = item.NewBold;
                                _redoCommandInfoModel.NewBold = item.OldBold;
                                _undoControllList.Add(_redoCommandInfoModel);

                            }
                        }
                    }

                    // Pushed with a null element, possibly as an empty list.
                    CommandStack.AddUndo(null, CommandTypes.FontWeight, new object[] { _undoControllList });
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the weight redo, with each item's OldItalic flag choosing
        /// the Italic or Normal style.
        /// </summary>
        private void RedoFontItalic(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            Grid grid_main = GetPrintGrid();
            if (grid_main != null)
            {
                List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;
                if (_controllList != null && _controllList.Count > 0)
                {

                    List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();

                    foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                    {
                        ContentControl control = grid_main.FindName(item.ControlName) as ContentControl;
                        if (control != null)
                        {
                            Grid grid_model = control.Content as Grid;
                            if (grid_model != null)
                            {
                                if (control.Name.Contains(ControlNameEnum.text.ToString()) || control.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    var quinText = grid_model.Children[0] as UserControlDemo.QuinTextBox;
                                    if (quinText != null)
                                    {
                                        TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                        if (CustomTextBox != null)
                                        {
                                            // True selects Italic and false selects Normal.
                                            if (item.OldItalic)
                                                CustomTextBox.FontStyle = FontStyles.Italic;
                                            else
                                                CustomTextBox.FontStyle = FontStyles.Normal;
                                        }
                                    }
                                }
                                else if (control.Name.Contains(ControlNameEnum.barCode.ToString()) || control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    TextBlock textBlock = null;
                                    Image image = null;
                                    foreach (var child in grid_model.Children)
                                    {
                                        if (child is TextBlock)
                                        {
                                            textBlock = child as TextBlock;
                                        }
                                        if (child is Image)
                                        {
                                            image = child as Image;
                                        }
                                    }
                                    if (textBlock != null)
                                    {
                                        if (textBlock != null)
                                        {
                                            if (item.OldItalic)
                                            {
                                                textBlock.FontStyle = FontStyles.Italic;
                                            }
                                            else
                                            {
                                                textBlock.FontStyle = FontStyles.Normal;
                                            }
                                        }
                                    }
                                }
                            }
                            // This record sits outside the Grid check, so unlike in the weight
                            // redo it is added for every control found by name.
                            TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                            _redoCommandInfoModel.ControlName = control.Name;
                            _redoCommandInfoModel.OldItalic = item.NewItalic;
                            _redoCommandInfoModel.NewItalic = item.OldItalic;
                            _undoControllList.Add(_redoCommandInfoModel);
                        }
                    }

                    // Pushed with a null element and the swapped italic flags.
                    CommandStack.AddUndo(null, CommandTypes.FontItalic, new object[] { _undoControllList });
                }
            }
        }

        /// <summary>
        /// Follows the same pattern with OldUnderline. True applies the standard underline
        /// decoration, and false sets TextDecorations to null, which removes all decorations.
        /// </summary>
        private void RedoFontUnderline(FrameworkElement frameworkElement, CommandInfo commandInfo)
        {
            Grid grid_main = GetPrintGrid();
            if (grid_main != null)
            {
                List<TorveRex.RedoCommandInfoModel> _controllList = commandInfo.Object[0] as List<TorveRex.RedoCommandInfoModel>;
                if (_controllList != null && _controllList.Count > 0)
                {
                    List<TorveRex.RedoCommandInfoModel> _undoControllList = new List<TorveRex.RedoCommandInfoModel>();

                    foreach (TorveRex.RedoCommandInfoModel item in _controllList)
                    {
                        ContentControl control = grid_main.FindName(item.ControlName) as ContentControl;
                        if (control != null)
                        {
                            Grid grid_model = control.Content as Grid;
                            if (grid_model != null)
                            {
                                if (control.Name.Contains(ControlNameEnum.text.ToString()) || control.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    var quinText = grid_model.Children[0] as UserControlDemo.QuinTextBox;
                                    if (quinText != null)
                                    {
                                        TextBox CustomTextBox = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                        if (CustomTextBox != null)
                                        {
                                            // Applies to the inner TextBox of text and table
                                            // controls.
                                            if (item.OldUnderline)
                                                CustomTextBox.TextDecorations = TextDecorations.Underline;
                                            else
                                                CustomTextBox.TextDecorations = null;
                                        }
                                    }
                                }
                                else if (control.Name.Contains(ControlNameEnum.barCode.ToString()) || control.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    TextBlock textBlock = null;
                                    Image image = null;
                                    foreach (var child in grid_model.Children)
                                    {
                                        if (child is TextBlock)
                                        {
                                            textBlock = child as TextBlock;
                                        }
                                        if (child is Image)
                                        {
                                            image = child as Image;
                                        }
                                    }
                                    if (textBlock != null)
                                    {
                                        if (item.OldUnderline)
                                        {
                                            textBlock.TextDecorations = TextDecorations.Underline;
                                        }
                                        else
                                        {
                                            textBlock.TextDecorations = null;
                                        }
                                    }
                                }
                            }
                            // As in the italic redo, a record is added for every control found by
                            // name.
                            TorveRex.RedoCommandInfoModel _redoCommandInfoModel = new TorveRex.RedoCommandInfoModel();
                            _redoCommandInfoModel.ControlName = control.Name;
                            _redoCommandInfoModel.OldUnderline = item.NewUnderline;
                            _redoCommandInfoModel.NewUnderline = item.OldUnderline;
                            _undoControllList.Add(_redoCommandInfoModel);
                        }
                    }

                    // Pushed with a null element and the swapped underline flags.
                    CommandStack.AddUndo(null, CommandTypes.FontUnderline, new object[] { _undoControllList });
                }
            }
        }
    }
}
