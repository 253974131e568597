/*
 * A button whose background blinks between lime and a grey gradient while Is_Flicker is true.
 * Setting the property starts or stops a 500 ms System.Timers.Timer. Each tick marshals to the UI
 * thread through the Dispatcher and toggles Flicker_Color to pick the next brush.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
namespace User_Ctrl
{
    public class Flicker_Btn : Button
    {
        public static readonly DependencyProperty Is_FlickerProperty =
            DependencyProperty.Register("Is_Flicker", typeof(bool), typeof(Flicker_Btn), new PropertyMetadata(false, Is_Flicker_change));
        public bool Is_Flicker { get { return (bool)GetValue(Is_FlickerProperty); } set { SetValue(Is_FlickerProperty, value); } }
        public static void Is_Flicker_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Flicker_Btn Temp_FlickerBtn = (Flicker_Btn)d;
            Temp_FlickerBtn.Is_Flicker_chan();
        }
        /// <summary>
        /// Elapsed fires on a thread-pool thread, which is why Flicker posts the change through
        /// Dispatcher.BeginInvoke instead of setting Background directly.
        /// </summary>
        System.Timers.Timer Flicker_Timer = new System.Timers.Timer(500);
        /// <summary>
        /// True means the next tick paints lime.
        /// </summary>
        bool Flicker_Color = true;
        public Flicker_Btn()
        {
            Flicker_Timer.Elapsed += new ElapsedEventHandler(Flicker);
        }
        public void Flicker(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Flicker_Color)
                {
                    this.Background = Brushes.Lime;
                    Flicker_Color = false;
                }
                else
                {
                    this.Background = DB;
                    Flicker_Color = true;
                }
            }), null);
        }
        public void Is_Flicker_chan()
        {
            if (Is_Flicker)
            {
                // Reset so each blinking run starts with lime.
                Flicker_Color = true;
                Flicker_Timer.Start();
            }
            else
            {
                Flicker_Color = true;
                Flicker_Timer.Stop();
                // Restores the resting gradient, so stopping during the lime phase does not leave
                // the button lime.
                this.Background = DB;
            }
        }

        /// <summary>
        /// Vertical gradient from a lighter grey at the top to a darker grey from the middle down.
        /// It is static, so all instances share one brush.
        /// </summary>
        static List<GradientStop> LGS = new List<GradientStop>() {
                new GradientStop(Color.FromArgb(255, 105, 105, 105), 0.0),
                new GradientStop(Color.FromArgb(255, 79, 79, 79), 0.50),
                new GradientStop(Color.FromArgb(255, 79, 79, 79), 0.75),
                new GradientStop(Color.FromArgb(255, 79, 79, 79), 1.00)
        };//Linear
        static GradientStopCollection GSC = new GradientStopCollection(LGS);
        static Brush DB = new LinearGradientBrush(GSC, new Point(0, 0), new Point(0, 1));
    }
}
