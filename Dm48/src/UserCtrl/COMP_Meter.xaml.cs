/*
 * A WPF user control that draws a vertical level meter. Setting the Value dependency property
 * fires its change callback, which sets the height of Meter_Border. The constructor loads the XAML
 * and then adds a fixed column of dot markers and numeric labels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// COMP_Meter.xaml 的交互逻辑
    /// </summary>
    public partial class COMP_Meter : UserControl
    {

        #region Value
        /// <summary>
        /// Value is scaled against this field, so a Value of 42 fills the full 80-unit bar.
        /// Draw_Back also uses it for tick spacing, and it is set before the constructor body runs.
        /// </summary>
        double Max_Value = 42;
        public int Value
        {
            get { return (int)(this.GetValue(ValueProperty)); }
            set { this.SetValue(ValueProperty, (int)(value)); }
        }
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(COMP_Meter), new PropertyMetadata(0, Value_Change_P));
        /// <summary>
        /// Static callback registered in the metadata; it passes the change to the instance that
        /// owns it.
        /// </summary>
        public static void Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            COMP_Meter Device;
            Device = (COMP_Meter)d;
            Device.Value_Change();
        }
        public void Value_Change()
        {
            double Max = 80;
            // Example: Value 21 gives 21 * 80 / 42 = 40; Value 50 gives about 95.2, which is
            // clamped to 80.
            double TT = Value * 80.0 / Max_Value;
            Meter_Border.Height = TT > Max ? Max : TT;
        }
        #endregion


        public COMP_Meter()
        {
            InitializeComponent();
            Draw_Back();
        }
        void Draw_Back()
        {
            // The loop makes seven ticks, labelled 0, -6, -12 through -36, each 80 / 42 * 6 ≈
            // 11.43 units below the last.
            for (int i = 0; i < 7; i++)
            {
                Path path = new Path();
                EllipseGeometry ss = new EllipseGeometry();
                // The dot is offset 5 units below its label's margin; for i = 1 its centre y is
                // about 16.43.
                ss.Center = new Point(8, 5 + 80 / Max_Value * 6 * i);
                ss.RadiusX = 2;
                ss.RadiusY = 2;
                path.Data = ss;
                path.Stroke = Brushes.White;
                path.StrokeThickness = 1;
                path.Fill = Brushes.White;
                path.AllowDrop = true;
                Draw_Point_Grid.Children.Add(path);

                TextBlock textBlock1 = new TextBlock();
                textBlock1.FontSize = 7;
                textBlock1.Text = (-6 * i).ToString();
                textBlock1.VerticalAlignment = VerticalAlignment.Top;
                textBlock1.HorizontalAlignment = HorizontalAlignment.Center;
                textBlock1.Foreground = Brushes.White;
                textBlock1.Margin = new Thickness(2, 80 / Max_Value * 6 * i, 0, 0);
                Draw_Marks_Grid.Children.Add(textBlock1);
            }
        }
    }
}
