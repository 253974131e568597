/*
 * Backs a panel of four stepped value controls (threshold, ratio, attack and release) and a bypass
 * button. The constructor gives each control a display list and an index-matched list of doubles.
 * A change in any control or in the button raises the bubbling Values_Change_Event with an ARGS
 * carrying all four numbers and the bypass flag. Set_Ctrl_Value loads values from outside without
 * raising it. Bypass_Change and Set_Ctrl_Value write the Is_Bypass field, and Value_Change and
 * Get_Bypass_State read it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary> EXGATE_COMP_P.xaml 的互動邏輯 </summary>
    public partial class EXGATE_COMP_P : UserControl
    {
        /// <summary>
        /// Index-matched with StrNoiseRatioTableStr_COMP: both hold 23 entries, and the last value,
        /// 20.0, is shown as "LIMIT".
        /// </summary>
        public static double[] DynRatioTable_COMP = new double[] { 1, 1.17, 1.28, 1.47, 1.69, 2.0, 2.17, 2.23, 2.71, 3.03, 3.29, 3.48, 3.89, 4.59, 4.98, 6.06, 6.96, 7.78, 8.22, 8.68, 9.71, 10.8, 20.0 };
        public static string[] StrNoiseRatioTableStr_COMP = new string[] { "1.00", "1.17", "1.28", "1.47", "1.69", "2.00", "2.17", "2.23", "2.71", "3.03", "3.29", "3.48", "3.89", "4.59", "4.98", "6.06", "6.96", "7.78", "8.22", "8.68", "9.71", "10.8", "LIMIT" };
        /// <summary>
        /// Attack times run from 10 to 300 ms in steps of 10 (30 entries). Release times run from
        /// 20 to 500 ms in steps of 20, then from 550 to 950 in steps of 50, ending at 999 (35
        /// entries).
        /// </summary>
        public static double[] NoiseAttackTime_COMP = new double[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 210, 220, 230, 240, 250, 260, 270, 280, 290, 300 };
        public static double[] NoiseReleseTable_COMP = new double[] { 20, 40, 60, 80, 100, 120, 140, 160, 180, 200, 220, 240, 260, 280, 300, 320, 340, 360, 380, 400, 420, 440, 460, 480, 500, 550, 600, 650, 700, 750, 800, 850, 900, 950, 999 };
        /// <summary>
        /// Set by Set_Ctrl_Value and by the bypass button. Value_Change reports this stored flag.
        /// </summary>
        private bool Is_Bypass = false;

        /// <summary>
        /// Values_Change handlers receive this type and must cast the RoutedEventArgs to it to read
        /// the numbers.
        /// </summary>
        public class ARGS : RoutedEventArgs
        {
            public ARGS(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
            public int Threshold_Num;
            public int Ratio_Num;
            public int Attack_Num;
            public int Release_Num;
            public bool Is_Bypass;
        }

        public static readonly RoutedEvent Values_Change_Event = EventManager.RegisterRoutedEvent("Values_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(EXGATE_COMP_P));
        public event RoutedEventHandler Values_Change
        {
            add { AddHandler(Values_Change_Event, value); }
            remove { RemoveHandler(Values_Change_Event, value); }
        }

        public EXGATE_COMP_P()
        {
            InitializeComponent();

            ObservableCollection<string> tar1 = new ObservableCollection<string>();
            ObservableCollection<double> tar2 = new ObservableCollection<double>();

            // 113 steps of 0.5 dB cover -50 to +6 dB, since i = 112 gives -50 + 56 = 6.
            for (int i = 0; i < 113; i++)
            {
                tar1.Add((-50 + i * 0.5).ToString() + "dB");
                tar2.Add(-50 + i * 0.5);
            }

            Threshold_Ctrl.ItemsSource = tar1;
            Threshold_Ctrl.Double_ItemsSource = tar2;

            Ratio_Ctrl.ItemsSource = StrNoiseRatioTableStr_COMP;
            Ratio_Ctrl.Double_ItemsSource = DynRatioTable_COMP;

            var tt1 = new ObservableCollection<string>();
            var tt2 = new ObservableCollection<double>();

            foreach (var item in NoiseAttackTime_COMP)
            {
                tt1.Add(item.ToString() + "ms");
                tt2.Add(item);
            }

            Attack_Ctrl.ItemsSource = tt1;
            Attack_Ctrl.Double_ItemsSource = tt2;

            tt1 = new ObservableCollection<string>();
            tt2 = new ObservableCollection<double>();
            foreach (var item in NoiseReleseTable_COMP)
            {
                tt1.Add(item.ToString() + "ms");
                tt2.Add(item);
            }

            Release_Ctrl.ItemsSource = tt1;
            Release_Ctrl.Double_ItemsSource = tt2;

            Release_Ctrl.Send_Num = Release_Ctrl.Show_Num = Attack_Ctrl.Send_Num = Attack_Ctrl.Show_Num
                = Ratio_Ctrl.Send_Num = Ratio_Ctrl.Show_Num = Threshold_Ctrl.Send_Num = Threshold_Ctrl.Show_Num = 0;
        }

        /// <summary>
        /// Each number comes from Show_Num, except for the control that raised the change. That
        /// control is found by its Tag ("T", "R", "R1" or "A") and reports its Send_Num instead. A
        /// Tag matching none of these leaves all four at Show_Num. The sender must be a
        /// Textbox_UD_V1 whose Tag is null or a string, or a cast throws.
        /// </summary>
        private void Value_Change(object sender, RoutedEventArgs e)
        {
            ARGS args = new ARGS(Values_Change_Event, this);
            var sw = (Textbox_UD_V1)sender;
            string T = (string)sw.Tag;
            args.Threshold_Num = Threshold_Ctrl.Show_Num;
            args.Ratio_Num = Ratio_Ctrl.Show_Num;
            args.Release_Num = Release_Ctrl.Show_Num;
            args.Attack_Num = Attack_Ctrl.Show_Num;
            if (T == "T") args.Threshold_Num = Threshold_Ctrl.Send_Num;
            if (T == "R") args.Ratio_Num = Ratio_Ctrl.Send_Num;
            if (T == "R1") args.Release_Num = Release_Ctrl.Send_Num;
            if (T == "A") args.Attack_Num = Attack_Ctrl.Send_Num;

            args.Is_Bypass = Is_Bypass;
            RaiseEvent(args);
        }

        public bool Get_Bypass_State()
        {
            return Is_Bypass;
        }

        /// <summary>
        /// Loads state without raising Values_Change_Event and sets only Show_Num, leaving each
        /// control's Send_Num untouched.
        /// </summary>
        public void Set_Ctrl_Value(int Threshold, int Ratio, int Attack, int Release,bool Is_Bypass)
        {
            this.Is_Bypass = Is_Bypass;
            Bypass_Btn.Is_Press = Is_Bypass;
            Threshold_Ctrl.Show_Num = Threshold;
            Ratio_Ctrl.Show_Num = Ratio;
            Release_Ctrl.Show_Num = Release;
            Attack_Ctrl.Show_Num = Attack;
        }

        private void Bypass_Change(object sender, RoutedEventArgs e)
        {
            ARGS args = new ARGS(Values_Change_Event, this);
            // Copies each shown number into Send_Num before reporting, so the four reported values
            // match the display.
            args.Threshold_Num =Threshold_Ctrl.Send_Num= Threshold_Ctrl.Show_Num;
            args.Ratio_Num = Ratio_Ctrl.Send_Num = Ratio_Ctrl.Show_Num;
            args.Release_Num = Release_Ctrl.Send_Num = Release_Ctrl.Show_Num;
            args.Attack_Num = Attack_Ctrl.Send_Num = Attack_Ctrl.Show_Num;
            // The new flag is also stored, so later Value_Change events carry it.
            args.Is_Bypass = Is_Bypass = Bypass_Btn.Send_Bool;
            RaiseEvent(args);
        }

        public void Change_For_GAD5002()
        {
            Bypass_Btn.Content = "ON";
            // Order matters: Press_Color takes the old unpressed colour before No_Press_Color is
            // overwritten with lime, so the two states trade looks.
            Bypass_Btn.Press_Color = Bypass_Btn.No_Press_Color;
            Bypass_Btn.No_Press_Color = Brushes.Lime;
            Bypass_Btn.NO_Press_Text_Color = Brushes.Black;
            Bypass_Btn.Press_Text_Color = Brushes.White;
        }
    }
}
