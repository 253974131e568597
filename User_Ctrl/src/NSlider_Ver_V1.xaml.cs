/*
 * Shows a vertical value slider whose thumb follows Show_Value and whose range follows Min_Value
 * and Max_Value, each pushed into PART_Track by its change callback. Dragging turns vertical mouse
 * travel into whole steps counted from the value held at the press. The result is clamped into
 * Change_Value and announced through the Value_Change routed event. Show_Value itself is not
 * written back by dragging. A drag runs from the thumb press, through moves that take mouse
 * capture on S_G, to the right-button-up handler that ends it.
 */
using Library_For_All;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// NSlider_Ver_V1.xaml 的互動邏輯
    /// </summary>
    public partial class NSlider_Ver_V1 : UserControl
    {
        public NSlider_Ver_V1()
        {
            InitializeComponent();
        }

        List<int> Datas = new List<int>();
        /// <summary>
        /// 正在改變的值
        /// </summary>
        public static readonly DependencyProperty Change_Value_Property = DependencyProperty.Register("Change_Value", typeof(double), typeof(NSlider_Ver_V1), new PropertyMetadata(0.0));
        /// <summary>
        /// Written only by Thumb_MouseMove. The thumb moves only when the host copies a value back
        /// into Show_Value.
        /// </summary>
        public double Change_Value
        {
            get { return (double)GetValue(Change_Value_Property); }
            set { SetValue(Change_Value_Property, value); }
        }

        /// <summary>
        /// 被選取中的參數
        /// </summary>
        public static readonly DependencyProperty IS_SelcetProperty = DependencyProperty.Register("IS_Selcet", typeof(bool), typeof(NSlider_Ver_V1), new PropertyMetadata(new PropertyChangedCallback(IS_Selcet_Change_P)));
        public bool IS_Selcet
        {
            get { return (bool)GetValue(IS_SelcetProperty); }
            set { SetValue(IS_SelcetProperty, value); }
        }
        /// <summary>
        /// Used as the thumb background while IS_Selcet is true, transparent otherwise. Assigning a
        /// new brush here repaints nothing until IS_Selcet changes again.
        /// </summary>
        public Brush UNSelect_Brush = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
        public static void IS_Selcet_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider_Ver_V1)d).IS_Selcet_Change();
        }
        public void IS_Selcet_Change()
        {
            T_Thumb.Background = IS_Selcet ? UNSelect_Brush : Brushes.Transparent;
        }

        /// <summary>
        /// 底線Height
        /// </summary>
        public static readonly DependencyProperty Back_Line_HeightProperty = DependencyProperty.Register("Back_Line_Height", typeof(double), typeof(NSlider_Ver_V1), new PropertyMetadata(370.0, new PropertyChangedCallback(Back_Line_Height_Change_P)));
        public double Back_Line_Height
        {
            get { return (double)GetValue(Back_Line_HeightProperty); }
            set { SetValue(Back_Line_HeightProperty, value); }
        }
        public static void Back_Line_Height_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider_Ver_V1)d).Back_Line_Height_Change();
        }
        public void Back_Line_Height_Change()
        {
            TrackBackground.Height = Back_Line_Height;
        }

        /// <summary>
        /// 顯示值
        /// </summary>
        public static readonly DependencyProperty Show_Value_Property = DependencyProperty.Register("Show_Value", typeof(double), typeof(NSlider_Ver_V1), new PropertyMetadata(0.0, new PropertyChangedCallback(Show_Value_Change_P)));
        public double Show_Value
        {
            get { return (double)GetValue(Show_Value_Property); }
            set { SetValue(Show_Value_Property, value); }
        }
        public static void Show_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider_Ver_V1)d).Show_Value_Change();
        }
        public void Show_Value_Change()
        {
            // One-way link: Show_Value drives PART_Track.Value, and nothing here copies track
            // changes back into Show_Value.
            PART_Track.Value = Show_Value;
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public static readonly DependencyProperty Max_Value_Property = DependencyProperty.Register("Max_Value", typeof(int), typeof(NSlider_Ver_V1), new PropertyMetadata(0, new PropertyChangedCallback(Max_Value_Change_P)));
        public int Max_Value
        {
            get { return (int)GetValue(Max_Value_Property); }
            set { SetValue(Max_Value_Property, value); }
        }

        public static void Max_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider_Ver_V1)d).Max_Value_Change();
        }
        public void Max_Value_Change()
        {
            // Maximum and Minimum on the track feed the pixels-per-step divisor in
            // Thumb_MouseMove. The clamp there reads Max_Value and Min_Value directly.
            PART_Track.Maximum = Max_Value;
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public static readonly DependencyProperty Min_Value_Property = DependencyProperty.Register("Min_Value", typeof(int), typeof(NSlider_Ver_V1), new PropertyMetadata(0, new PropertyChangedCallback(Min_Value_Change_P)));
        public int Min_Value
        {
            get { return (int)GetValue(Min_Value_Property); }
            set { SetValue(Min_Value_Property, value); }
        }

        public static void Min_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider_Ver_V1)d).Min_Value_Change();
        }
        public void Min_Value_Change()
        {
            PART_Track.Minimum = Min_Value;
        }

        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(NSlider_Ver_V1));

        /// <summary>
        /// Raised on every mouse move during a drag, even when the clamped value did not change.
        /// Handlers read Change_Value from the sender.
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }

        /// <summary>
        /// Drag state: IS_Move marks an active drag, S_Point is the press point relative to
        /// Mouse_Point, and S_Value is Show_Value at the press.
        /// </summary>
        bool IS_Move = false;
        Point S_Point = new Point();
        double S_Value = 0;
        private void Thumb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IS_Move = true;
            S_Point = e.GetPosition(Mouse_Point);
            S_Value = Show_Value;
            // Marked handled so the press does not bubble on to parent elements.
            e.Handled = true;
        }

        private void Thumb_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This handler is the only place that clears IS_Move and releases the capture on S_G.
            IS_Move = false;
            S_G.ReleaseMouseCapture();
            e.Handled = true;
        }

        private void Thumb_MouseMove(object sender, MouseEventArgs e)
        {
            if (IS_Move)
            {
                // Capture is taken on the first move rather than at the press, and is repeated on
                // each move, so moves beyond the control keep arriving.
                S_G.CaptureMouse();
                // Pixels per unit step, taking the control's fixed 400 height less the thumb
                // height over Maximum - Minimum + 1 steps. With range 0 to 100 and a 30 high thumb,
                // (400 - 30) / 101 is about 3.66 px per step. Maximum of Minimum - 1 divides by
                // zero and gives an infinite step.
                double S_D = (400 - T_Thumb.Height) / (PART_Track.Maximum - PART_Track.Minimum + 1);
                int Value = 0;
                Point M_Point = e.GetPosition(Mouse_Point);
                // The offset is measured from the press point, not from the previous move, so each
                // move recomputes the value from S_Value. Moving up gives a negative offset and a
                // higher value. For example, start 50, offset -11 px and step 3.66 give
                // (int)(-3.0) = -3, so Value = 53.
                double Viaiab = M_Point.Y - S_Point.Y;
                // The int cast truncates toward zero, so less than one full step of travel changes
                // nothing.
                int Move_D = (int)(Viaiab / S_D);

                // (int)S_Value drops any fraction of the starting Show_Value.
                Value = -Move_D + (int)S_Value;
                // Clamping keeps the value inside Min_Value..Max_Value whatever the drag distance.
                if (Value > Max_Value) Value = Max_Value;
                if (Value < Min_Value) Value = Min_Value;

                Change_Value = Value;

                RoutedEventArgs args = new RoutedEventArgs(NSlider_Ver_V1.Value_Change_Event, this);
                this.RaiseEvent(args);

            }
        }
    }
}
