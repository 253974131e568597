/*
 * Lets the user pick one filter's frequency and type, and keeps these controls in two-way sync
 * with a bound EQ_Parameter. Frequency choices come from FFTConstaint.FreqTable and filter types
 * from FFTConstaint.strHL_FILTER. An edit in either control builds a fresh EQ_Parameter and raises
 * the bubbling EQ_P_Change routed event. A new EQ_P value, or any PropertyChanged from it, is
 * written back into the controls. The flags Is_Change_By_Self and Is_Change_By_E break the loop
 * between these two directions.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using FFT;

namespace User_Ctrl.EQ_Ctrl_P
{
    /// <summary>
    /// EQ_Ctrl_P2.xaml 的交互逻辑
    /// </summary>
    public partial class EQ_Ctrl_P2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Copied unchanged into HPLFlags of every raised parameter; this control reads it nowhere
        /// else.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EQ_HL_Property =DependencyProperty.Register("EQ_HL", typeof(byte), typeof(EQ_Ctrl_P2), new PropertyMetadata());

        public byte EQ_HL
        {
            get { return (byte)GetValue(EQ_HL_Property); }
            set { SetValue(EQ_HL_Property, value); }
        }

        /// <summary>
        /// Cleared while EQ_P_Class_Changed writes EQ_P into the controls, so the control handlers
        /// fired by that write do not raise EQ_P_Change.
        /// </summary>
        private bool Is_Change_By_Self = true;
        /// <summary>
        /// Cleared while EQ_P_Change is being raised, so a handler that edits the bound EQ_P does
        /// not have its PropertyChanged pushed back into the controls.
        /// </summary>
        private bool Is_Change_By_E = true;

        static readonly object obj = new object();
        //自定义一个事件参数对象
        public class EQ_P_RoutedEventArgs: RoutedEventArgs
        {
            /// <summary>
            /// Starts blank; EQ_Change_Updata fills it through Copy before raising the event.
            /// </summary>
            public EQ_Parameter EQ_P=new EQ_Parameter();

            public EQ_P_RoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
            {
                
            }
        }

        /// <summary>
        /// 声明一个路由事件EQ_P_Change_Event
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event = EventManager.RegisterRoutedEvent(
            "EQ_P_Change_Event",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>),
            typeof(EQ_Ctrl_P2));
        /// <summary>
        /// 将建立的路由事件别名EQ_P_Change_Event ，对应到事件 EQ_P_Change
        /// </summary>
        public event RoutedEventHandler EQ_P_Change
        {
            add { this.AddHandler(EQ_P_Change_Event, value); }
            remove { this.RemoveHandler(EQ_P_Change_Event, value); }
        }

        public EQ_Ctrl_P2()
        {
            this.InitializeComponent();
            // Assigning EQ_P runs EQ_P_change, which subscribes to this object and loads it into
            // the controls, so it must come after InitializeComponent.
            EQ_P = new EQ_Parameter();
            // Entries keep FreqTable order, so a list index equals a FreqTable index.
            ObservableCollection<string> Param_FreqTable = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.FreqTable.Length; i++)
            {
                Param_FreqTable.Add(FFTConstaint.FreqTable[i].ToString());
            }
            Freq_Ctrl.ItemsSource = Param_FreqTable;
            Freq_Ctrl.Num =0;
            Filter_Type_Ctrl.ItemsSource = FFTConstaint.strHL_FILTER;
            Filter_Type_Ctrl.SelectedIndex = 0;
        }

        /// <summary>
        /// 参数改变时发出事件
        /// </summary>
        private void EQ_Change_Updata()
        {
            if (Is_Change_By_Self == true)
            {
                Is_Change_By_E = false;
                //调用一个路由事件
                EQ_P_RoutedEventArgs newEventArgs = new EQ_P_RoutedEventArgs(EQ_P_Change_Event, this);
                // Q factor and gain are always sent as 0.0 and the channel is never disabled. Only
                // frequency, filter type, Channel_Num and EQ_HL come from this control. For
                // example, Num of 3 yields Freq = FFTConstaint.FreqTable[3].
                newEventArgs.EQ_P.Copy(new EQ_Parameter() { 
                    Freq=FFTConstaint.FreqTable[Freq_Ctrl.Num],
                    Qfactor=0.0,
                    Gain=0.0,
                    Filter_Type=Filter_Type_Ctrl.SelectedIndex,
                    If_Disable_Channel=false,
                    Channel_Num=Channel_Num,
                    HPLFlags=EQ_HL
                });
                RaiseEvent(newEventArgs);
                // Routed event handlers run synchronously, so every handler has finished before
                // the flag is restored.
                Is_Change_By_E = true;
            }
        }

        public int Channel_Num
        {
            get { return (int)GetValue(Channel_Num_Property); }
            set { SetValue(Channel_Num_Property, value); }
        }
        public static readonly System.Windows.DependencyProperty Channel_Num_Property = DependencyProperty.Register("Channel_Num", typeof(int), typeof(EQ_Ctrl_P2), new PropertyMetadata());

        public EQ_Parameter EQ_P
        {
            get { return (EQ_Parameter)GetValue(EQ_P_Property); }
            set { SetValue(EQ_P_Property, value); }
        }

        //声明
        public static readonly DependencyProperty EQ_P_Property = DependencyProperty.Register("EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2),
            new UIPropertyMetadata(new PropertyChangedCallback(EQ_P_change)));
        //事件引用
        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2 EQ_Ctrl = d as EQ_Ctrl_P2;
            if (EQ_Ctrl != null)
            {
                // A non-null value is loaded into the controls at once. A null value leaves them
                // showing the previous values.
                if (e.NewValue != null) EQ_Ctrl.EQ_P_Class_Changed(null, null);
                EQ_Ctrl.EQ_P_Changed(e.OldValue as EQ_Parameter, e.NewValue as EQ_Parameter);  
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old object to the new one, so a replaced
        /// EQ_Parameter stops updating this control.
        /// </summary>
        private void EQ_P_Changed(object oldValue, object newValue)
        {
            EQ_Parameter PB_Info = oldValue as EQ_Parameter;
            if (PB_Info != null)
            {
                (PB_Info as EQ_Parameter).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EQ_P_Class_Changed);
            }
            PB_Info = newValue as EQ_Parameter;
            if (PB_Info != null)
            {
                (PB_Info as EQ_Parameter).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EQ_P_Class_Changed);
            }            
        }
        //引用的事件
        public void EQ_P_Class_Changed(object sender, System.EventArgs e)
        {
            // Skipped while this control is raising its own event, so edits that handlers make to
            // EQ_P are not echoed back.
            if (Is_Change_By_E == true)
            {
                Is_Change_By_Self=false;
                Freq_Ctrl.Text = EQ_P.Freq.ToString();
                Filter_Type_Ctrl.SelectedIndex = EQ_P.Filter_Type;
                Is_Change_By_Self=true;
            }
        }
        /// <summary>
        /// 频率值改变
        /// </summary>
        /// <param name="sender">源始发送者</param>
        /// <param name="e">参数</param>
        private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            // Both control handlers share EQ_Change_Updata, so any edit sends the current
            // frequency and filter type together.
            EQ_Change_Updata();
        }

        private void Filter_Type_Ctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EQ_Change_Updata();
        }
    }
}
