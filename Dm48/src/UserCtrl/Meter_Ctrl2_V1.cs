/*
 * Drives two vertical bars and an on/off lamp from three dependency properties, each of which has
 * a static callback that forwards to an instance method. Channel_Meter_Value2 sets the height of
 * Channel_Meter_Show_B2, and GR_Meter_Value2 sets GR_Meter_Show_B2, which is capped at the
 * rendered height of its backing element. Is_Gate_ON2 switches the colour of Is_Gate_ON_B2. The
 * callbacks fire only on a change, so each element keeps its markup size or colour until its
 * property first differs from the default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Meter_Ctrl2_V1.xaml 的交互逻辑
    /// </summary>
    public partial class Meter_Ctrl2_V1 : UserControl
    {
        public static readonly DependencyProperty Channel_Meter_Value2_Property = DependencyProperty.Register("Channel_Meter_Value2", typeof(int), typeof(Meter_Ctrl2_V1), new PropertyMetadata(0, Channel_Meter_Value2_Change_P));

        public int Channel_Meter_Value2
        {
            get { return (int)GetValue(Channel_Meter_Value2_Property); }
            set { SetValue(Channel_Meter_Value2_Property, value); }
        }

        public static void Channel_Meter_Value2_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl2_V1)d).Channel_Meter_Value2_Change();
        }

        /// <summary>
        /// Max_Value is used only for the GR scale; the channel bar divides by 70 instead.
        /// </summary>
        double Max_Value = 42;
        double Show_H_Max = 187;
        private void Channel_Meter_Value2_Change()
        {
            // 187/70 ≈ 2.67 px per unit, plus 2 px for any nonzero value so small readings stay
            // visible: 0 gives 0 and 70 gives 189.
            Channel_Meter_Show_B2.Height = Show_H_Max / 70 * Channel_Meter_Value2 + (Channel_Meter_Value2 == 0 ? 0 : 2);
        }

        double GR_Show_H_Max = 158;
        public static readonly DependencyProperty GR_Meter_Value2_Property = DependencyProperty.Register("GR_Meter_Value2", typeof(int), typeof(Meter_Ctrl2_V1), new PropertyMetadata(0, GR_Meter_Value2_Change_P));

        public int GR_Meter_Value2
        {
            get { return (int)GetValue(GR_Meter_Value2_Property); }
            set { SetValue(GR_Meter_Value2_Property, value); }
        }

        public static void GR_Meter_Value2_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl2_V1)d).GR_Meter_Value2_Change();
        }

        private void GR_Meter_Value2_Change()
        {
            // ActualHeight stays 0 until layout has run, so a change made before the first layout
            // pass clamps the bar to 0.
            double Max_Height = GR_Meter_Show_B2_Back.ActualHeight;
            // 158/42 ≈ 3.76 px per unit plus 2 px when nonzero, so 21 gives 81; the next line caps
            // the result at Max_Height.
            double Will_H = GR_Show_H_Max / Max_Value * GR_Meter_Value2 + (GR_Meter_Value2 == 0 ? 0 : 2);
            GR_Meter_Show_B2.Height = Will_H > Max_Height ? Max_Height : Will_H;
        }

        public static readonly DependencyProperty Is_Gate_ON2_Property = DependencyProperty.Register("Is_Gate_ON2", typeof(bool), typeof(Meter_Ctrl2_V1), new PropertyMetadata(false, Is_Gate_ON2_Change_P));

        public bool Is_Gate_ON2
        {
            get { return (bool)GetValue(Is_Gate_ON2_Property); }
            set { SetValue(Is_Gate_ON2_Property, value); }
        }

        public static void Is_Gate_ON2_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl2_V1)d).Is_Gate_ON2_Change();
        }

        private void Is_Gate_ON2_Change()
        {
            // The cast gives both branches the type Brush, so the conditional has a single result
            // type.
            Is_Gate_ON_B2.Background = Is_Gate_ON2 ? Brushes.Lime : (Brush)Brushes.Black;
        }

        public Meter_Ctrl2_V1()
        {
            InitializeComponent();
        }
    }
}
