/*
 * Builds one editable row per template control so each can be bound to a data field with four
 * options, then returns the choices to the caller. Rows are created from
 * bindingDataModel.controlDic and prefilled from any saved tabaccDic entry, and rowDic keeps each
 * row by control key. On submit, rows with a non-blank field name become TobaccoModel entries in a
 * new dictionary that replaces tabaccDic, and the model goes to TransfEvent subscribers. Submit
 * reads a row's controls by child index, so the order in which SetFillBack adds them must stay
 * fixed.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RenviRo
{
    /// <summary>
    /// TobaccoWindow.xaml 的交互逻辑：把模板控件绑定到烟草数据字段
    /// </summary>
    public partial class TobaccoWindow : Window
    {
        /// <summary>
        /// 绑定数据模型
        /// </summary>
        private BindingDataModel bindingDataModel = null;

        /// <summary>
        /// 控件名 → 该行的字段框和四个选项
        /// </summary>
        private Dictionary<string, Grid> rowDic = new Dictionary<string, Grid>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public TobaccoWindow(BindingDataModel _bindingDataModel)
        {
            InitializeComponent();
            this.bindingDataModel = _bindingDataModel;
            SetFillBack();
        }

        /// <summary>
        /// 每个控件一行：控件文字、数据字段、可编辑、整数、可拉伸、同字号
        /// </summary>
        private void SetFillBack()
        {
            // Each entry's key identifies the control, and its value is the label shown in the
            // first column.
            foreach (var item in this.bindingDataModel.controlDic)
            {
                Grid row = new Grid() { Height = 30 };
                // Column widths in order: label, field box, then the four option checkboxes.
                foreach (double width in new double[] { 160, 140, 60, 60, 60, 60 })
                {
                    row.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width) });
                }
                // Children are added in a fixed order: label 0, field box 1, checkboxes 2 to 5.
                // btn_submit_Click reads them back by these indices. The label stays in column 0
                // by default.
                row.Children.Add(new TextBlock() { Text = item.Value, VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis });
                //name、subName为程序识别的商品名称和副名称字段
                ComboBox cb = new ComboBox() { IsEditable = true, Height = 24, Margin = new Thickness(0, 0, 10, 0), ItemsSource = new string[] { "name", "subName" } };
                TobaccoModel saved = null;
                // A row is prefilled only when tabaccDic exists and holds a non-null entry for
                // this key; otherwise the field is blank and the boxes are unchecked.
                bool hasSaved = this.bindingDataModel.tabaccDic != null && this.bindingDataModel.tabaccDic.TryGetValue(item.Key, out saved) && saved != null;
                if (hasSaved) cb.Text = saved.FieldName;
                Grid.SetColumn(cb, 1);
                row.Children.Add(cb);
                for (int i = 2; i < 6; i++)
                {
                    CheckBox chk = new CheckBox() { VerticalAlignment = VerticalAlignment.Center };
                    // Column 2 is bCanEdit, 3 bIntType, 4 bExpansion and 5 equalFontSize; submit
                    // uses the same mapping.
                    if (hasSaved) chk.IsChecked = i == 2 ? saved.bCanEdit : i == 3 ? saved.bIntType : i == 4 ? saved.bExpansion : saved.equalFontSize;
                    Grid.SetColumn(chk, i);
                    row.Children.Add(chk);
                }
                this.sp_Binding.Children.Add(row);
                // Keys must be unique, because Dictionary.Add throws on a repeat.
                rowDic.Add(item.Key, row);
            }
        }

        //去掉标题栏图标
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// 触发委托事件
        /// </summary>
        public event TransfDelegate TransfEvent;
        public delegate void TransfDelegate(BindingDataModel bindingDataModel);

        /// <summary>
        /// 提交：填了字段的控件放入tabaccDic
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // A new dictionary is built, so controls whose field was cleared drop out of tabaccDic
            // entirely.
            Dictionary<string, TobaccoModel> dic = new Dictionary<string, TobaccoModel>();
            foreach (var item in rowDic)
            {
                string fieldName = (item.Value.Children[1] as ComboBox).Text.Trim();
                // A blank or whitespace-only field name means the control is left unbound.
                if (fieldName == "") continue;
                dic.Add(item.Key, new TobaccoModel()
                {
                    ControlName = item.Key,
                    FieldName = fieldName,
                    bCanEdit = (item.Value.Children[2] as CheckBox).IsChecked == true,
                    bIntType = (item.Value.Children[3] as CheckBox).IsChecked == true,
                    bExpansion = (item.Value.Children[4] as CheckBox).IsChecked == true,
                    equalFontSize = (item.Value.Children[5] as CheckBox).IsChecked == true
                });
            }
            this.bindingDataModel.tabaccDic = dic;
            TransfEvent(this.bindingDataModel);
            this.Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
