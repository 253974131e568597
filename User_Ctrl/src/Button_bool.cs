/*
 * A button that reports a click as a toggle request and paints itself from a pressed flag set from
 * outside, with optional flashing. When Is_Press_Enable is true, a click sets Send_Bool to the
 * opposite of Is_Press and raises Click_Change. Is_Press changes only when assigned, which raises
 * Is_Press_Change and repaints. One static one-second timer drives every instance: each tick
 * queues a Flicker repaint per button, then flips the shared phase once, so all flashing buttons
 * alternate between Press_Color and No_Press_Color together.
 */
namespace User_Ctrl
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Timers;
    /// <summary>
    /// 按键控件
    /// </summary>
    public class Button_bool : Button
    {
        #region 构造函数
        /// <summary>
        /// Every instance subscribes to the same static timer, and the first instance built starts
        /// it.
        /// </summary>
        public Button_bool()
        {
            this.Click += Btn_Click;//增加按键事件
            Flicker_Timer.Elapsed += Flicker;//增加闪烁器的方法
            // The phase toggle is kept as the last handler so it runs once per tick, after every button.
            Flicker_Timer.Elapsed -= Toggle_Flicker_Color;
            Flicker_Timer.Elapsed += Toggle_Flicker_Color;
            if (!Flicker_Timer.Enabled)Flicker_Timer.Start();
        }
        #endregion
        #region 构造成员
        /// <summary>
        /// Runs on a timer thread, so the repaint is queued to the button's dispatcher. FC captures
        /// the phase first, because Toggle_Flicker_Color flips it before the queued action runs.
        /// </summary>
        public void Flicker(object sender, ElapsedEventArgs e)
        {
            bool FC = Flicker_Color;
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Is_Flicker is read inside the action, on the UI thread that owns the property. A
                // button that is not flashing is left unchanged.
                if (Is_Flicker)
                {
                    if (FC)
                    {
                        this.Background = Press_Color;
                    }
                    else
                    {
                        this.Background = No_Press_Color;
                    }
                }
            }));
            // The phase is shared by all buttons and toggled once per tick, so flashing buttons stay in step.
        }
        private static void Toggle_Flicker_Color(object sender, ElapsedEventArgs e)
        {
            Flicker_Color = !Flicker_Color;
        }
        /// <summary>
        /// 是否开始闪动
        /// </summary>
        public bool Is_Flicker
        {
            get { return (bool)GetValue(Is_FlickerProperty); }
            set { SetValue(Is_FlickerProperty, value); }
        }
        public static readonly DependencyProperty Is_FlickerProperty =
              DependencyProperty.Register("Is_Flicker",
              typeof(bool),
              typeof(Button_bool),
              new PropertyMetadata(false,new PropertyChangedCallback(Is_Flicker_change)));
        public static void Is_Flicker_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button_bool db = (Button_bool)d;
            db.Is_Flicker_chan();
        }
        public void Is_Flicker_chan()
        {
            // Restarts the shared timer and resets the phase to true. Turning flashing on or off
            // for any button therefore restarts the cycle for all of them, and the next tick, a
            // full second later, shows Press_Color.
            Flicker_Timer.Stop();
            Flicker_Color = true;
            Flicker_Timer.Start();
            //按键释放关闭
            if (!Is_Flicker)
            {
                // When flashing stops, this restores the steady background from Is_Press. The text
                // colour here is black when pressed and white otherwise.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.Background = Is_Press == true ? Press_Color : No_Press_Color;
                    this.Foreground = Is_Press == true ? Brushes.Black : Brushes.White;
                }));
            }
        }
        /// <summary>
        /// 是否使能按键
        /// </summary>
        public bool Is_Press_Enable
        {
            get { return (bool)GetValue(Is_Press_Enable_Property); }
            set { SetValue(Is_Press_Enable_Property, value); }
        }
        /// <summary>
        /// Defaults to true. When false, Btn_Click ignores the click entirely.
        /// </summary>
        public static readonly DependencyProperty Is_Press_Enable_Property =
              DependencyProperty.Register("Is_Press_Enable",
              typeof(bool),
              typeof(Button_bool),
              new PropertyMetadata(true));

        /// <summary>
        /// 是否发送按键信息
        /// </summary>
        public bool Send_Bool
        {
            get { return (bool)GetValue(Send_BoolProperty); }
            set { SetValue(Send_BoolProperty, value); }
        }
        /// <summary>
        /// Btn_Click writes the requested new state here, the opposite of Is_Press.
        /// </summary>
        public static readonly DependencyProperty Send_BoolProperty =
              DependencyProperty.Register("Send_Bool",
              typeof(bool),
              typeof(Button_bool),
              new PropertyMetadata(false));

        /// <summary>
        /// 是否激活按键
        /// </summary>
        public bool Is_Press
        {
            get { return (bool)GetValue(Is_PressProperty); }
            set { SetValue(Is_PressProperty, value); }
        }
        public static readonly DependencyProperty Is_PressProperty =
              DependencyProperty.Register("Is_Press",
              typeof(bool),
              typeof(Button_bool),
              new PropertyMetadata(false, new PropertyChangedCallback(Is_Press_change)));
        /// <summary>
        /// Press_Color, Press_Text_Color and NO_Press_Text_Color also register this callback, so
        /// changing any of them repaints and raises Is_Press_Change as well.
        /// </summary>
        public static void Is_Press_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button_bool db = (Button_bool)d;
            db.Is_Press_chan();
        }
        public void Is_Press_chan()
        {
            // The routed event is raised synchronously, before the queued repaint runs.
            RoutedEventArgs args = new RoutedEventArgs(Is_Press_Change_Event, this);
            RaiseEvent(args);
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.Background = Is_Press == true ? Press_Color : No_Press_Color;
                this.Foreground = Is_Press == true ? Press_Text_Color : NO_Press_Text_Color;
            }));
        }

        /// <summary>
        /// 按压后的颜色
        /// </summary>
        public Brush Press_Color
        {
            get { return (Brush)GetValue(Press_Color_Property); }
            set { SetValue(Press_Color_Property, value); }
        }
        public static readonly DependencyProperty Press_Color_Property =
              DependencyProperty.Register("Press_Color",
              typeof(Brush),
              typeof(Button_bool),
              new PropertyMetadata(Brushes.Lime,new PropertyChangedCallback(Is_Press_change)));

        /// <summary>
        /// 按压后的文字颜色
        /// </summary>
        public Brush Press_Text_Color
        {
            get { return (Brush)GetValue(Press_Text_Color_Property); }
            set { SetValue(Press_Text_Color_Property, value); }
        }
        public static readonly DependencyProperty Press_Text_Color_Property =
              DependencyProperty.Register("Press_Text_Color",
              typeof(Brush),
              typeof(Button_bool),
              new PropertyMetadata(Brushes.Black,new PropertyChangedCallback(Is_Press_change)));
        
        /// <summary>
        /// 未按压时的文字颜色
        /// </summary>
        public Brush NO_Press_Text_Color
        {
            get { return (Brush)GetValue(NO_Press_Text_Color_Property); }
            set { SetValue(NO_Press_Text_Color_Property, value); }
        }
        public static readonly DependencyProperty NO_Press_Text_Color_Property =
              DependencyProperty.Register("NO_Press_Text_Color",
              typeof(Brush),
              typeof(Button_bool),
              new PropertyMetadata(Brushes.White,new PropertyChangedCallback(Is_Press_change)));

        /// <summary>
        /// 闪动定时器
        /// </summary>
        private static System.Timers.Timer Flicker_Timer = new System.Timers.Timer(1000);
        /// <summary>
        /// Shared phase: true shows Press_Color on the next Flicker, and false shows
        /// No_Press_Color. With the 1000 ms timer, each colour holds for one second.
        /// </summary>
        private static bool Flicker_Color = true;
        /// <summary>
        /// 未按压时的颜色
        /// </summary>
        public Brush No_Press_Color
        {
            get { return (Brush)GetValue(No_Press_Color_Property); }
            set { SetValue(No_Press_Color_Property, value); }
        }
        /// <summary>
        /// Static initializers run in textual order, so LGS, GSC and DB must stay above
        /// No_Press_Color_Property, or its default would be registered as null.
        /// </summary>
        private static List<GradientStop> LGS = new List<GradientStop>()
        {
                new GradientStop(Color.FromArgb(255,243,243,243),0.0),
                new GradientStop(Color.FromArgb(255,124,145,176),0.0),
                new GradientStop(Color.FromArgb(255,118,135,143),0.0),
                new GradientStop(Color.FromArgb(255,70,70,70),1.0),
                new GradientStop(Color.FromArgb(255,50,57,60),0.0),
                new GradientStop(Color.FromArgb(255,84,85,85),0.414)
        };
        private static GradientStopCollection GSC = new GradientStopCollection(LGS);
        /// <summary>
        /// A vertical gradient from the top (0,0) to the bottom (0,1), built once and shared by
        /// every button as its default.
        /// </summary>
        private static Brush DB = new LinearGradientBrush(GSC, new Point(0, 0), new Point(0, 1));
        /// <summary>
        /// Has no change callback, so setting No_Press_Color repaints nothing until Is_Press
        /// changes or flashing next sets Background.
        /// </summary>
        public static readonly DependencyProperty No_Press_Color_Property =
              DependencyProperty.Register("No_Press_Color",
              typeof(Brush),
              typeof(Button_bool),
              new PropertyMetadata(DB));
        #endregion
        #region 事件
        public event RoutedEventHandler Click_Change
        {
            //注册按键事件
            add { AddHandler(BBClickEvent, value); }
            remove { RemoveHandler(BBClickEvent, value); }
        }
        /// <summary>
        /// Bubbles, so containers can handle clicks from any of their buttons.
        /// </summary>
        public static readonly RoutedEvent BBClickEvent = EventManager.RegisterRoutedEvent("Click_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(Button_bool));
        /// <summary>
        /// 是否激活变化事件
        /// </summary>
        public event RoutedEventHandler Is_Press_Change
        {
            add { AddHandler(Is_Press_Change_Event, value); }
            remove { RemoveHandler(Is_Press_Change_Event, value); }
        }
        public static readonly RoutedEvent Is_Press_Change_Event = EventManager.RegisterRoutedEvent("Is_Press_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(Button_bool));
        #endregion

        /// <summary>
        /// Leaves Is_Press unchanged. It only records the requested state in Send_Bool and raises
        /// Click_Change, so the actual state changes when Is_Press is set.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (!Is_Press_Enable) return;
            this.Send_Bool = !Is_Press;
            //触发按键点击事件
            RoutedEventArgs args = new RoutedEventArgs(BBClickEvent, this);
            RaiseEvent(args);
        }
    }
}
