/*
 * Draws an editable curve on a 1000 by 1000 pixel plane whose axes both run from -80 to 20, over a
 * static grid and axis labels built once in the constructor. Two integer dependency properties
 * pick a threshold from Value_Threshold and a ratio from Value_Ratio. Any change to either clears
 * Draw_Line_Grid and redraws two line segments and two draggable circles. Pressing a circle sets a
 * drag flag and captures the mouse on Draw_Line_Grid. Mouse moves then turn the pointer position
 * into an index, store it in Send_Value with its kind in Change_Value_Type, and raise the bubbling
 * Value_Change event, leaving the properties for the listener to set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace User_Ctrl
{
    /// <summary>
    /// COMP_Draw.xaml 的交互逻辑
    /// </summary>
    public partial class COMP_Draw : UserControl
    {
        /// <summary>
        /// Sixteen selectable ratios; COMP_Ratio_Num may also equal Count (16), which
        /// Draw_Line_Comp treats as a horizontal right-hand segment.
        /// </summary>
        List<double> Value_Ratio = new List<double>() { 1, 1.1, 1.3, 1.5, 1.7, 2.1, 2.5, 3, 3.5, 4, 5, 6, 8, 10 , 20, 40 };
        /// <summary>
        /// Filled in the constructor with the 101 values -80..20, so index n maps to -80 + n.
        /// </summary>
        List<double> Value_Threshold = new List<double>();

        public COMP_Draw()
        {
            // The threshold table is filled before drawing because Draw_Line_Comp indexes it.
            InitializeComponent();
            //初始化阈值表
            for (int i = 0; i < 101; i++)
            {
                Value_Threshold.Add(-80 + i);
            }

            //绘制背景
            Draw_Back();
            // Property callbacks do not fire for default values, so the first curve must be drawn
            // here explicitly.
            Refersh();

        }

        #region 两个DP
        /// <summary>
        /// Default 20 selects -60; the value indexes Value_Threshold directly, so it must stay
        /// within 0..100.
        /// </summary>
        public static readonly DependencyProperty COMP_ThresholdNum_Property = DependencyProperty.Register("COMP_Threshold_Num", typeof(int), typeof(COMP_Draw), new PropertyMetadata(20, new PropertyChangedCallback(Change_P)));
        /// <summary>
        /// Default 16 equals Value_Ratio.Count, so the control starts with a flat right-hand
        /// segment; valid range is 0..16.
        /// </summary>
        public static readonly DependencyProperty COMP_Ratio_Num_Property = DependencyProperty.Register("COMP_Ratio_Num", typeof(int), typeof(COMP_Draw), new PropertyMetadata(16, new PropertyChangedCallback(Change_P)));

        public int COMP_Threshold_Num
        {
            get { return (int)GetValue(COMP_ThresholdNum_Property); }
            set { SetValue(COMP_ThresholdNum_Property, value); }
        }
        public int COMP_Ratio_Num
        {
            get { return (int)GetValue(COMP_Ratio_Num_Property); }
            set { SetValue(COMP_Ratio_Num_Property, value); }
        }

        //DP改变后调用的函数
        public static void Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((COMP_Draw)d).P_Change();
        }
        public void P_Change()
        {
            // Either property change leads here, and both redraw the whole curve.
            Refersh();
        }


        //刷新图层
        public void Refersh()
        {
            // Only curve elements live in Draw_Line_Grid; grid lines and labels sit in Draw_back
            // and Base_Back and survive this clear.
            Draw_Line_Grid.Children.Clear();
            Draw_Line_Comp();
        }
        #endregion

        #region 绘制程序
        //绘制补偿曲线
        private void Draw_Line_Comp()
        {
            // Both coordinates use the same threshold value, so the point lies on the diagonal;
            // -60 gives (200, 800).
            double DX_Threshold = X_to_DX(Value_Threshold[COMP_Threshold_Num]);
            double DY_Threshold = Y_to_DY(Value_Threshold[COMP_Threshold_Num]);    //门限的两个坐标

            double DY_Ratio = 0;
            if (COMP_Ratio_Num != Value_Ratio.Count)            //通过一个极点求得右侧的点
            {
                // Output at input 20 for a slope of 1/R above the threshold; T = -60, R = 2 gives
                // -60 + 80/2 = -20, so DY = 400.
                double Y_Ratio = Value_Threshold[COMP_Threshold_Num] - (Value_Threshold[COMP_Threshold_Num] - 20) / (Value_Ratio[COMP_Ratio_Num]);
                DY_Ratio = Y_to_DY(Y_Ratio);
            }
            else
            {
                // Ratio index equal to Count makes the right point level with the threshold point.
                DY_Ratio = DY_Threshold;
            }

            //绘制门限线
            Draw_line(new Point(DX_Threshold, DY_Threshold), new Point(1000, DY_Ratio), 12, Brushes.Yellow);
            // Ends at (0, 1000), which is (-80, -80), so below the threshold the curve follows the
            // diagonal.
            Draw_line(new Point(DX_Threshold, DY_Threshold), new Point(0, 1000), 12, Brushes.Yellow);
            //绘制点
            Draw_Point(new Point(DX_Threshold, DY_Threshold), "Thre");
            Draw_Point(new Point(1000, DY_Ratio), "Ratio");

            // Kept for the ratio drag, which measures the pointer's slope from this pixel point.
            Line_Connect_Point = new Point(DX_Threshold, DY_Threshold);
        } 
        #endregion

        #region Draw_Point
        private void Draw_Point(Point Local, string STR_Tag)
        {
            double enum_size = 0;
            // A drag triggers redraws that recreate every circle, so the point being dragged is
            // rebuilt at the large size to stay enlarged.
            if ((STR_Tag == "Thre" && Is_Move_Thre) || (STR_Tag == "Ratio" && Is_Move_Ratio))
            {
                enum_size = 50;
            }
            else
            {
                enum_size = 30;
            }
            Path MyPath = new Path();
            EllipseGeometry m_GeometryEllipse = new EllipseGeometry();

            // The centre is offset by the radius and the margin below pulls the path back by the
            // same amount, so the circle appears centred on Local.
            m_GeometryEllipse.Center = new Point(Local.X + enum_size, Local.Y + enum_size);
            m_GeometryEllipse.RadiusX = enum_size;
            m_GeometryEllipse.RadiusY = enum_size;

            MyPath.Data = m_GeometryEllipse;
            MyPath.Tag = STR_Tag;
            // Pressing a circle starts a drag.
            MyPath.PreviewMouseLeftButtonDown += Draw_Board_Catch_Mouse;
            MyPath.MouseEnter += MyPath_MouseEnter;
            MyPath.MouseLeave += MyPath_MouseLeave;
            MyPath.Fill = Brushes.Yellow;
            MyPath.AllowDrop = true;
            System.Windows.Controls.Panel.SetZIndex(MyPath, 2);
            MyPath.Margin = new Thickness(-enum_size);
            Draw_Line_Grid.Children.Add(MyPath);
            // Remembered so button-up can shrink the enlarged circle.
            if (enum_size == 50)
                Current_Point_Path = MyPath;
        }

        private void MyPath_MouseLeave(object sender, MouseEventArgs e)
        {
            Path mypath = (Path)sender;
            EllipseGeometry myEllipse = (EllipseGeometry)mypath.Data;
            // Shrinking is skipped while any drag is active, so the circle stays large when the
            // pointer slips off it mid-drag.
            if (myEllipse.RadiusX == 30 || Is_Move_Thre || Is_Move_Ratio)
            {
                return;
            }
            myEllipse.RadiusX = 30;
            myEllipse.RadiusY = 30;
            // Moving the centre back by 20 and setting the margin to -30 keeps the visual centre
            // fixed as the radius drops from 50 to 30.
            myEllipse.Center = new Point(myEllipse.Center.X - 20, myEllipse.Center.Y - 20);
            mypath.Margin = new Thickness(-30);
        }

        private void MyPath_MouseEnter(object sender, MouseEventArgs e)
        {
            Path mypath = (Path)sender;
            EllipseGeometry myEllipse = (EllipseGeometry)mypath.Data;
            if (myEllipse.RadiusX == 50)
            {
                return;
            }
            myEllipse.RadiusX = 50;
            myEllipse.RadiusY = 50;
            // Adding 20 to the centre matches the margin change from -30 to -50, keeping the
            // circle centred while it grows.
            myEllipse.Center = new Point(myEllipse.Center.X + 20, myEllipse.Center.Y + 20);
            mypath.Margin = new Thickness(-50);
        }
        #endregion

        #region 鼠标捕获
        bool Is_Move_Thre = false;
        bool Is_Move_Ratio = false;
        private Point Line_Connect_Point;
        private Path Current_Point_Path;
        private void Draw_Board_Catch_Mouse(object sender, MouseButtonEventArgs e)
        {
            Path myPath = (Path)sender;
            // The Tag set in Draw_Point decides which drag flag is raised.
            if ((string)myPath.Tag == "Thre")
            {
                Is_Move_Thre = true;
            }
            else
            {
                Is_Move_Ratio = true;
            }

            // Capturing on the grid keeps its move and button-up handlers receiving input even
            // when the pointer leaves the circle or the control.
            Draw_Line_Grid.CaptureMouse();
        }
        #endregion

        #region 自定义事件
        public event RoutedEventHandler Value_Change               // 声明路由事件
        {
            add { this.AddHandler(Value_Change_Event, value); }     // 添加路由事件处理程序
            remove { this.RemoveHandler(Value_Change_Event, value); }   // 移除路由事件处理程序
        }

        /// <summary>
        /// Registered with bubbling routing; it is raised with plain RoutedEventArgs, so the value
        /// is read from Send_Value and Change_Value_Type.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event =
            EventManager.RegisterRoutedEvent("Value_Change_Event",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<Object>), typeof(COMP_Draw));
        #endregion

        #region 画线函数
        private void Draw_line(Point P1, Point P2, double thickness, System.Windows.Media.Brush brush)
        {
            LineGeometry myLineGeometry = new LineGeometry();
            Path myPath = new Path();
            myLineGeometry.StartPoint = P1;
            myLineGeometry.EndPoint = P2;
            myPath.Stroke = brush;
            myPath.StrokeThickness = thickness;

            myPath.Data = myLineGeometry;
            Draw_Line_Grid.Children.Add(myPath);
        }

        private double X_to_DX(double X)
        {
            // Maps -80..20 to 0..1000 pixels, 10 pixels per unit.
            return (X + 80) * 10;
        }
        private double Y_to_DY(double Y)
        {
            // Inverted because screen Y grows downward: 20 maps to 0 and -80 to 1000.
            return -(Y - 20) * 10;
        }
        #endregion

        #region 绘制背景
        private void Draw_Back()
        {
            Label myLabel = new Label()
            {
                Margin = new Thickness(11, 1101, 1085, 30),
                Content = "-80",
                FontSize = 55,
                Foreground = Brushes.White
            };
            Base_Back.Children.Add(myLabel);
            // Eleven lines per direction at 0, 100 ... 1000; index 0 draws lines only, since the
            // corner label above covers -80.
            for (int i = 0; i < 11; i++)
            {
                if (i > 0)
                {
                    TextBlock myTextBlock = new TextBlock()
                    {
                        Foreground = Brushes.White,
                    };
                    TextBlock myTextBlock2 = new TextBlock()
                    {
                        Foreground = Brushes.White,
                    };
                    Border myBorder = new Border()
                    {
                        Width = 100,

                    };
                    myTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
                    myBorder.HorizontalAlignment = HorizontalAlignment.Left;
                    myBorder.VerticalAlignment = VerticalAlignment.Bottom;
                    myTextBlock.FontSize = 60;
                    // Bottom labels run -70..20, one per column.
                    myTextBlock.Text = (-80 + i * 10).ToString().Trim();
                    myBorder.Margin = new Thickness(i * 100 + 50, 0, 0, 0);
                    myBorder.Child = myTextBlock;
                    Base_Back.Children.Add(myBorder);




                    Border myBorder2 = new Border()
                    {
                        Width = 100,
                    };
                    myTextBlock2.HorizontalAlignment = HorizontalAlignment.Right;
                    myBorder2.HorizontalAlignment = HorizontalAlignment.Left;
                    myBorder2.VerticalAlignment = VerticalAlignment.Top;
                    myBorder2.Child = myTextBlock2;

                    myTextBlock2.FontSize = 60;
                    myTextBlock2.Margin = new Thickness(0, i * 100 - 34, 0, 0);
                    // Side labels run 20 down to -70, one per row.
                    myTextBlock2.Text = (30 - 10 * i).ToString().Trim();
                    Base_Back.Children.Add(myBorder2);
                }

                Draw_Line_Back(new Point(i * 100, 0), new Point(i * 100, 1000), 3, Brushes.White);
                Draw_Line_Back(new Point(0, i * 100), new Point(1000, i * 100), 3, Brushes.White);
            }
        }

        private void Draw_Line_Back(Point P1, Point P2, double thickness, System.Windows.Media.Brush brush)
        {
            LineGeometry myLineGeometry = new LineGeometry();
            Path myPath = new Path();
            myLineGeometry.StartPoint = P1;
            myLineGeometry.EndPoint = P2;
            myPath.Stroke = brush;
            myPath.StrokeThickness = thickness;

            myPath.Data = myLineGeometry;
            // Adds to Draw_back rather than Draw_Line_Grid, so Refersh does not erase the grid.
            Draw_back.Children.Add(myPath);
        }
        #endregion

        #region 修改显示
        /// <summary>
        /// Read by Value_Change listeners: an index into Value_Threshold or Value_Ratio depending
        /// on Change_Value_Type ("Thre" or "Ratio").
        /// </summary>
        public int Send_Value = 0;
        public string Change_Value_Type = "";
        private void Draw_Line_Grid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Is_Move_Thre)
            {
                Change_Value_Type = "Thre";
                Point P = Mouse.GetPosition(Draw_Line_Grid);
                // The cast applies before the division, so this is integer division: X = 437 gives
                // 43, the index of -37.
                Send_Value = (int)P.X / 10;// -80到20
                if(Send_Value<0)
                    Send_Value = 0;
                if (Send_Value>100)
                    Send_Value = 100;

                Console.WriteLine("Send_Value {0}", Send_Value.ToString());
                RoutedEventArgs newEventArgs = new RoutedEventArgs(COMP_Draw.Value_Change_Event, this);
                RaiseEvent(newEventArgs);
            }

            if (Is_Move_Ratio)
            {
                Change_Value_Type = "Ratio";
                Point P = Mouse.GetPosition(Draw_Line_Grid);
                // At or below the threshold point on screen, the ratio index Count is sent,
                // meaning a flat segment.
                if (P.Y >= Line_Connect_Point.Y)
                {
                    Send_Value = Value_Ratio.Count;
                }
                else
                {
                    // Ra is |dx/dy|, the run per unit of rise, which matches a ratio R in
                    // Draw_Line_Comp; from (200, 800) to (1000, 400), Ra = 800/400 = 2.
                    double Ra = Math.Abs(((double)(P.X - Line_Connect_Point.X)) / ((double)(P.Y - Line_Connect_Point.Y)));
                    Send_Value = 0;
                    double num = Math.Abs(Ra - Value_Ratio[0]);
                    // Nearest-value search: Ra = 2 picks 2.1 (index 5) over 1.7; strict < keeps
                    // the lower index on a tie.
                    for (int i = 0; i < Value_Ratio.Count; i++)
                    {
                        if (Math.Abs(Ra - Value_Ratio[i]) < num)
                        {
                            num = Math.Abs(Ra - Value_Ratio[i]);
                            Send_Value = i;
                        }
                    }
                }

                Console.WriteLine("Send_Value {0}", Send_Value.ToString());
                RoutedEventArgs newEventArgs = new RoutedEventArgs(COMP_Draw.Value_Change_Event, this);
                RaiseEvent(newEventArgs);
            }

        }



        private void Draw_Line_Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ending either drag clears both flags and returns input to normal routing.
            Is_Move_Thre = false;
            Is_Move_Ratio = false;
            Draw_Line_Grid.ReleaseMouseCapture();
            if (Current_Point_Path == null)
                return;
            EllipseGeometry myEllipse = (EllipseGeometry)Current_Point_Path.Data;
            if (myEllipse.RadiusX == 30)
                return;
            myEllipse.RadiusX = 30;
            myEllipse.RadiusY = 30;
            // Same 50-to-30 shrink as MouseLeave, applied here because MouseLeave skips it during
            // a drag.
            myEllipse.Center = new Point(myEllipse.Center.X - 20, myEllipse.Center.Y - 20);
            Current_Point_Path.Margin = new Thickness(-30);
        }

        #endregion


    }
}
