/*
 * Edits a sequence text model in a dialog. The model passed to the constructor is written into the
 * controls, and on submit the control values are copied back and handed to TransfEvent subscribers
 * before the window closes. When the model's IsSet flag is true, the window shows one radio button
 * per character of the source text so the user can pick the goal character; otherwise it shows
 * lengths in millimetres and a rotation. Pixel values go through DPI to millimetres for display
 * and back to pixels on submit.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace RenviRo
{
    /// <summary>
    /// SequenceTextWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SequenceTextWindow
    {
        /// <summary>
        /// 当前窗口事件，向下传递
        /// </summary>
        /// <param name="sequenceTextModel"></param>
        public delegate void TransfDelegate(TorveRex.SequenceTextModel sequenceTextModel);
        /// <summary>
        /// 声明委托传值
        /// </summary>
        public event TransfDelegate TransfEvent;

        /// <summary>
        /// Model being edited; it stays null when the parameterless constructor is used, and submit
        /// then creates a new one.
        /// </summary>
        TorveRex.SequenceTextModel sequenceTextModel = null;

        public SequenceTextWindow()
        {
            InitializeComponent();
        }

        public SequenceTextWindow(TorveRex.SequenceTextModel _sequenceTextModel) : this()
        {
            sequenceTextModel = _sequenceTextModel;
            // SetFillBack needs the controls created by InitializeComponent, which the chained
            // this() call runs first.
            SetFillBack();
        }



        /// <summary>
        /// 回填窗口数据
        /// </summary>
        private void SetFillBack()
        {
            if (sequenceTextModel != null)
            {
                if (sequenceTextModel.IsSet)
                {
                    tab_point.Visibility = Visibility.Collapsed;
                    //序列文本
                    string sourceText = sequenceTextModel.SourceText;
                    string goalText = "";
                    int goalIndex = 0;

                    // Scans from the end to preselect the last ASCII letter or digit; for "AB-12-"
                    // this gives goalText "2" and goalIndex 4. If nothing matches, goalIndex stays
                    // 0 and goalText stays empty.
                    for (int i = sourceText.Length - 1; i >= 0; i--)
                    {
                        if ((sourceText[i] >= 'A' && sourceText[i] <= 'Z') || (sourceText[i] >= 'a' && sourceText[i] <= 'z') || (sourceText[i] >= '0' && sourceText[i] <= '9'))
                        {
                            goalText = sourceText[i].ToString();
                            goalIndex = i;
                            break;
                        }
                    }

                    //单选按钮样式
                    Style myStyle = (Style)this.FindResource("BoxRadioButton");

                    for (int i = 0; i < sourceText.Length; i++)
                    {
                        double magin_left = i * 25;
                        // Button i sits 25 units right of the previous one, so index 3 has a left
                        // margin of 75 and 22-wide buttons keep a 3-unit gap; Tag keeps the index
                        // as text for RadioButton_Checked to parse back.
                        RadioButton rb = new RadioButton()
                        {
                            Width = 22,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                            Style = myStyle,
                            Content = sequenceTextModel.SourceText[i].ToString(),
                            Margin = new Thickness(magin_left, 0, 0, 0),
                            Tag = i.ToString(),

                            //灰色
                            IsEnabled = false
                        };

                        if ((sourceText[i] >= 'A' && sourceText[i] <= 'z') || (sourceText[i] >= '0' && sourceText[i] <= '9'))
                        {
                            //可编辑
                            rb.IsEnabled = true;
                            // Only enabled buttons get the handler, so disabled characters never
                            // change the goal.
                            rb.Checked += RadioButton_Checked;
                        }


                        if (goalIndex == i)
                        {
                            // The handler is attached before IsChecked is set, so for an enabled
                            // button this also raises Checked and stores GoalText and
                            // GoalTextLocation on the model, not just in the text box.
                            rb.IsChecked = true;
                            tb_goal.Text = goalText;
                        }
                        grid_goal.Children.Add(rb);
                    }

                    //确保默认不为0
                    num_SelfGrowth.Value = sequenceTextModel.SelfGrowth <= 0 ? 1 : sequenceTextModel.SelfGrowth;
                    // Counts of zero or below are shown as 1, so the spinners never start at 0.
                    num_SelfGrowthCount.Value = sequenceTextModel.SelfGrowthCount <= 0 ? 1 : sequenceTextModel.SelfGrowthCount;
                }
                else
                {
                    // Stored lengths are in pixels and are converted to millimetres for the input
                    // fields.
                    DPI _dpiModel = new DPI();
                    wz_height.Value = _dpiModel.GetPxToMm(sequenceTextModel.Elength);
                    wz_width.Value = _dpiModel.GetPxToMm(sequenceTextModel.Wlength);
                    wz_horizontal.Value = _dpiModel.GetPxToMm(sequenceTextModel.Hlength);
                    wz_Vertical.Value = _dpiModel.GetPxToMm(sequenceTextModel.Vlength);

                    // Rotate is truncated to int; any value other than 0, 90, 180 or 270 leaves
                    // all four rotation buttons unchanged.
                    int _rotate = (int)sequenceTextModel.Rotate;

                    if (_rotate == 0)
                        rb_0.IsChecked = true;
                    else if (_rotate == 90)
                        rb_90.IsChecked = true;
                    else if (_rotate == 180)
                        rb_180.IsChecked = true;
                    else if (_rotate == 270)
                        rb_270.IsChecked = true;
                }
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                // Content is the one-character string set when the button was built in
                // SetFillBack.
                string value = rb.Content.ToString();
                tb_goal.Text = value;
                sequenceTextModel.GoalText = value;
                sequenceTextModel.GoalTextLocation = Convert.ToInt32(rb.Tag.ToString());
            }
        }

        //去掉标题栏图标
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // Without a model from the constructor, a fresh one is created so the values below
            // have somewhere to go.
            if (sequenceTextModel == null)
            {
                sequenceTextModel = new TorveRex.SequenceTextModel();
            }

            //用户填写
            sequenceTextModel.SelfGrowth = num_SelfGrowth.Value.Value;
            sequenceTextModel.SelfGrowthCount = num_SelfGrowthCount.Value.Value;

            // The self-growth values are set first, so the model passed to the helper already
            // carries them.
            if (sequenceTextModel.IsSet)
            {
                //获取变量数据
                sequenceTextModel.DtSource = GetVariableData();
            }
            else
            {
                DPI _dpiModel = new DPI();
                // Reverse of the conversion in SetFillBack: millimetres from the fields back to
                // pixels.
                sequenceTextModel.Elength = _dpiModel.GetMmToPx(wz_height.Value.Value);
                sequenceTextModel.Wlength = _dpiModel.GetMmToPx(wz_width.Value.Value);
                sequenceTextModel.Hlength = _dpiModel.GetMmToPx(wz_horizontal.Value.Value);
                sequenceTextModel.Vlength = _dpiModel.GetMmToPx(wz_Vertical.Value.Value);

                // If no rotation button is checked, Rotate keeps its previous value.
                if (rb_0.IsChecked == true)
                    sequenceTextModel.Rotate = 0;
                else if (rb_90.IsChecked == true)
                    sequenceTextModel.Rotate = 90;
                else if (rb_180.IsChecked == true)
                    sequenceTextModel.Rotate = 180;
                else if (rb_270.IsChecked == true)
                    sequenceTextModel.Rotate = 270;
            }
            // Subscribers receive the same model instance that was edited, then the window closes.
            TransfEvent.Invoke(sequenceTextModel);
            this.Close();
        }

        private DataTable GetVariableData()
        {
            // GoalTextLocation is the index stored by RadioButton_Checked, including the
            // preselection made in SetFillBack.
            return new AotuAddTextHelper().GetVariableData(sequenceTextModel, sequenceTextModel.GoalTextLocation);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising TransfEvent, though radio selections may already have changed
            // the model.
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (this != null)
                this.Close();
        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Xceed.Wpf.Toolkit.DoubleUpDown doubleUpDown = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (doubleUpDown != null)
            {
                if (!doubleUpDown.Value.HasValue)
                {
                    // A cleared spinner gets its previous value back, so the Value.Value reads in
                    // btn_submit_Click find a number.
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }
    }
}
