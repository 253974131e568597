/*
 * Presents one EQ band as a WPF control, with inner controls for frequency, Q, gain, filter type
 * and an enable check box, plus a label and background colour chosen by EQ_Num. Values flow in
 * through Show_EQ_P, whose PropertyChanged notifications refresh all five inner controls from its
 * index fields. Edits flow out the other way: each handler fills Send_EQ_P from Show_EQ_P, changes
 * one field and raises the bubbling EQ_P_Change routed event with EQ_Num and a one-letter change
 * type. The selectable value lists default to the FFTConstaint tables and can be replaced through
 * the ItemsSource properties, which build display strings with units and reset the selection to
 * the first entry.
 */
using FFT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using User_Ctrl.Model;

namespace User_Ctrl.EQ_Ctrl_P
{
    /// <summary>
    /// EQ_Ctrl_P1_V1.xaml 的互動邏輯
    /// </summary>
    public partial class EQ_Ctrl_P1_V1 : UserControl
    {
        #region Event settings

        /// <summary>
        /// Bubbling routed event raised by each of the five edit handlers below, so an ancestor
        /// holding several bands can catch them all in one place and tell them apart by the EQ_NUM
        /// in the arguments.
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event = EventManager.RegisterRoutedEvent(
        "EQ_P_Change_Event", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventArgs<object>), typeof(EQ_Ctrl_P1_V1)
        );

        /// <summary>
        /// CLR wrapper so handlers can be attached with += or in markup; it only forwards to
        /// AddHandler and RemoveHandler on this element.
        /// </summary>
        public event RoutedEventHandler EQ_P_Change
        {
            add
            {
                this.AddHandler(EQ_P_Change_Event, value);
            }
            remove
            {
                this.RemoveHandler(EQ_P_Change_Event, value);
            }
        }

        #endregion Event settings

        #region DP

        //EQ_Num
        public static readonly DependencyProperty EQ_Num_Property =
            DependencyProperty.Register("EQ_Num", typeof(int), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(0, new PropertyChangedCallback(EQ_Num_Change_P)));

        /// <summary>
        /// Band number that drives the label text and background colour. The callback does not run
        /// for the default 0, so both stay as initialised until a different value is set.
        /// </summary>
        public int EQ_Num
        {
            get { return (int)GetValue(EQ_Num_Property); }
            set { SetValue(EQ_Num_Property, value); }
        }

        /// <summary>
        /// Static callback required by PropertyMetadata; it casts the sender and forwards to the
        /// instance method.
        /// </summary>
        public static void EQ_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EQ_Ctrl_P1_V1)d).EQ_Num_Change();
        }

        private void EQ_Num_Change()
        {
            EQ_Name.Text = "EQ" + EQ_Num.ToString();
            // The colour index is offset by one: EQ_Num 1 picks index 2, the Master colour, and
            // EQ_Num 0 picks a transparent entry. The table has ten entries, so only EQ_Num from
            // -1 to 8 avoids an IndexOutOfRangeException.
            EQ_Ground.Background = Channel_Brush[EQ_Num + 1];
        }


        //Send_EQ_P
        public static readonly DependencyProperty Send_EQ_PProperty =
            DependencyProperty.Register("Send_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P1_V1),
                new UIPropertyMetadata(new EQ_Parameter()));

        /// <summary>
        /// Scratch parameter set that each edit handler fills from Show_EQ_P before changing one
        /// field. Unless set, it is the single default EQ_Parameter object held by the metadata,
        /// which every instance without its own value reads.
        /// </summary>
        public EQ_Parameter Send_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Send_EQ_PProperty); }
            set { SetValue(Send_EQ_PProperty, value); }
        }

        //Show_EQ_P
        public static readonly DependencyProperty Show_EQ_PProperty =
            DependencyProperty.Register("Show_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P1_V1),
                new UIPropertyMetadata(new PropertyChangedCallback(EQ_P_change)));

        /// <summary>
        /// Parameter set shown by the control; the owner changes its fields or replaces the object,
        /// and the control follows. The edit handlers read it but never write to it; they only
        /// announce the new value through the event.
        /// </summary>
        public EQ_Parameter Show_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Show_EQ_PProperty); }
            set { SetValue(Show_EQ_PProperty, value); }
        }

        /// <summary>
        /// Runs on every Show_EQ_P assignment, including assignment of null.
        /// </summary>
        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1 != null)
            {
                // The display is refreshed from the new value before subscribing. A null
                // Show_EQ_P is not refreshed, because the refresh reads its fields directly.
                if (e.NewValue != null) eq_ctrl_p1_v1.EQ_P_Class_Changed(null, null);
                eq_ctrl_p1_v1.EQ_P_Changed(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old object to the new one, so only the
        /// currently bound object refreshes the display. Without the unsubscribe, a replaced object
        /// would keep overwriting the inner controls and keep this control referenced from its
        /// event.
        /// </summary>
        private void EQ_P_Changed(object oldValue, object newValue)
        {
            EQ_Parameter old_ = oldValue as EQ_Parameter;
            if (old_ != null)
            {
                old_.PropertyChanged -= EQ_P_Class_Changed;
            }
            EQ_Parameter new_ = newValue as EQ_Parameter;
            if (new_ != null)
            {
                new_.PropertyChanged += EQ_P_Class_Changed;
            }
        }

        /// <summary>
        /// Copies all five display values from Show_EQ_P whichever property changed, because the
        /// property name in the arguments is ignored. Show_EQ_P must be non-null when this runs,
        /// since every line dereferences it. The EventArgs parameter lets the method be attached
        /// directly to PropertyChanged.
        /// </summary>
        public void EQ_P_Class_Changed(object sender, EventArgs e)
        {
            Freq_Ctrl.Show_Num = Show_EQ_P.F_Index;
            Q_Ctrl.Show_Num = Show_EQ_P.Q_Index;
            Gain_Ctrl.Show_Num = Show_EQ_P.G_Index;
            Filter_Type_Ctrl.Show_Num = Show_EQ_P.Filter_Type;
            Is_Enable_Ctrl.Show_Is_Check = Show_EQ_P.If_Disable_Channel;
        }

        //F_Double_ItemsSource
        public static readonly DependencyProperty F_Double_ItemsSourceProperty =
            DependencyProperty.Register("F_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(new PropertyChangedCallback(F_Double_ItemsSource_Chenge)));

        public IEnumerable<double> F_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(F_Double_ItemsSourceProperty); }
            set { SetValue(F_Double_ItemsSourceProperty, value); }
        }

        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            // A null list is ignored and the old one kept. The list
            // is copied to an array so later changes to the bound sequence do not reach Freq_Ctrl.
            if (eq_ctrl_p1_v1.GetValue(F_Double_ItemsSourceProperty) != null) eq_ctrl_p1_v1.Set_F_List(((IEnumerable<double>)eq_ctrl_p1_v1.GetValue(F_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Turns raw frequencies into labels: values under 1000 keep Hz, others are divided by 1000
        /// and get KHz, so 500 gives 500Hz and 1500 gives 1.5KHz. ToString uses the current
        /// culture, so the decimal separator may differ between machines.
        /// </summary>
        public void Set_F_List(double[] F_List)
        {
            ObservableCollection<string> f_List = new ObservableCollection<string>();
            for (int i = 0; i < F_List.Length; i++)
            {
                string F_List_S = "";
                if (F_List[i] < 1000)
                {
                    F_List_S = F_List[i].ToString() + "Hz";
                }
                else
                {
                    F_List_S = ((double)(F_List[i] / 1000)).ToString() + "KHz";
                }
                f_List.Add(F_List_S);
            }
            // Labels and raw values go to Freq_Ctrl in the same order, so one index selects
            // matching text and number. The selection is then reset to 0, because the old index
            // may not exist in the new list.
            Freq_Ctrl.ItemsSource = f_List;
            Freq_Ctrl.Double_ItemsSource = F_List;
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;
        }

        //Q_Double_ItemsSource
        public static readonly DependencyProperty Q_Double_ItemsSourceProperty =
            DependencyProperty.Register("Q_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(new PropertyChangedCallback(Q_Double_ItemsSource_Chenge)));

        public IEnumerable<double> Q_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(Q_Double_ItemsSourceProperty); }
            set { SetValue(Q_Double_ItemsSourceProperty, value); }
        }

        public static void Q_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1.GetValue(Q_Double_ItemsSourceProperty) != null) eq_ctrl_p1_v1.Set_Q_List(((IEnumerable<double>)eq_ctrl_p1_v1.GetValue(Q_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Q labels are the bare numbers; the pairing of labels with raw values and the reset to
        /// index 0 work as in Set_F_List.
        /// </summary>
        public void Set_Q_List(double[] Q_List)
        {
            ObservableCollection<string> q_List = new ObservableCollection<string>();
            for (int i = 0; i < Q_List.Length; i++)
            {
                q_List.Add(Q_List[i].ToString());
            }
            Q_Ctrl.ItemsSource = q_List;
            Q_Ctrl.Double_ItemsSource = Q_List;
            Q_Ctrl.Send_Num = Q_Ctrl.Show_Num = 0;
        }

        //G_Double_ItemsSource
        public static readonly DependencyProperty G_Double_ItemsSourceProperty =
            DependencyProperty.Register("G_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(new PropertyChangedCallback(G_Double_ItemsSource_Chenge)));

        public IEnumerable<double> G_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(G_Double_ItemsSourceProperty); }
            set { SetValue(G_Double_ItemsSourceProperty, value); }
        }

        public static void G_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1.GetValue(G_Double_ItemsSourceProperty) != null) eq_ctrl_p1_v1.Set_G_List(((IEnumerable<double>)eq_ctrl_p1_v1.GetValue(G_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Gain labels get a dB suffix, so -3 becomes -3dB; pairing and reset to index 0 work as in
        /// Set_F_List.
        /// </summary>
        public void Set_G_List(double[] G_List)
        {
            ObservableCollection<string> g_List = new ObservableCollection<string>();
            for (int i = 0; i < G_List.Length; i++)
            {
                g_List.Add(G_List[i].ToString() + "dB");
            }
            Gain_Ctrl.ItemsSource = g_List;
            Gain_Ctrl.Double_ItemsSource = G_List;
            Gain_Ctrl.Send_Num = Gain_Ctrl.Show_Num = 0;
        }

        //Filter_Type_ItemsSource
        public static readonly DependencyProperty Filter_Type_ItemsSourceProperty =
            DependencyProperty.Register("Filter_Type_ItemsSource", typeof(IEnumerable<string>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(new PropertyChangedCallback(Filter_Type_ItemsSource_Chenge)));

        public IEnumerable<string> Filter_Type_ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(Filter_Type_ItemsSourceProperty); }
            set { SetValue(Filter_Type_ItemsSourceProperty, value); }
        }

        public static void Filter_Type_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1.GetValue(Filter_Type_ItemsSourceProperty) != null) eq_ctrl_p1_v1.Set_Filter_Type_List(((IEnumerable<string>)eq_ctrl_p1_v1.GetValue(Filter_Type_ItemsSourceProperty)).ToList<string>().ToArray());
        }

        /// <summary>
        /// Filter types are plain strings with no numeric list beside them; the selected position
        /// alone becomes Filter_Type in Filter_Type_Ctrl_SelectionChanged. The passed array is
        /// assigned directly to the combo box.
        /// </summary>
        public void Set_Filter_Type_List(string[] FT_List)
        {
            string[] filte_type = FT_List;
            Filter_Type_Ctrl.ItemsSource = filte_type;
            Filter_Type_Ctrl.Send_Num = Filter_Type_Ctrl.Show_Num = 0;
        }

        //Freq_Double_ItemsSource
        public static readonly DependencyProperty Freq_Double_ItemsSourceProperty =
            DependencyProperty.Register("Freq_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(FFTConstaint.FreqTable,
                    new PropertyChangedCallback(Freq_Double_ItemsSource_Chenge)));

        /// <summary>
        /// Second route to the frequency list, defaulting to FFTConstaint.FreqTable. It and
        /// F_Double_ItemsSource both write Freq_Ctrl, so whichever changed last decides the list.
        /// The default does not fire the callback, so the constructor fills the same table itself.
        /// </summary>
        public IEnumerable<double> Freq_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(Freq_Double_ItemsSourceProperty); }
            set { SetValue(Freq_Double_ItemsSourceProperty, value); }
        }

        public static void Freq_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1.GetValue(Freq_Double_ItemsSourceProperty) != null) eq_ctrl_p1_v1.Freq_Double_Change(((IEnumerable<double>)eq_ctrl_p1_v1.GetValue(Freq_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Same formatting as Set_F_List: 20 gives 20Hz and 12500 gives 12.5KHz.
        /// </summary>
        public void Freq_Double_Change(double[] F_Items)
        {
            ObservableCollection<string> Freq_Items = new ObservableCollection<string>();
            for (int i = 0; i < F_Items.Length; i++)
            {
                string temp_s = "";
                if (F_Items[i] < 1000)
                {
                    temp_s = F_Items[i].ToString() + "Hz";
                }
                else
                {
                    temp_s = ((double)F_Items[i] / 1000.0).ToString() + "KHz";
                }
                Freq_Items.Add(temp_s);
            }
            Freq_Ctrl.ItemsSource = Freq_Items;
            Freq_Ctrl.Double_ItemsSource = F_Items;
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;
        }

        //QValue_Double_ItemsSource
        public static readonly DependencyProperty QValue_Double_ItemsSourceProperty =
            DependencyProperty.Register("QValue_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(FFTConstaint.QVFactorTable,
                    new PropertyChangedCallback(QValue_Double_ItemsSource_Chenge)));

        /// <summary>
        /// Alternative to Q_Double_ItemsSource, defaulting to FFTConstaint.QVFactorTable; whichever
        /// of the two changed last sets the Q_Ctrl list.
        /// </summary>
        public IEnumerable<double> QValue_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(QValue_Double_ItemsSourceProperty); }
            set { SetValue(QValue_Double_ItemsSourceProperty, value); }
        }

        public static void QValue_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1.GetValue(QValue_Double_ItemsSourceProperty) != null) eq_ctrl_p1_v1.QValue_Double_Change(((IEnumerable<double>)eq_ctrl_p1_v1.GetValue(QValue_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        public void QValue_Double_Change(double[] QValue_Items)
        {
            ObservableCollection<string> QValue_Items_S = new ObservableCollection<string>();
            for (int i = 0; i < QValue_Items.Length; i++)
            {
                QValue_Items_S.Add(QValue_Items[i].ToString());
            }
            Q_Ctrl.ItemsSource = QValue_Items_S;
            Q_Ctrl.Double_ItemsSource = QValue_Items;
            Q_Ctrl.Send_Num = Q_Ctrl.Show_Num = 0;
        }

        //Gain_Double_ItemsSource
        public static readonly DependencyProperty Gain_Double_ItemsSourceProperty =
            DependencyProperty.Register("Gain_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(FFTConstaint.EqGain,
                    new PropertyChangedCallback(Gain_Double_ItemsSource_Chenge)));

        /// <summary>
        /// Alternative to G_Double_ItemsSource, defaulting to FFTConstaint.EqGain; whichever of the
        /// two changed last sets the Gain_Ctrl list.
        /// </summary>
        public IEnumerable<double> Gain_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(Gain_Double_ItemsSourceProperty); }
            set { SetValue(Gain_Double_ItemsSourceProperty, value); }
        }

        public static void Gain_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1 eq_ctrl_p1_v1 = d as EQ_Ctrl_P1_V1;
            if (eq_ctrl_p1_v1.GetValue(Gain_Double_ItemsSourceProperty) != null) eq_ctrl_p1_v1.Gain_Double_Change(((IEnumerable<double>)eq_ctrl_p1_v1.GetValue(Gain_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        public void Gain_Double_Change(double[] Gain_Items)
        {
            ObservableCollection<string> Gain_Items_S = new ObservableCollection<string>();
            for (int i = 0; i < Gain_Items.Length; i++)
            {
                Gain_Items_S.Add(Gain_Items[i].ToString() + "dB");
            }
            Gain_Ctrl.ItemsSource = Gain_Items_S;
            Gain_Ctrl.Double_ItemsSource = Gain_Items;
            Gain_Ctrl.Send_Num = Gain_Ctrl.Show_Num = 0;
        }

        //Bypass_Visibility
        public static readonly DependencyProperty Bypass_VisibilityProperty =
            DependencyProperty.Register("Bypass_Visibility", typeof(Visibility), typeof(EQ_Ctrl_P1_V1),
                new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(Bypass_Visibility_Change_P)));

        /// <summary>
        /// Controls only the width of the bypass column. The callback does not run for the default
        /// Visible, so the width stays as initialised until the value first changes.
        /// </summary>
        public Visibility Bypass_Visibility
        {
            get { return (Visibility)GetValue(Bypass_VisibilityProperty); }
            set { SetValue(Bypass_VisibilityProperty, value); }
        }

        public static void Bypass_Visibility_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EQ_Ctrl_P1_V1)d).Bypass_Visibility_Change();
        }

        public void Bypass_Visibility_Change()
        {
            // Visible reserves a 32-pixel column; Hidden and Collapsed both shrink it to 0.
            Bypass_Column.Width = Bypass_Visibility == Visibility.Visible ? new GridLength(32) : new GridLength(0);
        }
        #endregion DP

        /// <summary>
        /// Background colours indexed by EQ_Num + 1; the first two entries are transparent.
        /// </summary>
        private Brush[] Channel_Brush = {
                                            Brushes.Transparent,
                                            Brushes.Transparent,
                                            new BrushConverter().ConvertFromString("#E9FCE3") as SolidColorBrush,   //Master
                                            new BrushConverter().ConvertFromString("#008CF5") as SolidColorBrush,   //LEFT
                                            new BrushConverter().ConvertFromString("#A6CAF0") as SolidColorBrush,   //RIGHT
                                            new BrushConverter().ConvertFromString("#FF00FF") as SolidColorBrush,   //CENTER
                                            new BrushConverter().ConvertFromString("#1CA361") as SolidColorBrush,   //RL
                                            new BrushConverter().ConvertFromString("#3A6EA5") as SolidColorBrush,   //RR
                                            new BrushConverter().ConvertFromString("#FF0000") as SolidColorBrush,   //RC
                                            new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush    //LFE
                                        };

        /// <summary>
        /// Default property values do not raise their change callbacks, so the constructor loads
        /// the default tables into the inner controls directly. The labels it builds match those
        /// from Freq_Double_Change, QValue_Double_Change and Gain_Double_Change.
        /// </summary>
        public EQ_Ctrl_P1_V1()
        {
            InitializeComponent();

            ObservableCollection<string> Freq_Items = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.FreqTable.Length; i++)
            {
                string temp_s = "";
                if (FFTConstaint.FreqTable[i] < 1000)
                {
                    temp_s = FFTConstaint.FreqTable[i].ToString() + "Hz";
                }
                else
                {
                    temp_s = ((double)FFTConstaint.FreqTable[i] / 1000.0).ToString() + "KHz";
                }
                Freq_Items.Add(temp_s);
            }
            Freq_Ctrl.ItemsSource = Freq_Items;
            Freq_Ctrl.Double_ItemsSource = FFTConstaint.FreqTable;
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;

            ObservableCollection<string> QValue_Items = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.QVFactorTable.Length; i++)
            {
                QValue_Items.Add(FFTConstaint.QVFactorTable[i].ToString());
            }
            Q_Ctrl.ItemsSource = QValue_Items;
            Q_Ctrl.Double_ItemsSource = FFTConstaint.QVFactorTable;
            Q_Ctrl.Send_Num = Q_Ctrl.Show_Num = 0;

            ObservableCollection<string> Gain_Items = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.EqGain.Length; i++)
            {
                Gain_Items.Add(FFTConstaint.EqGain[i].ToString() + "dB");
            }
            Gain_Ctrl.ItemsSource = Gain_Items;
            Gain_Ctrl.Double_ItemsSource = FFTConstaint.EqGain;
            Gain_Ctrl.Send_Num = Gain_Ctrl.Show_Num = 0;

            // Default filter choices, used until Filter_Type_ItemsSource supplies another list.
            string[] filte_type = new string[]
            {
                "PEAK",
                "LOW",
                "HIGH"
            };
            Filter_Type_Ctrl.ItemsSource = filte_type;
            Filter_Type_Ctrl.Send_Num = Filter_Type_Ctrl.Show_Num = 0;
        }

        /// <summary>
        /// Frequency edit: start from the shown parameters so the other fields keep their values,
        /// set the frequency from the selected index, then raise EQ_P_Change with change type F.
        /// </summary>
        private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 temp_Freq_Ctrl = sender as Textbox_UD_V1;
            // Copying first gives Send_EQ_P the current values of every other field. Skipping it
            // would send values left over from an earlier edit.
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Freq_By_Index(temp_Freq_Ctrl.Send_Num);
            // The arguments' EQ_P is filled with Copy from Send_EQ_P, and EQ_NUM tells listeners
            // which band changed.
            EQ_P1_RoutedEventArgs temp_E_arg = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            temp_E_arg.Change_Type = "F";
            temp_E_arg.EQ_P.Copy(Send_EQ_P);
            temp_E_arg.EQ_NUM = EQ_Num;

            // Raised from this control, so the event bubbles to ancestors. Show_EQ_P is not
            // changed here; the display follows only when the owner updates it.
            this.RaiseEvent(temp_E_arg);

        }

        /// <summary>
        /// Q edit, following the same sequence as the frequency handler but using Set_Q_By_Index
        /// and change type Q.
        /// </summary>
        private void Q_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 temp_Q_Ctrl = sender as Textbox_UD_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Q_By_Index(temp_Q_Ctrl.Send_Num);
            EQ_P1_RoutedEventArgs temp_E_arg = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            temp_E_arg.Change_Type = "Q";
            temp_E_arg.EQ_P.Copy(Send_EQ_P);
            temp_E_arg.EQ_NUM = EQ_Num;

            this.RaiseEvent(temp_E_arg);
        }

        /// <summary>
        /// Gain edit, following the same sequence but using Set_Gain_By_Index and change type G.
        /// </summary>
        private void Gain_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 temp_Gain_Ctrl = sender as Textbox_UD_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Gain_By_Index(temp_Gain_Ctrl.Send_Num);
            EQ_P1_RoutedEventArgs temp_E_arg = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            temp_E_arg.Change_Type = "G";
            temp_E_arg.EQ_P.Copy(Send_EQ_P);
            temp_E_arg.EQ_NUM = EQ_Num;
            this.RaiseEvent(temp_E_arg);
        }

        /// <summary>
        /// Enable check box edit; it raises change type E.
        /// </summary>
        private void Is_Enable_Ctrl_Click(object sender, RoutedEventArgs e)
        {
            Check_Box_V1 temp_Is_E = sender as Check_Box_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            // The check box's Send_Is_Check goes straight into If_Disable_Channel with no
            // inversion.
            Send_EQ_P.If_Disable_Channel = temp_Is_E.Send_Is_Check;
            EQ_P1_RoutedEventArgs temp_E_arg = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            temp_E_arg.Change_Type = "E";
            temp_E_arg.EQ_P.Copy(Send_EQ_P);
            temp_E_arg.EQ_NUM = EQ_Num;
            this.RaiseEvent(temp_E_arg);
        }

        /// <summary>
        /// Filter type edit; it raises change type T.
        /// </summary>
        private void Filter_Type_Ctrl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            Combobox_V1 temp_Filter_C = sender as Combobox_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            // The combo box's Send_Num is stored as Filter_Type, so the order of the filter type
            // list defines the stored values.
            Send_EQ_P.Filter_Type = temp_Filter_C.Send_Num;
            EQ_P1_RoutedEventArgs temp_E_arg = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            temp_E_arg.Change_Type = "T";
            temp_E_arg.EQ_P.Copy(Send_EQ_P);
            temp_E_arg.EQ_NUM = EQ_Num;
            this.RaiseEvent(temp_E_arg);
        }
    }
}
