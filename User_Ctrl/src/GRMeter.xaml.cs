/*
 * Shows an integer as a column of 30 bordered cells. The constructor creates the cells once and
 * adds each one both to the Boreder_Sta panel and to a list. Every change of the Value dependency
 * property repaints the cells: it clears all of them, then lights Value of them in lime, counting
 * back from the last one.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// GRMeter.xaml 的互動邏輯
    /// </summary>
    public partial class GRMeter : UserControl
    {
        public int Value
        {
            get { return (int)GetValue(Value_Property); }
            set { SetValue(Value_Property, value); }
        }

        public static readonly DependencyProperty Value_Property =
            DependencyProperty.Register("Value", typeof(int), typeof(GRMeter), new PropertyMetadata(-1, new PropertyChangedCallback(Value_Change_P)));

        public static void Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GRMeter item = (GRMeter)d;
            item.Value_Change();
        }

        /// <summary>
        /// Cell count; it also splits 250 units of height among the cells, so each cell is about
        /// 8.33 tall.
        /// </summary>
        double Max_Num = 30;
        List<Border> Borders = new List<Border>();
        public void Value_Change()
        {
            for (int a = 0; a < Max_Num; a++)
            {
                Borders[a].Background = Brushes.Transparent;
            }
            // The default of -1 lights nothing; Value 3 lights indices 29, 28 and 27.
            for (int a = 0; a < Value; a++)
            {
                Borders[(int)(Max_Num - 1 - a)].Background = Brushes.Lime;
            }
        }

        public GRMeter()
        {
            InitializeComponent();
            for (int a = 0; a < Max_Num; a++)
            {
                Border ABorder = new Border()
                {
                    Height = 250 / Max_Num,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1, 1, 1, 2)
                };
                Boreder_Sta.Children.Add(ABorder);
                Borders.Add(ABorder);
            }
        }
    }
}
