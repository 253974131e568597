/*
 * Hosts a threshold/attack/release/bypass editor and a transfer-curve graph, and keeps two sets of
 * dependency properties apart. The Show_* values and Is_Bypass flow in: any change pushes all four
 * into the Threshold_Set child through Set_P and redraws the curve from Show_Num. Values flow out
 * through EXGATE_P_Values_Change, which copies the child's NOISE_GATE_CTRL_N.ARG into the Send_*
 * properties and re-raises them as a bubbling Values_Change event carrying ARGS. A reset click is
 * forwarded as a bubbling Default_BTN_Click event.
 */
using System.Windows;
using System.Windows.Controls;

namespace User_Ctrl
{
    /// <summary>
    /// EXGATE_Ctrl.xaml の相互作用ロジック
    /// </summary>
    public partial class EXGATE_Ctrl : UserControl
    {
        /// <summary>
        /// The Send_* properties have no change callback, so they only record the last values
        /// reported by Threshold_Set and never cause a redraw or a Set_P call.
        /// </summary>
        public static readonly DependencyProperty  Send_Num_Num_Property
            = DependencyProperty.Register("Send_Num", typeof(int), typeof(EXGATE_Ctrl), new PropertyMetadata(0));
        /// <summary>
        /// Show_Num defaults to 0, and its callback runs only when the value actually changes, so
        /// assigning the same number again does not redraw.
        /// </summary>
        public static readonly DependencyProperty Show_Num_Property
            = DependencyProperty.Register("Show_Num", typeof(int), typeof(EXGATE_Ctrl), new PropertyMetadata(0, Show_Num_Change_P));
        public int Send_Num
        {
            set { this.SetValue(Send_Num_Num_Property, value); }
            get { return (int)this.GetValue(Send_Num_Num_Property); }
        }
        public int Show_Num
        {
            set { this.SetValue(Show_Num_Property, value); }
            get { return (int)this.GetValue(Show_Num_Property); }
        }
        static public void Show_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EXGATE_Ctrl).Show_Num_Change();
        }

        /// <summary>
        /// Both attack properties default to -1, so the first assignment of any other number to
        /// Show_Num_A fires the shared refresh.
        /// </summary>
        public static readonly DependencyProperty Send_Num_Num_A_Property
            = DependencyProperty.Register("Send_Num_A", typeof(int), typeof(EXGATE_Ctrl), new PropertyMetadata(-1));
        public static readonly DependencyProperty Show_Num_A_Property
            = DependencyProperty.Register("Show_Num_A", typeof(int), typeof(EXGATE_Ctrl), new PropertyMetadata(-1,Show_Num_A_Change_P ));
        public int Send_Num_A
        {
            set { this.SetValue(Send_Num_Num_A_Property, value); }
            get { return (int)this.GetValue(Send_Num_Num_A_Property); }
        }
        public int Show_Num_A
        {
            set { this.SetValue(Show_Num_A_Property, value); }
            get { return (int)this.GetValue( Show_Num_A_Property); }
        }
        static public void Show_Num_A_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EXGATE_Ctrl).Show_Num_Change();
        }

        public static readonly DependencyProperty Send_Num_Num_R_Property
            = DependencyProperty.Register("Send_Num_R", typeof(int), typeof(EXGATE_Ctrl), new PropertyMetadata(-1));
        /// <summary>
        /// Show_Num_R defaults to 0 while Send_Num_R defaults to -1, so the two start out unequal.
        /// </summary>
        public static readonly DependencyProperty Show_Num_R_Property
            = DependencyProperty.Register("Show_Num_R", typeof(int), typeof(EXGATE_Ctrl), new PropertyMetadata(0,Show_Num_R_Change_P));
        public int Send_Num_R
        {
            set { this.SetValue(Send_Num_Num_R_Property, value); }
            get { return (int)this.GetValue(Send_Num_Num_R_Property); }
        }
        public int Show_Num_R
        {
            set { this.SetValue(Show_Num_R_Property, value); }
            get { return (int)this.GetValue( Show_Num_R_Property); }
        }
        static public void Show_Num_R_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EXGATE_Ctrl).Show_Num_Change();
        }

        /// <summary>
        /// Shared by all three Show_* callbacks, each change resends the full set of four values
        /// rather than just the one that changed. The constructor never calls Draw, so nothing is
        /// drawn until one of these properties or Is_Bypass first changes.
        /// </summary>
        public void Show_Num_Change()
        {
            this.Threshold_Set.Set_P(this.Show_Num, this.Show_Num_A, this.Show_Num_R, this.Is_Bypass);
            this.Draw(this.Show_Num);
        }

        public static readonly DependencyProperty Send_BypassProperty
              = DependencyProperty.Register("Send_Bypass",typeof(bool), typeof(EXGATE_Ctrl),
                  new PropertyMetadata(false));
        public static readonly DependencyProperty Is_Bypass_Property
            = DependencyProperty.Register("Is_Bypass", typeof(bool), typeof(EXGATE_Ctrl), new PropertyMetadata(false, Is_Bypass_Change_P));
        public bool Send_Bypass
        {
            set { this.SetValue(Send_BypassProperty, value); }
            get { return (bool)this.GetValue(Send_BypassProperty); }
        }
        public bool Is_Bypass
        {
            set { this.SetValue(Is_Bypass_Property, value); }
            get { return (bool)this.GetValue(Is_Bypass_Property); }
        }

        static public void Is_Bypass_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EXGATE_Ctrl).Is_Bypass_Change();
        }
        /// <summary>
        /// Does the same work as Show_Num_Change, so toggling bypass also redraws, although the
        /// curve shape depends only on Show_Num.
        /// </summary>
        public void Is_Bypass_Change()
        {
            this.Threshold_Set.Set_P(this.Show_Num, this.Show_Num_A, this.Show_Num_R,this.Is_Bypass);
            this.Draw(this.Show_Num);
        }

        /// <summary>
        /// Payload of Values_Change, and its fields match the Send_* properties at the moment the
        /// event is raised.
        /// </summary>
        public class ARGS : RoutedEventArgs
        {
            public int Threshold_Num;
            public int Attack_Num;
            public int Release_Num;
            public bool Is_Bypass;
            public ARGS(RoutedEvent routedEvent, object source) : base(routedEvent, source)
            {
 
            }
        }
        public static readonly RoutedEvent Values_Change_Event = EventManager.RegisterRoutedEvent(
             "Values_Change",
             RoutingStrategy.Bubble,
               typeof(RoutedPropertyChangedEventArgs<object>),
             typeof(EXGATE_Ctrl));

        public event RoutedEventHandler Values_Change
        {
            add { this.AddHandler(Values_Change_Event, value); }
            remove { this.RemoveHandler(Values_Change_Event, value); }
        }


        public static readonly RoutedEvent Default_BTN_Change_Event = EventManager.RegisterRoutedEvent(
"Default_BTN_Change",
RoutingStrategy.Bubble,
  typeof(RoutedPropertyChangedEventArgs<object>),
typeof(EXGATE_Ctrl));

        public event RoutedEventHandler Default_BTN_Click
        {
            add { this.AddHandler(Default_BTN_Change_Event, value); }
            remove { this.RemoveHandler(Default_BTN_Change_Event, value); }
        }

        /// <summary>
        /// Expects e to be NOISE_GATE_CTRL_N.ARG, because other args make the as-cast yield null
        /// and the first field read throws NullReferenceException. Send_* are set before
        /// RaiseEvent, so Values_Change handlers see the same numbers in the args and in the
        /// properties.
        /// </summary>
        private void EXGATE_P_Values_Change(object sender, RoutedEventArgs e)
        {

            var args = e as NOISE_GATE_CTRL_N.ARG;
            Send_Num = args.Threshold_Num;
            Send_Num_A = args.Attack_Num;
            Send_Num_R = args.Release_Num;
            Send_Bypass = args.IS_Bypass;
            var evt_args = new ARGS(Values_Change_Event, this);
            evt_args.Threshold_Num = args.Threshold_Num;
            evt_args.Attack_Num = args.Attack_Num;
            evt_args.Release_Num = args.Release_Num;
            evt_args.Is_Bypass = args.IS_Bypass;
            this.RaiseEvent(evt_args);
        }
        public EXGATE_Ctrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the curve in a 1000 by 1000 space with Y pointing up, then flips it to screen
        /// coordinates. For example, Threshold_Num 4 gives P2.X = 500, so the segments run from the
        /// top-right corner (1000,0) to (500,500) and then straight down to (500,1000). Values
        /// outside 0 to 8 put the knee outside the 1000-unit area.
        /// </summary>
        private void Draw(int Threshold_Num)
        {
            Point P1 = new Point(1000, 1000);
            Point P2 = new Point();
            Point P3 = new Point();
            P2.X = Value_num_to_X(Threshold_Num);
            P2.Y = P2.X;
            P3.Y = 0; P3.X = P2.X;
            Point P1S = new Point(1000, Y_to_Y(P1.Y));
            Point P2S = new Point(P2.X, Y_to_Y(P2.Y));
            Point P3S = new Point(P3.X, Y_to_Y(P3.Y));
            Draw_Part.draw_line_board(P1S, P2S,P3S);
        }

        /// <summary>
        /// WPF Y grows downward, so 1000 - Y maps graph Y 0 to the bottom (1000) and 1000 to the
        /// top (0).
        /// </summary>
        private double Y_to_Y(double Y)
        { return 1000 - (Y);
        }
        
        /// <summary>
        /// One step is 125 units, so steps 0 to 8 cover the full 1000-unit width.
        /// </summary>
        private double Value_num_to_X(double value_num)
        { return (value_num) * 125 ;
        }

        #region  重置
        /// <summary>
        /// Only raises Default_BTN_Click with plain RoutedEventArgs, and whoever handles that event
        /// does the resetting.
        /// </summary>
        private void Default_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs New_args = new RoutedEventArgs(Default_BTN_Change_Event, this);
            this.RaiseEvent(New_args);
        
        }
        #endregion
        /// <summary>
        /// Passes the mode switch straight to Threshold_Set and leaves this control's own
        /// properties and drawing unchanged.
        /// </summary>
        public void Change_For_GAD5002()
        {
            this.Threshold_Set.Change_For_GAD5002();
        }
    }
}
