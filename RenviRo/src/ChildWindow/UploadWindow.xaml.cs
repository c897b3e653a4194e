/*
 * Collects a template type, a name and at least one target product for a label template, then
 * uploads it through QuinBackstageSelectHelper. The constructors fill the language list first,
 * then load the template types for the selected language and mode, and then add one check box per
 * product. Changing the language or either mode radio button reloads the type list. On submit all
 * inputs are checked together. When a TemplateModel was given, its background, preview and Excel
 * bytes are uploaded first so the model carries their URLs and IDs instead. The model, or the raw
 * JSON passed in, is then sent as UTF-8 bytes.
 */
using Newtonsoft.Json;
using RenviRo.Tools;
using TorveRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace RenviRo.ChildWindow
{
    /// <summary>
    /// UploadWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UploadWindow : Window
    {
        /// <summary>
        /// Flags that the input handlers keep in step with the template type, the name and the
        /// product check boxes.
        /// </summary>
        private bool isDemoTypeSet = false;
        private bool isDemoNameSet = false;
        private bool isProductChecked = false;
        /// <summary>
        /// Template JSON taken as-is by the string constructor; submit uploads it only when
        /// templateModel is null.
        /// </summary>
        private string demoJson = "";
        /// <summary>
        /// Set only by the TemplateModel constructor; when non-null it is updated with uploaded
        /// asset references and serialized in place of demoJson.
        /// </summary>
        private TemplateModel templateModel = null;

        public UploadWindow()
        {
            InitializeComponent();
        }
        public UploadWindow(string json, string demoName)
        {
            InitializeComponent();
            // The language list must be filled first, because SetDemoType calls ToString on
            // cb_Language.SelectedValue and would throw on a null selection.
            SetLanguageList();
            demoJson = json;
            this.txt_DemoName.Text = demoName;
            SetDemoType();
            SetProductType();
        }
        public UploadWindow(TemplateModel _templateModel, string demoName)
        {
            InitializeComponent();

            SetLanguageList();

            // Both radio buttons share one handler, so switching between the two modes reloads the
            // template types for that mode.
            rb_xiaobiao.Checked += rb_xiaobiao_Checked;
            rb_labelMaster.Checked += rb_xiaobiao_Checked;

            templateModel = _templateModel;
            this.txt_DemoName.Text = demoName;
            SetDemoType();
            SetProductType();
        }

        /// <summary>
        /// Loads the template subgroups for the selected language and mode into comb_DemoType and
        /// selects the first one; a null or empty result leaves the previous list in place.
        /// </summary>
        private void SetDemoType()
        {
            QuinBackstageSelectHelper qbsHelper = new QuinBackstageSelectHelper();
            var isLabelMaster = false;
            // Falls back to the non-label-master list when the radio button field is not assigned
            // yet; IsChecked.Value throws if IsChecked is null.
            if (rb_labelMaster != null)
            {
                isLabelMaster = rb_labelMaster.IsChecked.Value;
            }
            List<TemplateGroupDataModel> list = qbsHelper.GetAllTemplateSubGroupNew(this.cb_Language.SelectedValue.ToString(), isLabelMaster);
            if (list != null && list.Count > 0)
            {
                this.comb_DemoType.ItemsSource = list;
                if (list != null && list.Count > 0)
                {
                    this.comb_DemoType.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Adds one check box per product to wp_product; Tag holds the product ID and Content the
        /// name, which btn_submit_Click reads back to build the ID list and the device names.
        /// </summary>
        private void SetProductType()
        {
            QuinBackstageSelectHelper qbsHelper = new QuinBackstageSelectHelper();
            List<ProductModel> list = qbsHelper.GetProductList();
            if (list != null && list.Count > 0)
            {
                foreach (ProductModel item in list)
                {
                    CheckBox cb = new CheckBox()
                    {
                        Content = item.productName,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Margin = new Thickness(5, 5, 0, 0),
                        Height = 20,
                        Width = 140,
                        Tag = item.productId,
                    };
                    cb.Checked += CheckBox_Checked;
                    cb.Unchecked += CheckBox_Unchecked;
                    this.wp_product.Children.Add(cb);
                }
            }
        }
        /// <summary>
        /// 取消选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (!cb.IsChecked.Value)
            {
                isProductChecked = false;
            }
        }

        /// <summary>
        /// 选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.IsChecked.Value)
            {
                // Hides the missing-product hint that btn_submit_Click shows when no product is
                // ticked.
                tb_Tips3.Visibility = Visibility.Collapsed;
                isProductChecked = true;
            }
        }

        #region 界面加载

        /// <summary>
        /// 移除窗口图标
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region 输入改变事件

        private void comb_DemoType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tb_Tips1.Visibility = System.Windows.Visibility.Collapsed;
            isDemoTypeSet = true;
        }

        /// <summary>
        /// Keeps the name hint and isDemoNameSet in step with the text; whitespace-only text counts
        /// as empty.
        /// </summary>
        private void txt_DemoName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.txt_DemoName.Text))
            {
                tb_Tips2.Visibility = System.Windows.Visibility.Collapsed;
                isDemoNameSet = true;
            }
            else
            {
                tb_Tips2.Text = "请填写模板名称";
                tb_Tips2.Visibility = System.Windows.Visibility.Visible;
                isDemoNameSet = false;
            }
        }

        private void GetSubmitEnabled()
        {
            if (isDemoTypeSet && isDemoNameSet && isProductChecked)
            {
                btn_submit.IsEnabled = true;
            }
            else
            {
                btn_submit.IsEnabled = false;
            }
        }
        #endregion

        #region 按钮点击
        /// <summary>
        /// Checks all three inputs before returning, so every failing hint is shown at once, and
        /// disables both buttons while working; they are re-enabled after a validation failure or a
        /// failed upload, while success closes the window.
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            bool checkRst = true;
            this.btn_submit.IsEnabled = false;
            this.btn_cancel.IsEnabled = false;
            string demoTypeId = "";
            if (this.comb_DemoType.SelectedValue != null)
            {
                demoTypeId = this.comb_DemoType.SelectedValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(demoTypeId))
            {
                tb_Tips1.Visibility = System.Windows.Visibility.Visible;
                checkRst = false;
            }
            string demoName = this.txt_DemoName.Text.Trim();
            if (string.IsNullOrWhiteSpace(demoName))
            {
                tb_Tips2.Visibility = System.Windows.Visibility.Visible;
                tb_Tips2.Text = "请填写模板名称";
                checkRst = false;
            }
            else
            {
                // The name later becomes part of uploaded file names such as demoName + "bg.png",
                // so characters that are not allowed in file names are rejected.
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                if (demoName.IndexOfAny(invalidFileNameChars) >= 0)
                {
                    tb_Tips2.Visibility = System.Windows.Visibility.Visible;
                    string invalidChar = "\\ / : * ? \" < > | ";
                    tb_Tips2.Text = "文件名中包含特殊字符 " + invalidChar;
                    checkRst = false;
                }
            }
            string productTypeIds = "";
            List<string> productTypeNameList = new List<string>();
            // Builds a comma-separated list of checked product IDs; for tags 3 and 7 this gives
            // "3,7,", and the trailing comma is removed below to leave "3,7".
            foreach (FrameworkElement item in wp_product.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.IsChecked.Value)
                    {
                        productTypeIds += cb.Tag.ToString() + ",";
                        productTypeNameList.Add(cb.Content.ToString());
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(productTypeIds))
            {
                productTypeIds = productTypeIds.Remove(productTypeIds.Length - 1, 1);
            }
            else
            {
                tb_Tips3.Visibility = System.Windows.Visibility.Visible;
                checkRst = false;
            }

            if (!checkRst)
            {
                this.btn_cancel.IsEnabled = true;
                this.btn_submit.IsEnabled = true;
                return;
            }
            QuinBackstageSelectHelper qbsHelper = new QuinBackstageSelectHelper();

            // Binary assets are uploaded first; each one whose returned URL is non-empty has its
            // bytes replaced by that URL and ID, so the serialized template refers to the stored
            // file instead of embedding it.
            if (templateModel != null)
            {
                Byte[] bgBT = null;
                Byte[] previewBT = null;
                Byte[] excelBT = null;
                string excelName = "";
                if (templateModel.backgroundImageBT != null)
                {
                    bgBT = templateModel.backgroundImageBT;
                }
                if (templateModel.previewImageBT != null)
                {
                    previewBT = templateModel.previewImageBT;
                }
                if (templateModel.excelData != null)
                {
                    excelBT = templateModel.excelData.excelBT;
                    excelName = templateModel.excelData.excelName;
                }
                // Missing assets are passed as null with an empty Excel name; the two image file
                // names are derived from the template name.
                UploadData ud = qbsHelper.UploadFile(bgBT, demoName + "bg.png", previewBT, demoName + "s.png", excelBT, excelName, rb_labelMaster.IsChecked.Value);
                if (ud != null)
                {
                    if (!string.IsNullOrWhiteSpace(ud.bgImageUrl))
                    {
                        templateModel.backgroundImageUrl = ud.bgImageUrl;
                        templateModel.backgroundImageId = ud.bgImageId;
                        templateModel.backgroundImageBT = null;
                    }
                    if (!string.IsNullOrWhiteSpace(ud.sImageUrl))
                    {
                        templateModel.previewImageUrl = ud.sImageUrl;
                        templateModel.previewImageId = ud.sImageId;
                        templateModel.previewImageBT = null;
                    }
                    // The Excel name is cleared along with its bytes, and NullValueHandling.Ignore
                    // below drops both from the JSON.
                    if (!string.IsNullOrWhiteSpace(ud.excelUrl))
                    {
                        templateModel.excelData.excelUrl = ud.excelUrl;
                        templateModel.excelData.excelId = ud.excelId;
                        templateModel.excelData.excelBT = null;
                        templateModel.excelData.excelName = null;
                    }

                }
                // The product names chosen here become the template's adaptDevices list.
                if (productTypeNameList != null && productTypeNameList.Count > 0)
                {
                    templateModel.adaptDevices = productTypeNameList.ToArray();
                }
            }
            if (templateModel != null)
            {
                templateModel.labelName = demoName;
            }
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            // Without a TemplateModel the JSON given to the constructor is uploaded unchanged, so
            // the name and product choices reach the server only through the arguments of the
            // upload call.
            var json = templateModel != null ? JsonConvert.SerializeObject(templateModel, Formatting.None, setting) : demoJson;
            byte[] demoBytes = Encoding.UTF8.GetBytes(json);

            GC.Collect();

            // The type ID, comma-joined product IDs, name, language key and mode flag are sent
            // along with the template bytes.
            bool rst = qbsHelper.UploadTemplate(demoBytes, demoTypeId, productTypeIds, demoName, cb_Language.SelectedValue.ToString(), this.rb_labelMaster.IsChecked.Value);
            if (rst)
            {
                MessageBox.Show("上传成功！");
                this.Close();
            }
            else
            {
                MessageBox.Show("上传失败！");
                this.btn_submit.IsEnabled = true;
                this.btn_cancel.IsEnabled = true;
            }
        }
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        private void cb_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_Language.SelectedValue != null)
            {
                var language = cb_Language.SelectedValue.ToString();
                SetDemoType();
            }
        }

        #region 语言版本支持
        /// <summary>
        /// Fills cb_Language with language keys as values and Chinese display names; the key is
        /// what SetDemoType and the upload send.
        /// </summary>
        private void SetLanguageList()
        {
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("zh-cn", "中文-简体");
            datas.Add("zh-HK", "中文-繁体");
            datas.Add("en-us", "英文");
            datas.Add("ko-KR", "韩文");
            datas.Add("ja-JP", "日本語");
            datas.Add("pl-PL", "波兰语");
            datas.Add("ar-IL", "阿拉伯语");
            datas.Add("de-DE", "德语");
            datas.Add("fr-FR", "法语");
            datas.Add("es-ES", "西班牙语");
            datas.Add("pt-PT", "葡萄牙语");
            datas.Add("it_IT", "意大利语");
            datas.Add("ru_RU", "俄罗斯语");

            cb_Language.ItemsSource = datas;
            cb_Language.SelectedValuePath = "Key";
            cb_Language.DisplayMemberPath = "Value";

            // Preselects the application's current language when one is set, otherwise the first
            // entry.
            if (!string.IsNullOrEmpty(Global.QuinLanguage))
            {
                cb_Language.SelectedValue = Global.QuinLanguage;
            }
            else
            {
                cb_Language.SelectedIndex = 0;
            }
        }
        #endregion

        private void rb_labelMaster_Checked(object sender, RoutedEventArgs e)
        {
            this.SetDemoType();
        }

        private void rb_xiaobiao_Checked(object sender, RoutedEventArgs e)
        {
            this.SetDemoType();
        }
    }
}
