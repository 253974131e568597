/*
 * Shows a segmented meter of boxes in StackPanel_BOXS, lighting Light_Value of them from the last
 * box backward in lime, yellow or red bands. Max_Value sets how many boxes exist: the constructor
 * builds that many, and a change rebuilds them. The other four properties all end in
 * Color_Value_chan, which repaints every box. Both rebuild and repaint are queued with
 * Dispatcher.BeginInvoke, so they run later in queue order, and a rebuild leaves all boxes gray
 * until a later repaint.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// Meter_Ctrl_BOX.xaml 的互動邏輯
    /// </summary>
    public partial class Meter_Ctrl_BOX : UserControl
    {
        public int Max_Value
        {
            get { return (int)GetValue(Max_ValueProperty); }
            set { SetValue(Max_ValueProperty, value); }
        }

        public static readonly DependencyProperty Max_ValueProperty =
            DependencyProperty.Register("Max_Value", typeof(int), typeof(Meter_Ctrl_BOX), new PropertyMetadata(24, new PropertyChangedCallback(Max_Value_change)));

        public static void Max_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_Ctrl_BOX item = (Meter_Ctrl_BOX)d;
            item.Max_Value_chan();
        }

        public void Max_Value_chan()
        {
            // Queued rather than run now; a repaint queued after this one sees the new boxes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Clears both the list and the panel so they keep the same boxes in the same
                // order.
                Borders.Clear();
                StackPanel_BOXS.Children.Clear();
                for (int a = 0; a < Max_Value; a++)
                {
                    Border ABorder = new Border()
                    {
                        Background = Brushes.Gray,
                        BorderBrush = Brushes.Black,
                        BorderThickness = new Thickness(2),
                        Width = 20,
                        Height = 10
                    };
                    StackPanel_BOXS.Children.Add(ABorder);
                    Borders.Add(ABorder);
                }
            }));
        }

        public int Lime_Color_Value
        {
            get { return (int)GetValue(Lime_Color_ValueProperty); }
            set { SetValue(Lime_Color_ValueProperty, value); }
        }

        public static readonly DependencyProperty Lime_Color_ValueProperty =
            DependencyProperty.Register("Lime_Color_Value", typeof(int), typeof(Meter_Ctrl_BOX), new PropertyMetadata(19, new PropertyChangedCallback(Lime_Color_Value_change)));

        public static void Lime_Color_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_Ctrl_BOX item = (Meter_Ctrl_BOX)d;
            item.Lime_Color_Value_chan();
        }

        public void Lime_Color_Value_chan()
        {
            Color_Value_chan();
        }

        public int Yellow_Color_Value
        {
            get { return (int)GetValue(Yellow_Color_ValueProperty); }
            set { SetValue(Yellow_Color_ValueProperty, value); }
        }

        public static readonly DependencyProperty Yellow_Color_ValueProperty =
            DependencyProperty.Register("Yellow_Color_Value", typeof(int), typeof(Meter_Ctrl_BOX), new PropertyMetadata(22, new PropertyChangedCallback(Yellow_Color_Value_change)));

        public static void Yellow_Color_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_Ctrl_BOX item = (Meter_Ctrl_BOX)d;
            item.Yellow_Color_Value_chan();
        }

        public void Yellow_Color_Value_chan()
        {
            Color_Value_chan();
        }

        public int Color_Value
        {
            get { return (int)GetValue(Color_ValueProperty); }
            set { SetValue(Color_ValueProperty, value); }
        }

        public static readonly DependencyProperty Color_ValueProperty =
            DependencyProperty.Register("Color_Value", typeof(int), typeof(Meter_Ctrl_BOX), new PropertyMetadata(0, new PropertyChangedCallback(Color_Value_change)));

        public static void Color_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_Ctrl_BOX item = (Meter_Ctrl_BOX)d;
            item.Color_Value_chan();
        }

        public void Color_Value_chan()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                for (int a = 0; a < Borders.Count; a++)
                {
                    // a counts from the last box, so a = 0 paints the final entry of Borders.
                    int CT = Borders.Count - a - 1;
                    // Light_Value 5 lights a = 0 to 4; zero or a negative value lights none.
                    if (a < Light_Value)
                    {
                        // Any nonzero Color_Value paints every lit box red, ignoring the bands.
                        if (Color_Value == 0)
                        {
                            // With the defaults 19 and 22, a = 0 to 19 is lime (20 boxes), 20 to
                            // 22 is yellow (3), and 23 is red. Both thresholds are inclusive.
                            if (a <= Lime_Color_Value)
                            {
                                Borders[CT].Background = Block_Brushes[0];
                            }
                            else if (a <= Yellow_Color_Value)
                            {
                                Borders[CT].Background = Block_Brushes[1];
                            }
                            else
                            {
                                Borders[CT].Background = Block_Brushes[2];
                            }
                        }
                        else
                        {
                            Borders[CT].Background = Block_Brushes[2];
                        }
                    }
                    else
                    {
                        // Unlit boxes go back to gray, so a smaller Light_Value darkens boxes left
                        // lit from before.
                        Borders[CT].Background = Brushes.Gray;
                    }
                }
            }));
        }

        public int Light_Value
        {
            get { return (int)GetValue(Light_ValueProperty); }
            set { SetValue(Light_ValueProperty, value); }
        }

        public static readonly DependencyProperty Light_ValueProperty =
            DependencyProperty.Register("Light_Value", typeof(int), typeof(Meter_Ctrl_BOX), new PropertyMetadata(0, new PropertyChangedCallback(Light_Value_change)));

        public static void Light_Value_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_Ctrl_BOX item = (Meter_Ctrl_BOX)d;
            item.Light_Value_chan();
        }

        public void Light_Value_chan()
        {
            Color_Value_chan();
        }

        /// <summary>
        /// Band colors, indexed by Color_Value_chan as 0 lime, 1 yellow and 2 red.
        /// </summary>
        Brush[] Block_Brushes = new Brush[]
        {
            Brushes.Lime,Brushes.Yellow,Brushes.Red
        };
        /// <summary>
        /// Shared by the rebuild and repaint code; its order matches the panel's children.
        /// </summary>
        public List<Border> Borders = new List<Border>();
        public Meter_Ctrl_BOX()
        {
            InitializeComponent();
            // Reads Max_Value, which is 24 unless already set. If it was set earlier, the queued
            // rebuild runs after this constructor and clears these boxes first, so the final count
            // matches Max_Value.
            for (int a = 0; a < Max_Value; a++)
            {
                Border ABorder = new Border()
                {
                    Background = Brushes.Gray,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(2),
                    Width = 20,
                    Height = 10
                };
                StackPanel_BOXS.Children.Add(ABorder);
                Borders.Add(ABorder);
            }
        }
    }
}
