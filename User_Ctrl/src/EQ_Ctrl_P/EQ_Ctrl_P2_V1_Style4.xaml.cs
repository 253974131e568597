/*
 * Provides a WPF control for one equalizer band where the user picks a frequency from a list and a
 * filter type from a list, and switches the channel on or off. Show_EQ_P drives the display. When
 * it is replaced, the control moves its PropertyChanged subscription to the new object and copies
 * its frequency index, filter type and disable flag into the child controls. An edit copies
 * Show_EQ_P into Send_EQ_P, applies the one change, and raises the bubbling EQ_P_Change event with
 * a copy, a change letter and HOL. The edit handlers write only to Send_EQ_P. The frequency and
 * filter lists start from FFTConstaint tables and can be replaced through dependency properties.
 */
namespace User_Ctrl.EQ_Ctrl_P
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using User_Ctrl;
    using FFT;
    using System.Collections.ObjectModel;
    using User_Ctrl.Model;
    using System.Windows.Controls;

    /// <summary>
    /// EQ_Ctrl_P2_V1_Style4.xaml 的交互逻辑
    /// </summary>
    public partial class EQ_Ctrl_P2_V1_Style4 : UserControl
    {
        /// <summary>
        /// Hosts subscribe here to hear about user edits. Because the event bubbles, an ancestor
        /// element can also handle EQ_P_Change_Event without a direct reference to this control.
        /// </summary>
        public event RoutedEventHandler EQ_P_Change
        {
            add { this.AddHandler(EQ_P_Change_Event, value); }
            remove { this.RemoveHandler(EQ_P_Change_Event, value); }
        }
        public static readonly RoutedEvent EQ_P_Change_Event =
            EventManager.RegisterRoutedEvent("EQ_P_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(EQ_Ctrl_P2_V1_Style4));

        //F_Double_ItemsSource property
        public IEnumerable<double> F_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(F_Double_ItemsSourceProperty); }
            set { SetValue(F_Double_ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty F_Double_ItemsSourceProperty =
            DependencyProperty.Register("F_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P2_V1_Style4),
            new PropertyMetadata(new PropertyChangedCallback(F_Double_ItemsSource_Chenge)));

        /// <summary>
        /// Turns the new sequence into an array and hands it to Set_F_List. A null value leaves the
        /// current frequency list in place.
        /// </summary>
        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1_Style4 C_ = (d as EQ_Ctrl_P2_V1_Style4);
            if (C_.GetValue(F_Double_ItemsSourceProperty) != null) C_.Set_F_List(((IEnumerable<double>)C_.GetValue(F_Double_ItemsSourceProperty)).ToList().ToArray());
        }
        /// <summary>
        /// Values below 1000 are shown as they are with "Hz"; larger ones are divided by 1000 with
        /// "KHz". For example 500 gives "500Hz", 1000 gives "1KHz" and 2500 gives "2.5KHz", using
        /// the current culture's number format. The constructor builds the same format for
        /// FFTConstaint.FreqTable.
        /// </summary>
        public void Set_F_List(double[] F_List)
        {
            ObservableCollection<string> AList = new ObservableCollection<string>();
            for (int i = 0; i < F_List.Length; i++)
            {
                string AStr = "";
                if (F_List[i] < 1000)
                {
                    AStr = F_List[i].ToString() + "Hz";
                }
                else
                {
                    AStr = ((double)F_List[i] / 1000).ToString() + "KHz";
                }
                AList.Add(AStr);
            }
            // Labels and raw values come from the same array, so label i always names value i.
            Freq_Ctrl.ItemsSource = AList;
            Freq_Ctrl.Double_ItemsSource = F_List;
            // Both the sent and shown selections go back to the first entry. The shown one moves
            // again only at the next EQ_P_Class_Changed, which takes F_Index from Show_EQ_P's own
            // Set_F_List rather than from this array.
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;
        }


        //Filter_Type_ItemsSource property
        public IEnumerable<string> Filter_Type_ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(Filter_Type_ItemsSourceProperty); }
            set { SetValue(Filter_Type_ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty Filter_Type_ItemsSourceProperty =
            DependencyProperty.Register("Filter_Type_ItemsSource", typeof(IEnumerable<string>), typeof(EQ_Ctrl_P2_V1_Style4),
            new PropertyMetadata(new PropertyChangedCallback(Filter_Type_ItemsSource_Chenge)));

        /// <summary>
        /// Also registered as the callback of Filter_Type_ItemsSource_Enable, so changing either
        /// property rebuilds the list from the current Filter_Type_ItemsSource. While that source
        /// is null, nothing happens, even when the enable flags change.
        /// </summary>
        public static void Filter_Type_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1_Style4 C_ = (d as EQ_Ctrl_P2_V1_Style4);
            IEnumerable<string> FT_Source = (IEnumerable<string>)C_.GetValue(Filter_Type_ItemsSourceProperty);
            if (FT_Source == null)
            {
                return;
            }
            C_.Set_Filter_Type_List(FT_Source.ToList().ToArray());
        }

        //Filter_Type_ItemsSource_Enable property
        public IEnumerable<bool> Filter_Type_ItemsSource_Enable
        {
            get { return (IEnumerable<bool>)GetValue(Filter_Type_ItemsSource_EnableProperty); }
            set { SetValue(Filter_Type_ItemsSource_EnableProperty, value); }
        }

        /// <summary>
        /// The default empty List&lt;bool&gt; is one instance shared by every control that never
        /// sets this property; Set_Filter_Type_List only reads it.
        /// </summary>
        public static readonly DependencyProperty Filter_Type_ItemsSource_EnableProperty =
            DependencyProperty.Register("Filter_Type_ItemsSource_Enable", typeof(IEnumerable<bool>), typeof(EQ_Ctrl_P2_V1_Style4),
            new PropertyMetadata(new List<bool>(),
            new PropertyChangedCallback(Filter_Type_ItemsSource_Chenge)));

        /// <summary>
        /// Enable flags are padded with true up to the number of types. For example, 5 types with
        /// flags {true,false} give {true,false,true,true,true}. Flags beyond the type count are
        /// kept, and a null flag sequence counts as empty.
        /// </summary>
        public void Set_Filter_Type_List(string[] FT_List)
        {
            string[] AList = FT_List;
            Filter_Type_Ctrl.ItemsSource = AList;
            List<bool> BList = new List<bool>();
            bool[] Be = ((IEnumerable<bool>)GetValue(Filter_Type_ItemsSource_EnableProperty) ?? new bool[0]).ToList().ToArray();
            for (int i = 0; i < Be.Length; i++)
            {
                BList.Add(Be[i]);
            }
            while (BList.Count < FT_List.Length)
            {
                BList.Add(true);
            }
            Filter_Type_Ctrl.Items_Enable = BList.ToArray();
        }

        //ON_BTN_Visibility property
        public Visibility ON_BTN_Visibility
        {
            get { return (Visibility)GetValue(ON_BTN_VisibilityProperty); }
            set { SetValue(ON_BTN_VisibilityProperty, value); }
        }

        /// <summary>
        /// WPF runs the callback only when the value actually changes, so Channel_ON is untouched
        /// until this property is set to something other than Visible.
        /// </summary>
        public static readonly DependencyProperty ON_BTN_VisibilityProperty =
            DependencyProperty.Register("ON_BTN_Visibility", typeof(Visibility), typeof(EQ_Ctrl_P2_V1_Style4),
            new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(ON_BTN_Visibility_Change_P)));

        public static void ON_BTN_Visibility_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EQ_Ctrl_P2_V1_Style4).ON_BTN_Visibility_Change();
        }

        private void ON_BTN_Visibility_Change()
        {
            Channel_ON.Visibility = ON_BTN_Visibility;
        }

        //HOL property
        public string HOL
        {
            get { return (string)GetValue(HOL_Property); }
            set { SetValue(HOL_Property, value); }
        }

        /// <summary>
        /// Copied into every raised EQ_P2_RoutedEventArgs, and also chooses which of the two filter
        /// labels is visible. The callback does not run while the value stays at the default "H".
        /// </summary>
        public static readonly DependencyProperty HOL_Property =
            DependencyProperty.Register("HOL", typeof(string), typeof(EQ_Ctrl_P2_V1_Style4),
            new PropertyMetadata("H", new PropertyChangedCallback(HOL_Change_P)));

        public static void HOL_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EQ_Ctrl_P2_V1_Style4).HOL_Change();
        }

        //Send_EQ_P property
        public EQ_Parameter Send_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Send_EQ_PProperty); }
            set { SetValue(Send_EQ_PProperty, value); }
        }

        /// <summary>
        /// Scratch parameter that the edit handlers write into. The metadata default is a single
        /// EQ_Parameter, shared by every instance of this control that does not set its own
        /// Send_EQ_P.
        /// </summary>
        public static readonly DependencyProperty Send_EQ_PProperty =
            DependencyProperty.Register("Send_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2_V1_Style4),
            new UIPropertyMetadata(new EQ_Parameter()));

        //Show_EQ_P property
        public EQ_Parameter Show_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Show_EQ_PProperty); }
            set { SetValue(Show_EQ_PProperty, value); }
        }

        /// <summary>
        /// Has no default value, so it is null until set. The edit handlers copy from it, and Copy
        /// on a null source throws, so it must be set before the user edits.
        /// </summary>
        public static readonly DependencyProperty Show_EQ_PProperty =
            DependencyProperty.Register("Show_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2_V1_Style4),
            new UIPropertyMetadata(new PropertyChangedCallback(EQ_P_change)));

        /// <summary>
        /// Refreshes the display only for a non-null new value, because EQ_P_Class_Changed reads
        /// Show_EQ_P directly. The subscription move runs in both cases, so a replaced parameter no
        /// longer drives this control.
        /// </summary>
        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1_Style4 Control = (d as EQ_Ctrl_P2_V1_Style4);
            if (Control != null)
            {
                if (e.NewValue != null)
                {
                    Control.EQ_P_Class_Changed(null, null);
                }
                Control.EQ_P_Changed(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// Detaching stops a replaced parameter from updating the display. Attaching to the new one
        /// makes in-place changes to Show_EQ_P's properties show up without replacing the object.
        /// </summary>
        private void EQ_P_Changed(object oldValue, object newValue)
        {
            EQ_Parameter Old_Par = oldValue as EQ_Parameter;
            if (Old_Par != null)
            {
                Old_Par.PropertyChanged -= EQ_P_Class_Changed;
            }

            EQ_Parameter New_Par = newValue as EQ_Parameter;
            if (New_Par != null)
            {
                New_Par.PropertyChanged += EQ_P_Class_Changed;
            }
        }

        /// <summary>
        /// Ignores sender and e and reads the current Show_EQ_P, which lets the callback above pass
        /// nulls. It runs once per PropertyChanged raise, so a Copy into Show_EQ_P refreshes ten
        /// times. F_Index is -1 when Freq is not exactly in the parameter's Set_F_List, and that -1
        /// goes to Freq_Ctrl unchanged.
        /// </summary>
        public void EQ_P_Class_Changed(object sender, EventArgs e)
        {
            Freq_Ctrl.Show_Num = Show_EQ_P.F_Index;
            Filter_Type_Ctrl.Show_Num = Show_EQ_P.Filter_Type;
            // The button is pressed while the channel is enabled: If_Disable_Channel false gives
            // Is_Press true.
            Channel_ON.Is_Press = !Show_EQ_P.If_Disable_Channel;
        }

        /// <summary>
        /// Starts with FFTConstaint.FreqTable and FFTConstaint.strHL_FILTER, so the control shows
        /// choices before either ItemsSource property is set. No enable flags are assigned to the
        /// filter types here.
        /// </summary>
        public EQ_Ctrl_P2_V1_Style4()
        {
            InitializeComponent();
            ObservableCollection<string> AList = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.FreqTable.Length; i++)
            {
                string AStr = "";
                if (FFTConstaint.FreqTable[i] < 1000)
                {
                    AStr = FFTConstaint.FreqTable[i].ToString() + "Hz";
                }
                else
                {
                    AStr = ((double)FFTConstaint.FreqTable[i] / 1000).ToString() + "KHz";
                }
                AList.Add(AStr);
            }
            Freq_Ctrl.ItemsSource = AList;
            Freq_Ctrl.Double_ItemsSource = FFTConstaint.FreqTable;
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;
            string[] strHL_FILTERS = FFTConstaint.strHL_FILTER;
            Filter_Type_Ctrl.ItemsSource = strHL_FILTERS;
            Filter_Type_Ctrl.Send_Num = Filter_Type_Ctrl.Show_Num = 0;

            Channel_ON.Click_Change += Channel_ONOFF_Click_Change;
        }

        /// <summary>
        /// Only the exact string "H" shows FILTER_Name. Any other value, null included, shows
        /// FILTER_Name1 instead, so exactly one of the two is visible.
        /// </summary>
        private void HOL_Change()
        {
            FILTER_Name.Visibility = HOL == "H" ? Visibility.Visible : Visibility.Collapsed;
            FILTER_Name1.Visibility = HOL == "H" ? Visibility.Collapsed : Visibility.Visible;
        }



        /// <summary>
        /// Each edit handler follows the same steps: copy the shown values into Send_EQ_P, apply
        /// the one change, then raise EQ_P_Change with a further copy, a change letter and HOL.
        /// Here the letter is "F". The index selects from Send_EQ_P's Set_F_List, just copied from
        /// Show_EQ_P, so an index beyond that list throws.
        /// </summary>
        private void Freq_Ctrl_Value_Change(object sender, System.Windows.RoutedEventArgs e)
        {
            Textbox_UD_V1 Ctrl = (sender as Textbox_UD_V1);
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Freq_By_Index(Ctrl.Send_Num);

            EQ_P2_RoutedEventArgs EQ_PR = new EQ_P2_RoutedEventArgs(EQ_P_Change_Event, this);
            EQ_PR.Change_Type = "F";
            // Values are copied into the event's EQ_P rather than passing Send_EQ_P itself; the
            // table arrays are passed by reference.
            EQ_PR.EQ_P.Copy(Send_EQ_P);
            EQ_PR.HOL = HOL;
            RaiseEvent(EQ_PR);
        }

        /// <summary>
        /// Same steps with the letter "T". Send_Num is stored as the filter type without a range
        /// check.
        /// </summary>
        private void Filter_Type_Ctrl_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            Combobox_V1 Ctrl = (sender as Combobox_V1);
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Filter_Type = Ctrl.Send_Num;

            EQ_P2_RoutedEventArgs EQ_PR = new EQ_P2_RoutedEventArgs(EQ_P_Change_Event, this);
            EQ_PR.Change_Type = "T";
            EQ_PR.EQ_P.Copy(Send_EQ_P);
            EQ_PR.HOL = HOL;
            RaiseEvent(EQ_PR);
        }

        /// <summary>
        /// Letter "C". Send_Bool true means the button is on, so it is inverted before being stored
        /// in If_Disable_Channel.
        /// </summary>
        private void Channel_ONOFF_Click_Change(object sender, System.Windows.RoutedEventArgs e)
        {
            Button_bool ABtn = (sender as Button_bool);
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.If_Disable_Channel = !ABtn.Send_Bool;

            EQ_P2_RoutedEventArgs EQ_PR = new EQ_P2_RoutedEventArgs(EQ_P_Change_Event, this);
            EQ_PR.Change_Type = "C";
            EQ_PR.EQ_P.Copy(Send_EQ_P);
            EQ_PR.HOL = HOL;
            RaiseEvent(EQ_PR);
        }
    }
}
