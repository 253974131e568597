/*
 * Builds a compressor panel from four list selectors (threshold, ratio, attack, release) and a
 * bypass button, and reports their selected positions to ancestor elements through one bubbling
 * routed event. The constructor gives each selector a list of display strings and a parallel list
 * of numbers, then resets every selector to position 0. Child changes reach Value_Change and
 * bypass clicks reach Bypass_Change. Both pack each selector's Send_Num and the bypass flag into
 * ARGS and raise Values_Change_Event. Set_Ctrl_Value lets the host load positions without raising
 * the event, and Get_Bypass_State reads the flag back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace User_Ctrl
{
    /// <summary>
    /// 自定义COMP控件（压缩器），主方法为初始化，创建阈值、比率、启动时间、释放时间数据表，数据传入传输
    /// </summary>
    public partial class COMP_P_Ctrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Ratio values, index-aligned with StrNoiseRatioTableStr_COMP (23 entries each). The last
        /// slot shows the label "LIMIT" and carries 20.0 as its number.
        /// </summary>
        public static double[] DynRatioTable_COMP ={1.00, 1.17, 1.28, 1.47, 1.69, 2.0, 2.17, 2.23, 2.71, 3.03, 3.29, 3.48, 
							    3.89, 4.59, 4.98, 6.06, 6.96, 7.78, 8.22, 8.68, 9.71, 10.8, 20.0	/* LIMIT = infinity, not const */};
      
        public static string[] StrNoiseRatioTableStr_COMP ={"1.00", "1.17", "1.28", "1.47", "1.69", "2.00", "2.17", "2.23", "2.71", "3.03", "3.29", "3.48", 
							    "3.89", "4.59", "4.98", "6.06", "6.96", "7.78", "8.22", "8.68", "9.71", "10.8", "LIMIT"};

        /// <summary>
        /// Attack times in ms: 30 entries from 10 to 300 in steps of 10, so position 4 means 50 ms.
        /// </summary>
        public static double[] NoiseAttackTime_COMP ={10.0, 20.0, 30.0, 40.0, 50.0, 60.0, 70.0, 80.0, 90.0, 
							    100.0, 110.0, 120.0, 130.0, 140.0, 150.0, 160.0, 170.0, 180.0, 190.0, 200.0,
							    210.0, 220.0, 230.0, 240.0, 250.0, 260.0, 270.0, 280.0, 290.0, 300.0};

        /// <summary>
        /// Release times in ms: 35 entries in steps of 20 up to 500, then steps of 50 up to 950,
        /// then 999. Position 24 is 500 and position 25 is 550.
        /// </summary>
        public static double[] NoiseReleseTable_COMP ={20, 40, 60, 80, 100, 120, 140, 160, 180, 200,
							    220, 240, 260, 280, 300, 320, 340, 360, 380, 400,
							    420, 440, 460, 480, 500, 550, 600, 650, 700, 750,
							    800, 850, 900, 950, 999};

        public event RoutedEventHandler Values_Change
        {
            add { this.AddHandler(Values_Change_Event, value); }
            remove { this.RemoveHandler(Values_Change_Event, value); }
        }

        /// <summary>
        /// The event bubbles, so any ancestor can listen with one handler. The raised args are
        /// ARGS, so listeners cast e to ARGS to read the positions.
        /// </summary>
        public static readonly RoutedEvent Values_Change_Event =
            EventManager.RegisterRoutedEvent("Values_Change_Event", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<Object>), typeof(COMP_P_Ctrl));
        // 事件参数重载类，我们再自己实现一个构造函数来传入该控件的相应的参数
        public class ARGS : RoutedEventArgs
        {
            /// <summary>
            /// These fields hold selector positions (indexes into the tables), not the dB or ms
            /// values themselves.
            /// </summary>
            public int Threshold_Num;
            public int Ratio_Num;
            public int Attack_Num;
            public int Release_Num;
            public bool Is_Bypass;
            public ARGS(RoutedEvent routedEvent, object source)
                : base(routedEvent, source)
            { }
        }

        public COMP_P_Ctrl()
        {

            InitializeComponent();
            ObservableCollection<string> Threshold_strs = new ObservableCollection<string>();
            ObservableCollection<double> ThresholdDBL_nums = new ObservableCollection<double>();
            // Builds 113 steps of 0.5 dB from -50 dB: i = 0 gives -50dB, i = 100 gives 0dB and i =
            // 112 gives 6dB. Both lists get the same number each pass, so text and value stay
            // index-aligned.
            for (int i = 0; i < 113; i++)
            {
                Threshold_strs.Add((-50 + i * 0.5).ToString() + "dB");
                ThresholdDBL_nums.Add(-50 + i * 0.5);
            }
            Threshold_Ctrl.ItemsSource = Threshold_strs;
            Threshold_Ctrl.Double_ItemsSource = ThresholdDBL_nums;

            Ratio_Ctrl.ItemsSource = StrNoiseRatioTableStr_COMP;
            Ratio_Ctrl.Double_ItemsSource = DynRatioTable_COMP;

            ObservableCollection<string> Attack_strs = new ObservableCollection<string>();
            ObservableCollection<double> AttackTime_nums = new ObservableCollection<double>();
            foreach (double s in NoiseAttackTime_COMP)
            {
                Attack_strs.Add(s.ToString() + "ms");
                AttackTime_nums.Add(s);
            }
            Attack_Ctrl.ItemsSource = Attack_strs;
            Attack_Ctrl.Double_ItemsSource = AttackTime_nums;

            ObservableCollection<string> Release_strs = new ObservableCollection<string>();
            ObservableCollection<double> ReleaseTime_nums = new ObservableCollection<double>();
            foreach (double s in NoiseReleseTable_COMP)
            {
                Release_strs.Add(s.ToString() + "ms");
                ReleaseTime_nums.Add(s);
            }
            Release_Ctrl.ItemsSource = Release_strs;
            Release_Ctrl.Double_ItemsSource = ReleaseTime_nums;

            // Show_Num is what the selector displays and Send_Num is what gets reported. Starting
            // both at 0 keeps them equal before any user input.
            Release_Ctrl.Show_Num = Release_Ctrl.Send_Num = 0;
            Attack_Ctrl.Show_Num = Attack_Ctrl.Send_Num = 0;
            Ratio_Ctrl.Show_Num = Ratio_Ctrl.Send_Num = 0;
            Threshold_Ctrl.Show_Num = Threshold_Ctrl.Send_Num = 0;
        }

        private bool Is_Bypass = false;
        // 值改变的引用，主要是用于自控件向父控件传参
        private void Value_Change(object sender, RoutedEventArgs e)
        {
            // Reads Send_Num, not Show_Num, so the report carries each selector's committed
            // position.
            ARGS routedEventArgs = new ARGS(Values_Change_Event, this);
            routedEventArgs.Threshold_Num = Threshold_Ctrl.Send_Num;
            routedEventArgs.Ratio_Num = Ratio_Ctrl.Send_Num;
            routedEventArgs.Release_Num = Release_Ctrl.Send_Num;
            routedEventArgs.Attack_Num = Attack_Ctrl.Send_Num;
            routedEventArgs.Is_Bypass = Is_Bypass;
            this.RaiseEvent(routedEventArgs);
        }
        public bool Get_Bypass_State() { return Is_Bypass; }

        /// <summary>
        /// Loads values from the host without raising Values_Change; Show_Num and Send_Num are
        /// both set, so later reports carry the loaded values.
        /// </summary>
        public void Set_Ctrl_Value(int Threshold,int Ratio,int Attack,int Release,bool Is_Bypass)
        {
            // Positions are not range-checked here. Their valid ranges follow the list sizes:
            // threshold 0–112, ratio 0–22, attack 0–29, release 0–34.
            this.Is_Bypass = Is_Bypass;
            Bypass_Btn.Is_Press = Is_Bypass;
            // Bypass disables only the threshold selector; ratio, attack and release stay
            // editable, both here and in Bypass_Change.
            Threshold_Ctrl.IsEnabled = !Is_Bypass;
            Threshold_Ctrl.Show_Num = Threshold_Ctrl.Send_Num = Threshold;
            Ratio_Ctrl.Show_Num = Ratio_Ctrl.Send_Num = Ratio;
            Release_Ctrl.Show_Num = Release_Ctrl.Send_Num = Release;
            Attack_Ctrl.Show_Num = Attack_Ctrl.Send_Num = Attack;
        }

        private void Bypass_Change(object sender, RoutedEventArgs e)
        {
            // The flag flips first, so both the enabled state and the args reflect the new bypass
            // state.
            Is_Bypass = !Is_Bypass;
            Threshold_Ctrl.IsEnabled = !Is_Bypass;
            ARGS routedEventArgs = new ARGS(Values_Change_Event, this);
            // Each chained assignment copies Show_Num into Send_Num and then into the args. After
            // a toggle, the stored and reported positions therefore match what is displayed.
            routedEventArgs.Threshold_Num = Threshold_Ctrl.Send_Num = Threshold_Ctrl.Show_Num;
            routedEventArgs.Ratio_Num = Ratio_Ctrl.Send_Num = Ratio_Ctrl.Show_Num;
            routedEventArgs.Release_Num = Release_Ctrl.Send_Num = Release_Ctrl.Show_Num;
            routedEventArgs.Attack_Num = Attack_Ctrl.Send_Num = Attack_Ctrl.Show_Num;
            routedEventArgs.Is_Bypass = Is_Bypass;
            this.RaiseEvent(routedEventArgs);
        }
    }
}
