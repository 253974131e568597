/*
 * A vertical meter whose bar height tracks Value as a fraction of MAX_Value, drawn against a fixed
 * scale of seven white dots and labels from 0 to -36. Changes to either dependency property reach
 * the shared Value_Change method through the static callbacks, and Value_Change scales the bar by
 * the pixel height H. The constructor sets H before Draw_Back, because the scale spacing is
 * computed from H.
 */
namespace User_Ctrl
{
    public partial class COMP_Meter : System.Windows.Controls.UserControl
    {
        /// <summary>MAX_Value Dependency Property</summary>
        public static readonly System.Windows.DependencyProperty MAX_ValueProperty =
            System.Windows.DependencyProperty.Register("MAX_Value", typeof(int), typeof(COMP_Meter),
                new System.Windows.PropertyMetadata((int)36, new System.Windows.PropertyChangedCallback(MAX_ValueChange_P)));

        /// <summary>目标值的大小</summary>
        public int MAX_Value
        {
            get
            {
                return (int)GetValue(MAX_ValueProperty);
            }
            set
            {
                SetValue(MAX_ValueProperty, value);
            }
        }

        /// <summary>
        /// Both property callbacks lead to the same recomputation, so changing the maximum rescales
        /// the bar without changing Value.
        /// </summary>
        public static void MAX_ValueChange_P(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            (d as COMP_Meter).Value_Change();
        }

        /// <summary>Value Dependency Property</summary>
        public static readonly System.Windows.DependencyProperty Value_Property =
            System.Windows.DependencyProperty.Register("Value", typeof(int), typeof(COMP_Meter),
                new System.Windows.PropertyMetadata((int)0, new System.Windows.PropertyChangedCallback(Value_Change_P)));

        /// <summary>浮标的进度值</summary>
        public int Value
        {
            get
            {
                return (int)GetValue(Value_Property);
            }
            set
            {
                SetValue(Value_Property, value);
            }
        }

        public static void Value_Change_P(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            (d as COMP_Meter).Value_Change();
        }

        public void Value_Change()
        {
            // Value * H is already a double, so large Values do not overflow int. For example,
            // Value 18 with MAX_Value 36 and H 122 gives a height of 61.
            this.Meter_Border.Height = ((double)(this.Value * this.H)) / this.MAX_Value;
        }

        /// <summary>
        /// The meter's full pixel height. It feeds the bar scaling and the scale spacing, but
        /// assigning it later does not redraw or rescale anything.
        /// </summary>
        public double H = 0;

        public COMP_Meter()
        {
            this.InitializeComponent();
            // Any property callback raised before this line sees H as 0 and sets the bar height to
            // 0.
            this.H = 122;
            Draw_Back();
        }

        private void Draw_Back()
        {
            for (int i = 0; i < 7; i++)
            {
                System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                System.Windows.Media.EllipseGeometry ellipseGeometry = new System.Windows.Media.EllipseGeometry();
                // H / (6.0 * 6) * 6 reduces to H / 6, about 20.33 pixels per step. The dots sit at
                // y = 5 + 20.33 * i, so the last one (i = 6) lands near 127.
                ellipseGeometry.Center = new System.Windows.Point(8, 5 + this.H / (6.0 * 6) * 6 * i);
                ellipseGeometry.RadiusX = 2;
                ellipseGeometry.RadiusY = 2;
                path.Data = ellipseGeometry;
                path.Stroke = System.Windows.Media.Brushes.White;
                path.StrokeThickness = 1;
                path.Fill = System.Windows.Media.Brushes.White;
                path.AllowDrop = true;
                this.Draw_Point_Grid.Children.Add(path);

                System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
                textBlock.FontSize = 8;
                // The labels step down by 6: 0, -6, and so on to -36.
                textBlock.Text = (-6 * i).ToString();
                textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                textBlock.Foreground = System.Windows.Media.Brushes.White;
                // Uses the same H / 6 step as the dots, applied as a top margin without the
                // 5-pixel offset.
                textBlock.Margin = new System.Windows.Thickness(2, this.H / (6.0 * 6) * 6 * i, 0, 0);
                this.Draw_Marks_Grid.Children.Add(textBlock);
            }
        }
    }
}
