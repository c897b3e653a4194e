// Stand-in for Xceed.Wpf.Toolkit (Extended WPF Toolkit, not served by the package feed):
// only IntegerUpDown and DoubleUpDown with the members RenviRo uses, written from RenviRo's callers.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>A number box with up/down buttons; Value is null when the text is empty.</summary>
    public abstract class UpDownBase<T> : Control where T : struct, IComparable<T>, IFormattable
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T?), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValueCallback));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(T?), typeof(UpDownBase<T>),
            new PropertyMetadata(null, OnLimitChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(T?), typeof(UpDownBase<T>),
            new PropertyMetadata(null, OnLimitChanged));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(T?), typeof(UpDownBase<T>),
            new PropertyMetadata(null));
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(UpDownBase<T>),
            new PropertyMetadata(null, (d, e) => ((UpDownBase<T>)d).UpdateText()));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UpDownBase<T>),
            new PropertyMetadata(false));
        private static readonly DependencyPropertyKey TextPropertyKey = DependencyProperty.RegisterReadOnly("Text", typeof(string), typeof(UpDownBase<T>),
            new PropertyMetadata(""));
        /// <summary>
        /// Text is read-only in this stub and only mirrors the formatted Value, unlike the toolkit,
        /// where Text can be set and is parsed into Value.
        /// </summary>
        public static readonly DependencyProperty TextProperty = TextPropertyKey.DependencyProperty;
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase<T>));

        private TextBox textBox;

        static UpDownBase()
        {
            TemplateProperty.OverrideMetadata(typeof(UpDownBase<T>), new FrameworkPropertyMetadata(CreateTemplate()));
        }

        public T? Value { get { return (T?)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public T? Minimum { get { return (T?)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public T? Maximum { get { return (T?)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public T? Increment { get { return (T?)GetValue(IncrementProperty); } set { SetValue(IncrementProperty, value); } }
        public string FormatString { get { return (string)GetValue(FormatStringProperty); } set { SetValue(FormatStringProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public string Text { get { return (string)GetValue(TextProperty); } }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected abstract T Add(T value, T step);
        protected abstract T Subtract(T value, T step);
        protected abstract T One { get; }
        protected abstract bool TryParse(string text, out T value);

        /// <summary>
        /// The template here is a plain Grid with a TextBox and two RepeatButtons; the toolkit's
        /// own template uses its ButtonSpinner and WatermarkTextBox.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var col0 = new FrameworkElementFactory(typeof(ColumnDefinition));
            var col1 = new FrameworkElementFactory(typeof(ColumnDefinition));
            col1.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto);
            grid.AppendChild(col0);
            grid.AppendChild(col1);
            var text = new FrameworkElementFactory(typeof(TextBox), "PART_TextBox");
            text.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            grid.AppendChild(text);
            var buttons = new FrameworkElementFactory(typeof(UniformGrid));
            buttons.SetValue(UniformGrid.ColumnsProperty, 1);
            buttons.SetValue(Grid.ColumnProperty, 1);
            foreach (var part in new[] { "PART_Up", "PART_Down" })
            {
                var button = new FrameworkElementFactory(typeof(RepeatButton), part);
                button.SetValue(ContentControl.ContentProperty, part == "PART_Up" ? "▲" : "▼");
                button.SetValue(Control.FontSizeProperty, 6.0);
                button.SetValue(FrameworkElement.WidthProperty, 16.0);
                buttons.AppendChild(button);
            }
            grid.AppendChild(buttons);
            var template = new ControlTemplate(typeof(UpDownBase<T>)) { VisualTree = grid };
            template.Seal();
            return template;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (textBox != null)
            {
                textBox.SetBinding(TextBox.IsReadOnlyProperty, new System.Windows.Data.Binding("IsReadOnly") { Source = this });
                textBox.Text = Text;
                textBox.LostFocus += (s, e) => CommitText();
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            }
            if (GetTemplateChild("PART_Up") is RepeatButton up) up.Click += (s, e) => Spin(true);
            if (GetTemplateChild("PART_Down") is RepeatButton down) down.Click += (s, e) => Spin(false);
        }

        /// <summary>
        /// Only the Up and Down keys and the two buttons spin in this stub, unlike the toolkit,
        /// which also spins on the mouse wheel.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) { CommitText(); e.Handled = true; }
            else if (e.Key == Key.Up) { Spin(true); e.Handled = true; }
            else if (e.Key == Key.Down) { Spin(false); e.Handled = true; }
        }

        /// <summary>
        /// Typed text reaches Value only on Enter or lost focus in this stub, unlike the toolkit,
        /// which by default updates Value as the text changes. Text that does not parse is dropped,
        /// and the box shows the old Value again.
        /// </summary>
        private void CommitText()
        {
            if (IsReadOnly || textBox == null) return;
            string s = textBox.Text.Trim();
            if (s.Length == 0) Value = null;
            else if (TryParse(s, out T v)) Value = v;
            UpdateText();
        }

        private void Spin(bool up)
        {
            if (IsReadOnly) return;
            T step = Increment ?? One;
            T start = Value ?? Minimum ?? default(T);
            Value = Value.HasValue ? (up ? Add(start, step) : Subtract(start, step)) : start;
        }

        private void UpdateText()
        {
            T? v = Value;
            string s = v.HasValue ? v.Value.ToString(FormatString, CultureInfo.CurrentCulture) : "";
            SetValue(TextPropertyKey, s);
            if (textBox != null) textBox.Text = s;
        }

        private static object CoerceValueCallback(DependencyObject d, object baseValue)
        {
            var box = (UpDownBase<T>)d;
            if (baseValue == null) return null;
            T v = (T)baseValue;
            if (box.Minimum.HasValue && v.CompareTo(box.Minimum.Value) < 0) v = box.Minimum.Value;
            if (box.Maximum.HasValue && v.CompareTo(box.Maximum.Value) > 0) v = box.Maximum.Value;
            return v;
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (UpDownBase<T>)d;
            box.UpdateText();
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }

    public class IntegerUpDown : UpDownBase<int>
    {
        protected override int Add(int value, int step) { return value + step; }
        protected override int Subtract(int value, int step) { return value - step; }
        protected override int One { get { return 1; } }
        protected override bool TryParse(string text, out int value) { return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value); }
    }

    public class DoubleUpDown : UpDownBase<double>
    {
        protected override double Add(double value, double step) { return value + step; }
        protected override double Subtract(double value, double step) { return value - step; }
        protected override double One { get { return 1; } }
        protected override bool TryParse(string text, out double value) { return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value); }
    }
}
