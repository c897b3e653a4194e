/*
 * Collects upload metadata for a label template and sends it to the backend through
 * Tools.QuinBackstageSelectHelper. The constructors fill the language list, the template-group
 * combo and one check box per product. The group query depends on the language and on a
 * FLORAL/COMMON type taken from cb_Flower. Change handlers on these controls hide the tip texts
 * and set three flags. On submit the window checks the type, name and products again and uploads
 * the model's background, preview and Excel bytes. It writes the returned URLs and ids back into
 * the TemplateModel, then uploads JSON for the merge control (floral) or for the whole model minus
 * its last control (common).
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace RenviRo.ChildWindow
{
    /// <summary>
    /// D30模板上传窗口
    /// </summary>
    public partial class D30UploadWindow : Window
    {
        /// <summary>
        /// 初始化窗口
        /// </summary>
        public D30UploadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        /// <param name="json"></param>
        /// <param name="demoName"></param>
        public D30UploadWindow(string json, string demoName)
        {
            // Stores the JSON and name only; the language list is not filled here, so SetDemoType
            // loads template groups only if cb_Language already has a selected value.
            InitializeComponent();
            this.demoJson = json;
            txt_DemoName.Text = demoName;
            SetDemoType();
            SetProductType();
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        /// <param name="_templateModel"></param>
        /// <param name="demoName"></param>
        public D30UploadWindow(TemplateModel _templateModel, string demoName)
        {
            InitializeComponent();
            // Languages are filled first because SetDemoType does nothing without a selected
            // language; selecting one here can also raise cb_Language_SelectionChanged, which runs
            // SetDemoType before the explicit call below.
            SetLanguageList();
            this.templateModel = _templateModel;
            txt_DemoName.Text = demoName;
            SetDemoType();
            SetProductType();
        }
        //模板类型提示
        bool isDemoTypeSet = false;
        //模板名称提示
        bool isDemoNameSet = false;
        //支持的产品提示
        bool isProductChecked = false;
        string demoJson = "";
        /// <summary>
        /// FLORAL or COMMON, as chosen by the last SetDemoType run, and sent with the template on
        /// submit.
        /// </summary>
        string templateType = "";
        /// <summary>
        /// Model being uploaded; btn_submit_Click changes it in place (URLs, ids, cleared bytes,
        /// trimmed controls) before serializing it.
        /// </summary>
        TemplateModel templateModel = null;

        /// <summary>
        /// 设置模板类型
        /// </summary>
        private void SetDemoType()
        {
            // Group lists depend on the language, so without a selected language the combo keeps
            // whatever it already had.
            if (cb_Language.SelectedValue != null)
            {
                Tools.QuinBackstageSelectHelper helper = new Tools.QuinBackstageSelectHelper();
                templateType = "FLORAL";
                if (!(bool)cb_Flower.IsChecked)
                {
                    templateType = "COMMON";
                }
                var demoList = helper.GetQueryAllTemplateGroup(cb_Language.SelectedValue.ToString(), templateType);
                if (demoList != null && demoList.Count > 0)
                {
                    comb_DemoType.ItemsSource = demoList;
                    if (demoList != null && demoList.Count > 0)
                    {
                        // Selecting index 0 raises comb_DemoType_SelectionChanged, which hides
                        // tb_Tips1 and sets isDemoTypeSet.
                        comb_DemoType.SelectedIndex = 0;
                    }
                }
                else
                {
                    // No groups for this language and type: the combo empties, so submit will show
                    // the missing-type tip.
                    comb_DemoType.ItemsSource = null;
                }
            }
        }

        /// <summary>
        /// 设置支持的产品
        /// </summary>
        private void SetProductType()
        {
            Tools.QuinBackstageSelectHelper helper = new Tools.QuinBackstageSelectHelper();
            var productList = helper.GetProductList();
            if (productList != null && productList.Count > 0)
            {
                foreach (var item in productList)
                {
                    // Tag keeps the product id and Content the name; btn_submit_Click reads both
                    // back, ids for the request and names for adaptDevices.
                    CheckBox checkBox = new CheckBox()
                    {
                        Content = item.productName,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(5, 5, 0, 0),
                        Height = 20,
                        Width = 140,
                        Tag = item.productId
                    };
                    checkBox.Checked += CheckBox_Checked;
                    checkBox.Unchecked += CheckBox_Unchecked;
                    wp_product.Children.Add(checkBox);
                }
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // Clears the flag when any box is unchecked, even if other product boxes remain
            // checked; submit counts the checked boxes itself rather than reading this flag.
            if (!(bool)checkBox.IsChecked)
            {
                //支持的产品提示
                isProductChecked = false;
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if ((bool)checkBox.IsChecked)
            {
                // Hides the missing-product tip that a failed submit shows.
                tb_Tips3.Visibility = Visibility.Hidden;
                //支持的产品提示
                isProductChecked = true;
            }
        }


        /// <summary>
        /// 窗体加载完毕事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            //移除窗体左上角图标
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 模板类型改变事件
        /// </summary>
        private void comb_DemoType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change, including the automatic index 0 from SetDemoType, counts as a
            // chosen type.
            tb_Tips1.Visibility = Visibility.Hidden;
            isDemoTypeSet = true;
        }

        /// <summary>
        /// 模板名称文本改变事件
        /// </summary>
        private void txt_DemoName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only names count as empty, matching the Trim check on submit.
            if (!string.IsNullOrWhiteSpace(txt_DemoName.Text))
            {
                tb_Tips2.Visibility = Visibility.Hidden;
                isDemoNameSet = true;
            }
            else
            {
                tb_Tips2.Visibility = Visibility.Visible;
                isDemoNameSet = false;
            }
        }

        /// <summary>
        /// 获取上传按钮是否可用
        /// </summary>
        private void GetSubmitEnabled()
        {
            // Upload is enabled only when type, name and product flags are all true.
            if (isDemoTypeSet && isDemoNameSet && isProductChecked)
            {
                btn_submit.IsEnabled = true;
            }
            else
            {
                btn_submit.IsEnabled = false;
            }
        }

        /// <summary>
        /// 上传按钮点击事件
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            bool check = true;
            string flowerImageId = "";
            // Both buttons stay disabled while the request runs; the validation failure path below
            // re-enables them.
            btn_submit.IsEnabled = false;
            btn_cancel.IsEnabled = false;
            string demoTypeId = "";
            if (comb_DemoType.SelectedValue != null)
            {
                demoTypeId = comb_DemoType.SelectedValue.ToString();
            }
            // SelectedValue is null when the combo has no groups, leaving the id empty.
            if (string.IsNullOrWhiteSpace(demoTypeId))
            {
                tb_Tips1.Visibility = Visibility.Visible;
                check = false;
            }
            string demoName = txt_DemoName.Text.Trim();
            if (string.IsNullOrWhiteSpace(demoName))
            {
                tb_Tips2.Visibility = Visibility.Visible;
                check = false;
            }

            string productIds = "";
            List<string> productList = new List<string>();
            // Example: products with ids 3 and 7 checked give productIds "3,7," (trimmed below to
            // "3,7") and productList holds their two names.
            foreach (var item in wp_product.Children)
            {
                if (item is CheckBox)
                {
                    var c = item as CheckBox;
                    if ((bool)c.IsChecked)
                    {
                        productIds += c.Tag.ToString() + ",";
                        productList.Add(c.Content.ToString());
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(productIds))
            {
                productIds = productIds.Remove(productIds.Length - 1, 1);
            }
            else {
                tb_Tips3.Visibility = Visibility.Visible;
                check = false;
            }
                // All three checks run before returning, so every missing field shows its tip at
                // once.
                if (!check)
            {
                btn_cancel.IsEnabled = true;
                btn_submit.IsEnabled = true;
                return;
            }

            Tools.QuinBackstageSelectHelper helper = new Tools.QuinBackstageSelectHelper();

            // File upload and URL write-back run only when a model was passed in; otherwise
            // flowerImageId stays empty.
            if (templateModel != null)
            {
                byte[] labelImageB = null;
                byte[] iconImageB = null;
                byte[] exceldataB = null;
                string exceldataName = "";
                if (templateModel.backgroundImageBT != null)
                {
                    labelImageB = templateModel.backgroundImageBT;
                }
                if (templateModel.previewImageBT != null)
                {
                    iconImageB = templateModel.previewImageBT;
                }
                if (templateModel.excelData != null)
                {
                    exceldataB =templateModel.excelData.excelBT ;
                    exceldataName = templateModel.excelData.excelName ;
                }
                // File names derive from the template name, e.g. name "Tag" gives "Tagbg.png" and
                // "Tags.png"; null arrays are passed for parts the model lacks.
                var r = helper.UploadFile(labelImageB, demoName + "bg.png", iconImageB, demoName + "s.png", exceldataB, exceldataName, false);
                // When r is null the byte arrays stay on the model and are serialized with it.
                if (r != null)
                {
                    if ((bool)cb_Flower.IsChecked)
                    {
                        // Floral templates keep image URLs on merge controls rather than on the
                        // model; the same returned URLs and ids go into every control that has
                        // mergeControls.
                        foreach (ControlInfosModel item in templateModel.controlInfos)
                        {
                            if (item.mergeControls != null)
                            {
                                if (!string.IsNullOrWhiteSpace(r.bgImageUrl))
                                {
                                    item.mergeControls.backgroundImageUrl = r.bgImageUrl;
                                    item.mergeControls.backgroundImageId = r.bgImageId;
                                    // Nulling the bytes once a URL is returned keeps them out of
                                    // the JSON, because serialization below ignores null values.
                                    templateModel.backgroundImageBT = null;
                                }
                                if (!string.IsNullOrWhiteSpace(r.sImageUrl))
                                {
                                    item.mergeControls.previewImageUrl = r.sImageUrl;
                                    item.mergeControls.previewImageId = r.sImageId;
                                    flowerImageId = r.sImageId;
                                    templateModel.previewImageBT = null;
                                }
                                if (!string.IsNullOrWhiteSpace(r.excelUrl))
                                {
                                    // In this floral branch the Excel URL and id are not recorded;
                                    // only the bytes and name are dropped.
                                    templateModel.excelData.excelBT = null;
                                    templateModel.excelData.excelName = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(r.bgImageUrl))
                        {
                            templateModel.backgroundImageUrl = r.bgImageUrl;
                            templateModel.backgroundImageId = r.bgImageId;
                            templateModel.backgroundImageBT = null;
                        }
                        if (!string.IsNullOrWhiteSpace(r.sImageUrl))
                        {
                            templateModel.previewImageUrl = r.sImageUrl;
                            templateModel.previewImageId = r.sImageId;
                            flowerImageId = r.sImageId;
                            templateModel.previewImageBT = null;
                        }
                        if (!string.IsNullOrWhiteSpace(r.excelUrl))
                        {
                            // The Excel part is kept as URL and id in place of its bytes.
                            templateModel.excelData.excelUrl = r.excelUrl;
                            templateModel.excelData.excelId = r.excelId;
                            templateModel.excelData.excelBT = null;
                            templateModel.excelData.excelName = null;
                        } 
                    }
                }

                if (productList != null && productList.Count > 0)
                {
                    // Device names, not ids, go into the model, and only for common templates.
                    if (!(bool)cb_Flower.IsChecked)
                    {
                        templateModel.adaptDevices = productList.ToArray();
                    }

                }
            }
            if (!(bool)cb_Flower.IsChecked)
            {
                templateModel.labelName = demoName;
            }

            var jsonSetting = new Newtonsoft.Json.JsonSerializerSettings();
            jsonSetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            // This result is uploaded only when the floral model has no control infos; otherwise a
            // branch below replaces it.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(templateModel, Newtonsoft.Json.Formatting.None, jsonSetting);
            // tlmodel is the same object, so the control trimming below also changes
            // templateModel.
            TemplateModel tlmodel = templateModel;
            if ((bool)cb_Flower.IsChecked)
            {
                if (tlmodel.controlInfos.Length != 0)
                {
                    ControlInfosModel m = null;
                    foreach (ControlInfosModel item in tlmodel.controlInfos)
                    {
                        // Floral upload sends only the first control whose type string equals the
                        // mergeControls enum name.
                        if (item.type.Equals(ControlNameEnum.mergeControls.ToString()))
                        {
                            m = item;
                            break;
                        }
                    }
                    if (m != null)
                    {
                        jsonSetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                        json = Newtonsoft.Json.JsonConvert.SerializeObject(m, Newtonsoft.Json.Formatting.None, jsonSetting);
                    }
                    else
                    {
                        // With no merge control the window closes without uploading and without
                        // re-enabling the buttons.
                        MessageBox.Show("数据为空");
                        this.Close();
                        return;
                    }
                }
            }
            else {
                if (tlmodel.controlInfos.Length != 0)
                {
                    var t = tlmodel.controlInfos.ToList();
                    if (t!=null&&t.Count>0)
                    {
                        // Common upload drops the last control; e.g. four controls leave the first
                        // three in the JSON.
                        t.RemoveAt(t.Count-1);
                    }
                    tlmodel.controlInfos = t.ToArray();                    
                }

                if (tlmodel == null)
                {
                    MessageBox.Show("数据为空");
                    this.Close();
                }
                json = Newtonsoft.Json.JsonConvert.SerializeObject(tlmodel, Newtonsoft.Json.Formatting.None, jsonSetting);
            }
            byte[] templateModelData = System.Text.Encoding.UTF8.GetBytes(json);
            GC.Collect();
            // flowerImageId is the preview image id from the file upload, or empty if none came
            // back; the language argument is a key from SetLanguageList's dictionary.
            bool result = helper.UploadFlowerTemplate(templateModelData, demoTypeId, productIds, demoName, templateType, flowerImageId, cb_Language.SelectedValue.ToString());
            if (result)
            {
                MessageBox.Show("上传成功！");
                this.Close();
            }
            else
            {
                // On failure the buttons are re-enabled, but the window still closes.
                MessageBox.Show("上传失败！");
                btn_submit.IsEnabled = true;
                btn_cancel.IsEnabled = true;
                this.Close();
            }
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 选择语言改变事件
        /// </summary>
        private void cb_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_Language.SelectedValue != null)
            {
                string select = cb_Language.SelectedValue.ToString();
                // Reloads the template groups for the new language using the current flower
                // setting.
                SetDemoType();                
            }
        }
        /// <summary>
        /// 设置语言列表
        /// </summary>
        private void SetLanguageList()
        {
            // Keys are the language codes passed to the backend (SelectedValuePath is Key); values
            // are the names shown in the combo.
            Dictionary<string, string> dickey = new Dictionary<string, string>();
            dickey.Add("zh-cn", "中文-简体");
            dickey.Add("zh-HK", "中文-繁体");
            dickey.Add("en-us", "英文");
            dickey.Add("ko-KR", "韩文");
            dickey.Add("ja-JP", "日本語");
            dickey.Add("pl-PL", "波兰语");
            dickey.Add("ar-IL", "阿拉伯语");
            dickey.Add("de-DE", "德语");
            dickey.Add("fr-FR", "法语");
            dickey.Add("es-ES", "西班牙语");
            dickey.Add("pt-PT", "葡萄牙语");
            dickey.Add("it_IT", "意大利语");
            dickey.Add("ru_RU", "俄罗斯语");
            cb_Language.ItemsSource = dickey;
            cb_Language.SelectedValuePath = "Key";
            cb_Language.DisplayMemberPath = "Value";
            // Preselects the global language when one is set, else the first entry; a matching
            // selection raises cb_Language_SelectionChanged.
            if (!string.IsNullOrEmpty(Global.QuinLanguage))
            {
                cb_Language.SelectedValue = Global.QuinLanguage;
            }
            else
            {
                cb_Language.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Toggling the flower box switches between FLORAL and COMMON and reloads the groups.
        /// </summary>
        private void cb_Flower_Checked(object sender, RoutedEventArgs e)
        {
            SetDemoType();
        }

        private void cb_Flower_Unchecked(object sender, RoutedEventArgs e)
        {
            SetDemoType();
        }
    }
}
