/*
 * Lets the user pick an image from a folder tree and set its size, position and rotation, then
 * hands the result to the owner as an OuterModel through TransfEvent. The three constructors fill
 * the shared LVDatas collection from disk and bind it to one or both list boxes. When IconFilePath
 * is set, the window switches to the icon texts and the second list. Selection and click handlers
 * record the chosen image in filePath. The submit handler converts the spin-box values back to
 * model units with Global.dpiPara, raises TransfEvent and closes.
 */
using Microsoft.Win32;
using TorveRex;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace RenviRo
{
    /// <summary>
    /// OuterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OuterWindow : Window
    {
        /// <summary>
        /// Backing collection for both list boxes; it is filled once per window, so it can be bound
        /// before or after it is filled.
        /// </summary>
        ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();
        public class LVData
        {
            public string Name { get; set; }
            public string Pic { get; set; }
        }
        /// <summary>
        /// Source URI string of the last image picked by click or selection; submit copies it into
        /// the model only when it is non-empty.
        /// </summary>
        string filePath;
        /// <summary>
        /// Holds the model being edited, or null for a new window until submit creates one.
        /// </summary>
        TorveRex.OuterModel outerModel = null;
        public delegate void TransfDelegate(OuterModel outerModel);
        public event TransfDelegate TransfEvent;
        public string IconFilePath { get; set; }

        public OuterWindow()
        {
            InitializeComponent();

            BindFileManager();

            SetListViewIitemsSource();

            tab_point.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// IconFilePath must be assigned before BindFileManager and SetListViewIitemsSource,
        /// because both read it to choose the second list and the source folder.
        /// </summary>
        public OuterWindow(string _filePath)
        {
            InitializeComponent();

            this.IconFilePath = _filePath;
            // FindResource throws if the key is absent from the application's resources.
            this.Title = Application.Current.FindResource("str_Icon").ToString();

            tab_date.Header = Application.Current.FindResource("str_Icon").ToString();
            tb_FrameType.Text = Application.Current.FindResource("str_SymbolType").ToString();
            tb_FrameStyle.Text = Application.Current.FindResource("str_SymbolList").ToString();
            lstFileManager.Visibility = Visibility.Collapsed;
            lstFileManager2.Visibility = Visibility.Visible;


            BindFileManager();
            SetListViewIitemsSource();

            tab_point.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 去除左上角图标
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// 编辑时候接受参数
        /// </summary>
        /// <param name="_outerModel"></param>
        public OuterWindow(OuterModel _outerModel)
        {
            InitializeComponent();
            outerModel = _outerModel;
            // With an empty IconFilePath the model is shown in the default image mode and the
            // first list.
            if (!String.IsNullOrWhiteSpace(outerModel.IconFilePath))
            {
                this.Title = Application.Current.FindResource("str_Icon").ToString();

                tab_date.Header = Application.Current.FindResource("str_Icon").ToString();
                tb_FrameType.Text = Application.Current.FindResource("str_SymbolType").ToString();
                tb_FrameStyle.Text = Application.Current.FindResource("str_SymbolList").ToString();

                this.IconFilePath = outerModel.IconFilePath;
                lstFileManager.Visibility = Visibility.Collapsed;
                lstFileManager2.Visibility = Visibility.Visible;
            }
            BindFileManager();

            SetListViewIitemsSource();

            if (outerModel.IsAgain)
            {
                tab_point.Visibility = Visibility.Visible;
            }
            else
            {
                tab_point.Visibility = Visibility.Collapsed;
            }

            // Model lengths are divided by dpiPara for display; submit multiplies them back, so
            // both places must use the same factor.
            wz_height.Value = outerModel.Elength / Global.dpiPara;
            wz_width.Value = outerModel.Wlength / Global.dpiPara;
            if (outerModel.isHorizontal)
            {
                // The gap added here is subtracted again on submit, so values round-trip: with
                // dpiPara 2, Hlength 100 and dBlank 10 the box shows 55, and 55*2-10 gives 100
                // back.
                wz_horizontal.Value = (outerModel.Hlength + outerModel.dBlank) / Global.dpiPara;
                wz_Vertical.Value = (outerModel.Vlength + outerModel.paperMargin) / Global.dpiPara;
            }
            else
            {
                wz_horizontal.Value = (outerModel.Hlength + outerModel.paperMargin) / Global.dpiPara;
                wz_Vertical.Value = (outerModel.Vlength + outerModel.dBlank) / Global.dpiPara;
            }

            // Rotate is truncated to an int, and any angle other than 0, 90, 180 or 270 leaves the
            // radio buttons in their XAML default state.
            int rotate = (int)outerModel.Rotate;
            switch (rotate)
            {
                case 0: rb_0.IsChecked = true; break;
                case 90: rb_90.IsChecked = true; break;
                case 180: rb_180.IsChecked = true; break;
                case 270: rb_270.IsChecked = true; break;
            }
        }




        /// <summary>
        /// 设置listview图片路径
        /// </summary>
        private void SetListViewIitemsSource()
        {
            // Default folder under the application base directory; a non-blank IconFilePath
            // replaces it.
            string dirpath = AppDomain.CurrentDomain.BaseDirectory + "Data\\Image\\Outer";

            if (!String.IsNullOrWhiteSpace(this.IconFilePath))
            {
                dirpath = IconFilePath;
            }


            // Each search is recursive, and Directory.GetFiles throws if the folder does not
            // exist. The list holds all jpg files first, then png, then bmp.
            string[] imagejpg = Directory.GetFiles(dirpath, @"*.jpg", SearchOption.AllDirectories);
            string[] imagepng = Directory.GetFiles(dirpath, @"*.png", SearchOption.AllDirectories);
            string[] imagebmp = Directory.GetFiles(dirpath, @"*.bmp", SearchOption.AllDirectories);
            List<string> list = new List<string>();
            list.AddRange(imagejpg);
            list.AddRange(imagepng);
            list.AddRange(imagebmp);
            foreach (var item in list)
            {
                // Name and Pic both hold the full file path.
                LVDatas.Add(new LVData() { Name = item, Pic = item });
            }
        }

        /// <summary>
        /// 绑定文件数据
        /// </summary>
        public void BindFileManager()
        {
            // The first list is always bound; the second list is bound only in icon mode, where it
            // replaces the hidden first list.
            lstFileManager.ItemsSource = LVDatas;
            if (!String.IsNullOrWhiteSpace(this.IconFilePath))
            {
                lstFileManager2.ItemsSource = LVDatas;
            }
        }

        /// <summary>
        /// grid图片鼠标双击事件 ，选中好外边框直接确定
        /// </summary>
        private void grid_Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the click handled so it does not bubble further.
            e.Handled = true;
            // The first click of a double click has already set filePath through the single-click
            // branch. The second click sets it again and submits at once.
            if (e.ClickCount == 2)
            {
                if (sender is Grid)
                {
                    Grid grid = (Grid)sender;
                    foreach (var item in grid.Children)
                    {
                        if (item is Image)
                        {
                            Image img = (Image)item;
                            filePath = img.Source.ToString();
                            btn_submit_Click(sender, e);
                        }
                    }
                }
            }
            if (e.ClickCount == 1)
            {
                if (sender is Grid)
                {
                    Grid grid = (Grid)sender;
                    foreach (var item in grid.Children)
                    {
                        if (item is Image)
                        {
                            Image img = (Image)item;
                            filePath = img.Source.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 提交用dpiPara算法
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // A new window has no model yet. When editing, the model passed in is updated in
            // place, so fields not set here keep their old values.
            if (outerModel == null)
            {
                outerModel = new TorveRex.OuterModel();
            }
            if (!String.IsNullOrEmpty(filePath))
            {
                outerModel.FilePath = filePath;
            }
            // If no radio button is checked, Rotate keeps its previous value.
            if (rb_0.IsChecked == true)
                outerModel.Rotate = 0;
            else if (rb_90.IsChecked == true)
                outerModel.Rotate = 90;
            else if (rb_180.IsChecked == true)
                outerModel.Rotate = 180;
            else if (rb_270.IsChecked == true)
                outerModel.Rotate = 270;
            // Value.Value needs the spin box to hold a value; DoubleUpDown_ValueChanged keeps a
            // cleared box from staying empty.
            outerModel.Elength = wz_height.Value.Value * Global.dpiPara;
            outerModel.Wlength = wz_width.Value.Value * Global.dpiPara;
            if (outerModel.isHorizontal)
            {
                // Reverses the constructor's conversion: the displayed value is scaled up by
                // dpiPara and the margin or gap that was added for display is removed.
                outerModel.Hlength = wz_horizontal.Value.Value * Global.dpiPara - outerModel.dBlank;
                outerModel.Vlength = wz_Vertical.Value.Value * Global.dpiPara - outerModel.paperMargin;
            }
            else
            {
                outerModel.Hlength = wz_horizontal.Value.Value * Global.dpiPara - outerModel.paperMargin;
                outerModel.Vlength = wz_Vertical.Value.Value * Global.dpiPara - outerModel.dBlank;
            }

            if (!String.IsNullOrWhiteSpace(this.IconFilePath))
            {
                outerModel.IconFilePath = this.IconFilePath;
            }
            // Subscribers receive the updated model before the window closes.
            TransfEvent(outerModel);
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

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DoubleUpDown doubleUpDown = sender as DoubleUpDown;

            if (doubleUpDown != null)
            {
                // A cleared spin box is put back to its previous value, so the lengths read on
                // submit are never null.
                if (!doubleUpDown.Value.HasValue)
                {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }

        }

        /// <summary>
        /// 选择改变当前外边框也动态改变
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // One handler serves both list boxes. The second list is checked last, so in icon mode
            // its selection decides filePath.
            if (lstFileManager.SelectedItem != null)
            {

                // The selected data item is mapped to its generated ListBoxItem. The
                // ContentPresenter inside it is then found, so the named Image can be looked up in
                // the data template.
                var listboxItem = (ListBoxItem)lstFileManager.ItemContainerGenerator.ContainerFromItem(lstFileManager.SelectedItem);

                var contentPresenter = SearchVisualTree<ContentPresenter>(listboxItem);

                //通过contentPresenter获取dataTemplate
                var dataTemplate = contentPresenter.ContentTemplate;

                //通过模板找到control
                Image img = dataTemplate.FindName("img_1", contentPresenter) as Image;

                // The image's Source URI string becomes the chosen file, matching the form set by
                // the click handler.
                filePath = img.Source.ToString();
            }
            if (!String.IsNullOrWhiteSpace(this.IconFilePath))
            {
                if (lstFileManager2.SelectedItem != null)
                {

                    var listboxItem = (ListBoxItem)lstFileManager2.ItemContainerGenerator.ContainerFromItem(lstFileManager2.SelectedItem);

                    var contentPresenter = SearchVisualTree<ContentPresenter>(listboxItem);

                    //通过contentPresenter获取dataTemplate
                    var dataTemplate = contentPresenter.ContentTemplate;

                    //通过模板找到control
                    Image img = dataTemplate.FindName("img_2", contentPresenter) as Image;

                    filePath = img.Source.ToString();
                }
            }
        }

        /// <summary>
        /// 遍历可视树查找指定类型的元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tarElem"></param>
        /// <returns></returns>
        private T SearchVisualTree<T>(DependencyObject tarElem) where T : DependencyObject
        {
            // Depth-first search: each child is tested before its own subtree is searched, so the
            // first match in pre-order is returned. The starting element itself is never tested,
            // and a null start or a leaf gives null.
            if (tarElem != null)
            {
                //获取子元素数
                int count = VisualTreeHelper.GetChildrenCount(tarElem);

                if (count == 0) return null;
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(tarElem, i);

                    if (child != null && child is T)
                        return (T)child;

                    T item = SearchVisualTree<T>(child);
                    if (item != null)
                        return item;
                }
                return null;
            }
            else
                return null;
        }
    }
}
