/*
 * Edits a weekday plus hour, minute and second, exposing each as a dependency property kept in
 * step with its child editor in both directions. A property change runs a static callback that
 * forwards to an instance method, which updates the child only when its value differs. A child
 * edit writes the parsed or looked-up value back into the property. Weekdays travel as the English
 * names in Week_days, and Numofweek maps a name to its list index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace User_Ctrl
{
    /// <summary>
    ///  可以将周几转化为数字
    /// </summary>
    public partial class Clock_Week : System.Windows.Controls.UserControl
    {
        public Clock_Week()
        {
            InitializeComponent();
            // Index 0 shows Sunday. WPF does not run a property-changed callback for a default
            // value, so the default weekday is not pushed to the list here.
            Week_day.ItemsSource = Week_days;
            Week_day.SelectedIndex = 0;
        }
 

        /// <summary>
        /// 自定义控件提供一个 公共依赖项属性，供自定义该类的外部程序使用。每个依赖项属性都有它的底层 CLR 属性包装器
        /// </summary>
        public string Week_Day_Value
        {
            get { return (string)GetValue(Week_Day_Value_Property); }
            set { SetValue(Week_Day_Value_Property, value); }
        }
        public static void Week_Day_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_Week).Week_Day_Value_chan();
        }
        /// <summary>
        /// The default is today's English weekday name, which matches an entry in Week_days.
        /// Because this is a static field, the default is fixed when the type initializes.
        /// </summary>
        public static readonly DependencyProperty Week_Day_Value_Property =
            DependencyProperty.Register("Week_Day_Value", typeof(string), typeof(Clock_Week),
                new PropertyMetadata(DateTime.Today.DayOfWeek.ToString(), Week_Day_Value_change));
        public void Week_Day_Value_chan() 
        {
            // Numofweek returns -1 for an unknown name, which clears the selection.
            // Week_SelectionChanged then returns early, so the property keeps the unmatched
            // string.
            if (Week_day.SelectedIndex != Numofweek(Week_Day_Value))
                Week_day.SelectedIndex = Numofweek(Week_Day_Value);
        }

        public int H_Value
        {
            get { return (int)GetValue(H_Value_Property); }
            set { SetValue(H_Value_Property, value); }
        }
        public static void H_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_Week).H_Value_chan();
        }
        /// <summary>
        /// DateTime.Today is midnight, so this default is 0, and so are the minute and second
        /// defaults below.
        /// </summary>
        public static readonly DependencyProperty H_Value_Property =
            DependencyProperty.Register("H_Value", typeof(int), typeof(Clock_Week),
                new PropertyMetadata(DateTime.Today.Hour, H_Value_change));
        public void H_Value_chan() 
        {
            // Comparing first skips a redundant text write, so the text-to-property-to-text round
            // trip stops here instead of repeating.
            if (Hour.Text != H_Value.ToString())
                Hour.Text = H_Value.ToString();
        }

        public int Min_Value
        {
            get { return (int)GetValue(Min_Value_Property); }
            set { SetValue(Min_Value_Property,value); }
        }
        public static void Min_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_Week).Min_Value_chan();
        }
        public static readonly DependencyProperty Min_Value_Property =
            DependencyProperty.Register("Min_Value", typeof(int), typeof(Clock_Week),
                new PropertyMetadata(DateTime.Today.Minute, Min_Value_change));
        public void Min_Value_chan() 
        {
            if (Min.Text != Min_Value.ToString())
                Min.Text = Min_Value.ToString();
        }

        public int Sec_Value
        {
            get { return (int)GetValue(Sec_Value_Property); }
            set { SetValue(Sec_Value_Property, value); }
        }
        public static void Sec_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_Week).Sec_Value_chan();
        }

        public static readonly DependencyProperty Sec_Value_Property =
            DependencyProperty.Register("Sec_Value", typeof(int), typeof(Clock_Week),
                new PropertyMetadata(DateTime.Today.Second, Sec_Value_change));
        public void Sec_Value_chan() 
        {
            if (Sec.Text != Sec_Value.ToString())
                Sec.Text = Sec_Value.ToString();
        }

        /// <summary>
        /// 将字符串星期几转化为数字
        /// </summary>
        private int Numofweek(string Week)
        {
            // -1 signals no match. The comparison is exact and case-sensitive, so "monday" returns
            // -1.
            int temp=-1;
            for (int i = 0; i < 7; i++)
            {
                if (Week == Week_days[i])
                {
                    temp = i;
                    break;
                }
            }
            return temp;
        }
        /// <summary>
        /// 创建的字符表，用以数字转换
        /// </summary>
        private string[] Week_days = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

        /// <summary>
        /// 值改变，反过来影响到控制值
        /// </summary>
        private void H_Value_Change(object sender, RoutedEventArgs e)
        {
            // Expects integer text in Hour; int.Parse throws on anything else. The same holds for
            // the minute and second handlers.
            H_Value = int.Parse(Hour.Text);
        }
        private void Min_Value_Change(object sender, RoutedEventArgs e)
        {
            Min_Value = int.Parse(Min.Text);
        }

        private void Sec_Value_Change(object sender, RoutedEventArgs e)
        {
            Sec_Value = int.Parse(Sec.Text);
        }

        private void Week_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected, which happens when Week_Day_Value_chan clears the
            // list. Returning here avoids indexing Week_days with -1.
            if (Week_day.SelectedIndex == -1) return;
            Week_Day_Value = Week_days[Week_day.SelectedIndex];
        }
    }
}
