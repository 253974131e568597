/*
 * Draws an interactive gate transfer curve on a 1000 by 1000 unit grid whose two axes both span
 * the values -80 to 20. Two integer dependency properties pick a threshold from Value_Threshold
 * and a ratio from Value_Ratio. Any change to either runs Change_P, which clears the line layer
 * and redraws the two yellow segments and a yellow dot at the threshold. Pressing the dot sets
 * Is_Move and captures the mouse on Draw_Line_Grid. While that flag is set, the grid's move
 * handler turns the pointer X into Send_Value and raises Value_Change_Event, and releasing the
 * button ends the drag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace User_Ctrl
{
    /// <summary>
    /// Interaction logic for EXPGATE_Draw.xaml
    /// </summary>
    public partial class EXPGATE_Draw : UserControl
    {
        #region プロパティ
        /// <summary>
        /// エクスポージャ閾値の位置
        /// </summary>
        public int Gate_Threshold_Num
        {
            // Used as an index into Value_Threshold, so the drawing code expects 0 to 100; index i
            // stands for the value -80 + i.
            get { return (int)GetValue(Gate_ThresholdNumProperty); }
            set { SetValue(Gate_ThresholdNumProperty, value); }
        }

        /// <summary>
        /// Both properties share the Change_P callback, so setting either one redraws the gate; the
        /// default of 0 selects threshold -80 and ratio 1.
        /// </summary>
        public static readonly DependencyProperty Gate_ThresholdNumProperty =
            DependencyProperty.Register(
                name: "Gate_Threshold_Num",
                propertyType: typeof(int),
                ownerType: typeof(EXPGATE_Draw),
                typeMetadata: new PropertyMetadata(
                    defaultValue: 0, 
                    propertyChangedCallback: Change_P));


        /// <summary>
        /// エクスポージャ比率の位置
        /// </summary>
        public int Gate_Ratio_Num
        {
            // Indexes Value_Ratio; Draw_Line_Gate accepts a value of Value_Ratio.Count or more and
            // then draws a vertical lower segment instead of a sloped one.
            get { return (int)GetValue(Gate_Ratio_NumProperty); }
            set { SetValue(Gate_Ratio_NumProperty, value); }
        }

        public static readonly DependencyProperty Gate_Ratio_NumProperty =
            DependencyProperty.Register(
                name: "Gate_Ratio_Num",
                propertyType: typeof(int),
                ownerType: typeof(EXPGATE_Draw),
                typeMetadata: new PropertyMetadata(
                    defaultValue: 0, 
                    propertyChangedCallback: Change_P));

        /// <summary>
        /// プロパティが変更の場合の処理
        /// </summary>
        public static void Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the changed instance is recovered from d before it is
            // redrawn.
            var obj = (EXPGATE_Draw)d;
            obj.Refersh();
        }
        #endregion

        #region 画像リフレッシュ
        /// <summary>
        /// 画像リフレッシュ
        /// </summary>
        public void Refersh()
        {
            // Clearing removes the previous lines and dot, so each redraw builds them afresh
            // rather than moving them.
            Draw_Line_Grid.Children.Clear();
            Draw_Line_Gate();
        }
        #endregion

        #region ラインを描く
        /// <summary>
        /// ラインを描く
        /// </summary>
        private void Draw_Line_Gate()
        {
            double Start_X;
            double Start_Y;
            double End_X;

            // The threshold point lies on the diagonal where input equals output, so the same
            // value feeds both conversions; for index 40 the value -40 maps to (400, 600).
            Start_X = X_to_DX(Value_Threshold[Gate_Threshold_Num]);
            Start_Y = Y_to_DY(Value_Threshold[Gate_Threshold_Num]);

            // Starts equal to Start_X, so an out-of-range ratio index gives a straight drop to the
            // bottom edge.
            End_X = X_to_DX(Value_Threshold[Gate_Threshold_Num]);
            
            if (Gate_Ratio_Num < Value_Ratio.Count)
            {
                // xx is the intercept of the line through (T, T) with slope R, that is T times (1
                // - R), and dx is the input at which that line reaches the bottom value -80.
                // Example: T = -40 and R = 2 give xx = 40 and dx = (-80 - 40) / 2 = -60, so End_X
                // = 200 and the segment runs from (400, 600) to (200, 1000).
                var xx = Value_Threshold[Gate_Threshold_Num] - (Value_Ratio[Gate_Ratio_Num] * Value_Threshold[Gate_Threshold_Num]);
                var dx = ((-80) - xx) / Value_Ratio[Gate_Ratio_Num];

                End_X = X_to_DX(dx);
            }

            // Lower segment, from the threshold down to the bottom edge at value -80.
            Draw_line(new Point(Start_X, Start_Y), new Point(End_X, 1000), 12, Brushes.Yellow);
            // Upper segment, from the threshold to the top-right corner at (20, 20), so above the
            // threshold the output follows the input with slope 1.
            Draw_line(new Point(Start_X, Start_Y), new Point(1000, 0),     12, Brushes.Yellow);
            // The dot is drawn last, and its ZIndex of 2 keeps it above the lines.
            Draw_Point(new Point(Start_X, Start_Y));
        }
        #endregion

        #region ラインを描く関数
        /// <summary>
        /// ラインを描く関数
        /// </summary>
        private void Draw_line(Point P1,Point P2, double thickness, Brush brush)
        {
            // Each call adds a new Path to Draw_Line_Grid, so these lines last only until the next
            // Refersh clears the grid.
            LineGeometry LG = new LineGeometry
            {
                StartPoint = P1,
                EndPoint = P2
            };
            Path drawLine = new Path
            {
                Stroke = brush,
                StrokeThickness = thickness,
                Data = LG
            };
            Draw_Line_Grid.Children.Add(drawLine);
        }
        #endregion

        #region 点を描く
        /// <summary>
        /// 点を描く
        /// </summary>
        private void Draw_Point(Point Local)
        {
            double R;

            // A redraw during a drag keeps the enlarged radius of 50, so the dot under the pointer
            // does not shrink mid-drag; otherwise the dot starts at the resting radius of 30.
            if ((Current_Point_Path == null) || (Is_Move == false))
            {
                R = 30;
            }
            else
            {
                R = 50;
            }

            Path MyPath = new Path();
            // The geometry is centred at Local plus R and the Margin of -R shifts it back, so the
            // circle appears centred on Local; the enter, leave and release handlers keep this
            // pairing when they switch between 30 and 50.
            EllipseGeometry EG = new EllipseGeometry
            {
                Center = new Point(Local.X + R, Local.Y + R),
                RadiusX = R,
                RadiusY = R
            };
            MyPath.Data = EG;

            // Pressing the dot starts a drag, and the hover handlers grow and shrink it.
            MyPath.PreviewMouseLeftButtonDown += Draw_Board_Catch_Mouse;
            MyPath.MouseEnter += MyPath_MouseEnter;
            MyPath.MouseLeave += MyPath_MouseLeave;
            MyPath.Fill = Brushes.Yellow;
            MyPath.AllowDrop = true;
            Panel.SetZIndex(MyPath, 2);

            MyPath.Margin = new Thickness(-R);
            Draw_Line_Grid.Children.Add(MyPath);

            // Kept so the button-up handler can shrink this dot and the next Draw_Point can tell
            // whether a dot already exists.
            Current_Point_Path = MyPath;
        }
        #endregion

        #region マウスが離脱した場合の処理
        /// <summary>
        /// マウスが離脱した場合の処理
        /// </summary>
        private void MyPath_MouseLeave(object sender, MouseEventArgs e)
        {
            var E = (Path)sender;
            var EG = (EllipseGeometry)E.Data;
            // Skips when the dot is already small, and also while dragging, so the dot stays large
            // if the pointer slips off it; the button-up handler shrinks it instead.
            if ((EG.RadiusX == 30) || (Is_Move == true)) return;

            EG.RadiusX = 30;
            EG.RadiusY = 30;
            // Moving the centre back by the 20 difference in radius, together with the new Margin,
            // keeps the visible centre in place.
            EG.Center = new Point(EG.Center.X - 20, EG.Center.Y - 20);
            E.Margin = new Thickness(-30);
        }
        #endregion

        #region マスが進入した場合の処理
        /// <summary>
        /// マスが進入した場合の処理
        /// </summary>
        private void MyPath_MouseEnter(object sender, MouseEventArgs e)
        {
            var E = (Path)sender;
            var EG = (EllipseGeometry)E.Data;
            // The dot may already be enlarged, for example after a redraw during a drag, and this
            // check stops the shift being applied twice.
            if (EG.RadiusX == 50) return;

            EG.RadiusX = 50;
            EG.RadiusY = 50;
            // Shifting the centre by the 20 difference in radius offsets the Margin change from
            // -30 to -50.
            EG.Center = new Point(EG.Center.X + 20, EG.Center.Y + 20);
            E.Margin = new Thickness(-50);
        }
        #endregion

        #region キャンパスにマウスをキャプチャする
        /// <summary>
        /// キャンパスにマウスをキャプチャする 
        /// </summary>
        private void Draw_Board_Catch_Mouse(object sender, MouseButtonEventArgs e)
        {
            // Capture goes to the grid rather than the dot, so the grid keeps receiving moves and
            // the button release even after the pointer leaves the dot.
            Is_Move = true;
            Draw_Line_Grid.CaptureMouse();
        }
        #endregion

        #region 値から画面X座標に変換
        /// <summary>
        /// 値から画面X座標に変換
        /// </summary>
        private double X_to_DX(double X)
        {
            // Maps values -80 to 20 onto 0 to 1000: -80 gives 0, -40 gives 400, 20 gives 1000.
            return (10 * (X + 80));
        }
        #endregion

        #region 値から画面Y座標に変換
        /// <summary>
        /// 値から画面Y座標に変換
        /// </summary>
        private double Y_to_DY(double Y)
        {
            // Screen Y grows downward, so the sign is flipped: 20 maps to 0 at the top and -80
            // maps to 1000 at the bottom.
            return (-10 * (Y - 20));
        }
        #endregion

        #region 背景ラインを描く
        /// <summary>
        /// 背景ラインを描く
        /// </summary>
        private void Draw_Line_Back(Point P1, Point P2, double thickness, Brush brush)
        {
            // Same as Draw_line but adds to Draw_back, which Refersh does not clear, so background
            // lines persist across redraws.
            LineGeometry LG = new LineGeometry
            {
                StartPoint = P1,
                EndPoint = P2
            };
            Path drawLine = new Path
            {
                Stroke = brush,
                StrokeThickness = thickness,
                Data = LG
            };
            Draw_back.Children.Add(drawLine);
        }
        #endregion

        #region 背景を描く
        /// <summary>
        /// 背景を描く
        /// </summary>
        private void Draw_Back()
        {
            // The -80 label is placed on its own because the loop below adds labels only from its
            // second pass.
            Label L1 = new Label
            {
                Margin = new Thickness(11, 1101, 1085, 30),
                Content = "-80",
                FontSize = 60,
                Foreground = Brushes.White
            };
            Base_Back.Children.Add(L1);

            // Eleven passes draw grid lines at 0, 100, up to 1000, which includes both borders;
            // labels are made only for i from 1 to 10.
            for (int i = 0; i < 11; i++)
            {
                if (i > 0)
                {
                    TextBlock T_Right = new TextBlock
                    {
                        Foreground = Brushes.White
                    };

                    TextBlock T_Lower = new TextBlock
                    {
                        Foreground = Brushes.White
                    };

                    Border B_Right = new Border
                    {
                        Width = 100
                    };

                    
                    T_Lower.HorizontalAlignment = HorizontalAlignment.Center;
                    B_Right.HorizontalAlignment = HorizontalAlignment.Left;
                    B_Right.VerticalAlignment = VerticalAlignment.Bottom;

                    T_Lower.FontSize = 60;
                    // Bottom labels read -70, -60, and so on up to 20 for i = 1 to 10.
                    T_Lower.Text = ((-80) + i * 10).ToString().Trim();
                    B_Right.Margin = new Thickness(i * 100 + 50, 0, 0, 0);
                    B_Right.Child = T_Lower;
                    Base_Back.Children.Add(B_Right);
                     
                    Border B_Left = new Border
                    {
                        Width = 100
                    };

                    T_Right.HorizontalAlignment = HorizontalAlignment.Right;
                    B_Left.HorizontalAlignment = HorizontalAlignment.Left;
                    B_Left.VerticalAlignment = VerticalAlignment.Top;

                    B_Left.Child = T_Right;
                    T_Right.FontSize = 60;
                    T_Right.Margin = new Thickness(0, i * 100 - 34, 0, 0);
                    // Left labels count down, from 20 at i = 1 to -70 at i = 10.
                    T_Right.Text = (30 - 10 * i).ToString().Trim();
                    Base_Back.Children.Add(B_Left);
                                        
                }

                Draw_Line_Back(new Point(i * 100, 0), new Point(i * 100, 1000), 3, Brushes.White);
                Draw_Line_Back(new Point(0, i * 100), new Point(1000, i * 100), 3, Brushes.White);
            }
        }
        #endregion

        #region グリッド上マウスか移動中の処理
        /// <summary>
        /// グリッド上マウスか移動中の処理
        /// </summary>
        private void Draw_Line_Grid_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Moves are ignored unless a drag started by pressing the dot is under way.
            if (Is_Move == true)
            {
                var MP = Mouse.GetPosition(Draw_Line_Grid);

                // The cast binds before the division, so the truncated X is divided as an integer:
                // 437.8 gives 43, which is the index of value -37. Clamping to 0 to 100 matches
                // the index range of Value_Threshold.
                Send_Value = (int)MP.X / 10;
                if(Send_Value < 0) Send_Value = 0;
                if(Send_Value > 100) Send_Value = 100;

                Console.WriteLine("Send_Value {0}", Send_Value.ToString());
                
                // Gate_Threshold_Num is not changed here, so the dot moves only if a handler of
                // this event sets it.
                RoutedEventArgs NewEventArgs = new RoutedEventArgs(Value_Change_Event, this);
                RaiseEvent(NewEventArgs);
            }
        }
        #endregion

        #region マウスが離した場合の処理
        /// <summary>
        /// マウスが離した場合の処理
        /// </summary>
        private void Draw_Line_Grid_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clearing the flag first lets the leave handler shrink the dot again on later hover
            // changes.
            Is_Move = false;
            Draw_Line_Grid.ReleaseMouseCapture();

            // Current_Point_Path is set by the first Refersh in the constructor, so a dot exists
            // by the time this runs.
            var tag = (EllipseGeometry)Current_Point_Path.Data;
            if (tag.RadiusX == 30) return;

            tag.RadiusX = 30;
            tag.RadiusY = 30;
            tag.Center = new Point(tag.Center.X - 20, tag.Center.Y - 20);
            Current_Point_Path.Margin = new Thickness(-30);
        }



        /// <summary>
        /// Public, so code handling Value_Change can read the index computed by the last drag move.
        /// </summary>
        public int Send_Value = 0;
        #endregion

        #region ルーテッドイベント

        /// <summary>
        /// Bubbling event, raised on each mouse move during a drag.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent(
                                     "Value_Change_Event", RoutingStrategy.Bubble,
                                      typeof(RoutedPropertyChangedEventArgs<Object>), typeof(EXPGATE_Draw));


        /// <summary>
        /// 値を変更
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            // The CLR event wraps the routed event so handlers can be attached with += as well as
            // through the routed-event system.
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }
        #endregion



        public EXPGATE_Draw()
        {
            InitializeComponent();

            // Fills the 101 whole values from -80 to 20, where index i maps to -80 + i; this runs
            // before Refersh because Draw_Line_Gate indexes the list.
            for (int i = 0; i < 101; i++)
            {
                Value_Threshold.Add((-80) + i);
            }
            // The background is drawn once; only the line layer is rebuilt afterwards.
            Draw_Back();
            Refersh();
        }

        #region グローバル変数
        /// <summary>
        /// Dot drawn by the latest Draw_Point; it is replaced on every redraw.
        /// </summary>
        private Path Current_Point_Path;
        /// <summary>
        /// True from pressing the dot until the left button is released over the grid.
        /// </summary>
        private bool Is_Move = false;

        private List<double> Value_Threshold = new List<double>();
        /// <summary>
        /// Twenty-four ratios in ascending order from 1 to 10; ratio 1 gives xx = 0 and dx = -80,
        /// so the lower segment continues the diagonal.
        /// </summary>
        private List<double> Value_Ratio = new List<double>()
        {
                1,
                1.2,
                1.3,
                1.5,
                1.7,
                2,
                2.2,
                2.3,
                2.5,
                3,
                3.5,
                4,
                4.5,
                5,
                5.5,
                6,
                6.5,
                7,
                7.5,
                8,
                8.5,
                9,
                9.5,
                10
            };
        #endregion
    }
}
