/*
 * Lets the user bind each control of a label design to a column of a DataTable and previews the
 * result. The constructor that takes a BindingDataModel fills the dropdown lists and draws a
 * scaled preview from the model's JSON. Changing a row's dropdown records the control-to-column
 * pair in tempDic and redraws that control. Selecting a row in dg_Source pushes that row's values
 * into the bound controls. Submit builds the final control-to-column dictionary and hands the
 * model back through TransfEvent. All preview lookups go through grid_view.Children[0], the label
 * grid that SetNew creates, and dispatch on substrings of the "cc_" control names.
 */
using TorveRex;
using RenviRo.Tools;
using RenviRo.UserControlDemo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace RenviRo
{
    /// <summary>
    /// BindingDataOpenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BindingDataOpenWindow : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BindingDataOpenWindow()
        {
            // The parameterless constructor leaves bindingDataModel null and skips SetFillBack, so
            // the lists and preview stay empty.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BindingDataOpenWindow(BindingDataModel _bindingDataModel)
        {
            InitializeComponent();
            // The model must be stored before SetFillBack, because SetFillBack and the later event
            // handlers all read it from this field.
            this.bindingDataModel = _bindingDataModel;
            SetFillBack();
        }

        /// <summary>
        /// 设置回填
        /// </summary>
        private void SetFillBack() 
        {
            // Each of the three sections below runs independently, so a model may carry controls,
            // a data table or a design JSON in any combination.
            if (!(this.bindingDataModel == null)) 
            {
                // controlDic maps a control name to its original content; an empty or null
                // dictionary leaves SelectedList and controlNameList unset.
                if (this.bindingDataModel.controlDic != null && this.bindingDataModel.controlDic.Count > 0) 
                {
                    Dictionary<string, string> dic = this.bindingDataModel.controlDic;
                    this.controlDic = this.bindingDataModel.controlDic;
                    foreach (var item in dic.Keys) 
                    {
                        // Adds one row per control, in the dictionary's key order, built from the
                        // localized "str_Null" text and the control's original value. Position i
                        // in SelectedList therefore corresponds to key i of controlDic.
                        SelectedList.Add(new DataItem(Application.Current.FindResource("str_Null").ToString(), dic[item]));
                    }
                    // Built from the same key order as SelectedList, so the selected row index of
                    // dg_Binding can be used directly as an index into this list.
                    this.controlNameList = new List<string>(this.controlDic.Keys);
                }

                if (!(this.bindingDataModel.dtSource == null))
                {
                    this.dg_Source.Columns.Clear();
                    this.dg_Source.ItemsSource = null;
                    this.dg_Source.ItemsSource = this.bindingDataModel.dtSource.DefaultView;
                    this.dg_Source.AutoGenerateColumns = true;
                    this.dg_Source.CanUserSortColumns = false;
                    this.dg_Source.ColumnHeaderHeight = 30;
                    this.dg_Source.CanUserReorderColumns = false;
                    this.dg_Source.CanUserAddRows = false;
                    this.dg_Source.CanUserDeleteRows = false;
                    this.dg_Source.SelectionUnit = DataGridSelectionUnit.FullRow;
                    this.dg_Source.RowHeaderWidth = 10;
                    this.dg_Source.MinColumnWidth = 30;
                    this.dg_Source.RowHeight = 25;
                    this.dg_Source.MaxColumnWidth = 60;
                    // Preselects the first data row; the preview text values in
                    // Style_SelectionChanged are likewise read from row 0.
                    this.dg_Source.SelectedIndex = 0;
                    DataTable dt = this.bindingDataModel.dtSource;
                    // The localized "str_Null" entry comes first in the dropdown choices and means
                    // "not bound"; every column name follows in table order.
                    SelectionList.Add(Application.Current.FindResource("str_Null").ToString());
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        SelectionList.Add(dt.Columns[i].ColumnName.ToString());
                    }
                }

                // An empty JSON string skips the preview entirely, so grid_view gets no label
                // grid.
                if (this.bindingDataModel.json != "")
                {
                    ControlToJsonModel model = ControlToJsonHelper.SetJsonToControl(this.bindingDataModel.json);
                    if (model != null)
                    {
                        // Fits the label into a 300 by 170 preview area. For a 600 by 200 label
                        // the ratios are 0.5 and 0.85. The smaller one, 0.5, is used for both axes
                        // so the aspect ratio is kept and neither side overflows.
                        double widthRadio = 300 / model.jsonPageModel.Width;
                        double heightRadio = 170 / model.jsonPageModel.Height;
                        double scaleValue = widthRadio;
                        if (widthRadio > heightRadio)
                        {
                            scaleValue = heightRadio;
                        }
                        // Only ScaleX and ScaleY are set, so CenterX and CenterY stay 0, which
                        // SetNew reads when placing the grid.
                        ScaleTransform scaleTransform = new ScaleTransform();
                        scaleTransform.ScaleX = scaleValue;
                        scaleTransform.ScaleY = scaleValue;

                        // Draws the page first and then each control onto it, so the label grid
                        // exists before any control is added.
                        ShowDemo(model.jsonPageModel, model.jdmList, model.jtList, scaleTransform);
                    }
                }
            }
        }

        /// <summary>
        /// 资源初始化完成后事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // Runs once the window handle exists, so the icon helper can work on the native
            // window.
            IconHelper.RemoveIcon(this);
        }

        #region 窗体按钮事件
        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // The check returns true when two or more controls are bound to the same column.
            bool check = GetBindingCheck();
            if (check == true)
            {
                // When duplicates exist the user must confirm. Cancel returns and keeps the window
                // open so the bindings can be changed.
                MessageBoxResult res = MessageBox.Show(Application.Current.FindResource("str_Tip25").ToString(), Application.Current.FindResource("str_Tip").ToString(), MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (res == MessageBoxResult.OK)
                {
                    // GetBindingDic keeps only the first control for a duplicated column, so
                    // confirming silently drops the later ones.
                    Dictionary<string, string> pairs = GetBindingDic();
                    if (bindingDataModel == null)
                    {
                        bindingDataModel = new BindingDataModel();
                    }
                    bindingDataModel.bindingDic = pairs;
                    // Subscribers get the model with its new bindingDic before the window closes;
                    // any other fields of the model stay as passed in.
                    TransfEvent(bindingDataModel);
                    this.Close();
                }
                else { return; }
            }
            else
            {
                // With no duplicates, the same dictionary is built and returned without asking.
                Dictionary<string, string> pairs = GetBindingDic();
                if (this.bindingDataModel == null)
                {
                    this.bindingDataModel = new BindingDataModel();
                }
                this.bindingDataModel.bindingDic = pairs;
                TransfEvent(this.bindingDataModel);
                this.Close();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗体被关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        /// <summary>
        /// 触发委托事件
        /// </summary>
        public event TransfDelegate TransfEvent;
        /// <summary>
        /// Signature of the callback through which the submitted model is handed back to the
        /// caller.
        /// </summary>
        public delegate void TransfDelegate(BindingDataModel bindingDataModel);

        /// <summary>
        /// Imported so the HBITMAP handles created in SetAllImage by GetHbitmap can be freed after
        /// WPF has copied their pixels.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 绑定数据模型
        /// </summary>
        private BindingDataModel bindingDataModel = null;
        /// <summary>
        /// 控件集合
        /// </summary>
        private Dictionary<string, string> controlDic = null;
        /// <summary>
        ///  控件名列表集合
        /// </summary>
        private List<string> controlNameList = null;

        /// <summary>
        /// 修改时存储暂存区
        /// </summary>
        Dictionary<string, string> tempDic = new Dictionary<string, string>();

        /// <summary>
        /// 原始选中集合
        /// </summary>
        private ObservableCollection<DataItem> _selectedList = new ObservableCollection<DataItem>();

        /// <summary>
        /// One entry per control, in controlDic key order; each entry's Value holds the chosen
        /// column name or the "str_Null" text when unbound.
        /// </summary>
        public ObservableCollection<DataItem> SelectedList
        {
            get { return _selectedList; }
            set
            {
                _selectedList = value;
            }
        }

        /// <summary>
        /// 原始选择列表集合
        /// </summary>
        private ObservableCollection<string> _selectionList = new ObservableCollection<string>();
        /// <summary>
        /// Choices for each control's dropdown: "str_Null" followed by every column name of
        /// dtSource.
        /// </summary>
        public ObservableCollection<string> SelectionList
        {
            get { return _selectionList; }
            set
            {
                _selectionList = value;
            }
        }

        /// <summary>
        /// 获取绑定数据检测结果
        /// </summary>
        /// <returns></returns>
        private bool GetBindingCheck()
        {
            // Keeps counting after the first duplicate, but the result is only whether any
            // duplicate was seen. For the values A, str_Null, B, A, the second A sets the flag and
            // the method returns true.
            bool isCheck = false;
            Dictionary<string, int> valueCountDic = new Dictionary<string, int>();
            foreach (var item in this.SelectedList)
            {
                // Unbound rows are skipped, so any number of controls may be left as "str_Null"
                // without counting as duplicates.
                if (item.Value == Application.Current.FindResource("str_Null").ToString())
                {
                    continue;
                }
                else
                {
                    if (valueCountDic.ContainsKey(item.Value))
                    {
                        valueCountDic[item.Value] += 1;
                        isCheck = true;
                    }
                    else
                    {
                        valueCountDic.Add(item.Value, 1);
                    }
                }
            }

            return isCheck;
        }

        /// <summary>
        /// 获取绑定数据字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetBindingDic()
        {
            // Without controls there is nothing to bind, so an empty dictionary is returned rather
            // than null.
            if (this.controlDic == null)
            {
                return new Dictionary<string, string>();
            }
            // Taken in the same key order used to fill SelectedList, so list[i] and
            // SelectedList[i] refer to the same control.
            List<string> list = new List<string>(this.controlDic.Keys);
            Dictionary<string, string> newBindingDic = new Dictionary<string, string>();
            for (int i = 0; i < list.Count; i++)
            {
                // A column already bound keeps its first control. For keys k1, k2, k3 with values
                // A, str_Null, A, the result is just {k1: A}.
                if (!newBindingDic.ContainsValue(this.SelectedList[i].Value))
                {
                    // Unbound controls are left out, so the dictionary holds only real
                    // control-to-column pairs.
                    if (this.SelectedList[i].Value != Application.Current.FindResource("str_Null").ToString())
                    {
                        newBindingDic.Add(list[i], this.SelectedList[i].Value);
                    }
                }
            }

            return newBindingDic;
        }

        /// <summary>
        /// 数据选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires when the preview row in dg_Source changes; -1 means no row is selected.
            int index = this.dg_Source.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            else
            {
                // Reads bindingDataModel without a null check, so this handler relies on the
                // constructor that takes a model.
                DataTable dt = this.bindingDataModel.dtSource;
                if (!(dt == null))
                {
                    // The preview exists only when the model had JSON; otherwise grid_view has no
                    // children and nothing is updated.
                    if (this.grid_view.Children.Count > 0)
                    {

                        Grid gridMain = this.grid_view.Children[0] as Grid;
                        if (!(gridMain == null))
                        {
                            // Walks every column of the selected row and updates the control bound
                            // to that column, if any.
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                string value = dt.Rows[index][i].ToString();
                                string colName = dt.Columns[i].ColumnName;

                                string conName = "";
                                if (this.tempDic != null && this.tempDic.Count > 0)
                                {
                                    // tempDic holds only bindings made in this window through
                                    // Style_SelectionChanged. Columns with no entry leave conName
                                    // empty and no control is found.
                                    conName = this.tempDic.FirstOrDefault(q => q.Value == colName).Key;
                                }
                                // Controls are found by their registered "cc_" name, which is also
                                // the key stored in tempDic and controlNameList.
                                ContentControl cc = gridMain.FindName(conName) as ContentControl;
                                if (!(cc == null))
                                {
                                    // Control type is chosen by substring of the name, testing
                                    // "text" first, then "barCode", then "QRCode"; the first match
                                    // wins.
                                    if (conName.Contains(ControlNameEnum.text.ToString()))
                                    {
                                        Grid gridCC = cc.Content as Grid;
                                        if (gridCC != null)
                                        {
                                            QuinTextBox quinText = gridCC.Children[0] as QuinTextBox;
                                            if (quinText != null)
                                            {
                                                TextBox tb = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                                if (!(tb == null))
                                                {
                                                    tb.Text = value;
                                                }
                                            }
                                        }
                                    }
                                    else if (conName.Contains(ControlNameEnum.barCode.ToString()))
                                    {
                                        // The ContentControl's Tag holds the BarCodeModel stored
                                        // when the bar code was drawn; its type, width, text
                                        // display and start code are reused.
                                        BarCodeModel oldBarCodeModel = cc.Tag as BarCodeModel;
                                        Grid grid = cc.Content as Grid;
                                        if (!(grid == null))
                                        {
                                            //设置图片
                                            double rotate = 0;
                                            // Reads the current rotation from the inner grid so
                                            // the redrawn bar code keeps its angle.
                                            RotateTransform rotateTransform = grid.LayoutTransform as RotateTransform;
                                            if (!(rotateTransform == null))
                                            {
                                                rotate = rotateTransform.Angle;
                                            }

                                            // IsAgain and PreImageName tell GetBarCode which
                                            // existing control to redraw instead of adding a new
                                            // one; the size comes from the control's current
                                            // rendered size.
                                            BarCodeModel newBarCodeModel = new BarCodeModel()
                                            {
                                                BarType = oldBarCodeModel.BarType,
                                                BarWidth = oldBarCodeModel.BarWidth,
                                                Content = dt.Rows[index][colName].ToString(),
                                                isColName = false,
                                                colName = colName,
                                                IsAgain = true,
                                                PreImageName = conName,
                                                left = 0,
                                                top = 0,
                                                Wlength = cc.ActualWidth,
                                                Elength = cc.ActualHeight,
                                                DisplayText = oldBarCodeModel.DisplayText,
                                                textAlign = oldBarCodeModel.textAlign,
                                                StarCode = oldBarCodeModel.StarCode,
                                                Rotate = rotate
                                            };
                                            // Replaces the image inside the existing bar-code
                                            // control with one encoding the new row's value.
                                            SetImportBarCode(newBarCodeModel);
                                        }
                                    }
                                    else if (conName.Contains(ControlNameEnum.QRCode.ToString()))
                                    {
                                        // QR controls hold their Image directly as Content, unlike
                                        // bar codes, which wrap it in a Grid.
                                        double rotate = 0;
                                        Image image = cc.Content as Image;
                                        if (!(image == null))
                                        {
                                            RotateTransform rotateTransform = image.LayoutTransform as RotateTransform;
                                            if (!(rotateTransform == null))
                                            {
                                                rotate = rotateTransform.Angle;
                                            }
                                            // Passes "0" for both version and check type, then
                                            // redraws the named QR control with the row's value.
                                            SetQRCode(dt.Rows[index][colName].ToString(), "0", "0", rotate, false, colName, true,
                                                                      conName, 0, 0, cc.ActualWidth, cc.ActualHeight);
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
        /// 展示Demo
        /// </summary>
        /// <param name="jsonPageModel"></param>
        /// <param name="jdmList"></param>
        /// <param name="jtList"></param>
        /// <param name="scaleTransform"></param>
        private void ShowDemo(JsonPageModel jsonPageModel, List<JsonDemoModel> jdmList, List<JsonTableModel> jtList, ScaleTransform scaleTransform)
        {
            //设置标签大小
            if (jsonPageModel != null)
            {
                // Creates the label grid that becomes grid_view.Children[0]; every Set method
                // below reads that child, so it must be added first.
                SetNew(jsonPageModel.Width, jsonPageModel.Height, scaleTransform);
            }

            // Types are tested with separate ifs, so each model is drawn by the first matching
            // method only because the type strings differ.
            if (jdmList != null && jdmList.Count > 0)
            {
                foreach (JsonDemoModel jdm in jdmList)
                {
                    // A JsonDemoModel whose Type matches none of these strings is not drawn.
                    if (jdm.Type.Equals(ControlNameEnum.text.ToString()))
                    {//文字
                        this.SetWord(jdm);
                    }
                    if (jdm.Type.Equals(ControlNameEnum.barCode.ToString()))
                    {//条形码 现版
                        this.SetNewBarCode(jdm);
                    }
                    // QR codes, photos and face captures are all drawn as a plain image from their
                    // encoded picture data.
                    if (jdm.Type.Equals("QRCode") || jdm.Type.Equals("photo") || jdm.Type.Equals("facial"))
                    {//二维码 图片抓拍
                        this.SetAllImage(jdm);
                    }
                    // For a table, only the last element of jtList is read into jtm; nothing is
                    // drawn for it.
                    if (jdm.Type.Equals("table"))
                    {//表格
                        if (jtList != null && jtList.Count > 0)
                        {
                            JsonTableModel jtm = jtList[jtList.Count - 1];

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置标签绘制面板大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="scaleTransform"></param>
        private void SetNew(double width, double height, ScaleTransform scaleTransform)
        {
            // The name has one-second resolution and is only registered for lookup; later code
            // reaches the grid by position rather than by this name.
            string gridName = "grid_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            Grid grid = new Grid()
            {
                Margin = new Thickness(10),
                Name = gridName,
                Height = height,
                Width = width,
                RenderTransform = scaleTransform,
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };

            // With CenterX left at 0 by SetFillBack, this gives (310 - 0) / 4 = 77.5 for any label
            // width.
            double leftValue = (310 - width * scaleTransform.CenterX) / 4;
            grid.Margin = new Thickness(leftValue, 10, 0, 0);

            // RenderTransform scales only the drawing; the grid still takes its full unscaled
            // Width and Height in layout.
            this.grid_view.Children.Add(grid);
            this.grid_view.RegisterName(gridName, grid);
        }

        #region 文字控件
        /// <summary>
        /// 设置文字控件显示
        /// </summary>
        /// <param name="model"></param>
        private void SetWord(JsonDemoModel model)
        {
            // Assumes SetNew has already added the label grid as the first child of grid_view.
            Grid grid = this.grid_view.Children[0] as Grid;
            // Sleeping 1 ms before taking the timestamp keeps the fallback names of controls
            // created one after another from colliding.
            System.Threading.Thread.Sleep(1);
            string name = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            if (!(model.controlName == null))
            {
                // A stored control name is split on '_' and its third part reused, so a saved name
                // such as "cc_text_X" keeps the id X and the binding keys still match.
                string[] dateNames = model.controlName.Split('_');
                name = dateNames[2].ToString();
            }
            // The width is the model width plus 10, matching the 5-unit margin on each side of the
            // QuinTextBox inside.
            ContentControl cc = new ContentControl()
            {
                Name = "cc_" + ControlNameEnum.text.ToString() + "_" + name,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Padding = new Thickness(0),
                Width = model.Width + 10,
                Margin = new Thickness(model.Left, model.Top, 0, 0)
            };
            // Registering the names lets the selection handlers find this control later with
            // FindName on the label grid.
            grid.Children.Add(cc);
            grid.RegisterName(cc.Name, cc);

            //****
            Grid grid1 = new Grid()
            {
                Name = "grid_" + ControlNameEnum.text.ToString() + "_" + name,
                Margin = new Thickness(0),
                Background = Brushes.Transparent
            };
            cc.Content = grid1;
            cc.RegisterName(grid1.Name, grid1);

            // The font size and family come straight from the model; FontFamily takes the model's
            // FontName as given.
            QuinTextBox quinText = new QuinTextBox()
            {
                Margin = new Thickness(5),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Name = "text_" + ControlNameEnum.text.ToString() + "_" + name,
                FontSize = model.FontSize,
                FontFamily = new FontFamily(model.FontName)
            };
            grid1.Children.Add(quinText);
            grid1.RegisterName(quinText.Name, quinText);
            //***
            RotateTransform rotatetransform = new RotateTransform(model.Rotate);
            // The rotation is applied to the QuinTextBox itself, not to the ContentControl, so its
            // layout box rotates with the text.
            quinText.LayoutTransform = rotatetransform;
            // The inner TextBox is looked up by its custom name inside QuinTextBox; the selection
            // handlers use the same lookup to change the text.
            TextBox tb = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
            tb.Text = model.TextContent;
            // Style flags are strings compared exactly to "true", so any other spelling or casing
            // leaves the style off.
            if (model.IsBold == "true")
            {
                tb.FontWeight = FontWeights.Bold;
            }
            if (model.IsUnderLine == "true")
            {
                tb.TextDecorations = TextDecorations.Underline;
            }
            if (model.IsItalic == "true")
            {
                tb.FontStyle = FontStyles.Italic;
            }
            // FontAlign values other than the four listed keep the TextBox's default alignment.
            if (model.FontAlign == "Left")
            {
                tb.TextAlignment = TextAlignment.Left;
            }
            else if (model.FontAlign == "Center")
            {
                tb.TextAlignment = TextAlignment.Center;
            }
            else if (model.FontAlign == "Right")
            {
                tb.TextAlignment = TextAlignment.Right;
            }
            else if (model.FontAlign == "Justify")
            {
                tb.TextAlignment = TextAlignment.Justify;
            }
            // White-on-black swaps the background and foreground brushes and overrides any default
            // colors.
            if (model.IsWhiteOnBlack == "true")
            {
                tb.Background = Brushes.Black;
                tb.Foreground = Brushes.White;
            }
        }
        #endregion

        #region 综合设置图片类
        /// <summary>
        /// 设置二维码图片类
        /// </summary>
        /// <param name="model"></param>
        private void SetAllImage(JsonDemoModel model)
        {
            // Assumes the label grid already exists as the first child of grid_view.
            Grid gridContainer = this.grid_view.Children[0] as Grid;
            #region 设置控件名称
            // Sleeping 1 ms keeps the timestamp fallback name unique between consecutive controls.
            System.Threading.Thread.Sleep(1);
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string imageName = "";
            if (!(model.controlName == null))
            {
                // Reuses the third '_' part of a stored control name as the id, so the binding
                // keys stay stable.
                string[] names = model.controlName.Split('_');
                fileName = names[2];
            }
            // For a QR code with id X, fileName becomes "QRCode_X", the control is "cc_QRCode_X"
            // and the image is "image_QRCode_QRCode_X"; photo and facial follow the same pattern
            // with their type.
            if (model.Type.Equals(ControlNameEnum.QRCode.ToString()))
            {
                fileName = ControlNameEnum.QRCode.ToString() + "_" + fileName;
            }
            else
            {
                fileName = model.Type + "_" + fileName;
            }

            imageName = model.Type + "_" + fileName;
            string cCName = "cc_" + fileName;
            #endregion

            ContentControl cc = new ContentControl()
            {
                Width = model.Width,
                Height = model.Height,
                Name = cCName,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(model.Left, model.Top, 0, 0)
            };
            // The control takes the DesignerItemStyle resource, which must be reachable from this
            // window or the cast fails.
            Style designerItemStyle = (Style)this.FindResource("DesignerItemStyle");
            cc.Style = designerItemStyle;
            //条码内容
            cc.Tag = model.QrcodeInfo == null ? "" : model.QrcodeInfo;
            // Stretch.Fill makes the picture fill the control's fixed width and height, whatever
            // its own aspect ratio.
            Image img = new Image();
            img.Name = "image_" + imageName;
            img.Stretch = Stretch.Fill;

            //先设置大图片  防止大图盖过小图
            if (!string.IsNullOrEmpty(model.ImgCoding))
            {
                // The decoded bitmap is copied, turned into a GDI HBITMAP and wrapped as a WPF
                // BitmapSource, which copies the pixels. The handle and both bitmaps are then
                // freed.
                System.Drawing.Bitmap bitmap = base64ToImage(model.ImgCoding);
                System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(bitmap);
                IntPtr intPtr = newBitmap.GetHbitmap();
                img.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(intPtr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // GetHbitmap allocates a GDI object that the garbage collector does not release,
                // so it is deleted right after the conversion.
                DeleteObject(intPtr);
                newBitmap.Dispose();
                bitmap.Dispose();
            }

            // When both ImgCoding and OriginImg are present, OriginImg is decoded last and becomes
            // the image shown.
            if (!string.IsNullOrEmpty(model.OriginImg))
            {
                System.Drawing.Bitmap bitmap = base64ToImage(model.OriginImg);
                System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(bitmap);
                IntPtr intPtr = newBitmap.GetHbitmap();
                img.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(intPtr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                DeleteObject(intPtr);
                newBitmap.Dispose();
                bitmap.Dispose();
            }
            // The image's Tag is cleared, while the control's Tag carries the QR content string or
            // an empty string.
            img.Tag = "";

            // The Image is set directly as Content; GetQRCode and the selection handlers rely on
            // this when they cast cc.Content to Image.
            cc.Content = img;
            gridContainer.Children.Add(cc);
            gridContainer.RegisterName(cc.Name, cc);
            cc.RegisterName(img.Name, img);
        }
        #endregion

        #region 条形码
        /// <summary>
        /// 设置条形码
        /// </summary>
        /// <param name="model"></param>
        private void SetNewBarCode(JsonDemoModel model)
        {
            // Assumes the label grid already exists as the first child of grid_view.
            Grid gridContainer = this.grid_view.Children[0] as Grid;
            System.Threading.Thread.Sleep(1);
            // 设置控件命名
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            if (!(model.controlName == null))
            {
                string[] names = model.controlName.Split('_');
                fileName = names[2];
            }
            // The control is named "cc_barCode_<id>", so the selection handlers find it and route
            // it to the bar-code branch by the "barCode" substring.
            string cCName = "cc_" + ControlNameEnum.barCode.ToString() + "_" + fileName;
            ContentControl cc = new ContentControl()
            {
                Width = model.Width,
                Height = model.Height,
                Name = cCName,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(model.Left, model.Top, 0, 0)
            };
            // The display text adds a check digit or start and stop codes, depending on the bar
            // type.
            string showText = GetBarShowText(model.QCodeType, model.QrcodeInfo, model.BarCodeStarOrEndCode);
            string fontName = "黑体";
            if (!string.IsNullOrEmpty(model.FontName))
            {
                fontName = model.FontName;
            }
            // Measures the display text at size 18 in the chosen font, defaulting to the one set
            // above when the model names none.
            Size textSize = GetFontSizeWidth(showText, new FontFamily(fontName), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, 18);
            double textWidth = textSize.Width;
            double pointHeight = 10;
            if (!(model.FontSize == null))
            {
                pointHeight = model.FontSize;
            }
            double pointWidth = 1;
            int multiple = 1;
            int minMultiple = 1;
            // QCodeType and BarSize must be numeric strings for Convert.ToInt32. IsShowCharacter
            // is compared case-insensitively with "TRUE", so it must not be null.
            BarCodeModel barCodeModel = new BarCodeModel()
            {
                BarType = Convert.ToInt32(model.QCodeType),
                Content = model.QrcodeInfo,
                BarWidth = Convert.ToInt32(model.BarSize),
                DisplayText = (model.IsShowCharacter.ToUpper() == "TRUE") ? true : false,
                textAlign = model.QCodeTextAlign,
                StarCode = model.BarCodeStarOrEndCode,
                PointWidth = pointWidth,
                Multiple = multiple,
                MinMultiple = minMultiple
            };

            BarCodeHelper barCode = new BarCodeHelper();
            DrawingImage dr = barCode.CreaterBarCode(barCodeModel);
            // Stored so later redraws can copy the bar type, width, text settings and start code
            // from the control's Tag.
            cc.Tag = barCodeModel;
            // The model's Index sets the stacking order among overlapping controls on the label
            // grid.
            Panel.SetZIndex(cc, model.Index);

            // The image sits in an inner grid so the rotation can go on the grid, where the redraw
            // code reads it back.
            Grid grid = new Grid()
            {
                Name = "gridBar_" + ControlNameEnum.barCode.ToString() + "_" + fileName,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            cc.Content = grid;
            // The inner grid and image are registered under their own names, and the control under
            // its "cc_" name, so each can be found by FindName.
            gridContainer.RegisterName(grid.Name, grid);
            Image img = new Image();
            img.Name = "image_" + ControlNameEnum.barCode.ToString() + "_" + fileName;
            img.Stretch = Stretch.Fill;
            img.HorizontalAlignment = HorizontalAlignment.Left;
            img.VerticalAlignment = VerticalAlignment.Center;
            img.Stretch = Stretch.Fill;
            img.Source = dr;
            img.Margin = new Thickness(0, 0, 0, 0);

            //设置一维码旋转角度
            RotateTransform rotateTransform = new RotateTransform(model.Rotate);
            // Rotation is a LayoutTransform, so the control's layout box turns with the bar code;
            // the selection handlers read this angle back.
            grid.LayoutTransform = rotateTransform;

            // GetBarCode later replaces the Source of every Image in this inner grid when the
            // bound value changes.
            grid.Children.Add(img);
            gridContainer.RegisterName(img.Name, img);
            gridContainer.Children.Add(cc);
            gridContainer.RegisterName(cc.Name, cc);

        }
        #endregion

        #region 这段代码用于计算文本字符串的宽度，并返回该字符串的宽高信息
        /// <summary>
        /// 得到字体大小
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontFamily"></param>
        /// <param name="fontStyle"></param>
        /// <param name="fontWeight"></param>
        /// <param name="fontStretch"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        public Size GetFontSizeWidth(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            // Uses the current UI culture and left-to-right flow; the returned size is the
            // rendered width and height of the whole string at the given size.
            FormattedText formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, Brushes.Black);
            return new Size(formattedText.Width, formattedText.Height);
        }
        #endregion


        /// <summary>
        /// 条码显示文本
        /// </summary>
        /// <param name="barType"></param>
        /// <param name="content"></param>
        /// <param name="starCode"></param>
        /// <returns></returns>
        private string GetBarShowText(string barType, string content, string starCode)
        {
            //工业25码，库德巴码，代码39码，代码93码  不支持中文 不支持 前缀 * 后缀*  添加校验码  
            if (!string.IsNullOrWhiteSpace(content))
            {
                // Each branch builds the text from the raw content; bar types not listed return
                // the content unchanged.
                string result = content;
                // For these types the check digit from the helper is appended, so content "123"
                // becomes "123" followed by that digit.
                if (barType.Equals("0") || barType.Equals("1") || barType.Equals("4") || barType.Equals("5"))
                {
                    string checkValue = GetBarCodeCheckBitHelper.GetCheckBit(content);
                    result = result + checkValue;
                }
                else if (barType.Equals("6"))
                {
                    // The start/stop code wraps both ends; with starCode "*" and content "AB" the
                    // result is "*AB*".
                    result = starCode + result + starCode;
                }
                //交叉25码  偶数位添加“0” 奇数位添加校验码
                else if (barType.Equals("7"))
                {
                    // The check digit is computed on the raw content before any padding. Content
                    // "1234" (even length) becomes "0" + "1234" + digit, and "123" becomes "123" +
                    // digit.
                    string checkValue = GetBarCodeCheckBitHelper.GetCheckBit(content);
                    if ((content.Length % 2) == 0)
                    {
                        result = "0" + content + checkValue;
                    }
                    else
                    {
                        result = content + checkValue;
                    }
                }

                return result;
            }
            // Null, empty or whitespace-only content always gives an empty string, whatever the
            // bar type.
            return "";
        }

        #region 本地图片
        /// <summary>
        /// 将Base64字符串转换为Bitmap图片
        /// </summary>
        /// <param name="dataURL"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap base64ToImage(string dataURL)
        {
            // Drops everything up to the first comma, such as a data-URL header. With no comma,
            // IndexOf gives -1 and the whole string is decoded.
            string base64 = dataURL.Substring(dataURL.IndexOf(",") + 1);
            System.Drawing.Bitmap bitmap = null;
            try
            {
                //将base64字符串转换为byte数组  
                byte[] bytes = Convert.FromBase64String(base64);
                //将byte数组转换为流
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(bytes);
                //将流转换为image图像
                System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(memoryStream);
                // The bitmap is copied so the stream can be closed, since GDI+ needs the source
                // stream kept open for the life of a stream-based Bitmap.
                bitmap = new System.Drawing.Bitmap(newBitmap);
                newBitmap.Dispose();
                memoryStream.Close();
                return bitmap;
            }
            catch (Exception)
            {
                // Malformed Base64 or undecodable image data returns null instead of throwing.
                return null;
            }
        }
        #endregion

        #region 编辑
        /// <summary>
        /// 下拉变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Style_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handles a dropdown change in a dg_Binding row. The row index picks the control from
            // controlNameList. Only changes that both add and remove an item are handled, so a
            // selection with no previous value is ignored.
            int index = this.dg_Binding.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            else if (e.AddedItems != null && e.AddedItems.Count > 0 && e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                // The newly chosen column name, or the "str_Null" text when the user unbinds the
                // control.
                string colName = e.AddedItems[0].ToString();
                string oldColName = e.RemovedItems[0].ToString();
                // Relies on controlNameList having been built in SetFillBack; its order matches
                // the rows of SelectedList.
                string gvName = controlNameList[index];
                Grid grid = this.grid_view.Children[0] as Grid;
                ContentControl cc = null;
                string txtValue = "";
                // Binding to a column shows that column's value from the first data row and
                // records or overwrites the pair in tempDic.
                if (colName != Application.Current.FindResource("str_Null").ToString())
                {
                    // Requires dtSource to have at least one row; the preview always uses row 0
                    // here, whichever row dg_Source shows.
                    txtValue = bindingDataModel.dtSource.Rows[0][colName].ToString();
                    if (tempDic.ContainsKey(gvName))
                    {
                        tempDic[gvName] = colName;
                    }
                    else
                    {
                        tempDic.Add(gvName, colName);
                    }
                }
                else
                {
                    // Unbinding restores the control's original content from controlDic and drops
                    // the tempDic entry that pointed at the old column.
                    txtValue = controlDic[gvName];
                    string dvValue = "";
                    // The entry is found by value, so if two controls pointed at the old column,
                    // only the first one found is removed.
                    if (tempDic.ContainsValue(oldColName))
                    {
                        dvValue = tempDic.FirstOrDefault(q => q.Value == oldColName).Key;
                        tempDic.Remove(dvValue);
                    }
                }
                // The preview control carries the same name as the controlNameList entry, so it
                // can be found directly.
                cc = grid.FindName(gvName) as ContentControl;
                if (!(cc == null))
                {
                    // Routes by name substring in the same order as the row-change handler: text,
                    // then barCode, then QRCode.
                    if (cc.Name.Contains(ControlNameEnum.text.ToString()))
                    {
                        Grid gridCC = cc.Content as Grid;
                        if (gridCC != null)
                        {
                            QuinTextBox quinText = gridCC.Children[0] as QuinTextBox;
                            if (quinText != null)
                            {
                                TextBox tb = quinText.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
                                if (!(tb == null))
                                {
                                    tb.Text = txtValue;
                                }
                            }
                        }
                    }
                    else if (cc.Name.Contains(ControlNameEnum.barCode.ToString()))
                    {
                        Grid grid1 = cc.Content as Grid;
                        if (grid1 != null)
                        {
                            Image image = null;
                            TextBlock textBlock = null;
                            // Scans the inner grid for an Image and a TextBlock; GetBarCode later
                            // redraws the Image.
                            foreach (var item in grid1.Children)
                            {
                                if (item is Image)
                                {
                                    image = item as Image;
                                }
                                if (item is TextBlock)
                                {
                                    textBlock = item as TextBlock;
                                }
                            }
                            // Keeps the current rotation so the redrawn bar code is not reset to 0
                            // degrees.
                            double rotate = 0;
                            RotateTransform rotateTransform = grid1.LayoutTransform as RotateTransform;
                            if (!(rotateTransform == null))
                            {
                                rotate = rotateTransform.Angle;
                            }
                            // The Tag set in SetNewBarCode supplies the bar type, width, text
                            // display and start code; only the content and column change.
                            BarCodeModel barCodeModel = cc.Tag as BarCodeModel;
                            BarCodeModel newModel = new BarCodeModel()
                            {
                                BarType = barCodeModel.BarType,
                                BarWidth = barCodeModel.BarWidth,
                                Content = txtValue,
                                isColName = false,
                                colName = colName,
                                IsAgain = true,
                                PreImageName = gvName,
                                left = 0,
                                top = 0,
                                Wlength = cc.ActualWidth,
                                Elength = cc.ActualHeight,
                                DisplayText = barCodeModel.DisplayText,
                                textAlign = barCodeModel.textAlign,
                                StarCode = barCodeModel.StarCode,
                                Rotate = rotate
                            };
                            // Redraws the existing control in place with the new value, or with
                            // the invalid image if encoding fails.
                            SetImportBarCode(newModel);
                        }

                    }
                    else if (cc.Name.Contains(ControlNameEnum.QRCode.ToString()))
                    {
                        // QR controls hold the Image directly as Content, as built in SetAllImage.
                        Image image = cc.Content as Image;
                        if (!(image == null))
                        {
                            double rotate = 0;
                            RotateTransform rotateTransform = image.LayoutTransform as RotateTransform;
                            if (!(rotateTransform == null))
                            {
                                rotate = rotateTransform.Angle;
                            }
                            // Redraws the named QR control with version and check type "0" and the
                            // control's current rendered size.
                            SetQRCode(txtValue, "0", "0", rotate, false, colName, true, gvName, 0, 0, cc.ActualWidth, cc.ActualHeight);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 设置导入条码
        /// </summary>
        /// <param name="_barCodeModel"></param>
        private void SetImportBarCode(BarCodeModel _barCodeModel)
        {
            // Forwards to GetBarCode, which does the redraw in place.
            GetBarCode(_barCodeModel);
        }

        /// <summary>
        /// 设置一维码
        /// </summary>
        private void GetBarCode(BarCodeModel barCodeModel)
        {
            // A null model does nothing; otherwise the control named by PreImageName is redrawn in
            // the label grid.
            if (!(barCodeModel == null))
            {
                // Assumes the label grid exists; without a preview grid_view has no children.
                Grid gridMain = this.grid_view.Children[0] as Grid;
                ContentControl cc = gridMain.FindName(barCodeModel.PreImageName) as ContentControl;
                if (!(cc == null))
                {
                    BarCodeHelper barCode = new BarCodeHelper();
                    // A null drawing means the helper could not encode the content for this bar
                    // type, which leads to the invalid image below.
                    DrawingImage dr = barCode.CreaterBarCode(barCodeModel);
                    Grid grid = cc.Content as Grid;
                    if (grid != null)
                    {
                        foreach (UIElement item in grid.Children)
                        {
                            if (item is Image)
                            {
                                Image img1 = item as Image;
                                if (!(img1 == null))
                                {
                                    if (dr != null)
                                    {

                                        // Every Image in the inner grid gets the new drawing; the
                                        // control's size and the inner grid's rotation stay as
                                        // they were.
                                        img1.Source = dr;
                                    }
                                    else
                                    {//在这里设置失效图片
                                        // Loads the packaged invalid.png, a resource the
                                        // application must include, and flags the model through
                                        // isColName.
                                        BitmapImage bitmapImage = new BitmapImage();
                                        bitmapImage.BeginInit();
                                        bitmapImage.UriSource = new Uri("pack://application:,,,/" + "Image" + "/" + "invalid.png"); ;
                                        bitmapImage.EndInit();
                                        barCodeModel.isColName = true;
                                        img1.Source = bitmapImage;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置二维码
        /// </summary>
        /// <param name="text"></param>
        /// <param name="version"></param>
        /// <param name="check"></param>
        /// <param name="rotate"></param>
        /// <param name="isColHeader"></param>
        /// <param name="colName"></param>
        /// <param name="isAgin"></param>
        /// <param name="oldName"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="ccWidth"></param>
        /// <param name="ccHeight"></param>
        private void SetQRCode(string text, string version, string check, double rotate, bool isColHeader, string colName, bool isAgin,
             string oldName, double left, double top, double ccWidth, double ccHeight)
        {
            // Packs the arguments into a QRCodeModel; left and top are only carried along, since
            // GetQRCode reuses the existing control's position.
            QRCodeModel qRCodeModel = new QRCodeModel();
            qRCodeModel.Content = text;
            qRCodeModel.BarType = version;
            qRCodeModel.CheckType = check;
            qRCodeModel.Rotate = rotate;
            qRCodeModel.isColName = isColHeader;
            qRCodeModel.colName = colName;
            qRCodeModel.left = left;
            qRCodeModel.top = top;
            qRCodeModel.IsAgain = isAgin;
            qRCodeModel.PreImageName = oldName;
            qRCodeModel.Wlength = ccWidth;
            qRCodeModel.Elength = ccHeight;
            // Redraws the control named by oldName in place.
            GetQRCode(qRCodeModel);
        }

        /// <summary>
        /// 设置二维码
        /// </summary>
        private void GetQRCode(QRCodeModel qRCodeModel)
        {
            if (!(qRCodeModel == null))
            {
                // Sets the shared Global.isEdit flag on each QR redraw, including those made only
                // for this preview.
                Global.isEdit = true;
                CreateQRCodeHelper code = new CreateQRCodeHelper();
                // The QR image is always generated at 120 by 120 and then stretched to the control
                // by the Image's Fill setting.
                ImageSource imgTwoCode = code.Create2DCode(qRCodeModel.Content, qRCodeModel.BarType, qRCodeModel.CheckType, 120, 120);
                // A failed encoding falls back to the packaged invalid.png and marks the model
                // through isColName.
                if (imgTwoCode == null)
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new Uri("pack://application:,,,/" + "Image" + "/" + "invalid.png");
                    bitmapImage.EndInit();
                    imgTwoCode = bitmapImage;
                    qRCodeModel.isColName = true;
                }

                if (imgTwoCode != null)
                {
                    Grid gridMain = this.grid_view.Children[0] as Grid;
                    // Nothing happens if no control with PreImageName exists or its content is not
                    // an Image.
                    ContentControl cc = gridMain.FindName(qRCodeModel.PreImageName) as ContentControl;
                    if (cc != null)
                    {
                        Image image = cc.Content as Image;
                        if (!(image == null))
                        {
                            image.Source = imgTwoCode;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
