/*
 * A WPF channel-strip fader control that mirrors device state onto its child widgets and turns
 * user actions into one bubbling routed event. Incoming values such as gain, pan, meters, mute,
 * solo, selection, name and color arrive through dependency properties, and their change callbacks
 * copy each value onto a child control. Outgoing values are written to the Send_Gain_Num or
 * Send_PAN_Num properties first, and then Value_Change is raised with a Change_Type tag, so a
 * handler reads the new value from the source control. Mute and solo clicks first check the
 * Channel_Page_ViewModel held in DataContext. When that check rejects the click, the button is
 * reset to the bound Is_Mute or Is_Solo state and no event is raised. A 500 ms timer blinks the
 * selection background while IS_Flicker is true, and each tick is moved onto the UI thread through
 * the Dispatcher.
 */
using Dm48.Bean;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// FaderUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FaderUserControl : UserControl
    {
        public FaderUserControl()
        {
            // This must run before the loop, because Marks_Grid and the other named children are
            // created by the XAML load.
            InitializeComponent();

            // Builds one right-aligned scale label per Marks_Str entry, so the count of 12 must
            // match that array. Labels are 23.314 px apart, which is six meter steps of 3.8857 px,
            // starting 15.543 px (four steps) down. The first label is lifted 9.543 px and the
            // last 3 px. Example: i=0 gives a top margin of 6.0, i=1 gives 38.857, and i=11 gives
            // 256.457 + 15.543 - 3 = 269.0.
            for (int i = 0; i < 12; i++)
            {
                TextBlock C_TB = new TextBlock()
                {
                    Foreground = Brushes.White,
                    FontSize = 9,
                    Height = 12,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                };
                C_TB.Text = Marks_Str[i];
                C_TB.Margin = new Thickness(0, 23.314285714285713 * i + 15.542857142857143 - (i == 11 ? 3 : 0) - (i == 0 ? 9.542857142857143 : 0), 0, 0);
                Marks_Grid.Children.Add(C_TB);
            }

            // Vertical gray gradient: lighter at the top, darkening to a flat tone from halfway
            // down to the bottom.
            var stops = new List<GradientStop>
            {
                new GradientStop(Color.FromArgb(255, 105, 105, 105), 0),
                new GradientStop(Color.FromArgb(255, 079, 079, 079), 0.5),
                new GradientStop(Color.FromArgb(255, 079, 079, 079), 0.75),
                new GradientStop(Color.FromArgb(255, 079, 079, 079), 1)
            };
            var collection = new GradientStopCollection(stops);
            O_Brush = new LinearGradientBrush(collection, new Point(0, 0), new Point(0, 1));

            // Elapsed fires on a thread-pool thread, which is why Flicker_Event posts its UI work
            // through the Dispatcher. The handler is attached once here, so the timer can be
            // started and stopped repeatedly without adding duplicate handlers.
            Flicker.Elapsed += Flicker_Event;
        }
        #region 依赖属性

        #region 

        /// <summary>
        /// Single bubbling event for every user-initiated change. Each raise uses
        /// FaderUserControl_RoutedEventArgs, and listeners tell GAIN, PAN, MUTE, SOLO, SELECT,
        /// Step_UP and Step_Down apart by Change_Type.
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent("Value_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(FaderUserControl));
        #endregion

        #region 

        /// <summary>
        /// Raised with plain RoutedEventArgs when the select button is double-clicked; it carries
        /// no new name, so listeners supply it themselves.
        /// </summary>
        public event RoutedEventHandler Channel_Name_Change_Act
        {
            add { this.AddHandler(Channel_Name_Change_Event, value); }
            remove { this.RemoveHandler(Channel_Name_Change_Event, value); }
        }
        public static readonly RoutedEvent Channel_Name_Change_Event = EventManager.RegisterRoutedEvent("Channel_Name_Change_Act", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(FaderUserControl));
        #endregion

        /// <summary>
        /// True starts the blink timer and false stops it. Is_Select_Change also forces this to
        /// false when the strip is deselected.
        /// </summary>
        public bool IS_Flicker
        {
            set { SetValue(IS_Flicker_Property, value); }
            get { return (bool)GetValue(IS_Flicker_Property); }
        }
        public static readonly DependencyProperty IS_Flicker_Property =
            DependencyProperty.Register("IS_Flicker", typeof(bool), typeof(FaderUserControl), new PropertyMetadata(false, IS_Flicker_Change_P));
        public static void IS_Flicker_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).IS_Flicker_Num_Change();
        }
        /// <summary>
        /// Color_Marks is cleared on start, so the first tick paints the unselected brush and the
        /// next paints the selected one. On stop, the background is set from Is_Select so the blink
        /// cannot leave the strip showing the wrong state.
        /// </summary>
        public void IS_Flicker_Num_Change()
        {
            if (IS_Flicker)
            {
                Color_Marks = false;
                Flicker.Start();
            }
            else
            {
                Flicker.Stop();
                Color_Marks = false;
                if (Is_Select)
                {
                    Select_Background.Background = Select_Brush;
                }
                else
                {
                    Select_Background.Background = UNSelect_Brush;
                }
            }
        }

        public bool Mute_BTN_IS_Flicker
        {
            set { SetValue(Mute_BTN_IS_FlickerProperty, value); }
            get { return (bool)GetValue(Mute_BTN_IS_FlickerProperty); }
        }
        public static readonly DependencyProperty Mute_BTN_IS_FlickerProperty =
            DependencyProperty.Register("Mute_BTN_IS_Flicker", typeof(bool), typeof(FaderUserControl), new PropertyMetadata(false, Mute_BTN_IS_Flicker_Change_P));
        public static void Mute_BTN_IS_Flicker_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Mute_BTN_IS_Flicker_Num_Change();
        }
        /// <summary>
        /// Only forwards the flag; the blinking of the mute button itself is handled inside
        /// Mute_Btn.
        /// </summary>
        public void Mute_BTN_IS_Flicker_Num_Change()
        {
            Mute_Btn.Is_Flicker = Mute_BTN_IS_Flicker;
        }






        public Visibility Solo_Visibility
        {
            set { SetValue(Solo_Visibility_Property, value); }
            get { return (Visibility)GetValue(Solo_Visibility_Property); }
        }
        public static readonly DependencyProperty Solo_Visibility_Property =
            DependencyProperty.Register("Solo_Visibility", typeof(Visibility), typeof(FaderUserControl), new PropertyMetadata(Visibility.Visible, Solo_Visibility_Change_P));
        public static void Solo_Visibility_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Solo_Visibility_Change();
        }
        public void Solo_Visibility_Change()
        {
            // Visibility is copied directly, so Collapsed and Hidden behave as they would on
            // Solo_Btn itself.
            Solo_Btn.Visibility = Solo_Visibility;
        }

        public Visibility Mute_Visibility
        {
            set { SetValue(Mute_Visibility_Property, value); }
            get { return (Visibility)GetValue(Mute_Visibility_Property); }
        }
        public static readonly DependencyProperty Mute_Visibility_Property =
            DependencyProperty.Register("Mute_Visibility", typeof(Visibility), typeof(FaderUserControl), new PropertyMetadata(Visibility.Visible, Mute_Visibility_Change_P));
        public static void Mute_Visibility_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Mute_Visibility_Change();
        }
        public void Mute_Visibility_Change()
        {
            // Same pattern as the solo button; hiding the button does not change Is_Mute.
            Mute_Btn.Visibility = Mute_Visibility;
        }




        /// <summary>
        /// Display-only pan value pushed from outside. Setting it updates PAN_Ctrl but never raises
        /// Value_Change; only PAN_Change does.
        /// </summary>
        public int Show_PAN_Num
        {
            set { SetValue(Show_PAN_Num_Property, value); }
            get { return (int)GetValue(Show_PAN_Num_Property); }
        }
        public static readonly DependencyProperty Show_PAN_Num_Property =
            DependencyProperty.Register("Show_PAN_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata(0, Show_PAN_Num_Change_P));
        public static void Show_PAN_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Show_PAN_Num_Change();
        }
        public void Show_PAN_Num_Change()
        {
            PAN_Ctrl.Show_Value = Show_PAN_Num;
        }
        public const string PAN = "PAN";

        /// <summary>
        /// Outgoing pan value, with no change callback. PAN_Change fills it immediately before
        /// raising the PAN event, and listeners read it from the event source.
        /// </summary>
        public int Send_PAN_Num
        {
            set { SetValue(Send_PAN_Num_Property, value); }
            get { return (int)GetValue(Send_PAN_Num_Property); }
        }
        public static readonly DependencyProperty Send_PAN_Num_Property =
            DependencyProperty.Register("Send_PAN_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata());
        /// <summary>
        /// The default of -1 means "no gain received yet". Default values do not fire the callback,
        /// so the first real index set from outside is what first fills the slider and text.
        /// </summary>
        public int Show_Gain_Num
        {
            set { SetValue(Show_Gain_Num_Property, value); }
            get { return (int)GetValue(Show_Gain_Num_Property); }
        }
        public static readonly DependencyProperty Show_Gain_Num_Property =
            DependencyProperty.Register("Show_Gain_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata(-1, Show_Gain_Num_Change_P));
        public static void Show_Gain_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Show_Gain_Num_Change();
        }
        public void Show_Gain_Num_Change()
        {
            // One gain index drives three views: the slider, the up/down box and the text box,
            // which shows the matching Channel_Gain_STR entry. The index must be a valid position
            // in that array.
            bar.Show_Value = (double)Show_Gain_Num;
            TBUD.Show_Num = Show_Gain_Num;

            Gain_TB.Text = Const_P.Channel_Gain_STR[Show_Gain_Num];
        }

        public System.Windows.Media.Brush Show_Gain_Num_Color
        {
            set { SetValue(Show_Gain_Num_ColorProperty, value); }
            get { return (Brush)GetValue(Show_Gain_Num_ColorProperty); }
        }
        public static readonly DependencyProperty Show_Gain_Num_ColorProperty =
            DependencyProperty.Register("Show_Gain_Num_Color", typeof(Brush), typeof(FaderUserControl), new PropertyMetadata(Brushes.Black, Show_Gain_Num_Color_Change_P));
        public static void Show_Gain_Num_Color_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Show_Gain_Num_Color_Change();
        }
        /// <summary>
        /// Only the text color changes; the slider and up/down box are not affected.
        /// </summary>
        public void Show_Gain_Num_Color_Change()
        {
            Gain_TB.Foreground = Show_Gain_Num_Color;
        }
        public const string GAIN = "GAIN";

        /// <summary>
        /// Outgoing gain index, with no change callback. It is set by the slider, the up/down box
        /// or the typed text just before a GAIN event is raised.
        /// </summary>
        public int Send_Gain_Num
        {
            set { SetValue(Send_Gain_Num_Property, value); }
            get { return (int)GetValue(Send_Gain_Num_Property); }
        }
        public static readonly DependencyProperty Send_Gain_Num_Property =
            DependencyProperty.Register("Send_Gain_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata());
        public int Show_Meter_Num
        {
            set { SetValue(Show_Meter_Num_Property, value); }
            get { return (int)GetValue(Show_Meter_Num_Property); }
        }
        public static readonly DependencyProperty Show_Meter_Num_Property =
            DependencyProperty.Register("Show_Meter_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata(0, Show_Meter_Num_Change_P));
        public static void Show_Meter_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Show_Meter_Num_Change();
        }
        public void Show_Meter_Num_Change()
        {
            // Each meter step adds 3.8857 px, and any nonzero level adds 2 px so it stays visible.
            // Example: 10 gives 38.857 + 2 = 40.857 px, and 0 gives exactly 0.
            Show_Border.Height = 3.8857142857142857 * Show_Meter_Num + (Show_Meter_Num == 0 ? 0 : 2);
        }
        public int Show_Meter_Num1
        {
            set { SetValue(Show_Meter_Num1_Property, value); }
            get { return (int)GetValue(Show_Meter_Num1_Property); }
        }
        public static readonly DependencyProperty Show_Meter_Num1_Property =
            DependencyProperty.Register("Show_Meter_Num1", typeof(int), typeof(FaderUserControl), new PropertyMetadata(0, Show_Meter_Num1_Change_P));
        public static void Show_Meter_Num1_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Show_Meter_Num1_Change();
        }
        public void Show_Meter_Num1_Change()
        {
            // Second meter bar, with the same scale and 2 px offset as Show_Border.
            Show_Border1.Height = 3.8857142857142857 * Show_Meter_Num1 + (Show_Meter_Num1 == 0 ? 0 : 2);
        }


        public int Show_GRMeter_Num
        {
            set { SetValue(Show_GRMeter_Num_Property, value); }
            get { return (int)GetValue(Show_GRMeter_Num_Property); }
        }
        public static readonly DependencyProperty Show_GRMeter_Num_Property =
            DependencyProperty.Register("Show_GRMeter_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata(0, Show_GRMeter_Num_Change_P));
        public static void Show_GRMeter_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Show_GRMeter_Num_Change();
        }
        public void Show_GRMeter_Num_Change()
        {
            double Max_Border = 80;
            // Scales the value so Max_Value (42) fills 80 px, then caps the result at 80. Example:
            // 21 gives 40 px, and 50 gives 95.2, which is cut to 80.
            double temp_HEight = (80 / Max_Value) * Show_GRMeter_Num;
            GRMeter_Show.Height = temp_HEight > Max_Border ? Max_Border : temp_HEight;

        }

        public bool Is_Mute
        {
            set { SetValue(Is_Mute_Property, value); }
            get { return (bool)GetValue(Is_Mute_Property); }
        }
        public static readonly DependencyProperty Is_Mute_Property =
            DependencyProperty.Register("Is_Mute", typeof(bool), typeof(FaderUserControl), new PropertyMetadata(false, Is_Mute_Change_P));
        public static void Is_Mute_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Is_Mute_Change();
        }
        public void Is_Mute_Change()
        {
            // Is_Mute is also the value Mute_Change uses to undo a rejected click, so it must
            // reflect the confirmed device state.
            Mute_Btn.Is_Press = Is_Mute;
        }


        public bool Is_Solo
        {
            set { SetValue(Is_Solo_Property, value); }
            get { return (bool)GetValue(Is_Solo_Property); }
        }
        public static readonly DependencyProperty Is_Solo_Property =
            DependencyProperty.Register("Is_Solo", typeof(bool), typeof(FaderUserControl), new PropertyMetadata(false, Is_Solo_Change_P));
        public static void Is_Solo_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Is_Solo_Change();
        }
        public void Is_Solo_Change()
        {
            // Is_Solo is likewise the rollback value for a rejected solo click in Solo_Change.
            Solo_Btn.Is_Press = Is_Solo;
        }


        public string Channel_Name
        {
            set { SetValue(Channel_Name_Property, value); }
            get { return (string)GetValue(Channel_Name_Property); }
        }
        public static readonly DependencyProperty Channel_Name_Property =
            DependencyProperty.Register("Channel_Name", typeof(string), typeof(FaderUserControl), new PropertyMetadata("", Channel_Name_Change_P));
        public static void Channel_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Channel_Name_Change();
        }
        public void Channel_Name_Change()
        {
            // The name appears as the select button's content; double-clicking that button raises
            // Channel_Name_Change_Act.
            Select_Btn.Content = Channel_Name;
        }


        public string Channel_Stand_Name
        {
            set { SetValue(Channel_Stand_Name_Property, value); }
            get { return (string)GetValue(Channel_Stand_Name_Property); }
        }
        public static readonly DependencyProperty Channel_Stand_Name_Property =
            DependencyProperty.Register("Channel_Stand_Name", typeof(string), typeof(FaderUserControl), new PropertyMetadata("", Channel_Stand_Name_Change_P));
        public static void Channel_Stand_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Channel_Stand_Name_Change();
        }
        public void Channel_Stand_Name_Change()
        {
            // A second label shown in Stander_Name, separate from the editable channel name.
            Stander_Name.Text = Channel_Stand_Name;
        }

        public Visibility PAN_Visibility
        {
            set { SetValue(PAN_Visibility_Property, value); }
            get { return (Visibility)GetValue(PAN_Visibility_Property); }
        }
        public static readonly DependencyProperty PAN_Visibility_Property =
            DependencyProperty.Register("PAN_Visibility", typeof(Visibility), typeof(FaderUserControl), new PropertyMetadata(Visibility.Visible, PAN_Visibility_Change_P));
        public static void PAN_Visibility_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).PAN_Visibility_Change();
        }
        public void PAN_Visibility_Change()
        {
            // Hides or shows the whole pan knob; Send_PAN_Num keeps its last value either way.
            PAN_Ctrl.Visibility = PAN_Visibility;
        }
        public const string MUTE = "MUTE";
        public const string SOLO = "SOLO";
        public const string SELECT = "SELECT";

        public bool Is_Select
        {
            set { SetValue(Is_Select_Property, value); }
            get { return (bool)GetValue(Is_Select_Property); }
        }
        public static readonly DependencyProperty Is_Select_Property =
            DependencyProperty.Register("Is_Select", typeof(bool), typeof(FaderUserControl), new PropertyMetadata(false, Is_Select_Change_P));
        public static void Is_Select_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Is_Select_Change();
        }
        public void Is_Select_Change()
        {
            // Selection alone sets the background. While IS_Flicker is true, timer ticks keep
            // overwriting it.
            if (Is_Select)
            {
                Select_Background.Background = Select_Brush;
            }
            else
            {
                Select_Background.Background = UNSelect_Brush;
                // Deselecting also ends any blinking. That runs IS_Flicker_Num_Change, which stops
                // the timer and reapplies the unselected brush.
                IS_Flicker = false;
            }
        }



        public int Channel_Color_Num
        {
            set { SetValue(Channel_Color_Num_Property, value); }
            get { return (int)GetValue(Channel_Color_Num_Property); }
        }
        public static readonly DependencyProperty Channel_Color_Num_Property =
            DependencyProperty.Register("Channel_Color_Num", typeof(int), typeof(FaderUserControl), new PropertyMetadata(0, Channel_Color_Num_P));
        public static void Channel_Color_Num_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FaderUserControl)d).Channel_Color_Num_Change();
        }
        public void Channel_Color_Num_Change()
        {
            // Any index above the last Channel_Brushes entry (8) falls back to entry 0, which is
            // Transparent. Example: 12 gives Transparent, and 4 gives Red.
            if (Channel_Color_Num > Channel_Brushes.Length - 1)
            {
                Select_Btn.Background = Channel_Brushes[0];
            }
            else
                Select_Btn.Background = Channel_Brushes[Channel_Color_Num];
        }

        #endregion


        #region 事件
        private void Gain_Value_Change_SLider(object sender, RoutedEventArgs e)
        {
            Dm48.ViewModel.Channel_Page_ViewModel CPVM = (Dm48.ViewModel.Channel_Page_ViewModel)this.DataContext;
            // The slider's double value is truncated to an int gain index before the event is
            // raised, so listeners see the same kind of index Show_Gain_Num uses.
            Send_Gain_Num = (int)bar.Change_Value;
            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = GAIN;
            this.RaiseEvent(SliderMoveRAE);
        }
        private void Mute_Change(object sender, RoutedEventArgs e)
        {
            Dm48.ViewModel.Channel_Page_ViewModel CPVM = (Dm48.ViewModel.Channel_Page_ViewModel)this.DataContext;
            // TB/OSC channels may only toggle mute when the channel patch is on and no oscillator
            // is running. The patch test runs first, then the oscillator list is scanned.
            if (CPVM.Is_TBOSC)
            {
                if (CPVM.Parent_Device.Is_Patch_OFF)
                {
                    // The button has already toggled itself, so it is pushed back to the bound
                    // Is_Mute before the message box, and no event leaves the control.
                    Mute_Btn.Is_Press = Is_Mute;
                    MessageBox.Show("Please open TB/OSC channel patch!");
                    return;
                }
                for (int i = 0; i < CPVM.Oscillator_On.Count; i++)
                {
                    if (CPVM.Oscillator_On[i])
                    {
                        Mute_Btn.Is_Press = Is_Mute;
                        MessageBox.Show("Please close Oscillator!");
                        return;
                    }
                }

            }
            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = MUTE;
            this.RaiseEvent(SliderMoveRAE);
        }
        private void Solo_Change(object sender, RoutedEventArgs e)
        {
            Dm48.ViewModel.Channel_Page_ViewModel CPVM = (Dm48.ViewModel.Channel_Page_ViewModel)this.DataContext;
            // DAC channels may solo only if this channel belongs to at least one DCA group. How
            // many group flags to scan depends on Appid: 76 for 50, 40 for 93, 94, 114 or 127, and
            // 0 for any other.
            if (CPVM.Is_DAC)
            {
                int Group_Num = 0;
                if (CPVM.Parent_Device.Appid == 50)
                    Group_Num = 76;
                if (CPVM.Parent_Device.Appid == 94 || CPVM.Parent_Device.Appid == 114 || CPVM.Parent_Device.Appid == 127)
                    Group_Num = 40;
                if (CPVM.Parent_Device.Appid == 93)
                    Group_Num = 40;
                bool Is_HAVE_DCA = false;
                // When Group_Num is 0 this loop does nothing, Is_HAVE_DCA stays false, and the
                // solo click is rejected.
                for (int i = 0; i < Group_Num; i++)
                {
                    if (CPVM.Parent_Device.DCA_Classes[CPVM.Channel_Local].DCA_Group_Data[i])
                        Is_HAVE_DCA = true;
                }
                if (!Is_HAVE_DCA)
                {
                    // Unlike the mute check, this rejection only resets the button and shows no
                    // message.
                    Solo_Btn.Is_Press = Is_Solo;
                    return;
                }
            }
            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = SOLO;
            this.RaiseEvent(SliderMoveRAE);
        }

        /// <summary>
        /// Click version of the select handler. The mouse-button overload below raises the same
        /// SELECT event.
        /// </summary>
        private void Select_Btn_Change(object sender, RoutedEventArgs e)
        {
            Dm48.ViewModel.Channel_Page_ViewModel CPVM = (Dm48.ViewModel.Channel_Page_ViewModel)this.DataContext;

            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = SELECT;
            this.RaiseEvent(SliderMoveRAE);
        }

        private void PAN_Change(object sender, RoutedEventArgs e)
        {
            // Copies the knob's outgoing value first, because listeners read Send_PAN_Num from the
            // event source.
            Send_PAN_Num = PAN_Ctrl.Send_Value;
            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = PAN;
            this.RaiseEvent(SliderMoveRAE);
        }


        private void Gain_TB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus away to Lost_Focus_TB, which fires Gain_TB_LostFocus. Enter and
            // clicking elsewhere therefore commit the typed gain the same way.
            if (e.Key == Key.Return)
            {
                Lost_Focus_TB.Focus();
            }
        }
        private void Gain_TB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Locked again after each edit; Select_All_Text unlocks it on the next mouse press.
            Gain_TB.IsReadOnly = true;
            double Gain_TB_Text_Value = 0;
            if (double.TryParse(Gain_TB.Text, out Gain_TB_Text_Value))
            {
                // Chooses the first gain-table entry at or above the typed value, so input between
                // two entries rounds up. This relies on Channel_Gain_Dou being in ascending order.
                // If no entry matches, Send_Gain_Num keeps its previous value.
                for (int i = 0; i < Const_P.Channel_Gain_Dou.Count; i++)
                {
                    if (Const_P.Channel_Gain_Dou[i] >= Gain_TB_Text_Value)
                    {
                        Send_Gain_Num = i;
                        break;
                    }
                }
                // Clamps beyond the table ends: -138 or lower maps to index 0, and 10 or higher
                // maps to 1023. These checks run after the scan, so they override its result.
                if (Gain_TB_Text_Value <= -138)
                {
                    Send_Gain_Num = 0;
                }
                if (Gain_TB_Text_Value >= 10)
                {
                    Send_Gain_Num = 1023;
                }
                // When the index is unchanged, no new Show_Gain_Num will arrive to rewrite the
                // text, so the typed text is replaced here with the standard string for that
                // index.
                if (Send_Gain_Num == Show_Gain_Num)
                {
                    Gain_TB.Text = Const_P.Channel_Gain_STR[Show_Gain_Num];
                }

                FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
                SliderMoveRAE.Change_Type = GAIN;
                this.RaiseEvent(SliderMoveRAE);
            }
            else
            {
                // Text that is not a number is discarded. The box returns to the current gain
                // string, or to empty while Show_Gain_Num is still at its default of -1.
                Gain_TB.Text = Show_Gain_Num >= 0 ? Const_P.Channel_Gain_STR[Show_Gain_Num] : "";
            }


        }

        private void Select_Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // No Change_Type field is attached; only the event identity tells listeners a rename
            // was asked for.
            RoutedEventArgs A = new RoutedEventArgs(Channel_Name_Change_Event, this);
            this.RaiseEvent(A);
        }


        private void Select_All_Text(object sender, MouseButtonEventArgs e)
        {
            Dm48.ViewModel.Channel_Page_ViewModel CPVM = (Dm48.ViewModel.Channel_Page_ViewModel)this.DataContext;
            // Unlocks the text box and selects its contents so typing replaces the whole value;
            // the edit is committed in Gain_TB_LostFocus.
            Gain_TB.IsReadOnly = false;
            Gain_TB.SelectAll();
        }

        /// <summary>
        /// Mouse-button version of the select handler; it raises the same SELECT event as the click
        /// version.
        /// </summary>
        private void Select_Btn_Change(object sender, MouseButtonEventArgs e)
        {
            Dm48.ViewModel.Channel_Page_ViewModel CPVM = (Dm48.ViewModel.Channel_Page_ViewModel)this.DataContext;

            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = SELECT;
            this.RaiseEvent(SliderMoveRAE);
        }

        private void Textbox_UD_V1_Value_Change(object sender, RoutedEventArgs e)
        {
            // Takes the up/down box's outgoing index, using the same GAIN path as the slider.
            Send_Gain_Num = TBUD.Send_Num;
            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = GAIN;
            this.RaiseEvent(SliderMoveRAE);
        }

        /// <summary>
        /// Step_UP and Step_Down carry no value; the listener decides how far to move the gain.
        /// </summary>
        private void UP_UD_Click(object sender, RoutedEventArgs e)
        {

            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = Step_UP;
            this.RaiseEvent(SliderMoveRAE);
        }
        public const string Step_UP = "Step_UP";
        public const string Step_Down = "Step_Down";

        private void DOWN_UD_Click(object sender, RoutedEventArgs e)
        {

            FaderUserControl_RoutedEventArgs SliderMoveRAE = new FaderUserControl_RoutedEventArgs(Value_Change_Event, this);
            SliderMoveRAE.Change_Type = Step_Down;
            this.RaiseEvent(SliderMoveRAE);

        }


        #endregion
        #region 频闪
        public void Flicker_Event(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Each tick flips the background and Color_Marks together, so one full on-off cycle
            // takes two 500 ms ticks.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Color_Marks)
                {
                    Select_Background.Background = Select_Brush;
                    Color_Marks = !Color_Marks;
                }
                else
                {
                    Select_Background.Background = UNSelect_Brush;
                    Color_Marks = !Color_Marks;
                }
            }));
        }
        /// <summary>
        /// A 500 ms interval that repeats until Stop is called from IS_Flicker_Num_Change.
        /// </summary>
        private System.Timers.Timer Flicker = new System.Timers.Timer(500);
        /// <summary>
        /// Blink phase: true means the next tick paints Select_Brush.
        /// </summary>
        private bool Color_Marks = false;
        #endregion
        #region 变量
        System.Windows.Media.Brush O_Brush;

        public Brush Select_Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)000, (byte)174, (byte)255));
        /// <summary>
        /// Alpha 1 of 255 is almost invisible but still a non-null brush, so the panel keeps
        /// receiving hit tests.
        /// </summary>
        public Brush UNSelect_Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)001, (byte)255, (byte)255, (byte)255));

        /// <summary>
        /// Full-scale value for the gain-reduction meter; Show_GRMeter_Num_Change maps this value
        /// to 80 px.
        /// </summary>
        double Max_Value = 42;
        /// <summary>
        /// Scale labels in top-to-bottom order; the constructor loop places exactly twelve of them.
        /// </summary>
        string[] Marks_Str = new string[] { "PK -", "12 -", "6 -", "0 -", "-6 -", "-12 -", "-18 -", "-24 -", "-30 -", "-36 -", "-42 -", "-48 -" };
        /// <summary>
        /// Indexed by Channel_Color_Num. Entry 0, Transparent, is also the fallback for any index
        /// above 8.
        /// </summary>
        public System.Windows.Media.Brush[] Channel_Brushes = new System.Windows.Media.Brush[] {
            System.Windows.Media.Brushes.Transparent,
            System.Windows.Media.Brushes.DeepSkyBlue,//1
            System.Windows.Media.Brushes.Green,//2
            System.Windows.Media.Brushes.Cyan,//3
            System.Windows.Media.Brushes.Red,//4
            System.Windows.Media.Brushes.Magenta,//5
            System.Windows.Media.Brushes.Yellow,//6
            System.Windows.Media.Brushes.Orange,//7
            System.Windows.Media.Brushes.Purple
        };

        #region FaderUserControl_RoutedEventArgs
        /// <summary>
        /// Public field Change_Type is set after construction; the constants above are the values
        /// listeners compare against.
        /// </summary>
        public class FaderUserControl_RoutedEventArgs : RoutedEventArgs
        {
            public string Change_Type;
            public FaderUserControl_RoutedEventArgs(RoutedEvent routedEvent, object source)
                : base(routedEvent, source)
            { }
        }
        #endregion
        #endregion
    }
}
