/*
 * A WPF level meter whose constructor stacks 29 outlined Border segments into Boreder_Sta and also
 * keeps them, in the same order, in Borders. Setting Value repaints the segments: all are cleared,
 * then Value segments are filled counting down from index 28, with index 0 red, indices 1 and 2
 * yellow and the rest lime. Setting Meter_Mark to 1 hides seven scale labels and relabels the
 * eighth.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace User_Ctrl
{
    public partial class Meter : UserControl
    {
        public Meter()
        {
            InitializeComponent();

            for (int i = 0; i < 29; i++)
            {
                Border border= new Border { Height = 8.620689655172415,BorderBrush = Brushes.Black, BorderThickness=new Thickness(1, 1, 1, 2) };
                Boreder_Sta.Children.Add(border);

                Borders.Add(border);
            }
        }

        #region Meter_Mark 눈금 표시 속성
        /// <summary>
        /// Index i here matches child i of Boreder_Sta, and Value_Change assumes exactly 29
        /// entries.
        /// </summary>
        List<Border> Borders = new List<Border>();

        public static readonly DependencyProperty Meter_MarkProperty =
            DependencyProperty.Register(
                nameof(Meter_Mark),
                typeof(int),
                typeof(Meter),
                new PropertyMetadata(0, Meter_Mark_Change_P)
            );

        public int Meter_Mark
        {
            get => (int)GetValue(Meter_MarkProperty);
            set => SetValue(Meter_MarkProperty, value);
        }

        public static void Meter_Mark_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter)d).Meter_Mark_Change();
        }

        /// <summary>
        /// Only the value 1 changes anything, and setting Meter_Mark back to another value does not
        /// restore the hidden labels.
        /// </summary>
        public void Meter_Mark_Change()
        {
            if(this.Meter_Mark==1)
            {
                this.Meter_Marks1.Visibility = Visibility.Hidden;
                this.Meter_Marks2.Visibility = Visibility.Hidden;
                this.Meter_Marks3.Visibility = Visibility.Hidden;
                this.Meter_Marks4.Visibility = Visibility.Hidden;
                this.Meter_Marks5.Visibility = Visibility.Hidden;
                this.Meter_Marks6.Visibility = Visibility.Hidden;
                this.Meter_Marks7.Visibility = Visibility.Hidden;
                this.Meter_Marks8.Text = "-50";
            }
        }
        #endregion
        #region Value 명암조절 속성
        /// <summary>
        /// The default of -1 lights no segments, because the fill loop does not run for any value
        /// of zero or below.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(int),
                typeof(Meter),
                new PropertyMetadata(-1, Value_Change_P)
            );

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static void Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter)d).Value_Change();
        }

        public void Value_Change()
        {
            //현재 표시중인 Border 명암을 false로
            for (int i = 0; i < 29; i++)
            {
                // Clearing every segment first means that lowering Value turns off segments that
                // an earlier, larger value had lit.
                Borders[i].Background = Brushes.Transparent;
            }
            //숫자만큼 Border의 명암을 제어
            for (int j = 0; j < this.Value && j < 29; j++)
            {
                // With Value 3, indices 28, 27 and 26 turn lime. With Value 29 or more, every
                // segment is lit and index 0 turns red.
                if (28-j == 1 || 28-j == 2)
                {
                    Borders[28-j].Background = Brushes.Yellow;
                }
                else if (28-j == 0)
                {
                    Borders[28-j].Background = Brushes.Red;
                }
                else
                {
                    Borders[28-j].Background = Brushes.Lime;
                }
            }
        }
        #endregion
    }
}
