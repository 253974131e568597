/*
 * Builds a vertical slider that draws one of three scale-label sets on Marks_Grid and moves its
 * thumb by a hand-written drag instead of the track's own dragging. Show_Value, Min_Value and
 * Max_Value flow one way into PART_Track through change callbacks. A drag records the press
 * position and Show_Value, turns the pixels moved into whole steps, clamps the result to
 * Min_Value..Max_Value, writes Change_Value and raises Value_Change. The mouse-down, mouse-move
 * and button-up handlers share the drag fields, so they only work in that order. Const_Mask picks
 * which label set is visible.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// NSlider.xaml 的交互逻辑
    /// </summary>
    public partial class NSlider : UserControl
    {

        /// <summary>
        /// Value written only by drags. It has no change callback and never touches PART_Track, so
        /// the thumb moves only when Show_Value changes.
        /// </summary>
        public static readonly DependencyProperty Change_Value_Property =
            DependencyProperty.Register("Change_Value", typeof(double), typeof(NSlider), new PropertyMetadata(0.0));
        public double Change_Value
        {
            get => (double)GetValue(Change_Value_Property);
            set => SetValue(Change_Value_Property, value);
        }

        public static readonly DependencyProperty Const_MaskProperty =
            DependencyProperty.Register("Const_Mask", typeof(int), typeof(NSlider), new PropertyMetadata(0, Const_Mask_Change_P));
        public int Const_Mask
        {
            get => (int)GetValue(Const_MaskProperty);
            set => SetValue(Const_MaskProperty, value);
        }
        public static void Const_Mask_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider)d).Const_Mask_Change();
        }
        /// <summary>
        /// Shows only the label list that matches the mask (0 for TBS, 1 for TBS1, 2 for TBS2) and
        /// collapses the rest; any other value hides all three. Because the callback runs only on a
        /// real change, the default 0 depends on the constructor having already made TBS visible
        /// and the other two collapsed.
        /// </summary>
        public void Const_Mask_Change()
        {
            for (int i = 0; i < TBS.Count; i++)
            {
                TBS[i].Visibility = Const_Mask == 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            for (int i = 0; i < TBS1.Count; i++)
            {
                TBS1[i].Visibility = Const_Mask == 1 ? Visibility.Visible : Visibility.Collapsed;
            }
            for (int i = 0; i < TBS2.Count; i++)
            {
                TBS2[i].Visibility = Const_Mask == 2 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty Show_Value_Property =
            DependencyProperty.Register("Show_Value", typeof(double), typeof(NSlider), new PropertyMetadata(0.0, Show_Value_Change_P));
        public double Show_Value
        {
            get => (double)GetValue(Show_Value_Property);
            set => SetValue(Show_Value_Property, value);
        }
        public static void Show_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider)d).Show_Value_Change();
        }
        public void Show_Value_Change()
        {
            // Drags take Show_Value as their starting point, not Change_Value, so the next drag
            // starts from whatever was last written here.
            PART_Track.Value = Show_Value;
        }

        public static readonly DependencyProperty Max_Value_Property =
            DependencyProperty.Register("Max_Value", typeof(int), typeof(NSlider), new PropertyMetadata(0, Max_Value_Change_P));
        public int Max_Value
        {
            get => (int)GetValue(Max_Value_Property);
            set => SetValue(Max_Value_Property, value);
        }
        public static void Max_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider)d).Max_Value_Change();
        }
        public void Max_Value_Change()
        {
            // Maximum and Minimum also set the pixels-per-step size in Thumb_MouseMove. The
            // default 0 fires no callback, so the track keeps its XAML range until a different
            // value is set.
            PART_Track.Maximum = Max_Value;
        }

        public static readonly DependencyProperty Min_Value_Property =
            DependencyProperty.Register("Min_Value", typeof(int), typeof(NSlider), new PropertyMetadata(0, Min_Value_Change_P));
        public int Min_Value
        {
            get => (int)GetValue(Min_Value_Property);
            set => SetValue(Min_Value_Property, value);
        }
        public static void Min_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider)d).Min_Value_Change();
        }
        public void Min_Value_Change()
        {
            PART_Track.Minimum = Min_Value;
        }

        public static readonly DependencyProperty GridLength1Property
            = DependencyProperty.Register("GridLength1", typeof(GridLength), typeof(NSlider),
                new PropertyMetadata(new GridLength(1, GridUnitType.Star), GridLength1_Change_P));
        public GridLength GridLength1
        {
            get => (GridLength)GetValue(GridLength1Property);
            set => SetValue(GridLength1Property, value);
        }
        public static void GridLength1_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider)d).GridLength1_Change();
        }
        public void GridLength1_Change()
        {
            // The callback fires only when the value changes, so the default star width does not
            // overwrite the column's XAML width until GridLength1 is set to something else.
            ColumnDefinition1.Width = GridLength1;
        }

        public static readonly DependencyProperty GridLength2Property
            = DependencyProperty.Register("GridLength2", typeof(GridLength), typeof(NSlider),
                new PropertyMetadata(new GridLength(35), GridLength2_Change_P));
        public GridLength GridLength2
        {
            get => (GridLength)GetValue(GridLength2Property);
            set => SetValue(GridLength2Property, value);
        }
        public static void GridLength2_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NSlider)d).GridLength2_Change();
        }
        public void GridLength2_Change()
        {
            // Same rule as GridLength1, with a default width of 35 pixels.
            ColumnDefinition2.Width = GridLength2;
        }

        /// <summary>
        /// Bubbling event raised on every drag step, including steps that give the same clamped
        /// value. Handlers read the new value from Change_Value, because the event carries only a
        /// plain RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event =
            EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>), typeof(NSlider));
        public event RoutedEventHandler Value_Change
        {
            add => AddHandler(Value_Change_Event, value);
            remove => RemoveHandler(Value_Change_Event, value);
        }

        /// <summary>
        /// Raised when the left button is released over the thumb, so hosts can act once at the end
        /// of a drag.
        /// </summary>
        public static readonly RoutedEvent Thumb_PreviewMouseLeftButtonUp_Event =
            EventManager.RegisterRoutedEvent("Thumb_PreviewMouseLeftButtonUp", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>), typeof(NSlider));
        public event RoutedEventHandler Thumb_PreviewMouseLeftButtonUp
        {
            add => AddHandler(Thumb_PreviewMouseLeftButtonUp_Event, value);
            remove => RemoveHandler(Thumb_PreviewMouseLeftButtonUp_Event, value);
        }

        //用于显示的刻度
        private string[] Marks2 = { "10", "5", "0", "-5", "-9", "-13", "-18", "-24", "-40", "OFF" };
        /// <summary>
        /// Each label array pairs index by index with the position array of the same suffix: Marks
        /// with Marks_Locals (10 and 10), Marks1 with Marks_Locals1 (9 and 9), Marks2 with
        /// Marks_Locals2 (10 and 10). The constructor indexes the position array by the label
        /// index, so a shorter position array would throw.
        /// </summary>
        private string[] Marks1 = { "dB", "0", "-10", "-20", "-30", "-40", "-50", "-60", "-90" };
        private string[] Marks = { "dB", "10", "0", "-10", "-20", "-30", "-40", "-50", "-60", "-90" };

        //刻度位置
        private int[] Marks_Locals = { -8, 2, 35, 70, 105, 122, 140, 158, 176, 190 };
        /// <summary>
        /// The first two position sets are scaled by a constant factor and shifted down by 10 in
        /// the constructor. Marks_Locals2 is used as raw top margins.
        /// </summary>
        private int[] Marks_Locals1 = { -8, 2, 40, 85, 106, 127, 150, 173, 186 };
        private int[] Marks_Locals2 = { 8, 55, 99, 145, 180, 219, 265, 300, 336, 370 };

        //用于指针数组
        public List<TextBlock> TBS = new List<TextBlock>();
        /// <summary>
        /// Keeps the labels created for each set so Const_Mask_Change can toggle them later; entry
        /// i matches entry i of the label array.
        /// </summary>
        public List<TextBlock> TBS1 = new List<TextBlock>();
        public List<TextBlock> TBS2 = new List<TextBlock>();

        public NSlider()
        {
            // Must run first, because it creates Marks_Grid, which the loops below fill.
            InitializeComponent();

            //动态添加刻度指针到轴上
            for (int i1 = 0; i1 < Marks.Length; i1++)
            {
                TextBlock mark1 = new TextBlock();
                mark1.FontSize = 17;
                //字体颜色
                mark1.Foreground = Brushes.White;
                mark1.HorizontalAlignment = HorizontalAlignment.Right;
                mark1.VerticalAlignment = VerticalAlignment.Top;
                mark1.Text = Marks[i1];
                // Example: Marks_Locals[2] = 35 gives a top margin of 1.894736842105263 × 35 + 10
                // ≈ 76.3, so the label "0" sits about 76 pixels down, right-aligned in the grid.
                mark1.Margin = new Thickness(0, 1.894736842105263 * Marks_Locals[i1] + 10, 0, 0);
                Marks_Grid.Children.Add(mark1);
                TBS.Add(mark1);
                // Set 0 starts visible and the other two start collapsed, which matches the
                // default Const_Mask of 0.
                mark1.Visibility = Visibility.Visible;
            }
            for (int i2 = 0; i2 < Marks1.Length; i2++)
            {
                TextBlock mark2 = new TextBlock();
                mark2.FontSize = 17;
                //字体颜色
                mark2.Foreground = Brushes.White;
                mark2.HorizontalAlignment = HorizontalAlignment.Right;
                mark2.VerticalAlignment = VerticalAlignment.Top;
                mark2.Text = Marks1[i2];
                mark2.Margin = new Thickness(0, 1.894736842105263 * Marks_Locals1[i2] + 10, 0, 0);
                Marks_Grid.Children.Add(mark2);
                TBS1.Add(mark2);
                mark2.Visibility = Visibility.Collapsed;
            }
            for (int i3 = 0; i3 < Marks2.Length; i3++)
            {
                TextBlock mark3 = new TextBlock();
                // The third set uses a smaller font and unscaled offsets, unlike the first two.
                mark3.FontSize = 12;
                //字体颜色
                mark3.Foreground = Brushes.White;
                mark3.HorizontalAlignment = HorizontalAlignment.Right;
                mark3.VerticalAlignment = VerticalAlignment.Top;
                mark3.Text = Marks2[i3];
                mark3.Margin = new Thickness(0, Marks_Locals2[i3], 0, 0);
                Marks_Grid.Children.Add(mark3);
                TBS2.Add(mark3);
                mark3.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Drag state: whether a drag is active, the press point and the Show_Value at the press.
        /// Each move measures from these, not from the previous move, so rounding does not build
        /// up.
        /// </summary>
        bool IS_Move = false;
        Point S_Point = new Point();
        double S_Value = 0;
        private void Thumb_MouseDown(object sender, MouseButtonEventArgs e)//左键时切换为移动状态并记录开始值
        {
            IS_Move = true;
            // Measured against Mouse_Point, the same element every later move uses, so the
            // difference stays in one coordinate frame while the thumb moves.
            S_Point = e.GetPosition(Mouse_Point);
            S_Value = Show_Value;
            // Marks the press handled so parent elements do not react to it.
            e.Handled = true;
        }
        private void Thumb_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)//左键抬起时停止移动
        {
            IS_Move = false;
            // Ends the capture taken in Thumb_MouseMove; without it S_G would keep receiving all
            // mouse input.
            S_G.ReleaseMouseCapture();
            e.Handled = true;
        }

        private void Thumb_MouseMove(object sender, MouseEventArgs e)//移动状态时处理相关数值后显示
        {
            if (IS_Move)
            {
                // Capturing on each active move keeps move events coming when the pointer leaves
                // the control during the drag.
                S_G.CaptureMouse();
                // Pixels per step: 400 less the thumb height, divided by the number of values.
                // Example: Minimum 0, Maximum 100, thumb 20 gives G = 380 / 101 ≈ 3.76.
                double G = (400 - T_Thumb.Height) / (PART_Track.Maximum - PART_Track.Minimum + 1);
                int val = 0;
                var v = e.GetPosition(Mouse_Point);
                var N_Value = v.Y - S_Point.Y;
                // The cast truncates toward zero, so a move smaller than one step gives 0.
                // Example: a 38-pixel upward move gives -38 / 3.76 ≈ -10.1, which becomes -10.
                var v1 = (int)(N_Value / G);
                // Negated because screen Y grows downward, so dragging up raises the value. With
                // S_Value 50, the example gives 50 + 10 = 60. A fractional Show_Value is truncated
                // first.
                val = (-1 * v1 + (int)S_Value);
                // Clamps against the dependency properties, not the track range. The two match
                // only once Min_Value and Max_Value have been set away from their defaults.
                if (val > Max_Value) val = Max_Value;
                if (val < Min_Value) val = Min_Value;
                // The new value is handed to the host through Change_Value and the event below.
                // Show_Value and the track are left unchanged.
                Change_Value = val;
                var ROUTE = new RoutedEventArgs(Value_Change_Event, this);
                RaiseEvent(ROUTE);
            }
        }

        private void T_Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var ROUTE = new RoutedEventArgs(Thumb_PreviewMouseLeftButtonUp_Event, this);
            RaiseEvent(ROUTE);
        }
    }
}
