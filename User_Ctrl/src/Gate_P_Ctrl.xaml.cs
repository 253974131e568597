/*
 * Hosts a noise gate panel of four child controls (threshold, ratio, attack and release) and a
 * bypass button, and reports their selections as list indices. The constructor fills each child
 * from the lookup tables below or from a −80..20 step list, then selects index 0 on all four.
 * Set_Ctrl_Value loads stored indices and the bypass flag without raising anything. Value_Change
 * and Bypass_Change copy the current indices into an ARGS and raise the bubbling Values_Change
 * event. Bypass only disables the threshold child; ratio, attack and release stay enabled.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace User_Ctrl
{
    /// <summary>
    /// Gate_P_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class Gate_P_Ctrl : UserControl
    {
        #region Noise控制器-----Noise
        /// <summary>
        /// Ratio labels by index, 25 entries: index 0 is "1:1", index 23 is "10:1" and index 24 is
        /// "Limit". Ratio_Ctrl gets only these strings and no numeric list.
        /// </summary>
        public static string[] StrNoiseRatioTableStr_EXGATE = new string[]
      {
          "1:1",
              "1.2:1",
              "1.3:1",
              "1.5:1",
              "1.7:1",
              "2.0:1",
              "2.2:1",
              "2.3:1",
              "2.5:1",
              "3.0:1",
              "3.5:1",
              "4.0:1",
              "4.5:1",
              "5.0:1",
              "5.5:1",
              "6.0:1",
              "6.5:1",
              "7.0:1",
              "7.5:1",
              "8.0:1",
              "8.5:1",
              "9.0:1",
              "9.5:1",
              "10:1",

             
              "Limit"
      };
        /// <summary>
        /// Attack values by index, 25 entries: 10 to 120 in steps of 5 at indices 0–22, then 140
        /// and 150. This array is also Attack_Ctrl's numeric list, so index 2 maps to 20.0.
        /// </summary>
        public static double[] NoiseAttackTime_EXGATE = new double[]
        {
            10.0,
               15.0,
               20.0,
               25.0,
               30.0,
               35.0,
               40.0,
               45.0,
               50.0,
               55.0,
               60.0,
                65.0,

               70.0,
               75.0,
               80.0,
               85.0,
               90.0,
               95.0,
               100.0,
               105.0,
               110.0,
               115.0,
                120.0,

               140.0,
               150.0

        };

        /// <summary>
        /// Release values by index, 25 entries with uneven steps: 10 up to 175 at indices 0–8, then
        /// 200 to 900 in steps of 50, then 1000 at index 24. For example, index 9 is 200.0.
        /// </summary>
        public static double[] NoiseReleseTable_EXGATE = new double[]
        {

              10.0,
              20.0,
              25.0,
              30.0,
              50.0,
              100.0,
              120.0,
              150.0,
              175.0,


              200.0,
              250.0,
              300.0,
              350.0,
              400.0,
              450.0,
              500.0,


              550.0,
              600.0,
              650.0,
              700.0,
              750.0,
              800.0,
              850.0,
              900.0,
              1000.0

        };
        #endregion
        /// <summary>
        /// Handlers must cast e to Gate_P_Ctrl.ARGS to read the indices. The event is registered
        /// with RoutedPropertyChangedEventArgs&lt;object&gt; as its args type, but both places that
        /// raise it pass an ARGS.
        /// </summary>
        public event RoutedEventHandler Values_Change
        {
            add { this.AddHandler(Values_Change_Event, value); }
            remove { this.RemoveHandler(Values_Change_Event, value); }
        }
        public static readonly RoutedEvent Values_Change_Event
        = EventManager.RegisterRoutedEvent("Values_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(Gate_P_Ctrl));

        /// <summary>
        /// Event payload. Each *_Num is an index into the matching child's list, not the value
        /// itself. For example, Threshold_Num 80 means 0 on the −80..20 list.
        /// </summary>
        public class ARGS:RoutedEventArgs
        {
            public int Threshold_Num;
            public int Ratio_Num;
            public int Attack_Num;
            public int Release_Num;
            public bool Is_Bypass;
            public ARGS(RoutedEvent routedEvent, object source) : base(routedEvent, source) {}
        }
        /// <summary>
        /// Reads each child's Send_Num, not Show_Num, into a fresh ARGS and raises Values_Change
        /// from this control.
        /// </summary>
        private void Value_Change(object sender, RoutedEventArgs e)
        {
            ARGS TempArgs = new ARGS(Values_Change_Event,this);
            TempArgs.Threshold_Num = Threshold_Ctrl.Send_Num;
            TempArgs.Ratio_Num = Ratio_Ctrl.Send_Num;
            TempArgs.Release_Num = Release_Ctrl.Send_Num;
            TempArgs.Attack_Num = Attack_Ctrl.Send_Num;
            this.RaiseEvent(TempArgs);
        }
        /// <summary>
        /// Flipped by Bypass_Change and overwritten by Set_Ctrl_Value; Get_Bypass_State returns it.
        /// </summary>
        private bool Is_Bypass = false;
        public bool Get_Bypass_State()
        {
            return Is_Bypass;
        }
        /// <summary>
        /// All numbers are list indices. Show_Num and Send_Num are both set, so later reports carry
        /// the loaded values.
        /// </summary>
        public void Set_Ctrl_Value(
              int Threshold, int Ratio, int Attack, int Release, bool Is_Bypass)
        {
            this.Is_Bypass = Is_Bypass;
            Bypass_Btn.Is_Press = Is_Bypass;
            // Raises no event. The bypass button and the threshold enable state follow the loaded
            // flag.
            Threshold_Ctrl.IsEnabled = !Is_Bypass;
            Threshold_Ctrl.Show_Num = Threshold_Ctrl.Send_Num = Threshold;
            Ratio_Ctrl.Show_Num = Ratio_Ctrl.Send_Num = Ratio;
            Release_Ctrl.Show_Num = Release_Ctrl.Send_Num = Release;
            Attack_Ctrl.Show_Num = Attack_Ctrl.Send_Num = Attack;
        }
        public Gate_P_Ctrl()
        {
            InitializeComponent();

            ObservableCollection<string> ThreObll = new ObservableCollection<string>();
            ObservableCollection<double> ThreObll_double = new ObservableCollection<double>();
            // Runs from −80 to 20 inclusive, 101 entries, so index i shows i − 80. The string list
            // is what is displayed and the double list is its numeric twin.
            for (int i = -80; i < 21; i++)
            {
                ThreObll.Add(i.ToString());
                ThreObll_double.Add(i);
            }
            Threshold_Ctrl.ItemsSource = ThreObll;
            Threshold_Ctrl.Double_ItemsSource = ThreObll_double;
            Ratio_Ctrl.ItemsSource = StrNoiseRatioTableStr_EXGATE;
            if (true)
            {
                ObservableCollection<string> obll = new ObservableCollection<string>();
                foreach (double item in NoiseAttackTime_EXGATE)
                {
                    obll.Add(item.ToString());
                }
                Attack_Ctrl.ItemsSource = obll;
                Attack_Ctrl.Double_ItemsSource = NoiseAttackTime_EXGATE;
            }
            if (true)
            {
                ObservableCollection<string> obll = new ObservableCollection<string>();
                foreach (double item in NoiseReleseTable_EXGATE)
                {
                    obll.Add(item.ToString());
                }
                Release_Ctrl.ItemsSource = obll;
                Release_Ctrl.Double_ItemsSource = NoiseReleseTable_EXGATE;
            }
            // Starts every child at index 0: −80 threshold, 1:1 ratio, 10 attack and 10 release.
            Threshold_Ctrl.Show_Num = Threshold_Ctrl.Send_Num = 0;
            Ratio_Ctrl.Show_Num = Ratio_Ctrl.Send_Num = 0;
            Attack_Ctrl.Show_Num = Attack_Ctrl.Send_Num = 0;
            Release_Ctrl.Show_Num = Release_Ctrl.Send_Num = 0;
        }

        /// <summary>
        /// Flips bypass, then commits each child's shown index as its sent index before reporting.
        /// This way the event carries what is on screen even where Send_Num had not caught up with
        /// Show_Num.
        /// </summary>
        private void Bypass_Change(object sender, RoutedEventArgs e)
        {
            Is_Bypass = !Is_Bypass;
            Threshold_Ctrl.IsEnabled = !Is_Bypass;
            ARGS TempArgs = new ARGS(Values_Change_Event, this);
            TempArgs.Threshold_Num = Threshold_Ctrl.Send_Num = Threshold_Ctrl.Show_Num;
            TempArgs.Ratio_Num = Ratio_Ctrl.Send_Num = Ratio_Ctrl.Show_Num;
            TempArgs.Release_Num = Release_Ctrl.Send_Num = Release_Ctrl.Show_Num;
            TempArgs.Attack_Num = Attack_Ctrl.Send_Num = Attack_Ctrl.Show_Num;
            TempArgs.Is_Bypass = Is_Bypass;
            this.RaiseEvent(TempArgs);
        }
    }
}
