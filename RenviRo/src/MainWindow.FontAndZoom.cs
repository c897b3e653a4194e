/*
 * Applies font and style changes to the selected label elements, zooms the design surface, inserts
 * pictures, and switches the label to horizontal layout. SetFont resolves every name in
 * checkAllList through FindName on the print grid. It then takes one of three paths, for text or
 * table boxes, timestamp blocks and barcodes, and stores all old and new values as a single undo
 * entry on CommandStack. The zoom handlers turn a slider position from 0 to 7 into a factor
 * through sliderDic, so setSliderDic must run before any of them, and hand a ScaleTransform to
 * SetPanelZoom. SetInsertImage sizes a new picture control from isHorizontal, which
 * btn_Horizontal_Click sets, and registers the control by name so that SetFont and the selection
 * list can find it later.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TabControlWithClose;
using RenviRo.UserControlDemo;
using RenviRo.Tools;
using System.Timers;
using Cyveza.Printer;
using Xceed.Wpf.Toolkit;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;

namespace RenviRo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Applies one formatting action to every selected control, chosen by the string code in
        /// type: "1" font family, "2" font size from fontSizePx, "3" bold toggle, "4" italic
        /// toggle, "5" underline toggle, "6" white-on-black toggle, "7" size up by one and "8" size
        /// down by one. fontFamily is read only for "1" and fontSizePx only for "2". Each control
        /// that changes adds one RedoCommandInfoModel to a shared list, and the whole batch is
        /// pushed to CommandStack as one undo step.
        /// </summary>
        private void SetFont(string type, string fontFamily, double fontSizePx)
        {
            //设置字体
            Grid curGrid = GetPrintGrid();
            // If there is no print grid, nothing is changed and no undo entry is recorded.
            if (curGrid != null)
            {
                // A null or empty selection leaves every control as it is and skips the AddUndo
                // call at the end.
                if (checkAllList != null && checkAllList.Count > 0)
                {
                    // redoList gets one record per control that actually changed. Every branch
                    // overwrites redoEnum, so the single undo entry carries the command type of
                    // the last branch that ran. If nothing matched, AddUndo still runs, with an
                    // empty list and TextFontSize.
                    List<RedoCommandInfoModel> redoList = new List<RedoCommandInfoModel>();
                    CommandTypes redoEnum = CommandTypes.TextFontSize;
                    foreach (var item in checkAllList)
                    {
                        // Selected names are looked up on the print grid. A name that is not
                        // registered there, or whose element is not a ContentControl with a Grid
                        // as content, is skipped without a record.
                        ContentControl curControl = curGrid.FindName(item) as ContentControl;
                        if (curControl != null)
                        {
                            Grid curGridControl = curControl.Content as Grid;
                            if (curGridControl != null)
                            {
                                // The control kind comes from a substring test on the control's
                                // name. A name containing "text" or "table" takes this path, and
                                // timestamp and barcode names are tested in the later else-if
                                // branches.
                                if (curControl.Name.Contains(ControlNameEnum.text.ToString()) || curControl.Name.Contains(ControlNameEnum.table.ToString()))
                                {
                                    QuinTextBox curRichTextBox = null;
                                    CyvezaLabel curLabel = null;
                                    // The table test comes first here, so a table name never
                                    // reaches the plain-text lookup through Children[0].
                                    if (curControl.Name.Contains(ControlNameEnum.table.ToString()))
                                    {
                                        Grid curTableGrid = curControl.Content as Grid;
                                        if (curTableGrid != null)
                                        {
                                            Grid curGridText = null;
                                            // The loop keeps overwriting curGridText, so the last
                                            // Grid child of the table is the one searched for the
                                            // text box.
                                            foreach (var theItem in curTableGrid.Children)
                                            {
                                                if (theItem is Grid)
                                                {
                                                    curGridText = theItem as Grid;
                                                }
                                            }
                                            if (curGridText != null)
                                            {
                                                // Inside a table, the box used is the one whose name
                                                // is stored in checkRichTextBoxName, so only that
                                                // cell is formatted and not the whole table.
                                                curRichTextBox = curGridText.FindName(checkRichTextBoxName) as QuinTextBox;
                                            }
                                        }
                                    }
                                    else if (curControl.Name.Contains(ControlNameEnum.text.ToString()))
                                    {
                                        // Both casts are applied to the same first child, and
                                        // whichever type that child really is gives the non-null
                                        // result. The next steps pick the matching inner TextBox.
                                        curRichTextBox = curGridControl.Children[0] as QuinTextBox;
                                        curLabel = curGridControl.Children[0] as CyvezaLabel;

                                    }

                                    TextBox richTextContent = null;//获取RichTextBox所含的文本内容  
                                    if (curRichTextBox != null)
                                    {
                                        // The editable content is the TextBox registered under the
                                        // CustomTextBox name inside the composite control. The
                                        // formatting goes onto that TextBox, not onto the wrapper.
                                        richTextContent = curRichTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                    }
                                    if (curLabel != null)
                                    {
                                        // For a label, its txt_temp TextBox is used. This check
                                        // comes after the text-box check, so the label's box wins
                                        // if both were ever found.
                                        richTextContent = curLabel.FindName(CustomNameEnum.txt_temp.ToString()) as TextBox;
                                    }

                                    if (richTextContent != null)
                                    {
                                        // These tests are separate ifs rather than else-ifs, but
                                        // type holds a single code, so at most one of them runs
                                        // for each control.
                                        if (type.Equals("1"))
                                        {
                                            redoEnum = CommandTypes.TextFontFamily;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            // The old family is captured as a string before the
                                            // new FontFamily is assigned, so undo can rebuild it
                                            // from the name.
                                            redo.OldFontFamily = richTextContent.FontFamily.ToString();
                                            redo.NewFontFamily = fontFamily;
                                            redoList.Add(redo);
                                            richTextContent.FontFamily = new FontFamily(fontFamily);//设置一般文本的字体
                                        }
                                        if (type.Equals("2"))
                                        {
                                            // The size is read before it is overwritten, so the
                                            // record holds the true previous value for undo.
                                            double oldPx = richTextContent.FontSize;
                                            richTextContent.FontSize = fontSizePx;

                                            redoEnum = CommandTypes.TextFontSize;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldFontSize = oldPx;
                                            redo.NewFontSize = fontSizePx;
                                            redoList.Add(redo);
                                        }
                                        if (type.Equals("3"))
                                        {
                                            bool oldB = false;
                                            // The weight is read through the dependency property
                                            // and unboxed to FontWeight. Any weight other than
                                            // Bold, such as SemiBold, counts as not bold and
                                            // becomes Bold.
                                            object temp = richTextContent.GetValue(FontWeightProperty);
                                            if (FontWeights.Bold == (FontWeight)temp)
                                            {
                                                oldB = true;
                                                richTextContent.FontWeight = FontWeights.Normal;
                                            }
                                            else
                                            {
                                                oldB = false;
                                                richTextContent.FontWeight = FontWeights.Bold;
                                            }

                                            redoEnum = CommandTypes.FontWeight;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldBold = oldB;
                                            // Example: a bold box becomes Normal and is recorded
                                            // as OldBold true, NewBold false. A normal box becomes
                                            // Bold and is recorded as OldBold false, NewBold true.
                                            redo.NewBold = !oldB;
                                            redoList.Add(redo);
                                        }
                                        if (type.Equals("4"))
                                        {
                                            bool oldB = false;
                                            object temp = richTextContent.GetValue(FontStyleProperty);
                                            // The italic toggle works like the bold one: only an
                                            // exact Italic style turns back to Normal, and every
                                            // other style becomes Italic.
                                            if ((FontStyle)temp == FontStyles.Italic)
                                            {
                                                oldB = true;
                                                richTextContent.FontStyle = FontStyles.Normal;
                                            }
                                            else
                                            {
                                                oldB = false;
                                                richTextContent.FontStyle = FontStyles.Italic;
                                            }
                                            redoEnum = CommandTypes.FontItalic;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldItalic = oldB;
                                            redo.NewItalic = true;
                                            redoList.Add(redo);
                                        }
                                        if (type.Equals("5"))
                                        {
                                            bool oldB = false;
                                            // This is a reference comparison with the shared
                                            // TextDecorations.Underline collection. Only a box
                                            // holding that exact object counts as underlined and
                                            // gets its decorations cleared.
                                            object temp = richTextContent.GetValue(Inline.TextDecorationsProperty);
                                            if (temp == TextDecorations.Underline)
                                            {
                                                oldB = true;
                                                richTextContent.TextDecorations = null;
                                            }
                                            else
                                            {
                                                oldB = false;
                                                richTextContent.TextDecorations = TextDecorations.Underline;
                                            }

                                            redoEnum = CommandTypes.FontUnderline;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldUnderline = oldB;
                                            redo.NewUnderline = true;
                                            redoList.Add(redo);
                                        }
                                        if (type.Equals("6"))
                                        {
                                            string oldStr = "";
                                            string newStr = "";
                                            // Boxes whose name contains tabMainGrid flip between a
                                            // white and a black background. Their brush is
                                            // compared through its string form with Brushes.White,
                                            // not by reference.
                                            if (richTextContent.Name.Contains("tabMainGrid"))
                                            {
                                                if (richTextContent.Background.ToString() == Brushes.White.ToString())
                                                {
                                                    // The record keeps the labels "Transparent" and
                                                    // "Black" on this path too, even though the box
                                                    // itself is switched between White and Black.
                                                    oldStr = "Transparent";
                                                    newStr = "Black";
                                                    richTextContent.Background = Brushes.Black;
                                                    richTextContent.Foreground = Brushes.White;
                                                }
                                                else
                                                {
                                                    oldStr = "Black";
                                                    newStr = "Transparent";
                                                    richTextContent.Background = Brushes.White;
                                                    richTextContent.Foreground = Brushes.Black;
                                                }
                                            }
                                            else
                                            {
                                                // Other boxes count as being in the normal state
                                                // only when their Background is the
                                                // Brushes.Transparent object itself. Any other brush
                                                // sends them to the else branch, which resets them
                                                // to transparent with black text.
                                                if (richTextContent.Background == Brushes.Transparent)
                                                {
                                                    oldStr = "Transparent";
                                                    newStr = "Black";
                                                    richTextContent.Background = Brushes.Black;
                                                    richTextContent.Foreground = Brushes.White;
                                                }
                                                else
                                                {
                                                    oldStr = "Black";
                                                    newStr = "Transparent";
                                                    richTextContent.Background = Brushes.Transparent;
                                                    richTextContent.Foreground = Brushes.Black;
                                                }
                                            }
                                            redoEnum = CommandTypes.TextAntiWhiteProperty;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldWhiteOnBlack = oldStr;
                                            redo.NewWhiteOnBlack = newStr;
                                            redoList.Add(redo);
                                        }
                                        if (type.Equals("7"))
                                        {
                                            //设置所有内容PX
                                            double oldFontSize = richTextContent.FontSize;
                                            // The increase stops at 120: a box at 119 goes to 120
                                            // and is recorded, while a box already at 120 is left
                                            // alone and adds no record.
                                            if (oldFontSize < 120)
                                            {
                                                double newFontSize = oldFontSize + 1;
                                                richTextContent.FontSize = newFontSize;
                                                // The font size box in the toolbar follows the new
                                                // size. With several boxes selected it ends up
                                                // showing the size of the last one changed.
                                                cb_FontSize.Text = newFontSize.ToString();
                                                redoEnum = CommandTypes.TextFontSize;
                                                //设置字体
                                                RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                                redo.ControlName = curControl.Name;
                                                redo.OldFontSize = oldFontSize;
                                                redo.NewFontSize = newFontSize;
                                                redoList.Add(redo);
                                            }
                                        }
                                        if (type.Equals("8"))
                                        {
                                            //设置所有内容PX
                                            double oldFontSize = richTextContent.FontSize;
                                            // The decrease stops at 14: a box at 15 becomes 14,
                                            // while a box at 14 or below stays the same and adds
                                            // no record.
                                            if (oldFontSize > 14)
                                            {
                                                double newFontSize = oldFontSize - 1;
                                                richTextContent.FontSize = newFontSize;
                                                cb_FontSize.Text = newFontSize.ToString();
                                                redoEnum = CommandTypes.TextFontSize;
                                                //设置字体
                                                RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                                redo.ControlName = curControl.Name;
                                                redo.OldFontSize = oldFontSize;
                                                redo.NewFontSize = newFontSize;
                                                redoList.Add(redo);
                                            }
                                        }
                                    }
                                }
                                else if (curControl.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                {
                                    TextBlock curTextBox = null;
                                    Image curImageBox = null;
                                    // Every child is cast to FrameworkElement by the foreach, and
                                    // the last TextBlock found is the one formatted.
                                    foreach (FrameworkElement item2 in curGridControl.Children)
                                    {
                                        if (item2 is TextBlock)
                                        {
                                            curTextBox = item2 as TextBlock;
                                        }
                                        if (item2 is Image)
                                        {
                                            curImageBox = item2 as Image;
                                        }
                                    }

                                    // The timestamp branches below expect the grid to hold a
                                    // TextBlock. If it has none, curTextBox stays null and the
                                    // first member access throws.
                                    if (type.Equals("1"))
                                    {
                                        redoEnum = CommandTypes.TextFontFamily;
                                        //设置字体
                                        RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                        redo.ControlName = curControl.Name;
                                        redo.OldFontFamily = curTextBox.FontFamily.ToString();
                                        redo.NewFontFamily = fontFamily;
                                        redoList.Add(redo);
                                        curTextBox.FontFamily = new FontFamily(fontFamily);//设置一般文本的字体

                                    }
                                    if (type.Equals("2"))
                                    {
                                        double oldPx = curTextBox.FontSize;
                                        curTextBox.FontSize = fontSizePx;
                                        // For timestamps the line height is set equal to the font
                                        // size, so the text block grows and shrinks together with
                                        // the glyphs.
                                        curTextBox.LineHeight = fontSizePx;
                                        redoEnum = CommandTypes.TextFontSize;
                                        //设置字体
                                        RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                        redo.ControlName = curControl.Name;
                                        redo.OldFontSize = oldPx;
                                        redo.NewFontSize = fontSizePx;
                                        redoList.Add(redo);
                                    }
                                    if (type.Equals("3"))
                                    {
                                        bool oldB = false;
                                        object temp = curTextBox.GetValue(FontWeightProperty);
                                        // The bold toggle on a timestamp works the same as for
                                        // text boxes: only an exact Bold weight turns back to
                                        // Normal.
                                        if (FontWeights.Bold == (FontWeight)temp)
                                        {
                                            oldB = true;
                                            curTextBox.FontWeight = FontWeights.Normal;
                                        }
                                        else
                                        {
                                            oldB = false;
                                            curTextBox.FontWeight = FontWeights.Bold;
                                        }

                                        redoEnum = CommandTypes.FontWeight;
                                        //设置字体
                                        RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                        redo.ControlName = curControl.Name;
                                        redo.OldBold = oldB;
                                        redo.NewBold = !oldB;
                                        redoList.Add(redo);
                                    }
                                    if (type.Equals("4"))
                                    {
                                        bool oldB = false;
                                        object temp = curTextBox.GetValue(FontStyleProperty);
                                        if ((FontStyle)temp == FontStyles.Italic)
                                        {
                                            oldB = true;
                                            curTextBox.FontStyle = FontStyles.Normal;
                                        }
                                        else
                                        {
                                            oldB = false;
                                            curTextBox.FontStyle = FontStyles.Italic;
                                        }
                                        redoEnum = CommandTypes.FontItalic;
                                        //设置字体
                                        RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                        redo.ControlName = curControl.Name;
                                        redo.OldItalic = oldB;
                                        redo.NewItalic = true;
                                        redoList.Add(redo);
                                    }
                                    if (type.Equals("5"))
                                    {
                                        bool oldB = false;
                                        object temp = curTextBox.GetValue(Inline.TextDecorationsProperty);
                                        // As for text boxes, a timestamp counts as underlined only
                                        // when it holds the shared Underline collection itself.
                                        if (temp == TextDecorations.Underline)
                                        {
                                            oldB = true;
                                            curTextBox.TextDecorations = null;
                                        }
                                        else
                                        {
                                            oldB = false;
                                            curTextBox.TextDecorations = TextDecorations.Underline;
                                        }

                                        redoEnum = CommandTypes.FontUnderline;
                                        //设置字体
                                        RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                        redo.ControlName = curControl.Name;
                                        redo.OldUnderline = oldB;
                                        redo.NewUnderline = true;
                                        redoList.Add(redo);
                                    }
                                    if (type.Equals("6"))
                                    {
                                        // White-on-black applies only when the TextBlock's own
                                        // name also contains the timestamp marker. Otherwise code
                                        // "6" changes nothing and adds no record for this control.
                                        if (curTextBox.Name.Contains(ControlNameEnum.timeStamp.ToString()))
                                        {
                                            string oldStr = "";
                                            string newStr = "";
                                            // The state is judged by reference to
                                            // Brushes.Transparent. Any other background is treated
                                            // as black and switched back to transparent with black
                                            // text.
                                            if (curTextBox.Background == Brushes.Transparent)
                                            {
                                                oldStr = "Transparent";
                                                newStr = "Black";
                                                curTextBox.Background = Brushes.Black;
                                                curTextBox.Foreground = Brushes.White;
                                            }
                                            else
                                            {
                                                oldStr = "Black";
                                                newStr = "Transparent";
                                                curTextBox.Background = Brushes.Transparent;
                                                curTextBox.Foreground = Brushes.Black;
                                            }
                                            redoEnum = CommandTypes.TextAntiWhiteProperty;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldWhiteOnBlack = oldStr;
                                            redo.NewWhiteOnBlack = newStr;
                                            redoList.Add(redo);
                                        }
                                    }
                                    if (type.Equals("7"))
                                    {
                                        //设置所有内容PX
                                        double oldFontSize = curTextBox.FontSize;
                                        // The same 14 to 120 limits as for text boxes apply. Each
                                        // step also keeps LineHeight equal to the new size.
                                        if (oldFontSize < 120)
                                        {
                                            double newFontSize = oldFontSize + 1;
                                            curTextBox.FontSize = newFontSize;
                                            curTextBox.LineHeight = newFontSize;
                                            cb_FontSize.Text = newFontSize.ToString();
                                            redoEnum = CommandTypes.TextFontSize;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldFontSize = oldFontSize;
                                            redo.NewFontSize = newFontSize;
                                            redoList.Add(redo);
                                        }
                                    }
                                    if (type.Equals("8"))
                                    {
                                        //设置所有内容PX
                                        double oldFontSize = curTextBox.FontSize;
                                        // The decrease is one point per call and is ignored at 14
                                        // or below, for example 14.5 becomes 13.5 but 14 stays 14.
                                        if (oldFontSize > 14)
                                        {
                                            double newFontSize = oldFontSize - 1;
                                            curTextBox.FontSize = newFontSize;
                                            curTextBox.LineHeight = newFontSize;
                                            cb_FontSize.Text = newFontSize.ToString();
                                            redoEnum = CommandTypes.TextFontSize;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldFontSize = oldFontSize;
                                            redo.NewFontSize = newFontSize;
                                            redoList.Add(redo);
                                        }
                                    }
                                }
                                else if (curControl.Name.Contains(ControlNameEnum.barCode.ToString()))
                                {
                                    Image curImageBox = null;
                                    // The barcode picture is the last Image child of the control's
                                    // grid. Each change below replaces its Source with a freshly
                                    // rendered bitmap.
                                    foreach (FrameworkElement item2 in curGridControl.Children)
                                    {
                                        if (item2 is Image)
                                        {
                                            curImageBox = item2 as Image;
                                        }
                                    }

                                    // Barcode settings live in the control's Tag, not in a text
                                    // element. A control without a BarCodeModel there is skipped
                                    // and adds no record.
                                    BarCodeModel barCodemodel = curControl.Tag as BarCodeModel;
                                    if (barCodemodel != null)
                                    {
                                        // For barcodes, every change edits the model's field and
                                        // then calls CreaterBarCode again, so the picture is
                                        // regenerated rather than restyled.
                                        BarCodeHelper codeHelper = new BarCodeHelper();
                                        if (type.Equals("1"))
                                        {
                                            redoEnum = CommandTypes.TextFontFamily;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            // The old family comes from the model's stored string,
                                            // and the model is updated before the image is
                                            // regenerated from it.
                                            redo.OldFontFamily = barCodemodel.fontFamily.ToString();
                                            redo.NewFontFamily = fontFamily;
                                            redoList.Add(redo);
                                            barCodemodel.fontFamily = fontFamily;
                                            curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                            // The same model object is put back into Tag, so later
                                            // handlers reading Tag see the updated fields.
                                            curControl.Tag = barCodemodel;
                                        }
                                        if (type.Equals("2"))
                                        {
                                            double oldFontSize = barCodemodel.fontSize;
                                            redoEnum = CommandTypes.TextFontSize;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldFontSize = oldFontSize;
                                            redo.NewFontSize = fontSizePx;
                                            redoList.Add(redo);

                                            // The model stores its size as a float. The double is
                                            // converted through its string form, for example 12.5
                                            // gives "12.5" and then 12.5f.
                                            barCodemodel.fontSize = float.Parse(fontSizePx.ToString());
                                            curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                            curControl.Tag = barCodemodel;
                                            // Unlike the text path for code "2", the barcode path
                                            // also writes the chosen size back into the toolbar's
                                            // font size box.
                                            cb_FontSize.Text = fontSizePx.ToString();
                                        }
                                        if (type.Equals("3"))
                                        {
                                            bool oldB = barCodemodel.bBlod;
                                            redoEnum = CommandTypes.FontWeight;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldBold = oldB;
                                            redo.NewBold = !oldB;
                                            redoList.Add(redo);
                                            // The bold flag is inverted and then drawn: false
                                            // becomes true, and the record holds OldBold false,
                                            // NewBold true.
                                            barCodemodel.bBlod = !oldB;
                                            curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                            curControl.Tag = barCodemodel;
                                        }
                                        if (type.Equals("4"))
                                        {
                                            bool oldB = barCodemodel.bItalic;
                                            redoEnum = CommandTypes.FontItalic;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldItalic = oldB;
                                            redo.NewItalic = true;
                                            redoList.Add(redo);
                                            // The italic flag is inverted in the model before
                                            // regenerating, so repeated calls switch it on and
                                            // off.
                                            barCodemodel.bItalic = !oldB;
                                            curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                            curControl.Tag = barCodemodel;
                                        }
                                        if (type.Equals("5"))
                                        {
                                            bool oldB = barCodemodel.bUnderline;
                                            redoEnum = CommandTypes.FontUnderline;
                                            //设置字体
                                            RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                            redo.ControlName = curControl.Name;
                                            redo.OldUnderline = oldB;
                                            redo.NewUnderline = true;
                                            redoList.Add(redo);
                                            // The underline flag is flipped in the model and takes
                                            // effect only through the regenerated barcode image.
                                            barCodemodel.bUnderline = !oldB;
                                            curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                            curControl.Tag = barCodemodel;
                                        }
                                        // White-on-black has no effect on barcodes: nothing is
                                        // changed and no record is added.
                                        if (type.Equals("6"))
                                        {

                                        }
                                        if (type.Equals("7"))
                                        {
                                            double oldFontSize = barCodemodel.fontSize;
                                            // Same 120 ceiling as text: a model size of 119 is
                                            // drawn at 120, the toolbar shows 120, and one record
                                            // is added.
                                            if (oldFontSize < 120)
                                            {
                                                double newFontSize = oldFontSize + 1;
                                                cb_FontSize.Text = newFontSize.ToString();
                                                redoEnum = CommandTypes.TextFontSize;
                                                //设置字体
                                                RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                                redo.ControlName = curControl.Name;
                                                redo.OldFontSize = oldFontSize;
                                                redo.NewFontSize = newFontSize;
                                                redoList.Add(redo);

                                                barCodemodel.fontSize = float.Parse(newFontSize.ToString());
                                                curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                                curControl.Tag = barCodemodel;
                                            }
                                        }
                                        if (type.Equals("8"))
                                        {
                                            double oldFontSize = barCodemodel.fontSize;
                                            // Same floor as text: a model size of 15 becomes 14
                                            // and is regenerated, while 14 or less is left
                                            // unchanged.
                                            if (oldFontSize > 14)
                                            {
                                                double newFontSize = oldFontSize - 1;
                                                cb_FontSize.Text = newFontSize.ToString();
                                                redoEnum = CommandTypes.TextFontSize;
                                                //设置字体
                                                RedoCommandInfoModel redo = new RedoCommandInfoModel();
                                                redo.ControlName = curControl.Name;
                                                redo.OldFontSize = oldFontSize;
                                                redo.NewFontSize = newFontSize;
                                                redoList.Add(redo);

                                                barCodemodel.fontSize = float.Parse(newFontSize.ToString());
                                                curImageBox.Source = codeHelper.CreaterBarCode(barCodemodel);
                                                curControl.Tag = barCodemodel;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    // One call records the whole batch, so a single undo reverses the change on
                    // every selected control together.
                    CommandStack.AddUndo(null, redoEnum, redoList);
                }

            }
        }
        #region 缩放图片

        /// <summary>
        /// Steps the zoom one level up, with 7 as the highest slider position, and applies it at
        /// once. Example: position 3 becomes 4, sliderDic gives 1.5, the label reads "150%", and
        /// the transform scales by 1.5 times ScreenZoom.
        /// </summary>
        private void btn_plus_Click(object sender, RoutedEventArgs e)
        {
            if (slider.Value < 7)
            {
                double curValue = slider.Value + 1;
                // The slider value is rounded to an int to index sliderDic. The keys 0 to 7 must
                // exist, which setSliderDic provides.
                double scale = sliderDic[Convert.ToInt32(curValue)];
                slider.Value = curValue;
                if (sliderDic != null)
                {
                    // The percentage shown to the user is the level alone, without ScreenZoom, for
                    // example 0.75 gives "75%".
                    var scaleRestore = (sliderDic[Convert.ToInt32(curValue)] * 100).ToString() + "%";
                    tb_slider.Text = scaleRestore;
                }
                ScaleTransform scaleTransform = new ScaleTransform();
                // The applied transform folds in ScreenZoom, so with a level of 2 and a ScreenZoom
                // of 1.25 the panel is drawn at 2.5.
                scaleTransform.ScaleX = scale * ScreenZoom;
                scaleTransform.ScaleY = scale * ScreenZoom;
                SetPanelZoom(scaleTransform);

            }
        }

        /// <summary>
        /// Steps the zoom one level down, with 0 as the floor. Example: position 1 becomes 0, the
        /// scale is 0.25 and the label shows "25%". At position 0 the click does nothing.
        /// </summary>
        private void btn_reduce_Click(object sender, RoutedEventArgs e)
        {
            if (slider.Value > 0)
            {
                double curValue = slider.Value - 1;
                double scale = sliderDic[Convert.ToInt32(curValue)];
                slider.Value = curValue;
                if (sliderDic != null)
                {
                    var scaleRestore = (sliderDic[Convert.ToInt32(curValue)] * 100).ToString() + "%";
                    tb_slider.Text = scaleRestore;
                }
                ScaleTransform scaleTransform = new ScaleTransform();
                scaleTransform.ScaleX = scale * ScreenZoom;
                scaleTransform.ScaleY = scale * ScreenZoom;
                SetPanelZoom(scaleTransform);

            }
        }
        /// <summary>
        /// 图片实际缩放
        /// </summary>
        /// <param name="scaleTransform"></param>
        private void SetPanelZoom(ScaleTransform scaleTransform)
        {
            // Applies the given transform to the label in the selected tab. With no tab selected,
            // nothing is changed.
            UCTabItemWithClose curItem = (UCTabItemWithClose)tabControl_1.SelectedItem;
            if (curItem != null)
            {
                // This code expects a fixed nesting: tab content, then a Grid, then a first child
                // Grid, then a ScrollViewer whose content is the root Grid. A different layout
                // makes one of these casts or member accesses throw.
                UC_AddLable item = (UC_AddLable)curItem.Content;
                Grid icontrol = item.Content as Grid;
                Grid grid = icontrol.Children[0] as Grid;
                ScrollViewer curScroll = grid.Children[0] as ScrollViewer;
                Grid curGridRoot = curScroll.Content as Grid;
                foreach (UIElement item2 in curGridRoot.Children)
                {
                    if (item2 is Grid)
                    {
                        // Each Grid directly inside the root is searched, and each Grid inside
                        // those receives the zoom.
                        Grid printGrid = (Grid)item2;
                        foreach (UIElement item3 in printGrid.Children)
                        {
                            if (item3 is Grid)
                            {
                                Grid grid2 = (Grid)item3;
                                // The same ScaleTransform instance is given to every matching
                                // inner grid, so they all zoom by the same factor.
                                grid2.RenderTransform = scaleTransform;
                                double sliderValue = slider.Value;
                                // SetControl receives the plain level from sliderDic, without
                                // ScreenZoom, for example 1.5 rather than 1.5 times ScreenZoom. It
                                // is called once for each inner grid found.
                                double scale = sliderDic[Convert.ToInt32(sliderValue)];
                                item.SetControl(new ScaleTransform(scale, scale));
                            }
                        }
                    }
                }
                // A full garbage collection is forced each time the zoom is applied.
                GC.Collect();
            }

        }

        /// <summary>
        /// 设置放大和缩小级别，数值越大放大的倍数越大
        /// </summary>
        private void setSliderDic()
        {
            // Maps each whole slider position to a zoom factor, from 0.25 at position 0 up to 4 at
            // position 7, with 1 (100%) at position 3. The button limits of 0 and 7 match these
            // keys.
            sliderDic = new Dictionary<int, double>();
            sliderDic.Add(0, 0.25);
            sliderDic.Add(1, 0.5);
            sliderDic.Add(2, 0.75);
            sliderDic.Add(3, 1);
            sliderDic.Add(4, 1.5);
            sliderDic.Add(5, 2);
            sliderDic.Add(6, 3);
            sliderDic.Add(7, 4);
        }

        /// <summary>
        /// 监听快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // This handler only moves the slider value. It sets no ScaleTransform and no
            // percentage text itself.
            if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Up)
            {
                slider.Value--;
            }
            else if (e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Down)
            {
                slider.Value++;
            }
        }

        /// <summary>
        /// 当鼠标释放的时候缩放图片大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // On release, the slider value is rounded by Convert.ToInt32, which rounds halves to
            // even: 2.5 becomes 2 (0.75) and 3.5 becomes 4 (1.5).
            double curValue = slider.Value;//获取当前缩放值
            if (sliderDic != null)
            {
                // Without sliderDic, releasing the slider does nothing. With it, the same scale
                // feeds both the label text and the ScaleTransform.
                double scale = sliderDic[Convert.ToInt32(curValue)];
                var scaleRestore = (sliderDic[Convert.ToInt32(curValue)] * 100).ToString() + "%";
                tb_slider.Text = scaleRestore;
                ScaleTransform scaleTransform = new ScaleTransform();
                scaleTransform.ScaleX = scale * ScreenZoom;
                scaleTransform.ScaleY = scale * ScreenZoom;
                SetPanelZoom(scaleTransform);
            }
        }
        #endregion


        /// <summary>
        /// Builds an image element from a file or from the clipboard, scales it to the paper size
        /// in the print grid, wraps it in a selectable ContentControl, and makes it the only
        /// selected item with an Add undo entry. nameType chooses the frame or photo naming and
        /// sizing rules, and bCopy takes the picture from the clipboard instead of reading the
        /// file.
        /// </summary>
        private void SetInsertImage(string filePath, string nameType, bool bCopy = false)
        {
            // An empty path does nothing at all, even when bCopy asks for the clipboard image.
            if (!string.IsNullOrEmpty(filePath))
            {
                // The edit flag is set before loading, so it stays set even if the image later
                // fails to load.
                Global.isEdit = true;
                BitmapImage bitmap = new BitmapImage();
                try
                {
                    if (nameType.Equals(ControlNameEnum.frame.ToString()))
                    {
                        // Frame images are loaded from the path as a URI, with embedded colour
                        // profiles ignored.
                        bitmap.BeginInit();
                        bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                        bitmap.UriSource = new Uri(filePath);
                        bitmap.EndInit();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(filePath) && !bCopy)
                        {
                            // For other types, the file is read into bytes and converted by
                            // ImageHelper, which reads the file at this point.
                            byte[] byteArray = System.IO.File.ReadAllBytes(filePath);
                            bitmap = RenviRo.Tools.ImageHelper.BytesToBitmapImage(byteArray, true);
                        }
                        else
                        {
                            if (bCopy)
                            {
                                // With bCopy, the picture comes from the clipboard and filePath
                                // only serves as the Tag value set further down.
                                bitmap = ImageHelper.ToBitmapImage(System.Windows.Clipboard.GetImage());
                            }

                        }
                    }

                    Grid curGrid = GetPrintGrid();
                    //插入图片长宽像打印单元靠拢
                    if (curGrid != null)
                    {
                        // The existing selection is cleared first, so the new image ends up as the
                        // only selected control.
                        GetClearSelect(curGrid, false);
                        double curActualHight = 0;
                        if (isHorizontal)
                        {
                            // In horizontal layout the grid's height is the side the image is
                            // fitted to. In vertical layout the grid's width is used instead.
                            curActualHight = curGrid.ActualHeight;//图片高度即为纸张长度
                        }
                        else
                        {
                            curActualHight = curGrid.ActualWidth;
                        }
                        double marginWidth = 0;
                        // The starting width leaves a 2-unit margin on each side, matching the
                        // 2-unit margins set on the control below.
                        double allActualWidth = curActualHight - 4;
                        double scale = 1;
                        //这里代表拖动图片进来之后要对图片进行缩放一下
                        if (bitmap != null)
                        {
                            if (isHorizontal)
                            {
                                // Horizontal: the image is scaled to the full grid height.
                                // Example: a grid height of 200 and a 400×100 px bitmap give a
                                // scale of 2 and a width of 800.
                                scale = curActualHight / bitmap.PixelHeight;
                                allActualWidth = scale * bitmap.PixelWidth;

                            }
                            else
                            {
                                // Vertical: the image is scaled to the grid width minus 4.
                                // Example: a width of 204 and a 400×100 px bitmap give a scale of
                                // 0.5, a width of 200 and, further down, a height of 50.
                                scale = (curActualHight - 4) / bitmap.PixelWidth;
                                allActualWidth = scale * bitmap.PixelWidth;
                            }

                        }
                        else
                        {
                            // When no bitmap was produced, a tip is shown and nothing is added to
                            // the grid.
                            System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip10").ToString());
                            return;
                        }

                        if (nameType.Equals(ControlNameEnum.frame.ToString()))
                        {
                            DPI dpiTestModel = new DPI();
                            // Frames first take the full grid width. This is replaced by the fixed
                            // frame size once the control is added.
                            allActualWidth = curGrid.ActualWidth;
                        }
                        string dateTime = "";
                        if (nameType.Equals(ControlNameEnum.photo.ToString()))
                        {
                            // Control names get a timestamp down to ten-thousandths of a second,
                            // for example photo_202401011230001234. For types other than photo and
                            // frame, the suffix stays empty and the names are just "cc_" and
                            // "image_".
                            dateTime = ControlNameEnum.photo.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        }
                        else if (nameType.Equals(ControlNameEnum.frame.ToString()))
                        {
                            dateTime = ControlNameEnum.frame.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        }
                        // The new control starts at the top-left corner, with the size worked out
                        // above and 2-unit margins on the paper's short side.
                        ContentControl curControl = new ContentControl()
                        {
                            Width = allActualWidth,
                            Height = curActualHight - 4,
                            Name = "cc_" + dateTime,
                            Margin = new Thickness(marginWidth, 2, marginWidth, 2),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top
                        };
                        if (!isHorizontal)
                        {
                            // In vertical layout the margins move to the left and right sides, and
                            // the height follows the image's aspect ratio at the computed scale.
                            curControl.Margin = new Thickness(2, marginWidth, 2, marginWidth);
                            curControl.Height = scale * bitmap.PixelHeight;
                        }

                        Style curStyle = (Style)FindResource("DesignerItemStyle");
                        curControl.Style = curStyle;
                        // Left and right presses go to the same handler, so a right click also
                        // selects the control.
                        curControl.PreviewMouseLeftButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                        curControl.PreviewMouseRightButtonDown += ContentControl_PreviewMouseLeftButtonDown;
                        Image image = new Image();
                        image.Name = "image_" + dateTime;
                        // Stretch.Fill stretches the bitmap to whatever size the container gets,
                        // including the frame and photo sizes set below.
                        image.Stretch = Stretch.Fill;
                        image.Source = bitmap;
                        if (bCopy)
                        {
                            // For clipboard inserts, the raw clipboard image replaces the
                            // converted bitmap as the displayed source.
                            image.Source = System.Windows.Clipboard.GetImage();
                        }
                        // The source path is kept in the image's Tag. Clipboard inserts still
                        // carry the path that was passed in.
                        image.Tag = filePath;
                        image.MouseLeftButtonDown += Image_MouseLeftButtonDown;
                        image.ContextMenu = (ContextMenu)FindResource("ContextMenu");
                        curControl.Content = image;
                        curGrid.Children.Add(curControl);
                        if (nameType.Equals(ControlNameEnum.frame.ToString()))
                        {
                            // Frames get a fixed width of 15 × dpiPara, and their height keeps the
                            // aspect ratio. Example: a 300×150 px image gives a ratio of 2, so
                            // with dpiPara 8 the control is 120 wide and 60 high.
                            scale = (double)bitmap.PixelWidth / (double)bitmap.PixelHeight;//比例不变
                            allActualWidth = scale * bitmap.PixelWidth;
                            curControl.Height = 15 * Global.dpiPara / scale;
                            curControl.Width = 15 * Global.dpiPara;
                            InsertImageModel allInfo = new InsertImageModel()
                            {
                                Scale = scale
                            };
                            // The aspect ratio is kept in the Tag through InsertImageModel, where
                            // later resizing code can read it.
                            curControl.Tag = allInfo;
                        }
                        else if (nameType.Equals(ControlNameEnum.photo.ToString()) && Global.printerInfoModel.supportHeatSensitive)
                        {
                            // On printers that report heat-sensitive support, photos get the same
                            // fixed-width sizing as frames. Their InsertImageModel also starts
                            // with Contrast and Light at 100.
                            scale = (double)bitmap.PixelWidth / (double)bitmap.PixelHeight;//比例不变
                            allActualWidth = scale * bitmap.PixelWidth;
                            curControl.Height = 15 * Global.dpiPara / scale;
                            curControl.Width = 15 * Global.dpiPara;
                            InsertImageModel allInfo = new InsertImageModel()
                            {
                                Scale = scale,
                                Contrast = 100,
                                Light = 100,
                            };
                            curControl.Tag = allInfo;


                        }
                        // The right and bottom margins become negative against maxContrSize.
                        // Example: with maxContrSize 1000, a left margin of 2 and a width of 120,
                        // the right margin is -878.
                        curControl.Margin = new Thickness(curControl.Margin.Left, curControl.Margin.Top, 0 - (maxContrSize - curControl.Margin.Left - curControl.Width), 0 - (maxContrSize - curControl.Margin.Top - curControl.Height));
                        // Registering the name on the print grid lets SetFont and other selection
                        // code find this control through FindName. The image is registered inside
                        // the control in the same way.
                        curGrid.RegisterName(curControl.Name, curControl);
                        curControl.RegisterName(image.Name, image);
                        // The selection list is created if missing and otherwise emptied, then
                        // holds only the new control's name.
                        if (checkAllList == null)
                        {
                            checkAllList = new List<string>();
                        }
                        else
                        {
                            checkAllList.Clear();
                        }
                        checkAllList.Add(curControl.Name);
                        checkControlName = curControl.Name;
                        Selector.SetIsSelected(curControl, true);
                        SetAlignIsEnabled();
                        // The insertion is recorded as an Add undo entry for this control, and
                        // SetDrag then updates drag handling on the grid.
                        CommandStack.AddUndo(curControl, CommandTypes.Add);
                        SetDrag();
                    }
                }
                catch (Exception e)
                {
                    // Any failure while loading, sizing or registering shows the same tip as a
                    // missing bitmap, and the details are written to the exception log.
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip10").ToString());
                    var m = ExceptionClass.GetExceptionMsg(e, "数据异常\r\n");
                    ExceptionClass.WriteException(m);
                }
            }
        }

        /// <summary>
        /// Switches the label to horizontal layout only if it is currently vertical, so a second
        /// click has no effect. isHorizontal then controls how SetInsertImage fits new images.
        /// </summary>
        private void btn_Horizontal_Click(object sender, RoutedEventArgs e)
        {
            if (!isHorizontal)
            {
                isHorizontal = true;
                // The two orientation buttons swap their icons from application resources, so the
                // buttons show which layout is active.
                string uriString = "pack://application:,,,/Image/NewImage/Label_2.png";
                BitmapImage bitImg = new BitmapImage();
                bitImg.BeginInit();
                bitImg.UriSource = new Uri(uriString);
                bitImg.EndInit();
                img_Vertical.Source = bitImg;
                string uriString2 = "pack://application:,,,/Image/NewImage/Label_1.png";
                BitmapImage bitImg2 = new BitmapImage();
                bitImg2.BeginInit();
                bitImg2.UriSource = new Uri(uriString2);
                bitImg2.EndInit();
                img_Horizontal.Source = bitImg2;
                // After the flag and icons are updated, SetLableOrient applies the new
                // orientation.
                SetLableOrient();
            }

        }
    }
}
