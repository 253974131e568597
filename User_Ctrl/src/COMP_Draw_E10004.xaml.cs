/*
 * Draws a fixed grid background and a single yellow polyline that can be redrawn. The constructor
 * loads the XAML, hands the shared DrawingVisual to Draw_Board, then builds the background once.
 * Draw_Back does this by adding number labels to Base_Back and line paths to Draw_back through
 * Draw_line_back. Draw_line_board is the part meant for repeated calls, and each call redraws the
 * polyline in that same visual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary> COMP_Draw_E10004.xaml 的互動邏輯 </summary>
    public partial class COMP_Draw_E10004 : UserControl
    {
        /// <summary>
        /// Shared by the constructor, which hands it to Draw_Board, and by Draw_line_board, which
        /// redraws its content; it is created once and not replaced.
        /// </summary>
        DrawingVisual _drawingVisual = new DrawingVisual();

        public COMP_Draw_E10004()
        {
            // Must run first, because Draw_Board, Base_Back and Draw_back are defined in the XAML
            // and are only set once it has run.
            InitializeComponent();
            Draw_Board.AddVisual(_drawingVisual);
            Draw_Back();
        }

        private void Draw_Back()
        {
            // The -50 corner label is placed on its own, since the loop only adds labels from i =
            // 1 onward.
            Label Thr_Num_0 = new Label();
            Thr_Num_0.Margin = new Thickness(0, 545, 0, 0);
            Thr_Num_0.Content = "-50";
            Thr_Num_0.FontSize = 30;
            Thr_Num_0.Foreground = Brushes.White;
            Base_Back.Children.Add(Thr_Num_0);

            StackPanel SP_1 = new StackPanel();
            SP_1.Orientation = Orientation.Horizontal;
            SP_1.Margin = new Thickness { Top = 545, Left = 83 };
            Base_Back.Children.Add(SP_1);

            StackPanel SP_2 = new StackPanel();
            SP_2.Orientation = Orientation.Vertical;
            SP_2.HorizontalAlignment = HorizontalAlignment.Left;
            SP_2.Margin = new Thickness { Top = 12, Left = 0 };
            Base_Back.Children.Add(SP_2);

            for (int i = 0; i < 9; i++)
            {
                if (i > 0)
                {
                    Label Thr_Num = new Label();
                    Label Ratio_Num = new Label();

                    Thr_Num.HorizontalAlignment = HorizontalAlignment.Center;
                    Thr_Num.HorizontalContentAlignment = HorizontalAlignment.Center;
                    Thr_Num.FontSize = 30;
                    Thr_Num.Width = 62;
                    Thr_Num.HorizontalContentAlignment = HorizontalAlignment.Center;
                    Thr_Num.Margin = new Thickness(0, 0, 0, 0);
                    Thr_Num.Foreground = Brushes.White;
                    Thr_Num.Content = (-50 + i * 7).ToString().Trim();
                    SP_1.Children.Add(Thr_Num);

                    Ratio_Num.HorizontalAlignment = HorizontalAlignment.Right;
                    Ratio_Num.HorizontalContentAlignment = HorizontalAlignment.Center;
                    Ratio_Num.Height = 53;
                    Ratio_Num.FontSize = 30;
                    Ratio_Num.Foreground = Brushes.White;
                    Ratio_Num.Margin = new Thickness(-4, 10, 0, 0);
                    Ratio_Num.Content = (13 - i * 7).ToString().Trim();

                    SP_2.Children.Add(Ratio_Num);
                }

                bool Dotted = true;

                if (i == 0)
                {
                    // Outer edges are solid; the bottom edge sits at y = 500 − 1.5 = 498.5, pulled
                    // in by half the 3-unit stroke.
                    Dotted = false;
                    Draw_line_back(new Point(i * 62.5, 0), new Point(i * 62.5, 500), 3, Brushes.White, Dotted);
                    Draw_line_back(new Point(0, 500 - i * 62.5 - 1.5), new Point(500, 500 - i * 62.5 - 1.5), 3, Brushes.White, Dotted);
                }
                else if (i == 8)
                {
                    Dotted = false;
                    // At i = 8 the right edge is at x = 500 − 1.5 = 498.5 and the top edge at y =
                    // 0 + 1.5, again half a stroke inside the 500 square.
                    Draw_line_back(new Point(i * 62.5 - 1.5, 0), new Point(i * 62.5 - 1.5, 500), 3, Brushes.White, Dotted);
                    Draw_line_back(new Point(0, 500 - i * 62.5 + 1.5), new Point(500, 500 - i * 62.5 + 1.5), 3, Brushes.White, Dotted);
                }
                else
                {
                    Draw_line_back(new Point(i * 62.5, 0), new Point(i * 62.5, 500), 3, Brushes.White, Dotted);
                    Draw_line_back(new Point(0, 500 - i * 62.5), new Point(500, 500 - i * 62.5), 3, Brushes.White, Dotted);
                }
            }
        }

        private void Draw_line_back(Point P1, Point P2, double thickness, Brush brush, bool Is_Dotted)
        {
            LineGeometry Line = new LineGeometry();
            Line.StartPoint = P1;
            Line.EndPoint = P2;
            System.Windows.Shapes.Path MyPath = new System.Windows.Shapes.Path();
            MyPath.Stroke = brush;
            MyPath.StrokeThickness = thickness;
            // WPF measures dash lengths in stroke thicknesses, so with thickness 3 this gives
            // 30-unit dashes and 6-unit gaps.
            if (Is_Dotted)
                MyPath.StrokeDashArray = new DoubleCollection(new double[] { 10, 2 });
            MyPath.Data = Line;
            Draw_back.Children.Add(MyPath);
        }

        public void Draw_line_board(Point P1, Point P2, Point P3)
        {
            // RenderOpen discards what the visual held before, so each call replaces the previous
            // polyline instead of adding to it; the new content takes effect once Close runs.
            DrawingContext drawingContext = _drawingVisual.RenderOpen();
            drawingContext.DrawLine(new Pen(Brushes.Yellow, 4), P1, P2);
            drawingContext.DrawLine(new Pen(Brushes.Yellow, 4), P2, P3);
            drawingContext.Close();
        }
    }
}
