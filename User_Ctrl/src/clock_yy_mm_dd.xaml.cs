/*
 * Edits a date and time as six dependency properties: the year is chosen from a list and the other
 * parts are typed into up/down boxes. Each property's static callback forwards to an instance
 * method, which updates its child only when the shown value differs. Each child edit parses its
 * text back into the property. Year and month changes also recompute the days in that month with
 * DateTime.DaysInMonth and set the day box's Time_type to D28, D29, D30 or D31. The year list
 * holds the current year and the next 99, so no other year can be selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace User_Ctrl
{
    /// <summary>
    ///  时间控件，显示，年：月：日  时：分：秒
    /// </summary>
    public partial class Clock_yy_mm_dd : System.Windows.Controls.UserControl
    {
        public Clock_yy_mm_dd()
        {
            InitializeComponent();
            // Index i holds this year plus i, and Year_Value_chan relies on that same mapping to
            // find an index.
            int[] year_can_use = new int[100];
            for (int i = 0;i<100; i++)
            {
                year_can_use[i] = DateTime.Today.Year + i;
            }
            Year.ItemsSource = year_can_use;
            Year.SelectedIndex = 0;
        }

        /// <summary>
        /// 公共的依赖属性，外部只需要获取该属性的值
        /// </summary>
        public int Year_Value
        {
            get{ return (int)GetValue(Year_Value_Property); }
            set{ SetValue(Year_Value_Property, value); }
        }

        public static void Year_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_yy_mm_dd).Year_Value_chan();
        }
        //当属性的值得到改变后，将会影响子控件
        public static readonly DependencyProperty Year_Value_Property =
            DependencyProperty.Register("Year_Value", typeof(int), typeof(Clock_yy_mm_dd), 
            new PropertyMetadata(DateTime.Today.Year, Year_Value_change));
        public void Year_Value_chan() 
        {
            for(int i=0;i<100;i++)
            {
                // Scans for i = Year_Value minus the current year. With this year as Y, Year_Value
                // = Y+3 selects index 3. A year before Y, or 100 or more years ahead, matches
                // nothing and leaves the selection as it was.
                if(Year_Value==DateTime.Today.Year+i)
                {
                    if (Year.SelectedIndex != i)
                        Year.SelectedIndex = i;
                    break;
                }
            }
        }



        public int Mon_Value
        {
            get { return (int)GetValue(Mon_Value_Property); }
            set { SetValue(Mon_Value_Property, value); }
        }
        public static void Mon_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_yy_mm_dd).Mon_Value_chan();
        }
        public static readonly DependencyProperty Mon_Value_Property =
            DependencyProperty.Register("Mon_Value", typeof(int), typeof(Clock_yy_mm_dd),
            new PropertyMetadata(DateTime.Today.Month, Mon_Value_change));
        public void Mon_Value_chan() 
        {
            // The guard stops the Month text to Mon_Value to Month text round trip after one pass.
            if (Month.Text != Mon_Value.ToString())
                Month.Text = Mon_Value.ToString();
        }



        public int Day_Value
        {
            get { return (int)GetValue(Day_Value_Property); }
            set { SetValue(Day_Value_Property, value); }
        }
        public static void Day_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_yy_mm_dd).Day_Value_chan();
        }
        public static readonly DependencyProperty Day_Value_Property =
            DependencyProperty.Register("Day_Value", typeof(int), typeof(Clock_yy_mm_dd),
            new PropertyMetadata(DateTime.Today.Day, Day_Value_change));
        public void Day_Value_chan() 
        {
            if (Day.Text != Day_Value.ToString())
                Day.Text = Day_Value.ToString();
        }



        public int H_Value
        {
            get { return (int)GetValue(H_Value_Property); }
            set { SetValue(H_Value_Property, value); }
        }
        public static void H_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_yy_mm_dd).H_Value_chan();
        }
        /// <summary>
        /// DateTime.Today is midnight, so the hour, minute and second defaults are 0. The year,
        /// month and day defaults are fixed to the date when the type initializes.
        /// </summary>
        public static readonly DependencyProperty H_Value_Property =
            DependencyProperty.Register("H_Value", typeof(int), typeof(Clock_yy_mm_dd),
            new PropertyMetadata(DateTime.Today.Hour, H_Value_change));
        public void H_Value_chan() 
        {
            if (Hour.Text != H_Value.ToString())
                Hour.Text = H_Value.ToString();
        }




        public int Min_Value
        {
            get { return (int)GetValue(Min_Value_Property); }
            set { SetValue(Min_Value_Property, value); }
        }
        public static void Min_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Clock_yy_mm_dd).Min_Value_chan();
        }
        public static readonly DependencyProperty Min_Value_Property =
            DependencyProperty.Register("Min_Value", typeof(int), typeof(Clock_yy_mm_dd),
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
            (d as Clock_yy_mm_dd).Sec_Value_chan();
        }
        public static readonly DependencyProperty Sec_Value_Property =
            DependencyProperty.Register("Sec_Value", typeof(int), typeof(Clock_yy_mm_dd),
            new PropertyMetadata(DateTime.Today.Second, Sec_Value_change));
        public void Sec_Value_chan() 
        {
            if (Sec.Text != Sec_Value.ToString())
                Sec.Text = Sec_Value.ToString();
        }

        /// <summary>
        /// 年份选择更改，按当月天数设置日控件的类型
        /// </summary>
        private void Year_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is the boxed int taken from year_can_use. The year is stored before
            // the Day null check, so it updates even when the day box is not yet available.
            Year_Value = (int)Year.SelectedValue;
            // Uses the current Mon_Value, and DaysInMonth throws ArgumentOutOfRangeException for a
            // month outside 1–12. For month 2, a leap year gives 29 and picks D29, while a common
            // year gives 28 and picks D28.
            int Days = DateTime.DaysInMonth(Year_Value, Mon_Value);
            if (Day == null)
                return;
            // DaysInMonth returns only 28 to 31, so exactly one case matches.
            switch(Days)
            {
                case 28: Day.Time_type = TextBox_UD_Type1.time_type.D28;break;
                case 29: Day.Time_type = TextBox_UD_Type1.time_type.D29; break;
                case 30: Day.Time_type = TextBox_UD_Type1.time_type.D30; break;
                case 31: Day.Time_type = TextBox_UD_Type1.time_type.D31; break;
            }
        }
        private void Month_Value_Change(object sender, RoutedEventArgs e)
        {
            // Month text must be an integer from 1 to 12: int.Parse throws on non-digits and
            // DaysInMonth throws outside that range. Recomputing here keeps the day box limit
            // right when the month changes; for example, moving to month 4 sets D30.
            Mon_Value = int.Parse(Month.Text);
            int Days = DateTime.DaysInMonth(Year_Value, Mon_Value);
            if (Day == null)
                return;
            switch (Days)
            {
                case 28: Day.Time_type = TextBox_UD_Type1.time_type.D28; break;
                case 29: Day.Time_type = TextBox_UD_Type1.time_type.D29; break;
                case 30: Day.Time_type = TextBox_UD_Type1.time_type.D30; break;
                case 31: Day.Time_type = TextBox_UD_Type1.time_type.D31; break;
            }
        }
        /// <summary>
        /// Each of these handlers expects integer text and lets int.Parse throw otherwise. On
        /// success, the property callback finds the text already equal and writes nothing back.
        /// </summary>
        private void Day_Value_Change(object sender, RoutedEventArgs e) { Day_Value = int.Parse(Day.Text); }
        private void H_Value_Change(object sender, RoutedEventArgs e) { H_Value = int.Parse(Hour.Text); }
        private void Min_Value_Change(object sender, RoutedEventArgs e) { Min_Value = int.Parse(Min.Text); }
        private void Sec_Value_Change(object sender, RoutedEventArgs e) { Sec_Value = int.Parse(Sec.Text); }
    }
}
