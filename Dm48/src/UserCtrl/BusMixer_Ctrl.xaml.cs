/*
 * A WPF mixer-strip control that mirrors bound values into its child parts and reports user
 * actions upward. Each dependency property's change callback copies the new value into a named
 * child: Channel_Name goes to Channel_Name_TB, Gain_Num to the slider, Is_ON and Is_POST to the
 * two toggle buttons, and Is_Select to the background border. User actions flow the other way. A
 * handler stores a one-letter code in Change_Type, and for gain also Send_Gain_Num, then raises
 * the bubbling Value_Change event with this control as source. Listeners must read Change_Type and
 * Send_Gain_Num from the source during that event, since the next action overwrites them.
 */
using System.Windows;
using System.Windows.Controls;
using Dm48.Bean;
using System;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// BusMixer_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class BusMixer_Ctrl : UserControl
    {
        /// <summary>
        /// Bubbling, so a parent holding many strips can handle a single Value_Change for all of
        /// them and tell them apart by the event source.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent("Value_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(BusMixer_Ctrl));
        public event RoutedEventHandler Value_Change
        {
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }

        public static readonly DependencyProperty Channel_Name_Property = DependencyProperty.Register("Channel_Name", typeof(string), typeof(BusMixer_Ctrl), new PropertyMetadata("", Channel_Name_Change_P));
        public string Channel_Name
        {
            get { return (string)GetValue(Channel_Name_Property); }
            set { SetValue(Channel_Name_Property, value); }
        }
        public static void Channel_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { ((BusMixer_Ctrl)d).Channel_Name_Change(); }
        /// <summary>
        /// Shows the bound name, except that "MAIN" on devices with Appid 50, 93, 94, 114 or 127
        /// becomes a left or right label chosen from the Level_Class in DataContext. Appid 50
        /// splits at Num 28, so Num 27 gives MAIN-L and Num 28 gives MAIN-R. Appid 93 splits at Num
        /// 16, and Appids 94, 114 and 127 always give MAIN-L.
        /// </summary>
        public void Channel_Name_Change()
        {
            try
            {

                // The callback runs only when Channel_Name changes, so this reads whatever
                // DataContext holds at that moment. A DataContext of another type makes the cast
                // throw and the catch shows the raw name; a null one fails only for "MAIN", when
                // the parent chain is read.
                Level_Class LC = (Level_Class)DataContext;
                if (Channel_Name == "MAIN" && (LC.Parent_Channel.Parent_Device.Appid == 50 || LC.Parent_Channel.Parent_Device.Appid == 93 || LC.Parent_Channel.Parent_Device.Appid == 94 || LC.Parent_Channel.Parent_Device.Appid == 114 || LC.Parent_Channel.Parent_Device.Appid == 127))
                {
                    if (LC.Num < 28 && LC.Parent_Channel.Parent_Device.Appid == 50)
                    {
                        Channel_Name_TB.Text = "MAIN-L";
                    }
                    else if (((LC.Num < 16 && LC.Parent_Channel.Parent_Device.Appid == 93) || LC.Parent_Channel.Parent_Device.Appid == 94 || LC.Parent_Channel.Parent_Device.Appid == 114 || LC.Parent_Channel.Parent_Device.Appid == 127))
                    {
                        Channel_Name_TB.Text = "MAIN-L";
                    }
                    else
                    {
                        Channel_Name_TB.Text = "MAIN-R";
                    }
                }
                else
                    Channel_Name_TB.Text = Channel_Name;
            }
            catch (Exception)
            {
                Channel_Name_TB.Text = Channel_Name;
            }

        }
        public static readonly DependencyProperty Is_SelectProperty = DependencyProperty.Register("Is_Select", typeof(bool), typeof(BusMixer_Ctrl), new PropertyMetadata(false, Is_SelectChange_P));
        public bool Is_Select
        {
            get { return (bool)GetValue(Is_SelectProperty); }
            set { SetValue(Is_SelectProperty, value); }
        }
        public static void Is_SelectChange_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { ((BusMixer_Ctrl)d).Is_SelectChange(); }
        /// <summary>
        /// Selected strips get an opaque blue background (R 0, G 174, B 255); unselected ones go
        /// back to the dark gray #FF242424.
        /// </summary>
        public void Is_SelectChange()
        {
            if (Is_Select)
            {
                Back_BD.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 174, 255));
            }
            else
            {
                Back_BD.Background = (new System.Windows.Media.BrushConverter().ConvertFromString("#FF242424") as System.Windows.Media.SolidColorBrush);
            }
        }
        public static readonly DependencyProperty BTN1_NameProperty = DependencyProperty.Register("BTN1_Name", typeof(string), typeof(BusMixer_Ctrl), new PropertyMetadata("", BTN1_Name_Change_P));
        public string BTN1_Name
        {
            get { return (string)GetValue(BTN1_NameProperty); }
            set { SetValue(BTN1_NameProperty, value); }
        }
        public static void BTN1_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { ((BusMixer_Ctrl)d).BTN1_Name_Change(); }
        public void BTN1_Name_Change()
        {
            Is_ON_BTN.Content = BTN1_Name;
        }
        /// <summary>
        /// Default of -1, so assigning 0 still counts as a change and reaches the slider's
        /// Show_Num; assigning -1 first does not run the callback.
        /// </summary>
        public static readonly DependencyProperty Gain_Num_Property = DependencyProperty.Register("Gain_Num", typeof(int), typeof(BusMixer_Ctrl), new PropertyMetadata(-1, Gain_Num_Change_P));
        public int Gain_Num
        {
            get { return (int)GetValue(Gain_Num_Property); }
            set { SetValue(Gain_Num_Property, value); }
        }
        public static void Gain_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { ((BusMixer_Ctrl)d).Gain_Num_Change(); }
        public void Gain_Num_Change()
        {
            Slider_Ctrl.Show_Num = Gain_Num;
        }
        /// <summary>
        /// Carries the slider's outgoing value. It has no callback, so setting it does not move the
        /// slider, and it is refreshed only right before a 'G' event.
        /// </summary>
        public static readonly DependencyProperty Send_Gain_Num_Property = DependencyProperty.Register("Send_Gain_Num", typeof(int), typeof(BusMixer_Ctrl), new PropertyMetadata(0));
        public int Send_Gain_Num
        {
            get { return (int)GetValue(Send_Gain_Num_Property); }
            set { SetValue(Send_Gain_Num_Property, value); }
        }

        /// <summary>
        /// One-letter code of the last user action, set just before Value_Change is raised: G for
        /// gain, O for the on/off click, P for the pre/post click, S for a press on the strip.
        /// Empty until the first action.
        /// </summary>
        public string Change_Type = "";

        public static readonly DependencyProperty Is_ON_Property = DependencyProperty.Register("Is_ON", typeof(bool), typeof(BusMixer_Ctrl), new PropertyMetadata(false, Is_ON_Change_P));
        public bool Is_ON
        {
            get { return (bool)GetValue(Is_ON_Property); }
            set { SetValue(Is_ON_Property, value); }
        }
        public static void Is_ON_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { ((BusMixer_Ctrl)d).Is_ON_Change(); }
        public void Is_ON_Change()
        {
            Is_ON_BTN.Is_Press = Is_ON;
        }
        public static readonly DependencyProperty Is_POST_Property = DependencyProperty.Register("Is_POST", typeof(bool), typeof(BusMixer_Ctrl), new PropertyMetadata(false, Is_POST_Change_P));
        public bool Is_POST
        {
            get { return (bool)GetValue(Is_POST_Property); }
            set { SetValue(Is_POST_Property, value); }
        }
        public static void Is_POST_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { ((BusMixer_Ctrl)d).Is_POST_Change(); }

        public void Is_POST_Change()
        {
            Is_Post_BTN.Is_Press = Is_POST;
        }
        public static readonly DependencyProperty Is_POST_Visibility_Property = DependencyProperty.Register("Is_POST_Visibility", typeof(Visibility), typeof(BusMixer_Ctrl), new PropertyMetadata(Visibility.Visible, Is_POST_Visibility_P_Change));
        public Visibility Is_POST_Visibility
        {
            get { return (Visibility)GetValue(Is_POST_Visibility_Property); }
            set { SetValue(Is_POST_Visibility_Property, value); }
        }
        public static void Is_POST_Visibility_P_Change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BusMixer_Ctrl)d).Is_POST_Visibility_Change();
        }
        public void Is_POST_Visibility_Change()
        {
            Is_Post_BTN.Visibility = Is_POST_Visibility;
        }

        public BusMixer_Ctrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies Send_Num before raising, so handlers of the 'G' event find the new gain in
        /// Send_Gain_Num.
        /// </summary>
        private void Slider_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Change_Type = "G";
            Send_Gain_Num = Slider_Ctrl.Send_Num;
            RoutedEventArgs TempArgs = new RoutedEventArgs(Value_Change_Event, this);
            RaiseEvent(TempArgs);
        }

        /// <summary>
        /// Only reports that the on/off button was clicked; the on state itself travels separately
        /// through Is_ON.
        /// </summary>
        private void Channel_ON_OFF_BTN_Click_Change(object sender, RoutedEventArgs e)
        {
            Change_Type = "O";
            RoutedEventArgs TempArgs = new RoutedEventArgs(Value_Change_Event, this);
            RaiseEvent(TempArgs);
        }

        private void Channel_PRE_BTN_Click_Change(object sender, RoutedEventArgs e)
        {
            Change_Type = "P";
            RoutedEventArgs TempArgs = new RoutedEventArgs(Value_Change_Event, this);
            RaiseEvent(TempArgs);
        }

        /// <summary>
        /// Writes the button state back into Is_ON. Is_ON's callback runs only when the value
        /// actually changes, so pushing the same state back into the button and returning here
        /// stops after one round.
        /// </summary>
        private void Is_ON_BTN_Is_Press_Change(object sender, RoutedEventArgs e)
        {
            Is_ON = Is_ON_BTN.Is_Press;
        }

        /// <summary>
        /// Same round trip as the on button, for Is_POST.
        /// </summary>
        private void Is_Post_BTN_Is_Press_Change(object sender, RoutedEventArgs e)
        {
            Is_POST = Is_Post_BTN.Is_Press;
        }

        /// <summary>
        /// A preview event, so a left press anywhere on the border reports 'S' before child
        /// controls handle the click. It is not marked handled, so the child still receives it.
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Change_Type = "S";
            RoutedEventArgs TempArgs = new RoutedEventArgs(Value_Change_Event, this);
            RaiseEvent(TempArgs);
        }

    }
}
