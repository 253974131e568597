/*
 * A WPF control for editing one equalizer band: its frequency, Q, gain, filter type and enable
 * flag. The caller supplies an EQ_Parameter in Show_EQ_P, and its index fields are pushed into the
 * five sub-controls both when it is assigned and whenever it raises PropertyChanged. When the user
 * edits a sub-control, its handler copies Show_EQ_P into Send_EQ_P and applies that one change. It
 * then raises the bubbling EQ_P_Change_Event with a snapshot, a one-letter change type and EQ_Num;
 * Show_EQ_P itself is never modified here. The option lists start from the FFT.FFTConstaint tables
 * and can be replaced through the ItemsSource properties.
 */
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
    /// EQ_Ctrl_P1_V1_Style1.xaml 的互動邏輯
    /// </summary>
    public partial class EQ_Ctrl_P1_V1_Style1 : UserControl
    {
        /// <summary>
        /// Bubbles, so one handler on a parent can receive edits from every band control. Each of
        /// the five edit handlers below raises it with a letter saying which field changed.
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event =
           EventManager.RegisterRoutedEvent(
               "EQ_P_Change_Event", RoutingStrategy.Bubble,
               typeof(RoutedPropertyChangedEventArgs<object>), typeof(EQ_Ctrl_P1_V1_Style1));

        /// <summary>
        /// Maps the CLR event onto the routed event, so handlers attached in code or XAML go
        /// through AddHandler and RemoveHandler.
        /// </summary>
        public event RoutedEventHandler EQ_P_Change
        {
            add { this.AddHandler(EQ_P_Change_Event, value); }
            remove { this.RemoveHandler(EQ_P_Change_Event, value); }
        }
        /// <summary>
        /// Defaults to 0. WPF runs the change callback only when the value differs from that
        /// default, so a control left at 0 keeps whatever label and background the XAML gave it.
        /// </summary>
        public static readonly DependencyProperty EQ_Num_Property =
         DependencyProperty.Register("EQ_Num",
         typeof(int), typeof(EQ_Ctrl_P1_V1_Style1),
         new PropertyMetadata(0, EQ_Num_Change_P));
        public int EQ_Num
        {
            get { return (int)this.GetValue(EQ_Num_Property); }
            set { this.SetValue(EQ_Num_Property, value); }
        }
        public static void EQ_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EQ_Ctrl_P1_V1_Style1).EQ_Num_Change();
        }
        /// <summary>
        /// Sets the caption and picks the band colour at offset EQ_Num + 1. For example, EQ_Num 2
        /// shows "EQ2" on #008CF5 (entry 3). With ten brushes, only EQ_Num from -1 to 8 stays
        /// inside the array.
        /// </summary>
        void EQ_Num_Change()
        {
            EQ_Name.Text = "EQ" + EQ_Num.ToString();
            EQ_Ground.Background = Channel_Brush[EQ_Num + 1];
        }



        #region EQ_P
        /// <summary>
        /// A working object that each edit handler overwrites from Show_EQ_P before changing one
        /// field. A default value given in metadata is a single instance, used by every control
        /// that has not set its own.
        /// </summary>
        public static readonly DependencyProperty Send_EQ_PProperty =
         DependencyProperty.Register("Send_EQ_P",
         typeof(EQ_Parameter), typeof(EQ_Ctrl_P1_V1_Style1),
         new UIPropertyMetadata(new EQ_Parameter()));

        public EQ_Parameter Send_EQ_P
        {
            get { return (EQ_Parameter)this.GetValue(Send_EQ_PProperty); }
            set { this.SetValue(Send_EQ_PProperty, value); }
        }


        /// <summary>
        /// No default is given, so this starts null, and nothing is shown from it until a caller
        /// assigns an object.
        /// </summary>
        public static readonly DependencyProperty Show_EQ_PProperty =
        DependencyProperty.Register("Show_EQ_P",
        typeof(EQ_Parameter), typeof(EQ_Ctrl_P1_V1_Style1),
        new UIPropertyMetadata(EQ_P_change));

        public EQ_Parameter Show_EQ_P
        {
            get { return (EQ_Parameter)this.GetValue(Show_EQ_PProperty); }
            set { this.SetValue(Show_EQ_PProperty, value); }
        }
        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style1 EQ_P = d as EQ_Ctrl_P1_V1_Style1;
            if (EQ_P != null)
            {
                // This refreshes the sub-controls from the new object right away. The rewiring
                // below then makes later in-place edits of that object refresh them too.
                // EQ_P_Class_Changed reads Show_EQ_P, so it runs only for a non-null value.
                if (e.NewValue != null) EQ_P.EQ_P_Class_Changed(null, null);
                EQ_P.EQ_P_Changed(e.OldValue, e.NewValue);
            }
        }
        /// <summary>
        /// Unhooks the replaced object so later edits to it no longer overwrite this display, then
        /// hooks the new one. A null on either side is skipped.
        /// </summary>
        void EQ_P_Changed(object oldValue, object newValue)
        {
            EQ_Parameter _EQ_P = oldValue as EQ_Parameter;
            if (_EQ_P != null)
            {
                _EQ_P.PropertyChanged -= EQ_P_Class_Changed;
            }
            //綁定新值
            _EQ_P = newValue as EQ_Parameter;
            if (_EQ_P != null)
            {
                _EQ_P.PropertyChanged += EQ_P_Class_Changed;
            }
        }
        /// <summary>
        /// Refreshes all five sub-controls from Show_EQ_P, whichever property was raised. The
        /// sender and args are ignored, which lets EQ_P_change call it with nulls.
        /// </summary>
        public void EQ_P_Class_Changed(object sender, EventArgs e)
        {
            Freq_Ctrl.Show_Num = Show_EQ_P.F_Index;
            Q_Ctrl.Show_Num = Show_EQ_P.Q_Index;
            Gain_Ctrl.Show_Num = Show_EQ_P.G_Index;
            Filter_Type_Ctrl.Show_Num = Show_EQ_P.Filter_Type;
            Is_Enable_Ctrl.Show_Is_Check = Show_EQ_P.If_Disable_Channel;
        }
        #endregion
        #region ItemsSource

        /// <summary>
        /// Replaces the frequency choices; the values are in Hz, judging by the labels Set_F_List
        /// builds.
        /// </summary>
        public static readonly DependencyProperty F_Double_ItemsSourceProperty =
         DependencyProperty.Register("F_Double_ItemsSource",
         typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1_Style1),
         new PropertyMetadata(F_Double_ItemsSource_Chenge));
        public IEnumerable<double> F_Double_ItemsSource
        {
            get { return (IEnumerable<double>)this.GetValue(F_Double_ItemsSourceProperty); }
            set { this.SetValue(F_Double_ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Reads the new value back from the property and copies it into an array before handing it
        /// to Set_F_List.
        /// </summary>
        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style1 EQ_Ctrl_P = d as EQ_Ctrl_P1_V1_Style1;
            // A null value is ignored and the old list kept.
            // Any new list replaces the one the constructor loaded.
            if (EQ_Ctrl_P.GetValue(F_Double_ItemsSourceProperty) != null) EQ_Ctrl_P.Set_F_List((EQ_Ctrl_P.GetValue(F_Double_ItemsSourceProperty) as IEnumerable<double>).ToList().ToArray());
        }

        /// <summary>
        /// Builds display labels paired by position with the numeric values. Values below 1000 get
        /// "Hz", and larger ones are divided by 1000 and get "KHz": 250 becomes "250Hz" and 1500
        /// becomes "1.5KHz". ToString follows the current culture.
        /// </summary>
        public void Set_F_List(double[] F_List)
        {
            ObservableCollection<string> _Index_String_Trans = new ObservableCollection<string>();
            for (int i = 0; i < F_List.Length; i++)
            {
                string Index_String = "";
                if (F_List[i] < 1000)
                {
                    Index_String = F_List[i].ToString() + "Hz";
                }
                else
                {
                    Index_String = (F_List[i] / 1000).ToString() + "KHz";
                }
                _Index_String_Trans.Add(Index_String);
            }
            Freq_Ctrl.ItemsSource = _Index_String_Trans;
            Freq_Ctrl.Double_ItemsSource = F_List;
            // Resetting to 0 keeps the selection inside a new list of any non-zero length. The
            // shown index matches Show_EQ_P again only after the next EQ_P_Class_Changed.
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;
        }
        /// <summary>
        /// Replaces the Q choices. Null is ignored, the same as for the frequency list.
        /// </summary>
        public static readonly DependencyProperty Q_Double_ItemsSourceProperty =
         DependencyProperty.Register("Q_Double_ItemsSource",
         typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1_Style1),
         new PropertyMetadata(Q_Double_ItemsSource_Chenge));
        public IEnumerable<double> Q_Double_ItemsSource
        {
            get { return (IEnumerable<double>)this.GetValue(Q_Double_ItemsSourceProperty); }
            set { this.SetValue(Q_Double_ItemsSourceProperty, value); }
        }
        public static void Q_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style1 EQ_Ctrl_P = d as EQ_Ctrl_P1_V1_Style1;
            if (EQ_Ctrl_P.GetValue(Q_Double_ItemsSourceProperty) != null) EQ_Ctrl_P.Set_Q_List((EQ_Ctrl_P.GetValue(Q_Double_ItemsSourceProperty) as IEnumerable<double>).ToList().ToArray());
        }

        /// <summary>
        /// Q labels are the plain numbers, with no unit. The selection is reset to the first entry.
        /// </summary>
        public void Set_Q_List(double[] Q_List)
        {
            ObservableCollection<string> _Index_String_Trans = new ObservableCollection<string>();
            for (int i = 0; i < Q_List.Length; i++)
            {
                _Index_String_Trans.Add(Q_List[i].ToString());
            }
            Q_Ctrl.ItemsSource = _Index_String_Trans;
            Q_Ctrl.Double_ItemsSource = Q_List;
            Q_Ctrl.Send_Num = Q_Ctrl.Show_Num = 0;
        }
        /// <summary>
        /// Replaces the gain choices. Null is ignored.
        /// </summary>
        public static readonly DependencyProperty G_Double_ItemsSourceProperty =
         DependencyProperty.Register("G_Double_ItemsSource",
         typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1_Style1),
         new PropertyMetadata(G_Double_ItemsSource_Chenge));
        public IEnumerable<double> G_Double_ItemsSource
        {
            get { return (IEnumerable<double>)this.GetValue(G_Double_ItemsSourceProperty); }
            set { this.SetValue(G_Double_ItemsSourceProperty, value); }
        }
        public static void G_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style1 EQ_Ctrl_P = d as EQ_Ctrl_P1_V1_Style1;
            if (EQ_Ctrl_P.GetValue(G_Double_ItemsSourceProperty) != null) EQ_Ctrl_P.Set_G_List((EQ_Ctrl_P.GetValue(G_Double_ItemsSourceProperty) as IEnumerable<double>).ToList().ToArray());
        }
        /// <summary>
        /// Gain labels get a "dB" suffix, so -3 becomes "-3dB". The selection is reset to the first
        /// entry.
        /// </summary>
        public void Set_G_List(double[] G_List)
        {
            ObservableCollection<string> _Index_String_Trans = new ObservableCollection<string>();
            for (int i = 0; i < G_List.Length; i++)
            {
                _Index_String_Trans.Add(G_List[i].ToString() + "dB");
            }
            Gain_Ctrl.ItemsSource = _Index_String_Trans;
            Gain_Ctrl.Double_ItemsSource = G_List;
            Gain_Ctrl.Send_Num = Gain_Ctrl.Show_Num = 0;
        }

        /// <summary>
        /// Replaces the filter type names. A band's Filter_Type is stored as a position in this
        /// list.
        /// </summary>
        public static readonly DependencyProperty Filter_Type_ItemsSourceProperty =
         DependencyProperty.Register("Filter_Type_ItemsSource",
         typeof(IEnumerable<string>), typeof(EQ_Ctrl_P1_V1_Style1),
         new PropertyMetadata(Filter_Type_ItemsSource_Chenge));
        public IEnumerable<string> Filter_Type_ItemsSource
        {
            get { return (IEnumerable<string>)this.GetValue(Filter_Type_ItemsSourceProperty); }
            set { this.SetValue(Filter_Type_ItemsSourceProperty, value); }
        }
        public static void Filter_Type_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style1 EQ_Ctrl_P = d as EQ_Ctrl_P1_V1_Style1;
            if (EQ_Ctrl_P.GetValue(Filter_Type_ItemsSourceProperty) != null) EQ_Ctrl_P.Set_Filter_Type_List((EQ_Ctrl_P.GetValue(Filter_Type_ItemsSourceProperty) as IEnumerable<string>).ToList().ToArray());
        }
        /// <summary>
        /// Filter types have no numeric list, because the combo box index itself is the value that
        /// is sent.
        /// </summary>
        public void Set_Filter_Type_List(string[] FT_List)
        {
            Filter_Type_Ctrl.ItemsSource = FT_List;
            Filter_Type_Ctrl.Send_Num = Filter_Type_Ctrl.Show_Num = 0;
        }

        #endregion
        /// <summary>
        /// Indexed by EQ_Num + 1 in EQ_Num_Change. The first two entries are transparent, so EQ_Num
        /// -1 and 0 get no colour.
        /// </summary>
        Brush[] Channel_Brush = new Brush[]
        {
                Brushes.Transparent,
                Brushes.Transparent,
                new BrushConverter().ConvertFromString("#E9FCE3") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#008CF5") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#A6CAF0") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#FF00FF") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#1CA361") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#3A6EA5") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#FF0000") as SolidColorBrush,
                new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush
        };

        /// <summary>
        /// InitializeComponent must run first because it creates the named sub-controls filled
        /// below. The lists are built with the same formatting as the Set_*_List methods.
        /// </summary>
        public EQ_Ctrl_P1_V1_Style1()
        {
            InitializeComponent();
            ObservableCollection<string> _Index_String_Trans = new ObservableCollection<string>();
            for (int i = 0; i < FFT.FFTConstaint.FreqTable.Length; i++)
            {
                string Index_String = "";
                if (FFT.FFTConstaint.FreqTable[i] < 1000)
                {
                    Index_String = FFT.FFTConstaint.FreqTable[i].ToString() + "Hz";
                }
                else
                {
                    Index_String = (FFT.FFTConstaint.FreqTable[i] / 1000).ToString() + "KHz";
                }
                _Index_String_Trans.Add(Index_String);
            }
            Freq_Ctrl.ItemsSource = _Index_String_Trans;
            Freq_Ctrl.Double_ItemsSource = FFT.FFTConstaint.FreqTable;
            Freq_Ctrl.Send_Num = Freq_Ctrl.Show_Num = 0;
            //Q_Ctrl
            ObservableCollection<string> _Q = new ObservableCollection<string>();
            for (int i = 0; i < FFT.FFTConstaint.QVFactorTable.Length; i++)
            {
                _Q.Add(FFT.FFTConstaint.QVFactorTable[i].ToString());
            }
            Q_Ctrl.ItemsSource = _Q;
            Q_Ctrl.Double_ItemsSource = FFT.FFTConstaint.QVFactorTable;
            Q_Ctrl.Send_Num = Q_Ctrl.Show_Num = 0;
            //Gain_Ctrl
            ObservableCollection<string> _G = new ObservableCollection<string>();
            for (int i = 0; i < FFT.FFTConstaint.EqGain.Length; i++)
            {
                _G.Add(FFT.FFTConstaint.EqGain[i].ToString() + "dB");
            }
            Gain_Ctrl.ItemsSource = _G;
            Gain_Ctrl.Double_ItemsSource = FFT.FFTConstaint.EqGain;
            Gain_Ctrl.Send_Num = Gain_Ctrl.Show_Num = 0;
            //FilterType
            string[] FilterType = { "PEAK", "LOW", "HIGH" };
            Filter_Type_Ctrl.ItemsSource = FilterType;
            Filter_Type_Ctrl.Send_Num = Filter_Type_Ctrl.Show_Num = 0;
        }
        /// <summary>
        /// Copying Show_EQ_P first makes the untouched fields carry the values currently shown. The
        /// event args get a copy of their own, so listeners keep a snapshot even when Send_EQ_P is
        /// reused by the next edit.
        /// </summary>
        private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 Freq_Ctr = sender as Textbox_UD_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Freq_By_Index(Freq_Ctr.Send_Num);

            EQ_P1_RoutedEventArgs _e = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            _e.Change_Type = "F";
            _e.EQ_P.Copy(Send_EQ_P);
            _e.EQ_NUM = EQ_Num;
            this.RaiseEvent(_e);
        }

        /// <summary>
        /// Same pattern as the frequency handler, with change type "Q". The Q value is set from the
        /// selected index.
        /// </summary>
        private void Q_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 Q_Ctr = sender as Textbox_UD_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Q_By_Index(Q_Ctr.Send_Num);

            EQ_P1_RoutedEventArgs _e = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            _e.Change_Type = "Q";
            _e.EQ_P.Copy(Send_EQ_P);
            _e.EQ_NUM = EQ_Num;
            this.RaiseEvent(_e);
        }
        /// <summary>
        /// Same pattern, with change type "G". The gain is set from the selected index.
        /// </summary>
        private void Gain_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 Gain_Ctr = sender as Textbox_UD_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Gain_By_Index(Gain_Ctr.Send_Num);

            EQ_P1_RoutedEventArgs _e = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            _e.Change_Type = "G";
            _e.EQ_P.Copy(Send_EQ_P);
            _e.EQ_NUM = EQ_Num;
            this.RaiseEvent(_e);
        }

        /// <summary>
        /// Same pattern, with change type "E". If_Disable_Channel takes the check box's
        /// Send_Is_Check as it is.
        /// </summary>
        private void Is_Enable_Ctrl_Click(object sender, RoutedEventArgs e)
        {
            Check_Box_V1 If_Close = sender as Check_Box_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.If_Disable_Channel = If_Close.Send_Is_Check;

            EQ_P1_RoutedEventArgs _e = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            _e.Change_Type = "E";
            _e.EQ_P.Copy(Send_EQ_P);
            _e.EQ_NUM = EQ_Num;
            this.RaiseEvent(_e);
        }
        /// <summary>
        /// Same pattern, with change type "T". The combo box index is stored directly as
        /// Filter_Type.
        /// </summary>
        private void Filter_Type_Ctrl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            Combobox_V1 Filter_Type = sender as Combobox_V1;
            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Filter_Type = Filter_Type.Send_Num;

            EQ_P1_RoutedEventArgs _e = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            _e.Change_Type = "T";
            _e.EQ_P.Copy(Send_EQ_P);
            _e.EQ_NUM = EQ_Num;
            this.RaiseEvent(_e);
        }
    }
}
