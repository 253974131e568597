/*
 * Sizes a border from the XAML to a level held in an integer dependency property. Each change to
 * Show_Meter_Num recomputes Show_Border's width.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Meter_Ctrl_V2.xaml 的交互逻辑
    /// </summary>
    public partial class Meter_Ctrl_V2 : UserControl
    {
        public static readonly DependencyProperty Show_Meter_NumProperty =
    DependencyProperty.Register("Show_Meter_Num", typeof(int), typeof(Meter_Ctrl_V2), new PropertyMetadata(0, new PropertyChangedCallback(Meter_Ctrl_V2.Show_Meter_Num_Change_P)));  // property change
        public int Show_Meter_Num
        {
            get { return (int)GetValue(Show_Meter_NumProperty); }
            set { SetValue(Show_Meter_NumProperty, value); }
        }
        public static void Show_Meter_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Meter_Ctrl_V2)d).Show_Meter_Num_Change(); }

        public Meter_Ctrl_V2()
        {
            InitializeComponent(); 
        }

        public void Show_Meter_Num_Change()
        {
            // Width grows linearly with the level and adds a fixed 2 once the level is nonzero.
            // For example, 0 gives 0 and 35 gives 136 + 2 = 138. A negative level would produce a
            // negative Width, which WPF rejects.
            Show_Border.Width = 3.8857142857142857 * Show_Meter_Num + (Show_Meter_Num == 0 ? 0 : 2);
        }
    }
}
