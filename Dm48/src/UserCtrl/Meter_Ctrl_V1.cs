/*
 * Same two-bar and lamp meter as the second-channel variant, bound to the *1 properties and named
 * elements. It differs in two ways: the GR bar has no 2 px offset, and the constructor builds its
 * own scale. That scale is 23 labels spread evenly over Show_H_Max, with dash-only minor ticks
 * between the numbered marks. Bar heights come from the same 187/70 and 158/42 factors, and the GR
 * bar is capped at the rendered height of GR_Meter_Show_B1_Back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Meter_Ctrl_V1.xaml 的交互逻辑
    /// </summary>
    public partial class Meter_Ctrl_V1 : UserControl
    {
        public static readonly DependencyProperty Channel_Meter_Value1_Property = DependencyProperty.Register("Channel_Meter_Value1", typeof(int), typeof(Meter_Ctrl_V1), new PropertyMetadata(0, Channel_Meter_Value1_Change_P));

        public int Channel_Meter_Value1
        {
            get { return (int)GetValue(Channel_Meter_Value1_Property); }
            set { SetValue(Channel_Meter_Value1_Property, value); }
        }

        public static void Channel_Meter_Value1_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl_V1)d).Channel_Meter_Value1_Change();
        }

        double Max_Value = 42;
        double Show_H_Max = 187;
        private void Channel_Meter_Value1_Change()
        {
            // 187/70 px per unit plus 2 when nonzero, so 70 gives 189 and 0 gives 0.
            Channel_Meter_Show_B1.Height = Show_H_Max / 70 * Channel_Meter_Value1 + (Channel_Meter_Value1 == 0 ? 0 : 2);
        }

        double GR_Show_H_Max = 158;
        public static readonly DependencyProperty GR_Meter_Value1_Property = DependencyProperty.Register("GR_Meter_Value1", typeof(int), typeof(Meter_Ctrl_V1), new PropertyMetadata(0, GR_Meter_Value1_Change_P));

        public int GR_Meter_Value1
        {
            get { return (int)GetValue(GR_Meter_Value1_Property); }
            set { SetValue(GR_Meter_Value1_Property, value); }
        }

        public static void GR_Meter_Value1_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl_V1)d).GR_Meter_Value1_Change();
        }

        private void GR_Meter_Value1_Change()
        {
            double Max_Height = GR_Meter_Show_B1_Back.ActualHeight;
            // Unlike the channel bar, there is no 2 px offset here, so 21 gives exactly 79; the
            // result is still capped at Max_Height, which is 0 before the first layout pass.
            double Will_H = GR_Show_H_Max / Max_Value * GR_Meter_Value1;
            GR_Meter_Show_B1.Height = Will_H > Max_Height ? Max_Height : Will_H;
        }

        public static readonly DependencyProperty Is_Gate_ON1_Property = DependencyProperty.Register("Is_Gate_ON1", typeof(bool), typeof(Meter_Ctrl_V1), new PropertyMetadata(false, Is_Gate_ON1_Change_P));

        public bool Is_Gate_ON1
        {
            get { return (bool)GetValue(Is_Gate_ON1_Property); }
            set { SetValue(Is_Gate_ON1_Property, value); }
        }

        public static void Is_Gate_ON1_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Meter_Ctrl_V1)d).Is_Gate_ON1_Change();
        }

        private void Is_Gate_ON1_Change()
        {
            Is_Gate_ON_B1.Background = Is_Gate_ON1 ? Brushes.Lime : (Brush)Brushes.Black;
        }

        /// <summary>
        /// Numbered marks alternate with bare "-" entries, which act as minor ticks halfway between
        /// them; there are 23 entries in all.
        /// </summary>
        string[] Marks_Str = { "PK-", "-", "12-", "-", "6-", "-", "0-", "-", "-6-", "-", "-12-", "-", "-18-", "-", "-24-", "-", "-30-", "-", "-36-", "-", "-42-", "-", "-48-" };
        public Meter_Ctrl_V1()
        {
            InitializeComponent();
            // Dividing by Length + 1 = 24 leaves one gap above the first label and one below the
            // last: 187/24 ≈ 7.79 px.
            double Gap_Value = Show_H_Max / (Marks_Str.Length + 1);
            for (int i = 0; i < Marks_Str.Length; i++)
            {
                TextBlock tb = new TextBlock();
                tb.Height = 16;
                tb.Text = Marks_Str[i];
                // Subtracting 8, half the 16 px label height, centres each label on its tick: i=0
                // gives about −0.21, and i=22 gives about 171.2.
                tb.Margin = new Thickness(0, Gap_Value * (i + 1) - 8, 0, 0);
                tb.HorizontalAlignment = HorizontalAlignment.Right;
                tb.VerticalAlignment = VerticalAlignment.Top;
                tb.Foreground = Brushes.White;
                Marks_Grid.Children.Add(tb);
            }
        }


    }
}
