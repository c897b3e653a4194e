/*
 * Lets the user pick an icon from a two- or one-level category tree fetched through
 * QuinBackstageSelectHelper, set its size, position and rotation, and hand the result back as an
 * InsertIconModel. Data flows from a category combo to a sub-category combo to an icon list bound
 * through MainViewModel. Selecting an icon stores its Image element, and submit copies the choices
 * into the model, raises TransfEvent and closes. comb_Type switches the category source: XIAOBIAO
 * uses comb_1 and comb_2, while D30 and LabelMaster use the single comb_3. The second constructor
 * opens an existing model for editing, and its isAgin flag makes the selectors restore the stored
 * classes.
 */
using Newtonsoft.Json.Linq;
using RenviRo.Tools;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace RenviRo
{
    /// <summary>
    /// InsertIconWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InsertIconWindow : Window
    {
        private string filePath;
        public delegate void TransfDelegate(InsertIconModel insertIconModel);
        public event TransfDelegate TransfEvent;
        /// <summary>
        /// Null when opened through the parameterless constructor; then btn_submit_Click creates
        /// it. While it is null, the width and height boxes are not linked.
        /// </summary>
        private InsertIconModel insertIconModel;
        /// <summary>
        /// Flat list of all categories; Level 0 entries fill comb_1, and entries whose ParentId
        /// matches the comb_1 value fill comb_2.
        /// </summary>
        List<IconClassModel> iconClassList = null;
        /// <summary>
        /// Image element of the icon picked last, set either by a click on its grid or by a list
        /// selection; submit requires it for a new insert.
        /// </summary>
        Image image;
        private int selectIndex = 0;
        public class LVData
        {
            public string Name { get; set; }
            public string Pic { get; set; }
        }
        /// <summary>
        /// Icons currently shown, rebuilt whenever a group is chosen; submit searches it by URL to
        /// recover the icon's id and name.
        /// </summary>
        private List<IconClassModel> list = null;

        ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();
        
        /// <summary>
        /// Opens in insert mode: the position tab stays hidden and no model exists until submit.
        /// </summary>
        public InsertIconWindow()
        {
            InitializeComponent();
            tab_point.Visibility = Visibility.Hidden;
            // Only this constructor subscribes the type switch in code.
            comb_Type.SelectionChanged += comb_Type_SelectionChanged;

            QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
            // Categories are fetched for the currently checked printer; a null or empty result
            // leaves comb_1 unfilled.
            iconClassList = obmetiaBackstageSelectHelper.GetIconClass(Global.printerInfoModel.checkPrinterNum);
            SetIconClassA();

            // The connection check runs after the fetch, and the window still opens when it fails;
            // it only shows a message.
            if (!NetConnectionsHelper.IsConnectedInternet())
            {
                MessageBox.Show(Application.Current.FindResource("str_NetworkConnectionError").ToString());
            }
        }
        /// <summary>
        /// Opens an existing model for editing, and shows the position tab with values converted
        /// from model units to display units.
        /// </summary>
        public InsertIconWindow(InsertIconModel _insertIconModel)
        {
            InitializeComponent();
            // The model is assigned before the spin boxes are filled, so the width/height linking
            // handlers see it.
            insertIconModel = _insertIconModel;
            tab_point.Visibility = Visibility.Visible;
            // Model lengths are divided by Global.dpiPara for display and multiplied back on
            // submit; e.g. with dpiPara 2 an Elength of 400 shows as 200.
            wz_height.Value = insertIconModel.Elength / Global.dpiPara;
            wz_width.Value = insertIconModel.Wlength / Global.dpiPara;
            if (insertIconModel.isHorizontal)
            {
                // In horizontal layout dBlank is added to the horizontal offset and paperMargin to
                // the vertical one, and the other way round otherwise. Submit subtracts the same
                // terms, so e.g. Hlength 100, dBlank 20 and dpiPara 2 show 60, and 60*2-20 gives
                // back 100.
                wz_horizontal.Value = (insertIconModel.Hlength + insertIconModel.dBlank) / Global.dpiPara;
                wz_Vertical.Value = (insertIconModel.Vlength + insertIconModel.paperMargin) / Global.dpiPara;
            }
            else
            {
                wz_horizontal.Value = (insertIconModel.Hlength + insertIconModel.paperMargin) / Global.dpiPara;
                wz_Vertical.Value = (insertIconModel.Vlength + insertIconModel.dBlank) / Global.dpiPara;
            }
            // Rotate is truncated to int; any value other than 0, 90, 180 or 270 leaves every
            // rotation button unchecked.
            var rotate = (int)insertIconModel.Rotate;
            if (rotate == 0)
                rb_0.IsChecked = true;
            else if (rotate == 90)
                rb_90.IsChecked = true;
            else if (rotate == 180)
                rb_180.IsChecked = true;
            else if (rotate == 270)
                rb_270.IsChecked = true;

            QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
            iconClassList = obmetiaBackstageSelectHelper.GetIconClass(Global.printerInfoModel.checkPrinterNum);
            SetIconClassA();

            if (!NetConnectionsHelper.IsConnectedInternet())
            {
                MessageBox.Show(Application.Current.FindResource("str_NetworkConnectionError").ToString());
            }
        }
        
        /// <summary>
        /// Runs once the native window source exists, which is the earliest point a helper that
        /// works on the window handle can act.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// Fills comb_1 with the top-level categories. Choosing an index there drives
        /// comb_1_SelectionChanged, which loads the second level.
        /// </summary>
        private void SetIconClassA()
        {
            if (iconClassList != null && iconClassList.Count > 0)
            {
                List<IconClassModel> topClasses = iconClassList.FindAll(o => o.Level == 0);
                comb_1.ItemsSource = topClasses;
                // In edit mode the stored ClassA is reselected by MaterialGroupId; if none
                // matches, nothing is selected and comb_2 stays as it was.
                if (insertIconModel != null && insertIconModel.isAgin)
                {
                    if (topClasses != null && topClasses.Count > 0)
                    {
                        for (int i = 0; i < topClasses.Count; i++)
                        {
                            if (topClasses[i].MaterialGroupId == insertIconModel.ClassA)
                            {
                                comb_1.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    
                    // A new insert always starts on the first top-level category.
                    comb_1.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// 获取图片文件
        /// </summary>
        private void SetListViewIitemsSource()
        {
            // Builds the folder path from the application base directory.
            var dirRoot = AppDomain.CurrentDomain.BaseDirectory + @"//Data//Image//2警告";

            // Searches the folder and all subfolders, once per extension, so the results come
            // grouped by type, not sorted by name; a missing folder makes GetFiles throw.
            string[] jpg = Directory.GetFiles(dirRoot, "*.jpg", SearchOption.AllDirectories);
            string[] png = Directory.GetFiles(dirRoot, "*.png", SearchOption.AllDirectories);
            string[] bmp = Directory.GetFiles(dirRoot, "*.bmp", SearchOption.AllDirectories);

            List<string> fileNames = new List<string>();
            fileNames.AddRange(jpg);
            fileNames.AddRange(png);
            fileNames.AddRange(bmp);

            // Each file path serves as both the display name and the picture source.
            foreach (var item in fileNames)
            {
                LVDatas.Add(new LVData()
                {
                    Name = item,
                    Pic = item
                });
            }
        }
        public void BindFileManager()
        {
        }

        /// <summary>
        /// A single click only records the clicked icon, while a double click records it and
        /// submits at once.
        /// </summary>
        private void grid_Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it bubbling to parent elements.
            e.Handled = true;

            if (e.ClickCount == 2)
            {
                if (sender is Grid)
                {
                    Grid grid = (Grid)sender;
                    foreach (UIElement item in grid.Children)
                    {
                        // Scans every child of the grid, so if a grid held several Image elements
                        // the last one would win.
                        if (item is Image)
                        {
                            Image img = (Image)item;
                            image = img;
                            btn_submit_Click(sender,e);
                        }
                    }
                }
            }
            else if (e.ClickCount == 1)
            {
                if (sender is Grid)
                {
                    Grid grid = (Grid)sender;
                    foreach (UIElement item in grid.Children)
                    {
                        if (item is Image)
                        {
                            Image img = (Image)item;
                            image = img;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Has two paths. An edit (isAgin) updates only what the user can change and rewrites the
        /// geometry; a new insert requires a chosen image and records the category, URL, id, name
        /// and list index.
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            if (insertIconModel == null)
            {
                insertIconModel = new InsertIconModel();
            }
            // In edit mode each field is overwritten only when its control has a value, so empty
            // selectors keep the stored classes and image.
            if (insertIconModel.isAgin)
            {
                if (comb_1.SelectedValue != null)
                {
                    insertIconModel.ClassA = comb_1.SelectedValue.ToString();
                }
                if(comb_2.SelectedValue != null)
                {
                    insertIconModel.ClassB = comb_2.SelectedValue.ToString();
                }
                // comb_Type.Text is the shown type name. For D30 and LabelMaster the single comb_3
                // group replaces both ClassA and ClassB.
                if ((comb_Type.Text.Equals(CustomNameEnum.D30.ToString()) || comb_Type.Text.Equals(CustomNameEnum.LabelMaster.ToString())) 
                    && comb_3.SelectedValue != null)
                {
                    insertIconModel.ClassA = comb_3.SelectedValue.ToString();
                    insertIconModel.ClassB = comb_3.SelectedValue.ToString();
                }
                if (image != null)
                {
                    insertIconModel.ImageBase = image;
                }
                // If no button is checked, Rotate keeps its previous value.
                if (rb_0.IsChecked == true)
                    insertIconModel.Rotate = 0;
                else if (rb_90.IsChecked == true)
                    insertIconModel.Rotate = 90;
                else if (rb_180.IsChecked == true)
                    insertIconModel.Rotate = 180;
                else if (rb_270.IsChecked == true)
                    insertIconModel.Rotate = 270;

                var dpi = new DPI();

                // Display values are turned back into model units by multiplying by
                // Global.dpiPara, the inverse of the constructor's conversion.
                insertIconModel.Elength = (double)wz_height.Value * Global.dpiPara;
                insertIconModel.Wlength = (double)wz_width.Value * Global.dpiPara;

                // The isHorizontal choice must match the constructor's, or the offsets drift by
                // the difference between dBlank and paperMargin on each edit.
                if (insertIconModel.isHorizontal)
                {
                    insertIconModel.Hlength = (double)wz_horizontal.Value * Global.dpiPara - insertIconModel.dBlank;
                    insertIconModel.Vlength = (double)wz_Vertical.Value * Global.dpiPara - insertIconModel.paperMargin;
                }
                else
                {
                    insertIconModel.Hlength = (double)wz_horizontal.Value * Global.dpiPara - insertIconModel.paperMargin;
                    insertIconModel.Vlength = (double)wz_Vertical.Value * Global.dpiPara - insertIconModel.dBlank;
                }
            }
            else
            {
                // A new insert cannot proceed without an icon; the message is shown and the window
                // stays open.
                if (image == null)
                {
                    MessageBox.Show(Application.Current.FindResource("str_SelectInsertIcon").ToString());
                    return;
                }
                // The null-conditional calls leave ClassA and ClassB null when a combo has no
                // selection.
                insertIconModel.ClassA = comb_1.SelectedValue?.ToString();
                insertIconModel.ClassB = comb_2.SelectedValue?.ToString();
                if ((comb_Type.Text.Equals(CustomNameEnum.D30.ToString()) || comb_Type.Text.Equals(CustomNameEnum.LabelMaster.ToString()))
                    && comb_3.SelectedValue != null)
                {
                    insertIconModel.ClassA = comb_3.SelectedValue.ToString();
                    insertIconModel.ClassB = comb_3.SelectedValue.ToString();
                }
                insertIconModel.ImageBase = image;
                // The list box's selected value is the icon URL, which the next lookup uses as a
                // key.
                insertIconModel.ImageUrl = listBox1.SelectedValue.ToString();
                if (list != null)
                {
                    // FindLast is used, so if two icons share a URL the later one supplies the id
                    // and name; if nothing matches, they stay unset.
                    var icon = list.FindLast(o => o.materialUrl == listBox1.SelectedValue.ToString());
                    if (icon != null)
                    {
                        insertIconModel.FacialId = icon.materialId;
                        insertIconModel.IconName = icon.materialName;
                    }
                }
                insertIconModel.SelectIndex = listBox1.SelectedIndex;
            }

            // Subscribers receive the same model instance, so the caller sees edits made to an
            // existing model in place.
            TransfEvent(insertIconModel);
            this.Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each new top-level choice reloads comb_2 with that category's children.
        /// </summary>
        private void comb_1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comb_1.SelectedValue != null)
            {
                String id = comb_1.SelectedValue.ToString();
                SetIconClassB(id);
            }
        }

        /// <summary>
        /// Fills comb_2 with the categories whose ParentId equals parentId, then selects one, which
        /// triggers the icon fetch in comb_2_SelectionChanged.
        /// </summary>
        private void SetIconClassB(String parentId)
        {
            if (iconClassList != null && iconClassList.Count > 0)
            {
                // With no matching children, comb_2 becomes empty and no icon fetch follows.
                List<IconClassModel> subClasses = iconClassList.FindAll(o => o.ParentId == parentId);
                comb_2.ItemsSource = subClasses;
                if (insertIconModel != null && insertIconModel.isAgin)
                {
                    if (subClasses != null && subClasses.Count > 0)
                    {
                        for (int i = 0; i < subClasses.Count; i++)
                        {
                            if (subClasses[i].MaterialGroupId == insertIconModel.ClassB)
                            {
                                comb_2.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                else
                {

                    comb_2.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Fetches the icons of the chosen sub-category and rebinds the window to them.
        /// </summary>
        private void comb_2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comb_2.SelectedValue != null)
            {
                String id = comb_2.SelectedValue.ToString();
                IconClassModel icm = comb_2.SelectedItem as IconClassModel;
                QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
                // The request uses the selected item's MaterialGroupId and the checked printer
                // number.
                list = obmetiaBackstageSelectHelper.GetIcon(icm.MaterialGroupId, Global.printerInfoModel.checkPrinterNum);
                if (list != null)
                {
                    // Replacing the DataContext swaps the whole icon list; a null result keeps the
                    // previous icons on screen.
                    this.DataContext = new MainViewModel(list);
                }
            }
        }

        /// <summary>
        /// Parses a JSON array of icon objects into IconClassModel items. A null or empty string
        /// gives null, not an empty list.
        /// </summary>
        private List<IconClassModel> GetIcon(String json)
        {
            List<IconClassModel> mList = new List<IconClassModel>();
            // The null return lets callers tell "no data" from an empty array, which gives an
            // empty list.
            if (String.IsNullOrEmpty(json))
            {
                return null;
            }
            else
            {
                JArray jarray = JArray.Parse(json);
                foreach (JObject item in jarray)
                {
                    IconClassModel ICModel = new IconClassModel();
                    foreach (JProperty prop in item.Properties())
                    {
                        switch (prop.Name)
                        {
                            case "materialId":
                                // Each value has any leading or trailing double quotes trimmed.
                                // Unknown properties are ignored, and missing ones keep their
                                // defaults.
                                ICModel.materialId = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                            case "materialName":
                                ICModel.materialName = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                            case "materialStatus":
                                ICModel.materialStatus = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                            case "materialUrl":
                                ICModel.materialUrl = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                            case "materialGroupId":
                                ICModel.MaterialGroupId = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                            case "materialGroupName":
                                ICModel.MaterialGroupName = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                            case "materialType":
                                ICModel.MaterialType = prop.Value.ToString().Trim(new char[] { '"' });
                                break;
                        }
                    }
                    mList.Add(ICModel);
                }
                return mList;
            }
        }

        /// <summary>
        /// Keeps a spin box from staying empty: clearing it restores the value it had before.
        /// </summary>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Xceed.Wpf.Toolkit.DoubleUpDown du = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (du != null)
            {
                if (!du.Value.HasValue)
                {
                    du.Value = (double)e.OldValue;
                }
            }
        }

        /// <summary>
        /// Recovers the Image element that shows the selected icon, so submit can pass the rendered
        /// image along with the URL.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object arg = listBox1.SelectedItem;
            if (listBox1.SelectedItem != null)
            {
                selectIndex = listBox1.SelectedIndex;
                // The container can be null for an item that has no generated visual;
                // SearchVisualTree then returns null and image stays unchanged.
                ListBoxItem lbi = (ListBoxItem)listBox1.ItemContainerGenerator.ContainerFromItem(listBox1.SelectedItem);
                // The first ContentPresenter inside the ListBoxItem hosts the item template, which
                // is where the named image lives.
                ContentPresenter cp = this.SearchVisualTree<ContentPresenter>(lbi);
                if (cp != null)
                {
                    DataTemplate d = cp.ContentTemplate;
                    // "img_1" must be the name of the Image inside the list's item template;
                    // otherwise image becomes null.
                    image = d.FindName("img_1", cp) as Image;
                }
            }
        }
        /// <summary>
        /// Depth-first, pre-order search of the visual tree below targetElement that returns the
        /// first descendant of type T. The element itself is never tested, and null input or a leaf
        /// gives null.
        /// </summary>
        private T SearchVisualTree<T>(DependencyObject targetElement) where  T : DependencyObject
        {
            if (targetElement != null)
            {
                var count = VisualTreeHelper.GetChildrenCount(targetElement);
                if (count == 0) return null;
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(targetElement, i);
                    // A child of type T is returned before its own subtree is searched, so the
                    // match nearest the top of each branch wins.
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }
                    else
                    {
                        T childofChild = SearchVisualTree<T>(child);
                        if (childofChild != null)
                        {
                            return childofChild;
                        }
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Keeps the aspect ratio: height = width / Scale, so with Scale 2 a width of 40 gives a
        /// height of 20.
        /// </summary>
        private void wz_width_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (insertIconModel != null)
            {
                wz_height.Value = wz_width.Value / insertIconModel.Scale;
            }
        }

        /// <summary>
        /// The reverse link, width = height * Scale, so both boxes stay consistent whichever one
        /// the user edits.
        /// </summary>
        private void wz_height_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (insertIconModel != null)
            {
                wz_width.Value = wz_height.Value * insertIconModel.Scale;
            }
        }

        /// <summary>
        /// Switches the category source by the content of the chosen type item and shows the
        /// matching selector grid.
        /// </summary>
        private void comb_Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comb_Type.SelectedValue != null)
            {
                var selectedValue = comb_Type.SelectedValue as ComboBoxItem;
                if (selectedValue != null)
                {
                    var value = selectedValue.Content.ToString();
                    // XIAOBIAO refetches the full category tree and restarts the comb_1 → comb_2
                    // chain.
                    if (value.Equals(CustomNameEnum.XIAOBIAO.ToString()))
                    {
                        this.grid_xiaobiao.Visibility = Visibility.Visible;
                        this.grid_D30.Visibility = Visibility.Collapsed;
                        QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
                        iconClassList = obmetiaBackstageSelectHelper.GetIconClass(Global.printerInfoModel.checkPrinterNum);
                        SetIconClassA();
                    }
                    else if (value.Equals(CustomNameEnum.D30.ToString()))
                    {
                        // D30 fills comb_3 with its own groups; selecting index 0 loads that
                        // group's icons through comb_3_SelectionChanged.
                        this.grid_xiaobiao.Visibility = Visibility.Collapsed;
                        this.grid_D30.Visibility = Visibility.Visible;
                        QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
                        var list = obmetiaBackstageSelectHelper.GetD30IconClass();
                        comb_3.ItemsSource = list;
                        comb_3.SelectedIndex = 0;
                    }
                    else if (value.Equals(CustomNameEnum.LabelMaster.ToString()))
                    {
                        // LabelMaster groups come from GetProxyIconClass; an empty result clears
                        // the DataContext so no old icons remain visible.
                        this.grid_xiaobiao.Visibility = Visibility.Collapsed;
                        this.grid_D30.Visibility = Visibility.Visible;
                        QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
                        var list = obmetiaBackstageSelectHelper.GetProxyIconClass();
                        if (list != null && list.Count > 0)
                        {
                            comb_3.ItemsSource = list;
                            comb_3.SelectedIndex = 0;
                        }
                        else
                        {
                            this.DataContext = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the icons of the chosen D30 or LabelMaster group and converts them to
        /// IconClassModel, so submit's URL lookup works the same for every source.
        /// </summary>
        private void comb_3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comb_3.SelectedValue != null)
            {
                String id = comb_3.SelectedValue.ToString();
                D30IconClassDataModel icm = comb_3.SelectedItem as D30IconClassDataModel;
                QuinBackstageSelectHelper obmetiaBackstageSelectHelper = new QuinBackstageSelectHelper();
                var selectedValue = comb_Type.SelectedValue as ComboBoxItem;
                if (selectedValue != null)
                {
                    var value = selectedValue.Content.ToString();
                    if (value.Equals(CustomNameEnum.D30.ToString()))
                    {
                        // D30 icons carry their own group id, which is copied into
                        // MaterialGroupId.
                        var list = obmetiaBackstageSelectHelper.GetD30IconInfo(icm.labelStickerGroupId);
                        this.list = new List<IconClassModel>();
                        foreach (D30IconInfoDataModel item in list)
                        {
                            IconClassModel model = new IconClassModel();
                            model.MaterialGroupId = item.labelStickerGroupId;
                            model.materialName = item.labelStickerName;
                            model.materialId = item.labelStickerId;
                            model.materialUrl = item.labelStickerUrl;
                            this.list.Add(model);
                        }
                        this.DataContext = new MainViewModel(this.list);
                    }
                    else if (value.Equals(CustomNameEnum.LabelMaster.ToString()))
                    {
                        // LabelMaster icons take the group id of the selected group; a null result
                        // keeps the previous icons and list.
                        var list = obmetiaBackstageSelectHelper.GetProxyIconInfo(icm.labelStickerGroupId);
                        if (list != null)
                        {
                            this.list = new List<IconClassModel>();
                            foreach (LabelMasterContentModel item in list)
                            {
                                IconClassModel model = new IconClassModel();
                                model.MaterialGroupId = icm.labelStickerGroupId;
                                model.materialName = item.labelStickerName;
                                model.materialId = item.labelStickerId;
                                model.materialUrl = item.labelStickerUrl;
                                this.list.Add(model);
                            }
                            this.DataContext = new MainViewModel(this.list);
                        }
                    }
                }
                else
                {
                    // Without a type item, the icon binding is cleared.
                    this.DataContext = null;
                }
            }
        }
    }
}
