/*
 * Draws a vertical level meter with a channel caption. Setting Channel_Name copies the text into
 * Channel_Name_Tb, and setting Value resizes Show_Border linearly. The constructor adds twelve
 * fixed scale labels to Marks_Grid, spaced so that each label sits six Value units above the next
 * on the same 3.6-per-unit scale.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Meter_Ctrl1.xaml 的交互逻辑
    /// </summary>
    public partial class Meter_Ctrl1 : UserControl
    {
        public static readonly DependencyProperty Channel_Name_Property = DependencyProperty.Register("Channel_Name", typeof(string), typeof(Meter_Ctrl1), new PropertyMetadata("", Channel_Name_Change_P));

        public string Channel_Name
        {
            get { return (string)GetValue(Channel_Name_Property); }
            set { SetValue(Channel_Name_Property, value); }
        }

        /// <summary>
        /// The callback is registered for Meter_Ctrl1, so d is the control whose property changed
        /// and the cast holds.
        /// </summary>
        public static void Channel_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl1)d).Channel_Name_Change();
        }

        public void Channel_Name_Change()
        {
            Channel_Name_Tb.Text = Channel_Name;
        }

        public static readonly DependencyProperty Value_Property = DependencyProperty.Register("Value", typeof(int), typeof(Meter_Ctrl1), new PropertyMetadata(0, Value_Change_P));

        public int Value
        {
            get { return (int)GetValue(Value_Property); }
            set { SetValue(Value_Property, value); }
        }

        public static void Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl1)d).Value_Change();
        }

        private void Value_Change()
        {
            // Each Value unit adds 3.6 px on top of a 1.5 px base, so 0 gives 1.5 and 10 gives
            // 37.5; the value is not clamped to any range.
            Show_Border.Height = 3.6 * Value + 1.5;
        }

        /// <summary>
        /// Twelve entries, one for each pass of the constructor loop, listed from top to bottom.
        /// </summary>
        private string[] Marks_Str = { "PK-", "12-", "6-", "0-", "-6-", "-12-", "-18-", "-24-", "-30-", "-36-", "-42-", "-48-" };
        public Meter_Ctrl1()
        {
            InitializeComponent();
            for (int i = 0; i < 12; i++)
            {
                TextBlock tb = new TextBlock
                {
                    Foreground = Brushes.White,
                    FontSize = 10,
                    Height = 12,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                tb.Text = Marks_Str[i];
                // Labels step 21.6 px (6 units × 3.6), shifted by 14.4 − 6, with extra nudges at
                // the ends: i=0 gives 0, i=1 gives 30, and i=11 gives 237.6 + 8.4 − 3 = 243.
                tb.Margin = new Thickness(0, 3.6 * 6 * i + 14.4 - 6 - (i == 11 ? 3 : 0) - (i == 0 ? 8.4 : 0), -2, 0);
                Marks_Grid.Children.Add(tb);
            }
        }


    }
}
