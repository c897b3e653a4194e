// Stand-in for NumericUpDownControl.NumericBox (the copy-count box of the print windows; no package serves it):
// a text box with up/down buttons holding an int Value, default 1.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace NumericUpDownControl
{
    public class NumericBox : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericBox),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((NumericBox)d).textBox.Text = e.NewValue.ToString()));

        private readonly TextBox textBox = new TextBox { Text = "1", VerticalContentAlignment = VerticalAlignment.Center };

        public NumericBox()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var buttons = new UniformGrid { Columns = 1 };
            Grid.SetColumn(buttons, 1);
            var up = new RepeatButton { Content = "▲", FontSize = 6, Width = 16 };
            var down = new RepeatButton { Content = "▼", FontSize = 6, Width = 16 };
            up.Click += (s, e) => Value++;
            down.Click += (s, e) => Value--;
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            grid.Children.Add(textBox);
            grid.Children.Add(buttons);
            textBox.LostFocus += (s, e) => textBox.Text = (int.TryParse(textBox.Text, out int v) ? Value = v : Value).ToString();
            Content = grid;
        }

        public int Value { get { return (int)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
    }
}
