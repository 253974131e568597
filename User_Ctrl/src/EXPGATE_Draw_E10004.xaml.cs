/*
 * Draws a 1000 by 1000 transfer graph made of a fixed background grid with axis labels, built once
 * in the constructor, and one foreground DrawingVisual that draw_line_board repaints with two
 * yellow segments. The grid is made of Path and Label elements added to Draw_back and Base_Back,
 * while the curve lives in _DrawingVisual registered with Draw_Board, so repainting the curve
 * never touches the grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace User_Ctrl
{
    /// <summary>
    /// EXPGATE_Draw_E10004.xaml の相互作用ロジック
    /// </summary>
    public partial class EXPGATE_Draw_E10004 : UserControl
    {
        /// <summary>
        /// Added to Draw_Board once in the constructor and then reused for every curve.
        /// </summary>
        DrawingVisual _DrawingVisual = new DrawingVisual();

        public EXPGATE_Draw_E10004()
        {
            InitializeComponent();
            Draw_Board.AddVisual(_DrawingVisual);
            Draw_Back();
        }
        /// <summary>
        /// RenderOpen discards the visual's previous content, so each call replaces the old curve
        /// instead of adding to it, and the new drawing takes effect once the context is closed.
        /// </summary>
        public void draw_line_board(Point P1,Point P2,Point P3)
        {
            DrawingContext dc = this._DrawingVisual.RenderOpen();
            dc.DrawLine(new Pen(Brushes.Yellow, 6), P1, P2);
            dc.DrawLine(new Pen(Brushes.Yellow, 6), P2, P3);
            dc.Close();
        }

        /// <summary>
        /// Draws a dashed inner grid line. WPF dash lengths scale with stroke thickness, so at
        /// thickness 5 the pattern is 50 units drawn and 10 units gap. Each call adds a new Path to
        /// Draw_back, so running Draw_Back twice would stack a second grid.
        /// </summary>
        private void Draw_Line_Back(Point P1, Point P2,double thickness, Brush brush)
        {
            var g = new LineGeometry();
            g.StartPoint = P1;
            g.EndPoint = P2;

            var path = new Path();
            path.Stroke = brush;
            path.StrokeThickness = thickness;
            path.StrokeDashArray = new DoubleCollection(new[] { 10.0,2.0 });
            path.Data = g;
            Draw_back.Children.Add(path);
        }

        /// <summary>
        /// Solid version used for the border lines.
        /// </summary>
        private void Draw_Line_Back1(Point P1, Point P2, double thickness, Brush brush)
        {
            var g = new LineGeometry();
            g.StartPoint = P1;
            g.EndPoint = P2;

            var path = new Path();
            path.Stroke = brush;
            path.StrokeThickness = thickness;
            path.Data = g;
            Draw_back.Children.Add(path);
        }

        /// <summary>
        /// Nine lines each way at multiples of 125, from 0 to 1000, form 8 cells that match a scale
        /// of 125 units per step. The axis labels go in steps of 5 from the -80 label at the shared
        /// bottom-left corner.
        /// </summary>
        private void Draw_Back()
        {
            Label New_lab_y = new Label
            {
                Margin = new Thickness(15, 1096, 0, 0),
                Content = "-80",
                FontSize = 50,
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            Base_Back.Children.Add(New_lab_y);

            StackPanel New_Stack_X = new StackPanel();
            New_Stack_X.Orientation = Orientation.Horizontal;
            New_Stack_X.Margin = new Thickness() { Top = 1100, Left = 125 };
            Base_Back.Children.Add(New_Stack_X);

            StackPanel New_Stack_Y = new StackPanel();
            New_Stack_Y.Orientation = Orientation.Vertical;
            New_Stack_Y.VerticalAlignment = VerticalAlignment.Top;
            New_Stack_Y.HorizontalAlignment = HorizontalAlignment.Left;
            New_Stack_Y.Margin = new Thickness() { Top = 40,Left=0 };
            Base_Back.Children.Add(New_Stack_Y);

            // At i = 0 only the left and top borders are drawn, and labels start at i = 1. For
            // example, i = 3 gives the X label -65 and the Y label -50.
            for (int i = 0; i < 9; i++)
            {
                if (i > 0)
                {
                    Label New_Label_X = new Label();
                    Label New_Label_Y = new Label();
                    New_Label_X.HorizontalAlignment = HorizontalAlignment.Center;
                    New_Label_X.HorizontalContentAlignment = HorizontalAlignment.Center;
                    New_Label_X.FontSize = 50;
                    New_Label_X.Width = 90;
                    // A width of 90 plus a left margin of 37 gives 127 units per label, close to
                    // the 125-unit grid spacing, so each label stays roughly under its grid line.
                    New_Label_X.Margin = new Thickness(23.0 + 14, 0, 0, 0);
                    New_Label_X.Content = (-80 + 5 * i).ToString().Trim();
                    New_Label_X.Foreground = Brushes.White;

                    New_Stack_X.Children.Add(New_Label_X);

                    New_Label_Y.HorizontalAlignment = HorizontalAlignment.Right;
                    New_Label_Y.HorizontalContentAlignment = HorizontalAlignment.Center;
                    New_Label_Y.FontSize = 50;
                    New_Label_Y.Height = 90;
                    New_Label_Y.Foreground = Brushes.White;
                    // The Y labels descend from -40 at i = 1 to -75 at i = 8, toward the -80
                    // corner label, and the first one gets a smaller top margin.
                    if (i == 1)
                    {
                        New_Label_Y.Margin = new Thickness(-4, 18, 0, 0);
                    }
                    else
                    {
                        New_Label_Y.Margin = new Thickness(-4, 23 + 14, 0, 0);
                    }
                    New_Label_Y.Content = (-35 - 5 * i).ToString().Trim();
                    New_Stack_Y.Children.Add(New_Label_Y);
                }
                // The border lines are 5 units thick, and at i = 8 they are moved 2.5 inward to
                // 997.5 so they are not half clipped at the 1000 edge.
                if (i == 8)
                {
                    Draw_Line_Back1(new Point(((double)i) * 125 - 2.5, 0), new Point(((double)i) * 125 - 2.5, 1000), 5, Brushes.White);
                    Draw_Line_Back1(new Point(0, ((double)i) * 125 - 2.5), new Point(1000, ((double)i) * 125 - 2.5), 5, Brushes.White);
                }
                else if (i == 0)
                {
                    // The left border stays at x = 0, while the top border is moved down to y =
                    // 2.5.
                    Draw_Line_Back1(new Point(((double)i) * 125 , 0), new Point(((double)i) * 125 , 1000), 5, Brushes.White);
                    Draw_Line_Back1(new Point(0, ((double)i) * 125 + 2.5), new Point(1000, ((double)i) * 125 + 2.5), 5, Brushes.White);
                }
                else 
                {
                    Draw_Line_Back(new Point(((double)i) * 125, 0), new Point(((double)i) * 125, 1000), 5, Brushes.White);
                    Draw_Line_Back(new Point(0, ((double)i) * 125), new Point(1000, ((double)i) * 125), 5, Brushes.White);
                }
            }


        }

    }
}
