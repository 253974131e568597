/*
 * Draws a gate and compressor transfer curve on a 178 by 107 plot whose axes both span -84 to +20,
 * mapped by X_to_DX and Y_to_DY. The constructor draws the fixed ticks, labels and diagonal once,
 * fills the threshold table, then does a first refresh. Each of the five dependency properties
 * routes through Change_P and P_Change to Refersh, which empties only Draw_Line_Grid and redraws
 * the crosshairs and curve segments. The threshold and ratio properties are indices into the two
 * lookup lists, not level values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
namespace User_Ctrl
{
    /// <summary>
    /// GateAndCOMP.xaml 的互動邏輯
    /// </summary>
    public partial class GateAndCOMP : UserControl
    {
        public int Gate_Threshold_Num
        {
            get { return (int)GetValue(Gate_ThresholdNum_Property); }
            set { SetValue(Gate_ThresholdNum_Property, value); }
        }

        public static readonly DependencyProperty Gate_ThresholdNum_Property =
            DependencyProperty.Register("Gate_Threshold_Num", typeof(int), typeof(GateAndCOMP), new PropertyMetadata(10, new PropertyChangedCallback(Change_P)));

        public int COMP_Threshold_Num
        {
            get { return (int)GetValue(COMP_ThresholdNum_Property); }
            set { SetValue(COMP_ThresholdNum_Property, value); }
        }

        public static readonly DependencyProperty COMP_ThresholdNum_Property =
            DependencyProperty.Register("COMP_Threshold_Num", typeof(int), typeof(GateAndCOMP), new PropertyMetadata(20, new PropertyChangedCallback(Change_P)));

        public int COMP_Ratio_Num
        {
            get { return (int)GetValue(COMP_Ratio_Num_Property); }
            set { SetValue(COMP_Ratio_Num_Property, value); }
        }

        public static readonly DependencyProperty COMP_Ratio_Num_Property =
            DependencyProperty.Register("COMP_Ratio_Num", typeof(int), typeof(GateAndCOMP), new PropertyMetadata(16, new PropertyChangedCallback(Change_P)));

        public bool COMP_ON
        {
            get { return (bool)GetValue(COMP_ON_Property); }
            set { SetValue(COMP_ON_Property, value); }
        }

        public static readonly DependencyProperty COMP_ON_Property =
            DependencyProperty.Register("COMP_ON", typeof(bool), typeof(GateAndCOMP), new PropertyMetadata(false, new PropertyChangedCallback(Change_P)));

        public bool GATE_ON
        {
            get { return (bool)GetValue(GATE_ON_Property); }
            set { SetValue(GATE_ON_Property, value); }
        }

        public static readonly DependencyProperty GATE_ON_Property =
            DependencyProperty.Register("GATE_ON", typeof(bool), typeof(GateAndCOMP), new PropertyMetadata(false, new PropertyChangedCallback(Change_P)));

        public static void Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GateAndCOMP item = (GateAndCOMP)d;
            item.P_Change();
        }

        public void P_Change()
        {
            Refersh();
        }

        /// <summary>
        /// Compression ratios addressed by COMP_Ratio_Num. Valid indices are 0 to 15, and index 16
        /// (the default, equal to Count) selects a flat line instead.
        /// </summary>
        List<double> Value_Ratio = new List<double>()
        {
            1,1.1,1.3,1.5,1.7,2,2.5,3,3.5,4,5,6,8,10,20,40
        };
        /// <summary>
        /// Filled in the constructor with -84 to 20, so index n means -84 + n. The default gate
        /// index 10 is -74 and the default compressor index 20 is -64.
        /// </summary>
        List<double> Value_Threshold = new List<double>();
        /// <summary>
        /// Axis labels from top to bottom in 20-unit steps; the horizontal axis reads them in
        /// reverse.
        /// </summary>
        string[] Marks_Str = { "+20", " 0 ", "-20", "-40", "-60", "-80", };

        public GateAndCOMP()
        {
            InitializeComponent();
            DrawBack();
            for (int a = 0; a < 105; a++)
            {
                Value_Threshold.Add(-84 + a);
            }
            // Runs after the table is filled because Draw_Line_Gate indexes Value_Threshold;
            // DrawBack does not use it.
            Refersh();
        }
        public void Refersh()
        {
            // Only the dynamic layer is cleared; Draw_Grid keeps the background that DrawBack drew
            // once.
            Draw_Line_Grid.Children.Clear();
            Draw_Line_Gate();
        }
        private void Draw_Line_Gate()
        {
            // The gate point sits on the diagonal, since the same level feeds both axes.
            double Gate_X = X_to_DX(Value_Threshold[Gate_Threshold_Num]);
            double Gate_Y = Y_to_DY(Value_Threshold[Gate_Threshold_Num]);
            Draw_line(new Point(Gate_X, 0), new Point(Gate_X, 107), 0.5, new SolidColorBrush(Color.FromArgb(127, 255, 255, 255)));
            Draw_line(new Point(0, Gate_Y), new Point(178, Gate_Y), 0.5, new SolidColorBrush(Color.FromArgb(127, 255, 255, 255)));
            // With GATE_ON, the vertical drop to the bottom edge is yellow and the diagonal toward
            // the lower-left corner is white. With it off the colors swap, so yellow marks the
            // active path.
            Draw_line(new Point(Gate_X, Gate_Y), new Point(Gate_X, 107), 1.0, GATE_ON ? Brushes.Yellow : Brushes.White);
            Draw_line(new Point(Gate_X, Gate_Y), new Point(0, 107), 1.0, GATE_ON ? Brushes.White : Brushes.Yellow);

            double COMP_X = X_to_DX(Value_Threshold[COMP_Threshold_Num]);
            double COMP_Y = Y_to_DY(Value_Threshold[COMP_Threshold_Num]);
            double COMP_END_Y = 0;
            // An index equal to Count draws a horizontal line from the compressor point to the
            // right edge.
            if (COMP_Ratio_Num == Value_Ratio.Count)
            {
                COMP_END_Y = COMP_Y;
            }
            else
            {
                // For threshold T and ratio R, the output level at input +20 is T + (20 - T) / R.
                // For T = -64 and ratio 2 (index 5) it is -22, which Y_to_DY maps to about 43.2.
                double Y_End = Value_Threshold[COMP_Threshold_Num] - (Value_Threshold[COMP_Threshold_Num] - 20) / Value_Ratio[COMP_Ratio_Num];
                COMP_END_Y = Y_to_DY(Y_End);
            }
            Draw_line(new Point(COMP_X, 0), new Point(COMP_X, 107), 0.5, new SolidColorBrush(Color.FromArgb(127, 255, 255, 255)));
            Draw_line(new Point(0, COMP_Y), new Point(178, COMP_Y), 0.5, new SolidColorBrush(Color.FromArgb(127, 255, 255, 255)));
            // As for the gate, COMP_ON makes the ratio segment yellow and the 1:1 segment to the
            // top-right corner white.
            Draw_line(new Point(COMP_X, COMP_Y), new Point(178, COMP_END_Y), 1.0, COMP_ON ? Brushes.Yellow : Brushes.White);
            Draw_line(new Point(COMP_X, COMP_Y), new Point(178, 0), 1.0, COMP_ON ? Brushes.White : Brushes.Yellow);

            // Joins the compressor point to the gate point along the 1:1 diagonal, always in
            // yellow.
            Draw_line(new Point(COMP_X, COMP_Y), new Point(Gate_X, Gate_Y), 1.0, Brushes.Yellow);
        }
        public void DrawBack()
        {
            #region  背底線條
            for (int a = 0; a < 10; a++)
            {
                // Left-edge ticks every 10 units from the top; a = 0 gives a Y of about 10.29.
                double Y = (107 / 104.0) * (a + 1) * 10;
                Point P1 = new Point(0, Y);
                Point P2 = new Point(3, Y);
                Draw_line_back(P1, P2, 1, Brushes.White);
            }
            for (int a = 0; a < 6; a++)
            {
                // Label offsets run from 0 at +20 down to about 102.9 at -80.
                double Y = (107 / 104.0) * a * 20;
                TextBlock Ablock = new TextBlock();
                Ablock.Foreground = Brushes.White;
                Ablock.FontSize = 8;
                Ablock.Text = Marks_Str[a];
                Ablock.VerticalAlignment = VerticalAlignment.Top;
                Ablock.HorizontalAlignment = HorizontalAlignment.Center;
                Ablock.Margin = new Thickness(0, Y, 0, 0);
                Marks_Grid_Ver.Children.Add(Ablock);
            }
            for (int a = 0; a < 10; a++)
            {
                // Bottom-edge ticks measured from the right end, where +20 sits; a = 0 gives an X
                // of about 160.9.
                double X = 178 - (178 / 104.0) * (a + 1) * 10;
                Point P3 = new Point(X, 107);
                Point P4 = new Point(X, 104);
                Draw_line_back(P3, P4, 1, Brushes.White);
            }
            for (int a = 0; a < 6; a++)
            {
                // The right margin places each label; a = 0 puts -80 about 178 units from the
                // right, at the left end.
                double X = 178 - (178 / 104.0) * a * 20;
                TextBlock Ablock = new TextBlock();
                Ablock.Foreground = Brushes.White;
                Ablock.FontSize = 8;
                Ablock.Text = Marks_Str[5 - a];
                Ablock.VerticalAlignment = VerticalAlignment.Top;
                Ablock.HorizontalAlignment = HorizontalAlignment.Right;
                Ablock.Margin = new Thickness(0, 0, X, 0);
                Marks_Grid_Hor.Children.Add(Ablock);
            }
            // 1:1 reference diagonal from (-84,-84) at the bottom left to (20,20) at the top
            // right.
            Draw_line_back(new Point(0, 107), new Point(178, 0), 1, Brushes.White);
            #endregion
        }
        /// <summary>
        /// Writes to Draw_Grid, which Refersh never clears. Draw_line is the same but targets the
        /// cleared layer.
        /// </summary>
        private void Draw_line_back(Point P1, Point P2, double thickness, Brush brush)
        {
            LineGeometry line = new LineGeometry();
            line.StartPoint = P1;
            line.EndPoint = P2;
            System.Windows.Shapes.Path pathdata = new System.Windows.Shapes.Path();
            pathdata.Stroke = brush;
            pathdata.StrokeThickness = thickness;
            pathdata.Data = line;
            Draw_Grid.Children.Add(pathdata);
        }
        private void Draw_line(Point P1, Point P2, double thickness, Brush brush)
        {
            LineGeometry line = new LineGeometry();
            line.StartPoint = P1;
            line.EndPoint = P2;
            System.Windows.Shapes.Path pathdata = new System.Windows.Shapes.Path();
            pathdata.Stroke = brush;
            pathdata.StrokeThickness = thickness;
            pathdata.Data = line;
            Draw_Line_Grid.Children.Add(pathdata);
        }
        /// <summary>
        /// Input -84 to 20 output 0 to 178
        /// </summary>
        private double X_to_DX(double X)
        {
            // Example: -64 maps to 178 / 104 * 20, about 34.2.
            return (178 / 104.0) * (X + 84);
        }
        /// <summary>
        /// Input 20 to -84   output 0 to 107
        /// </summary>
        private double Y_to_DY(double Y)
        {
            // Negated because screen Y grows downward; -64 maps to about 86.4.
            return -(107 / 104.0) * (Y - 20);
        }
    }
}
