/*
 * A WPF user control for one high- or low-pass filter section, with a frequency picker (Freq_Ctrl)
 * and a filter-type list (Filter_Type_Ctrl) filled from FFTConstaint. Both lists can be replaced
 * later, and each replacement resets the selection to index 0. Show_EQ_P drives the display:
 * assigning it or raising its PropertyChanged copies its frequency index and filter type into the
 * children. User edits are copied into Send_EQ_P and bubbled as EQ_P_Change_Event. HOL and
 * Is_Dynamic_STR together choose the section and header labels, either as fixed English text or as
 * dynamic resource references that follow the loaded string resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FFT;
using System.Collections.ObjectModel;
using User_Ctrl.Model;


namespace User_Ctrl.EQ_Ctrl_P
{
    /// <summary>
    /// EQ_Ctrl_P2_V1_Style1.xaml 的互動邏輯
    /// </summary>
    public partial class EQ_Ctrl_P2_V1_Style1 : UserControl
    {


        public EQ_Ctrl_P2_V1_Style1()
        {
            this.InitializeComponent();

            #region 初始化顯示

            // Values below 1000 get "Hz" and the rest are divided by 1000 and get "KHz". Freq_Ctrl
            // receives both the labels and the numeric table, so one index selects both.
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
            this.Freq_Ctrl.Send_Num = this.Freq_Ctrl.Show_Num = S;

            string[] FT = FFTConstaint.strHL_FILTER;
            this.Filter_Type_Ctrl.ItemsSource = FT;

            int S2 = 0;
            this.Filter_Type_Ctrl.Send_Num = this.Filter_Type_Ctrl.Show_Num = S2;

            #endregion
        }





        #region 呼叫事件用的Property


        #region 事件


        /// <summary>
        /// Bubbling routed event raised after each user change; the arguments actually raised are
        /// EQ_P2_RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event =
            EventManager.RegisterRoutedEvent("EQ_P_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(EQ_Ctrl_P2_V1_Style1));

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
            typeof(EQ_Ctrl_P2_V1_Style1), new PropertyMetadata(new PropertyChangedCallback(F_Double_ItemsSource_Chenge)));


        /// <summary>
        /// Reads the new value back from the property; null leaves the current frequency list in
        /// place.
        /// </summary>
        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1_Style1 This = d as EQ_Ctrl_P2_V1_Style1;
            IEnumerable<double> F_Source = (IEnumerable<double>)This.GetValue(F_Double_ItemsSourceProperty);
            if (F_Source != null)
                This.Set_F_List(F_Source.ToList().ToArray());
        }

        /// <summary>
        /// 125 becomes "125Hz" and 2500 becomes "2.5KHz" (decimal mark per current culture). Both
        /// lists are replaced and the index is reset to 0.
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
            typeof(EQ_Ctrl_P2_V1_Style1), new PropertyMetadata(new PropertyChangedCallback(Filter_Type_ItemsSource_Chenge)));


        /// <summary>
        /// A null source is ignored; otherwise the names are copied into an array for Set_F_List's
        /// filter-type counterpart.
        /// </summary>
        public static void Filter_Type_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1_Style1 This = d as EQ_Ctrl_P2_V1_Style1;
            IEnumerable<string> FT_Source = (IEnumerable<string>)This.GetValue(Filter_Type_ItemsSourceProperty);
            if (FT_Source != null)
                This.Set_Filter_Type_List(FT_Source.ToList().ToArray());
        }
        /// <summary>
        /// Replaces the names and resets the selection to 0. Unlike the enable-aware variant, no
        /// per-item enable flags are set here.
        /// </summary>
        public void Set_Filter_Type_List(string[] FT_List)
        {
            string[] FT = FT_List;
            this.Filter_Type_Ctrl.ItemsSource = FT;
            this.Filter_Type_Ctrl.Send_Num = this.Filter_Type_Ctrl.Show_Num = 0;


        }
        #endregion

        #region HOL 高低通

        public string HOL
        {
            get { return (string)GetValue(HOL_Property); }
            set { this.SetValue(HOL_Property, value); }
        }
        /// <summary>
        /// HOL and Is_Dynamic_STR both route to HOL_Change_P, so changing either rebuilds all three
        /// labels. Their defaults ("H" and false) do not invoke the callback, so the labels come
        /// from the XAML until one of them changes.
        /// </summary>
        public static readonly DependencyProperty HOL_Property =
            DependencyProperty.Register("HOL", typeof(string), typeof(EQ_Ctrl_P2_V1_Style1), new PropertyMetadata("H", new PropertyChangedCallback(HOL_Change_P)));


        public static void HOL_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EQ_Ctrl_P2_V1_Style1)d).HOL_Change();
        }
        /// <summary>
        /// 開啟多國語言
        /// </summary>
        public bool Is_Dynamic_STR
        {
            get { return (bool)GetValue(Is_Dynamic_STRProperty); }
            set { this.SetValue(Is_Dynamic_STRProperty, value); }
        }
        /// <summary>
        /// When true, the labels are bound to string resources by key instead of fixed English
        /// text.
        /// </summary>
        public static readonly DependencyProperty Is_Dynamic_STRProperty =
            DependencyProperty.Register("Is_Dynamic_STR", typeof(bool), typeof(EQ_Ctrl_P2_V1_Style1), new PropertyMetadata(false, new PropertyChangedCallback(HOL_Change_P)));

        #endregion

        #region EQ Parameter

        public EQ_Parameter Send_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Send_EQ_PProperty); }
            set { this.SetValue(Send_EQ_PProperty, value); }
        }

        /// <summary>
        /// The default EQ_Parameter is created once with the metadata and is the default for every
        /// instance that does not set Send_EQ_P; the change handlers overwrite its contents on each
        /// edit.
        /// </summary>
        public static readonly DependencyProperty Send_EQ_PProperty =
            DependencyProperty.Register("Send_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2_V1_Style1), new UIPropertyMetadata(new EQ_Parameter()));


        public EQ_Parameter Show_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Show_EQ_PProperty); }
            set { this.SetValue(Show_EQ_PProperty, value); }
        }

        public static readonly DependencyProperty Show_EQ_PProperty =
            DependencyProperty.Register("Show_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P2_V1_Style1), new UIPropertyMetadata(new PropertyChangedCallback(EQ_P_change)));


        /// <summary>
        /// The display is refreshed only for a non-null new value; the subscription is moved in
        /// either case.
        /// </summary>
        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P2_V1_Style1 This = d as EQ_Ctrl_P2_V1_Style1;
            if (This != null)
            {
                if (e.NewValue != null)
                    This.EQ_P_Class_Changed(null, null);
                This.EQ_P_Changed(e.OldValue, e.NewValue);
            }
        }
        /// <summary>
        /// Unsubscribes the old object and subscribes the new one, so only the displayed
        /// EQ_Parameter can refresh this control. A null side is skipped.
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
        /// Reads Show_EQ_P without a null check. It is reached only from the guarded callback above
        /// or from PropertyChanged of a subscribed, non-null object.
        /// </summary>
        public void EQ_P_Class_Changed(object sender, EventArgs e)
        {
            this.Freq_Ctrl.Show_Num = this.Show_EQ_P.F_Index;
            this.Filter_Type_Ctrl.Show_Num = this.Show_EQ_P.Filter_Type;
        }


        #endregion


        #endregion

        /// <summary>
        /// Sets the section header and the "Freq" and "Type" captions. Dynamic mode uses them as
        /// resource keys; plain mode uses them as literal text.
        /// </summary>
        private void HOL_Change()
        {
            string FILTER_str = "";
            string Freq = "Freq";
            string Type = "Type";
            if (this.Is_Dynamic_STR)
            {
                // Only "H" and "L" choose a key; any other HOL leaves FILTER_str as initialized.
                if (HOL == "H") FILTER_str = "HIGH_PASS_FILTER";
                if (HOL == "L") FILTER_str = "LOW_PASS_FILTER";


                // ProvideValue(null) yields a resource reference, and setting it through SetValue
                // ties the property to that key. The text then follows when the resource
                // dictionaries holding these keys are swapped, resolved from the element's place
                // in the tree.
                DynamicResourceExtension _Filter_Type = new DynamicResourceExtension(FILTER_str);
                object I2_Filter_Type = _Filter_Type.ProvideValue(null);
                this.FILTER_Name.SetValue(GroupBox.HeaderProperty, I2_Filter_Type);

                DynamicResourceExtension _Freq = new DynamicResourceExtension(Freq);
                object I2_Freq = _Freq.ProvideValue(null);
                this.TB_F.SetValue(TextBlock.TextProperty, I2_Freq);

                DynamicResourceExtension _Type = new DynamicResourceExtension(Type);
                object I2_Type = _Type.ProvideValue(null);
                this.TB_T.SetValue(TextBlock.TextProperty, I2_Type);
            }
            else
            {
                // Plain literals replace any resource references set by the dynamic branch, since
                // these assignments overwrite the local values.
                if (HOL == "H") FILTER_str = "High - Pass Filter";
                if (HOL == "L") FILTER_str = "Low - Pass Filter";

                this.TB_F.Text = Freq;
                this.TB_T.Text = Type;

                FILTER_Name.Header = FILTER_str;
            }
        }

        /// <summary>
        /// Copies the displayed parameters, changes only the frequency to Freq_Ctrl's index and
        /// raises the event with Change_Type "F", its own EQ_P copy and HOL. Show_EQ_P is not
        /// modified here.
        /// </summary>
        private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            User_Ctrl.Textbox_UD_V1 SEND = sender as Textbox_UD_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Freq_By_Index(SEND.Send_Num);

            EQ_P2_RoutedEventArgs newEventArgs = new EQ_P2_RoutedEventArgs(EQ_P_Change_Event, this);
            newEventArgs.Change_Type = "F";
            newEventArgs.EQ_P.Copy(Send_EQ_P);
            newEventArgs.HOL = this.HOL;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Same flow for the filter type: Filter_Type takes the combobox's Send_Num and the event
        /// is raised with Change_Type "T".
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
