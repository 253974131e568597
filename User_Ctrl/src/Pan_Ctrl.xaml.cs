/*
 * Shows a horizontal bar of segments centred on a red middle segment, used to display and pick a
 * signed offset. Setting Show_Value lights the segments between the centre and that offset in lime
 * and greys the rest. Input runs separately: while a mouse button is held, moving over a segment
 * writes its signed offset to Send_Value and raises Value_Change. Picking a value does not
 * recolour the bar; the host must set Show_Value for that.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// Pan_Ctrl.xaml 的互動邏輯
    /// </summary>
    public partial class Pan_Ctrl : UserControl
    {
        List<Border> LBS = new List<Border>();
        int Center_Num = 0;
        /// <summary>
        /// 33 segments give Center_Num 16 and tags -16 to 16. With an even count such as 32,
        /// Center_Num would be 15 and the tags would run -15 to 16.
        /// </summary>
        double LBS_Count = 33;

        public Pan_Ctrl()
        {
            InitializeComponent();
            // Splits 100 units across all segments, about 3.03 each.
            double Width_N = 100 / LBS_Count;
            Center_Num = ((int)LBS_Count - 1) / 2;
            for (int i = 0; i < LBS_Count; i++)
            {
                // Tag holds the signed offset from the centre, which is what Send_Value reports.
                // Only the centre starts red.
                Border BD = new Border() { Width = Width_N, Height = 8, BorderThickness = new Thickness(1, 1, 1, 1), BorderBrush = Brushes.Black, Background = i == Center_Num ? Brushes.Red : Brushes.Gray, Tag = i - Center_Num };
                LBS.Add(BD);
                Pan_SP.Children.Add(BD);
            }
        }

        /// <summary>
        /// Set from pointer input and independent of Show_Value.
        /// </summary>
        public static readonly DependencyProperty Send_Property = DependencyProperty.Register("Send_Value", typeof(int), typeof(Pan_Ctrl), new PropertyMetadata(0));
        public int Send_Value
        {
            get { return (int)GetValue(Send_Property); }
            set { SetValue(Send_Property, value); }
        }

        public static readonly DependencyProperty Show_Value_Property = DependencyProperty.Register("Show_Value", typeof(int), typeof(Pan_Ctrl), new PropertyMetadata(0, new PropertyChangedCallback(Show_Value_Change_P)));
        public int Show_Value
        {
            get { return (int)GetValue(Show_Value_Property); }
            set { SetValue(Show_Value_Property, value); }
        }

        public static void Show_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Pan_Ctrl)d).Show_Value_Change();
        }
        /// <summary>
        /// The centre segment is never recoloured and stays red. A positive value lights indices
        /// Center_Num+1 through Center_Num+Show_Value; Show_Value 3 lights 17 to 19. Values beyond
        /// ±16 light the whole side, and indexing stays in range because every loop runs over the
        /// segment count.
        /// </summary>
        public void Show_Value_Change()
        {
            if (Show_Value == 0)
            {
                for (int i = 0; i < LBS_Count; i++)
                {
                    if (i != Center_Num) { LBS[i].Background = Brushes.Gray; }
                }
            }
            else if (Show_Value > 0)
            {
                for (int i = 0; i < LBS_Count; i++)
                {
                    if (i != Center_Num)
                    {
                        if ((i < Center_Num) || (i > Center_Num + Show_Value))
                        {
                            LBS[i].Background = Brushes.Gray;
                        }
                        else
                        {
                            LBS[i].Background = Brushes.Lime;
                        }
                    }
                }
            }
            else if (Show_Value < 0)
            {
                // Mirror of the positive case: Show_Value -3 lights indices 13 to 15. The loop
                // direction has no effect on the result.
                for (int i = (int)LBS_Count - 1; i > -1; i--)
                {
                    if (i != Center_Num)
                    {
                        if ((i > Center_Num) || (i < Center_Num + Show_Value))
                        {
                            LBS[i].Background = Brushes.Gray;
                        }
                        else
                        {
                            LBS[i].Background = Brushes.Lime;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Set on button down and cleared on button up or when leaving the grid. While it is set,
        /// each move over a segment reports that segment's tag.
        /// </summary>
        bool Is_Get_Mouse = false;
        private void Get_Mouse(object sender, MouseButtonEventArgs e)
        {
            Is_Get_Mouse = true;
        }
        private void Lost_Mouse(object sender, MouseButtonEventArgs e)
        {
            Is_Get_Mouse = false;
        }
        private void Get_Mouse_Value(object sender, MouseEventArgs e)
        {
            if (!Is_Get_Mouse) return;
            foreach (Border Bder in LBS)
            {
                // Only the first segment under the pointer counts, and the event fires on every
                // move, even if the tag equals the previous Send_Value.
                if (Bder.IsMouseOver)
                {
                    Send_Value = (int)Bder.Tag;
                    RoutedEventArgs args = new RoutedEventArgs(Value_Change_Event, this);
                    this.RaiseEvent(args);
                    break;
                }
            }
        }

        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent("Value_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(Pan_Ctrl));

        public event RoutedEventHandler Value_Change
        {
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }

        private void Pan_Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Is_Get_Mouse = false;
        }
    }
}
