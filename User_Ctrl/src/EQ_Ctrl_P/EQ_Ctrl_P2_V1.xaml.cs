/*
 * A WPF user control that edits one high- or low-pass filter section through a frequency picker
 * (Freq_Ctrl) and a filter-type list (Filter_Type_Ctrl). Both lists are filled from FFTConstaint
 * when the control is built and can be replaced through dependency properties, and each
 * replacement moves the selection back to the first entry. Show_EQ_P is the parameter set on
 * display: assigning it, or any PropertyChanged it raises, pushes its frequency index and filter
 * type into the child controls. A user edit flows the other way: Show_EQ_P is copied into
 * Send_EQ_P, the one changed value is applied, and EQ_P_Change_Event bubbles up with a copy, the
 * change kind and HOL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FFT;
using System.Collections.ObjectModel;
using User_Ctrl.Model;


namespace User_Ctrl.EQ_Ctrl_P
{
    /// <summary>
    /// EQ_Ctrl_P2_V1.xaml 的互動邏輯
    /// </summary>
    public partial class EQ_Ctrl_P2_V1 : UserControl
    {


        public EQ_Ctrl_P2_V1()
        {
            this.InitializeComponent();

            #region 初始化顯示

            // Values below 1000 are shown with "Hz" and the rest are divided by 1000 and shown
            // with "KHz". Freq_Ctrl gets both the text list and the numeric table, so one index
            // selects a label and its frequency together.
            ObservableCollection<string> F_List = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.FreqTable.Length; i++)
            {
                string F_str = "";
                if (FFTConstaint.FreqTable[i] < 1000)
                {
                    F_str = FFTConstaint.FreqTable[i].ToString() + "Hz";
                }
                else
                {
                    F_str = ((FFTConstaint.FreqTable[i]) / 1000).ToString() + "KHz";
                }
                F_List.Add(F_str);
            }
            this.Freq_Ctrl.ItemsSource = F_List;
            this.Freq_Ctrl.Double_ItemsSource = FFTConstaint.FreqTable;
            int S = 0;
            // Both controls start at index 0, the first entry of their list.
            this.Freq_Ctrl.Send_Num = this.Freq_Ctrl.Show_Num = S;

            // These filter names stay in use until Filter_Type_ItemsSource is set to something
            // non-null.
            string[] FT = FFTConstaint.strHL_FILTER;
            this.Filter_Type_Ctrl.ItemsSource = FT;

            int S2 = 0;
            this.Filter_Type_Ctrl.Send_Num = this.Filter_Type_Ctrl.Show_Num = S2;

            #endregion
        }





        #region 呼叫事件用的Property


        #region 事件


        /// <summary>
        /// Bubbling routed event raised after every user change of frequency or filter type; the
        /// arguments actually raised are EQ_P2_RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event =
            EventManager.RegisterRoutedEvent("EQ_P_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(EQ_Ctrl_P2_V1));

        // Provide CLR accessors for the event
        public event RoutedEventHandler EQ_P_Change
        {
            add { AddHandler(EQ_P_Change_Event, value); }
            remove { RemoveHandler(EQ_P_Change_Event, value); }
        }
        #endregion

        #region  Freq 


        /// <summary>
        /// 對應頻率
        /// </summary>
        public IEnumerable<double> F_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(F_Double_ItemsSourceProperty); }
            set { this.SetValue(F_Double_ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty F_Double_ItemsSourceProperty =
            DependencyProperty.Register("F_Double_ItemsSource", typeof(IEnumerable<double>),
            typeof(EQ_Ctrl_P2_V1), new PropertyMetadata(new PropertyChangedCallback(F_Double_ItemsSource_Chenge)));


        /// <summary>
        /// A null source is ignored and the current list stays. Otherwise the values are copied
        /// into an array and handed to Set_F_List.
        /// </summary>
        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1 This = d as EQ_Ctrl_P2_V1;
            if (This.F_Double_ItemsSource == null) return;
            This.Set_F_List(((IEnumerable<double>)This.GetValue(F_Double_ItemsSourceProperty)).ToList().ToArray());
        }

        /// <summary>
        /// Rebuilds the labels with the same rule as the constructor, so 125 becomes "125Hz" and
        /// 2500 becomes "2.5KHz" (decimal mark per current culture). Both lists are replaced and
        /// the index is reset to 0, so a new table always selects its first frequency.
        /// </summary>
        public void Set_F_List(double[] F_List)
        {
            ObservableCollection<string> F_Source = new ObservableCollection<string>();
            for (int i = 0; i < F_List.Length; i++)
            {
                string F_str = "";
                if (F_List[i] < 1000)
                {
                    F_str = F_List[i].ToString() + "Hz";
                }
                else
                {
                    F_str = ((F_List[i]) / 1000).ToString() + "KHz";
                }
                F_Source.Add(F_str);
            }


            this.Freq_Ctrl.ItemsSource = F_Source;
            this.Freq_Ctrl.Double_ItemsSource = F_List;
            int S = 0;
            this.Freq_Ctrl.Send_Num = this.Freq_Ctrl.Show_Num = S;
        }
        #endregion

        #region FILTE TYPE


        public IEnumerable<string> Filter_Type_ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(Filter_Type_ItemsSourceProperty); }
            set { this.SetValue(Filter_Type_ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty Filter_Type_ItemsSourceProperty =
            DependencyProperty.Register("Filter_Type_ItemsSource", typeof(IEnumerable<string>),
            typeof(EQ_Ctrl_P2_V1), new PropertyMetadata(new PropertyChangedCallback(Filter_Type_ItemsSource_Chenge)));


        /// <summary>
        /// This callback is registered for both Filter_Type_ItemsSource and
        /// Filter_Type_ItemsSource_Enable, so changing either rebuilds the list from
        /// Filter_Type_ItemsSource; while that is null, neither change has any effect.
        /// </summary>
        public static void Filter_Type_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1 This = d as EQ_Ctrl_P2_V1;
            if (This.Filter_Type_ItemsSource == null) return;
            This.Set_Filter_Type_List(((IEnumerable<string>)This.GetValue(Filter_Type_ItemsSourceProperty)).ToList().ToArray());
        }
        /// <summary>
        /// Replaces the filter names, resets the selection to 0 and recomputes one enable flag per
        /// item.
        /// </summary>
        public void Set_Filter_Type_List(string[] FT_List)
        {
            string[] FT = FT_List;
            this.Filter_Type_Ctrl.ItemsSource = FT;
            this.Filter_Type_Ctrl.Send_Num = this.Filter_Type_Ctrl.Show_Num = 0;

            // With no enable flags every item is enabled. Given flags are copied in order and
            // padded with true up to the item count: 4 names with {false, true} give {false, true,
            // true, true}. Flags beyond the item count are kept as they are.
            List<bool> Enable_List = new List<bool>();
            bool[] Set_Enable = null;
            if (Filter_Type_ItemsSource_Enable != null) Set_Enable = ((IEnumerable<bool>)this.GetValue(Filter_Type_ItemsSource_EnableProperty)).ToList().ToArray();
            if (Set_Enable == null)
            {
                for (int i = 0; i < FT_List.Length; i++)
                {
                    Enable_List.Add(true);
                }
            }
            else
            {
                for (int i = 0; i < Set_Enable.Length; i++)
                {
                    Enable_List.Add(Set_Enable[i]);
                }
                while (Enable_List.Count < FT_List.Length)
                {
                    Enable_List.Add(true);
                }
            }
            this.Filter_Type_Ctrl.Items_Enable = Enable_List.ToArray();
        }

        /// <summary>
        /// 設定每項是否Enable
        /// </summary>
        public IEnumerable<bool> Filter_Type_ItemsSource_Enable
        {
            get { return (IEnumerable<bool>)GetValue(Filter_Type_ItemsSource_EnableProperty); }
            set { this.SetValue(Filter_Type_ItemsSource_EnableProperty, value); }
        }
        /// <summary>
        /// Because it shares the item-source callback, new enable flags are applied by rebuilding
        /// the whole filter list, which also resets its selection to 0.
        /// </summary>
        public static readonly DependencyProperty Filter_Type_ItemsSource_EnableProperty =
            DependencyProperty.Register("Filter_Type_ItemsSource_Enable", typeof(IEnumerable<bool>),
            typeof(EQ_Ctrl_P2_V1), new PropertyMetadata(new PropertyChangedCallback(Filter_Type_ItemsSource_Chenge)));

        #endregion

        #region HOL 高低通

        public string HOL
        {
            get { return (string)GetValue(HOL_Property); }
            set { this.SetValue(HOL_Property, value); }
        }
        /// <summary>
        /// Defaults to "H". WPF runs the callback only when the value changes, not for the default,
        /// so FILTER_Name's text is set here only once HOL is assigned a different value.
        /// </summary>
        public static readonly DependencyProperty HOL_Property =
            DependencyProperty.Register("HOL", typeof(string), typeof(EQ_Ctrl_P2_V1), new PropertyMetadata("H", new PropertyChangedCallback(HOL_Change_P)));


        public static void HOL_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EQ_Ctrl_P2_V1)d).HOL_Change();
        }
        #endregion

        #region EQ Parameter

        public EQ_Parameter Send_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Send_EQ_PProperty); }
            set { this.SetValue(Send_EQ_PProperty, value); }
        }

        /// <summary>
        /// The default EQ_Parameter is created once with the metadata and is the default for every
        /// instance of this control that does not set Send_EQ_P; the change handlers overwrite its
        /// contents on each edit.
        /// </summary>
        public static readonly DependencyProperty Send_EQ_PProperty =
            DependencyProperty.Register("Send_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2_V1), new UIPropertyMetadata(new EQ_Parameter()));


        public EQ_Parameter Show_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Show_EQ_PProperty); }
            set { this.SetValue(Show_EQ_PProperty, value); }
        }

        public static readonly DependencyProperty Show_EQ_PProperty =
            DependencyProperty.Register("Show_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2_V1), new UIPropertyMetadata(new PropertyChangedCallback(EQ_P_change)));


        /// <summary>
        /// The display is refreshed from the new value first, then the PropertyChanged subscription
        /// is moved from the old object to the new one.
        /// </summary>
        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1 This = d as EQ_Ctrl_P2_V1;
            if (This != null)
            {
                This.EQ_P_Class_Changed(null, null);
                This.EQ_P_Changed(e.OldValue, e.NewValue);
            }
        }
        /// <summary>
        /// Keeps exactly the displayed EQ_Parameter subscribed, so edits to an object no longer
        /// shown stop updating this control. A null on either side skips only that half.
        /// </summary>
        private void EQ_P_Changed(object oldValue, object newValue)
        {
            EQ_Parameter oldValueINotifyPropertyChanged = oldValue as EQ_Parameter;
            if (oldValueINotifyPropertyChanged != null)
            {
                oldValueINotifyPropertyChanged.PropertyChanged -= this.EQ_P_Class_Changed;
            }
            EQ_Parameter newValueINotifyPropertyChanged = newValue as EQ_Parameter;
            if (newValueINotifyPropertyChanged != null)
            {
                newValueINotifyPropertyChanged.PropertyChanged += this.EQ_P_Class_Changed;
            }
        }
        /// <summary>
        /// Mirrors F_Index and Filter_Type into the child controls' Show_Num. The arguments are
        /// unused, so it can be called directly with nulls; a null Show_EQ_P leaves the display
        /// unchanged.
        /// </summary>
        public void EQ_P_Class_Changed(object sender, EventArgs e)
        {
            if (this.Show_EQ_P == null) return;
            this.Freq_Ctrl.Show_Num = this.Show_EQ_P.F_Index;
            this.Filter_Type_Ctrl.Show_Num = this.Show_EQ_P.Filter_Type;
        }


        #endregion


        #endregion

        private void HOL_Change()
        {
            // Any HOL other than "H" shows the low-pass text.
            FILTER_Name.Text = HOL == "H"?"High - Pass Filter":"Low - Pass Filter";
        }

        /// <summary>
        /// Starts from the displayed parameters, changes only the frequency to the index Freq_Ctrl
        /// reports and raises the event with Change_Type "F". Show_EQ_P itself is not modified
        /// here; the display follows only when its owner updates Show_EQ_P.
        /// </summary>
        private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            User_Ctrl.Textbox_UD_V1 SEND = sender as Textbox_UD_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Freq_By_Index(SEND.Send_Num);

            EQ_P2_RoutedEventArgs newEventArgs = new EQ_P2_RoutedEventArgs(EQ_P_Change_Event, this);
            newEventArgs.Change_Type = "F";
            // The event carries its own EQ_P filled through Copy, plus HOL so a listener can tell
            // the high-pass section from the low-pass one.
            newEventArgs.EQ_P.Copy(Send_EQ_P);
            newEventArgs.HOL = this.HOL;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Same pattern as the frequency handler: Filter_Type is set to the combobox's Send_Num and
        /// the event is raised with Change_Type "T".
        /// </summary>
        private void Filter_Type_Ctrl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            User_Ctrl.Combobox_V1 SEND = sender as Combobox_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Filter_Type = SEND.Send_Num;

            EQ_P2_RoutedEventArgs newEventArgs = new EQ_P2_RoutedEventArgs(EQ_P_Change_Event, this);
            newEventArgs.Change_Type = "T";
            newEventArgs.EQ_P.Copy(Send_EQ_P);
            newEventArgs.HOL = this.HOL;
            RaiseEvent(newEventArgs);
        }


    }

}
