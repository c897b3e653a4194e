/*
 * Shows the jpg, png and bmp images found under the application's warning image folder in a list
 * and hands the chosen file path back to the opener. The constructor binds LVDatas as
 * lstFileManager's items source and then fills it. A click on an item's grid stores that image's
 * source string in filePath. Submit, or a double click, raises TransfEvent with that path and
 * closes the window.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using System.Collections.ObjectModel;

namespace RenviRo
{
    /// <summary>
    /// IconWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IconWindow : Window
    {
        public event TransfDelegate TransfEvent;
        public delegate void TransfDelegate(string _filePath);
        private string filePath;
        public IconWindow()
        {
            // InitializeComponent must run first because BindFileManager reads lstFileManager,
            // which it creates.
            InitializeComponent();
            BindFileManager();
            SetListViewIitemsSource();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void SetListViewIitemsSource()
        {
            string folderPath = AppDomain.CurrentDomain.BaseDirectory + @"//Data//Image//2警告";
            // Each GetFiles call also searches subfolders, and a missing folder makes it throw, so
            // the constructor fails and the window cannot open.
            string[] jpgNames = Directory.GetFiles(folderPath, "*.jpg", SearchOption.AllDirectories);
            string[] pngNames = Directory.GetFiles(folderPath, "*.png", SearchOption.AllDirectories);
            string[] bmpNames = Directory.GetFiles(folderPath, "*.bmp", SearchOption.AllDirectories);
            // Paths are grouped by extension (all jpg, then png, then bmp) rather than sorted
            // together, and each full path is used both as the shown name and as the picture
            // source.
            List<string> names = new List<string>();
            names.AddRange(jpgNames);
            names.AddRange(pngNames);
            names.AddRange(bmpNames);
            foreach (var item in names)
            {
                LVDatas.Add(new LVData { Name = item, Pic = item });
            }
        }

        /// <summary>
        /// Items can be added after binding because ObservableCollection notifies the list view of
        /// each Add.
        /// </summary>
        ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();
        public class LVData
        {
            public string Name { get; set; }
            public string Pic { get; set; }
        }

        public void BindFileManager()
        {
            this.lstFileManager.ItemsSource = LVDatas;
        }

        private void grid_Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled keeps parent elements' ordinary handlers from also
            // reacting to the press.
            e.Handled = true;
            // A double click arrives as a second press with ClickCount 2. The first press already
            // stored the path through the single-click branch below, and this branch stores it
            // again and submits.
            if (e.ClickCount == 2)
            {
                if (sender is Grid)
                {
                    Grid grid = (Grid)sender;
                    foreach (UIElement item in grid.Children)
                    {
                        if (item is Image)
                        {
                            Image image = (Image)item;
                            filePath = image.Source.ToString();
                            btn_submit_Click(sender, e);
                        }
                    }
                }
            }
            // A single click only records the path, so a later submit sends the most recently
            // clicked image. If a grid holds several Image children, the last one's source is
            // kept.
            if (e.ClickCount == 1)
            {
                if (sender is Grid)
                {
                    Grid grid = (Grid)sender;
                    foreach (UIElement item in grid.Children)
                    {
                        if (item is Image)
                        {
                            Image image = (Image)item;
                            filePath = image.Source.ToString();
                        }
                    }
                }
            }
        }
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // filePath is still null here if no image was clicked before submitting.
            TransfEvent(filePath);
            Close();
        }

        #region 退出
        /// <summary>
        /// 退出
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 关闭窗体时
        /// <summary>
        /// 关闭窗体时
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
