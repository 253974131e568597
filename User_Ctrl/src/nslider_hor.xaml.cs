/*
 * Provides a horizontal slider whose Show_Value, Min_Value and Max_Value flow into PART_Track
 * through change callbacks. A drag records the press point and Show_Value, turns horizontal pixel
 * movement into whole steps, clamps them to Min_Value..Max_Value, writes Change_Value and raises
 * Value_Change. The mouse handlers share the drag fields and must run in press, move, release
 * order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace User_Ctrl
{
    /// <summary>
    /// Nslider_Hor.xaml 的交互逻辑
    /// </summary>
    public partial class Nslider_Hor : UserControl
    {

        /// <summary>
        /// Output only: drags write it, but it neither moves the track nor raises a callback, so
        /// the thumb moves only when Show_Value changes.
        /// </summary>
        public static readonly DependencyProperty Change_Value_Property =
            DependencyProperty.Register("Change_Value", typeof(double), typeof(Nslider_Hor), new PropertyMetadata(0.0));
        public double Change_Value
        {
            get => (double)GetValue(Change_Value_Property);
            set => SetValue(Change_Value_Property, value);
        }

        public static readonly DependencyProperty Show_Value_Property =
            DependencyProperty.Register("Show_Value", typeof(double), typeof(Nslider_Hor), new PropertyMetadata(0.0, Show_Value_Change_P));
        public double Show_Value
        {
            get => (double)GetValue(Show_Value_Property);
            set => SetValue(Show_Value_Property, value);
        }
        public static void Show_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Nslider_Hor)d).Show_Value_Change();
        }
        public void Show_Value_Change()
        {
            // A drag starts from Show_Value, not Change_Value, so the next drag starts from
            // whatever was last written here.
            PART_Track.Value = Show_Value;
        }

        public static readonly DependencyProperty Max_Value_Property =
            DependencyProperty.Register("Max_Value", typeof(int), typeof(Nslider_Hor), new PropertyMetadata(0, Max_Value_Change_P));
        public int Max_Value
        {
            get => (int)GetValue(Max_Value_Property);
            set => SetValue(Max_Value_Property, value);
        }
        public static void Max_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Nslider_Hor)d).Max_Value_Change();
        }
        public void Max_Value_Change()
        {
            // This range also sets the pixel step size in Thumb_MouseMove. A value equal to the
            // default 0 fires no callback, so the XAML range stays until then.
            PART_Track.Maximum = Max_Value;
        }

        public static readonly DependencyProperty Min_Value_Property =
            DependencyProperty.Register("Min_Value", typeof(int), typeof(Nslider_Hor), new PropertyMetadata(0, Min_Value_Change_P));
        public int Min_Value
        {
            get => (int)GetValue(Min_Value_Property);
            set => SetValue(Min_Value_Property, value);
        }
        public static void Min_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Nslider_Hor)d).Min_Value_Change();
        }
        public void Min_Value_Change()
        {
            PART_Track.Minimum = Min_Value;
        }

        public static readonly RoutedEvent Value_Change_Event =
            EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>), typeof(Nslider_Hor));
        public event RoutedEventHandler Value_Change
        {
            add => AddHandler(Value_Change_Event, value);
            remove => RemoveHandler(Value_Change_Event, value);
        }

        public Nslider_Hor()
        {
            InitializeComponent();
        }

        bool IS_Move = false;
        Point S_Point = new Point();
        double S_Value = 0;
        private void Thumb_MouseDown(object sender, MouseButtonEventArgs e)//左键时切换为移动状态并记录开始值
        {
            IS_Move = true;
            // Taken relative to Mouse_Point, the same element every later move uses, so the
            // difference stays in one coordinate frame.
            S_Point = e.GetPosition(Mouse_Point);
            S_Value = Show_Value;
            e.Handled = true;
        }
        private void Thumb_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)//左键抬起时停止移动
        {
            IS_Move = false;
            // Releases the capture taken while moving; without this S_G would keep all mouse
            // input.
            S_G.ReleaseMouseCapture();
            e.Handled = true;
        }

        private void Thumb_MouseMove(object sender, MouseEventArgs e)//移动状态时处理相关数值后显示
        {
            if (IS_Move)
            {
                // Taken again on every active move so movement outside the control keeps arriving.
                S_G.CaptureMouse();
                // Example: Minimum 0, Maximum 10, thumb width 40 gives G = 360 / 11 ≈ 32.7 pixels
                // per step.
                double G = (400 - T_Thumb.Width) / (PART_Track.Maximum - PART_Track.Minimum + 1);
                int val = 0;
                var v = e.GetPosition(Mouse_Point);
                var N_Value = v.X - S_Point.X;
                // Truncates toward zero. A 100-pixel move to the right gives 100 / 32.7 ≈ 3.06,
                // which becomes 3; a move under one step changes nothing.
                var v1 = (int)(N_Value / G);
                // Not negated, because X grows to the right. With S_Value 4 the example gives 7; a
                // leftward drag lowers the value.
                val = (v1 + (int)S_Value);
                // Clamps to the dependency-property range, which can differ from the track range
                // while the track keeps its XAML values.
                if (val > Max_Value) val = Max_Value;
                if (val < Min_Value) val = Min_Value;
                Change_Value = val;
                var ROUTE = new RoutedEventArgs(Value_Change_Event, this);
                // Raised on every active move, even when clamping gives the same value; handlers
                // read Change_Value.
                RaiseEvent(ROUTE);
            }
        }
    }
}
