/*
 * A WPF control for editing one equalizer band: its frequency, Q, gain, filter type and an enable
 * check box. The owner assigns Show_EQ_P, and the child controls show its values, refreshing
 * whenever that object raises PropertyChanged. When the user edits a child control, the handler
 * copies Show_EQ_P into Send_EQ_P and overwrites the one edited field. It then raises the bubbling
 * EQ_P_Change event, which carries a copy of the parameters, a letter for the kind of change and
 * EQ_Num. The selectable frequency, Q and gain values start from the FFTConstaint tables and can
 * be replaced through the three Double_ItemsSource properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using FFT;
using User_Ctrl.Model;

namespace User_Ctrl.EQ_Ctrl_P
{
    public partial class EQ_Ctrl_P1_V1_Style2 : UserControl
    {
        #region （1）EQ_P_Change事件
        /// <summary>
        /// EQ_P_Changeの事件
        /// </summary>
        public event RoutedEventHandler EQ_P_Change
        {
            add { this.AddHandler(EQ_P_Change_Event, value); }
            remove { this.RemoveHandler(EQ_P_Change_Event, value); }
        }

        /// <summary>
        /// Bubble routing sends the event from this control up through its ancestors, so a
        /// container holding several bands can handle all of them with one handler. The handlers
        /// here raise it with EQ_P1_RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event = EventManager.RegisterRoutedEvent(
            name: "EQ_P_Change_Event",
            routingStrategy: RoutingStrategy.Bubble,
            handlerType: typeof(RoutedPropertyChangedEventArgs<object>),
            ownerType: typeof(EQ_Ctrl_P1_V1_Style2));
        #endregion

        #region （2）EQ_Num
        public int EQ_Num
        {
            get { return (int)GetValue(EQ_Num_Property); }
            set { SetValue(EQ_Num_Property, value); }
        }

        /// <summary>
        /// The default is 0, and WPF does not run the change callback for a default value, so the
        /// label and background are only set once EQ_Num is assigned a different value.
        /// </summary>
        public static readonly DependencyProperty EQ_Num_Property =
        DependencyProperty.Register("EQ_Num", typeof(int), typeof(EQ_Ctrl_P1_V1_Style2), new PropertyMetadata(0, new PropertyChangedCallback(EQ_Num_Change_P)));

        public static void EQ_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style2 Me = d as EQ_Ctrl_P1_V1_Style2;
            Me.EQ_Num_Change();
        }

        private void EQ_Num_Change()
        {
            EQ_Name.Text = "EQ" + EQ_Num;

            // Channel_Brush is offset by one, so EQ_Num 1 picks entry 2 ("#E9FCE3"). With ten
            // entries, EQ_Num must stay between -1 and 8.
            EQ_Ground.Background =
                Channel_Brush[EQ_Num + 1];
        }
        #endregion

        #region （3）Send_EQ_P
        /// <summary>
        /// 发送用滤波器参数，“Show_EQ_P参数 + （EQ_P_Change 事件）”构成一个交互接口；
        /// </summary>
        public EQ_Parameter Send_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Send_EQ_PProperty); }
            set { SetValue(Send_EQ_PProperty, value); }
        }

        /// <summary>
        /// A default value given in metadata is one instance shared by every control of this type
        /// that never assigns Send_EQ_P, so all such controls write into the same object.
        /// </summary>
        public static readonly DependencyProperty Send_EQ_PProperty =
        DependencyProperty.Register("Send_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P1_V1_Style2),
            new UIPropertyMetadata(new EQ_Parameter()));
        #endregion

        #region （4）Show_EQ_P
        /// <summary>
        /// 显示用滤波器参数，可以交互赋值，Set时直接显示出来；
        /// </summary>
        public EQ_Parameter Show_EQ_P
        {
            get { return (EQ_Parameter)GetValue(Show_EQ_PProperty); }
            set { SetValue(Show_EQ_PProperty, value); }
        }

        /// <summary>
        /// No default value is given, so Show_EQ_P is null until the owner sets it. The edit
        /// handlers copy from it, so it must be assigned before the user changes anything.
        /// </summary>
        public static readonly DependencyProperty Show_EQ_PProperty =
        DependencyProperty.Register("Show_EQ_P", typeof(EQ_Parameter), typeof(EQ_Ctrl_P1_V1_Style2),
            new UIPropertyMetadata(
                new PropertyChangedCallback(EQ_P_change)));

        public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style2 My_Ctrl = d as EQ_Ctrl_P1_V1_Style2;
            if (My_Ctrl != null)
            {
                // The display is refreshed first. Then the PropertyChanged subscription moves from
                // the old set to the new one, so later edits inside the new set redraw the panel
                // and the old set no longer does. Show_EQ_P is read directly here, so a null
                // value is not refreshed.
                if (e.NewValue != null) My_Ctrl.EQ_P_Class_Changed(null, null);

                My_Ctrl.EQ_P_Changed(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// Unhooking the old set before hooking the new one keeps at most one set of parameters
        /// driving this panel. Assigning the same object again removes the handler and then adds it
        /// back, so it is not attached twice.
        /// </summary>
        private void EQ_P_Changed(Object oldValue, Object newValue)
        {
            EQ_Parameter oldP = oldValue as EQ_Parameter;
            if (oldP != null)
            {
                oldP.PropertyChanged -= EQ_P_Class_Changed;
            }

            EQ_Parameter newP = newValue as EQ_Parameter;
            if (newP != null)
            {
                newP.PropertyChanged += EQ_P_Class_Changed;
            }
        }

        /// <summary>
        /// Copies each field of Show_EQ_P into the matching child control. The Q control's rows are
        /// shared between two shelf rows and the Q values, so its row depends on Filter_Type as
        /// well as Q_Index.
        /// </summary>
        public void EQ_P_Class_Changed(Object sender, EventArgs e)
        {
            Freq_Ctrl.Show_Num = Show_EQ_P.F_Index;

            if (Show_EQ_P.Filter_Type == 0)
            {
                // Rows 0 and 1 are the SHL and SHH entries, so Q_Index 3 shows as row 5.
                Q_Ctrl.Show_Num = Show_EQ_P.Q_Index + 2;
            }
            else
            {
                // Filter_Type 1 maps to row 0 (SHL) and Filter_Type 2 to row 1 (SHH). This is the
                // inverse of the "+ 1" in Q_Ctrl_Value_Change.
                Q_Ctrl.Show_Num = Show_EQ_P.Filter_Type - 1;
            }

            Gain_Ctrl.Show_Num = Show_EQ_P.G_Index;

            Filter_Type_Ctrl.Show_Num = Show_EQ_P.Filter_Type;

            Is_Enable_Ctrl.Show_Is_Check = Show_EQ_P.If_Disable_Channel;
        }
        #endregion

        #region （5）F G Q Double_ItemsSource
        #region F
        /// <summary>
        /// 此接口为默认ItemsSource，赋值后清零发送和显示选项；
        /// </summary>
        public IEnumerable<double> F_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(F_Double_ItemsSourceProperty); }
            set { SetValue(F_Double_ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty F_Double_ItemsSourceProperty =
        DependencyProperty.Register("F_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1_Style2),
         new PropertyMetadata(
             new PropertyChangedCallback(F_Double_ItemsSource_Chenge)));

        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style2 My_Ctrl = d as EQ_Ctrl_P1_V1_Style2;
            // The new value is read back with GetValue rather than taken from e. Assigning null is
            // ignored, which leaves the previous list in place. Converting to an array takes a
            // snapshot, so later changes to the source sequence are not picked up.
            if (My_Ctrl.GetValue(F_Double_ItemsSourceProperty) != null) My_Ctrl.Set_F_List(((IEnumerable<double>)My_Ctrl.GetValue(F_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Builds display labels that line up index for index with the numeric values. Both are
        /// handed to Freq_Ctrl, and the selection is reset to the first entry.
        /// </summary>
        public void Set_F_List(double[] F_List)
        {
            ObservableCollection<string> F_List_Str = new ObservableCollection<string>();

            for (int i = 0; i < F_List.Length; i++)
            {
                string listitem = "";
                // Values below 1000 are shown as-is with "Hz". Others are divided by 1000, so 250
                // becomes "250Hz" and 1500 becomes "1.5KHz".
                if (F_List[i] < 1000)
                {
                    listitem = F_List[i] + "Hz";
                }
                else
                {
                    listitem = (F_List[i] / 1000) + "KHz";
                }

                F_List_Str.Add(listitem);
            }

            Freq_Ctrl.ItemsSource = F_List_Str;
            Freq_Ctrl.Double_ItemsSource = F_List;

            // The chained assignment sets Show_Num to 0 and then Send_Num to the same 0.
            Freq_Ctrl.Send_Num =
                Freq_Ctrl.Show_Num = 0;
        }
        #endregion

        #region Q
        public IEnumerable<double> Q_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(Q_Double_ItemsSourceProperty); }
            set { SetValue(Q_Double_ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty Q_Double_ItemsSourceProperty =
        DependencyProperty.Register("Q_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1_Style2),
         new PropertyMetadata(
             new PropertyChangedCallback(Q_Double_ItemsSource_Chenge)));

        public static void Q_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style2 My_Ctrl = d as EQ_Ctrl_P1_V1_Style2;
            if (My_Ctrl.GetValue(Q_Double_ItemsSourceProperty) != null) My_Ctrl.Set_Q_List(((IEnumerable<double>)My_Ctrl.GetValue(Q_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Two fixed labels, "SHL" and "SHH", come before the Q values. Each gets a -100 entry in
        /// the numeric list, so both lists keep the same length and index i means the same row in
        /// each. Q value k therefore sits at row k + 2.
        /// </summary>
        public void Set_Q_List(double[] Q_List)
        {
            ObservableCollection<string> Q_List_Str = new ObservableCollection<string>();
            Q_List_Str.Add("SHL");
            Q_List_Str.Add("SHH");
            for (int i = 0; i < Q_List.Length; i++)
            {
                Q_List_Str.Add(Q_List[i].ToString());
            }

            Q_Ctrl.ItemsSource = Q_List_Str;

            ObservableCollection<double> Q_List_Double = new ObservableCollection<double>();
            Q_List_Double.Add(-100);
            Q_List_Double.Add(-100);
            for (int i = 0; i < Q_List.Length; i++)
            {
                Q_List_Double.Add(Q_List[i]);
            }
            Q_Ctrl.Double_ItemsSource = Q_List_Double;

            // Index 0 here is the SHL row, while the constructor starts the Q control at row 2.
            Q_Ctrl.Send_Num =
                Q_Ctrl.Show_Num = 0;
        }
        #endregion

        #region G
        public IEnumerable<double> G_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(G_Double_ItemsSourceProperty); }
            set { SetValue(G_Double_ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty G_Double_ItemsSourceProperty =
        DependencyProperty.Register("G_Double_ItemsSource", typeof(IEnumerable<double>), typeof(EQ_Ctrl_P1_V1_Style2),
         new PropertyMetadata(
             new PropertyChangedCallback(G_Double_ItemsSource_Chenge)));

        public static void G_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EQ_Ctrl_P1_V1_Style2 My_Ctrl = d as EQ_Ctrl_P1_V1_Style2;
            if (My_Ctrl.GetValue(G_Double_ItemsSourceProperty) != null) My_Ctrl.Set_G_List(((IEnumerable<double>)My_Ctrl.GetValue(G_Double_ItemsSourceProperty)).ToList<double>().ToArray());
        }

        /// <summary>
        /// Each gain becomes a label with "dB" appended, so 6 becomes "6dB". The numeric array is
        /// passed to the control unchanged, keeping the two index-aligned.
        /// </summary>
        public void Set_G_List(double[] G_List)
        {
            ObservableCollection<string> G_List_Str = new ObservableCollection<string>();
            for (int i = 0; i < G_List.Length; i++)
            {
                G_List_Str.Add(G_List[i] + "dB");
            }

            Gain_Ctrl.ItemsSource = G_List_Str;

            Gain_Ctrl.Double_ItemsSource = G_List;


            Gain_Ctrl.Send_Num =
                Gain_Ctrl.Show_Num = 0;
        }
        #endregion
        #endregion

        /// <summary>
        /// Indexed by EQ_Num + 1 in EQ_Num_Change. Entries 0 and 1 are transparent.
        /// </summary>
        private System.Windows.Media.Brush[] Channel_Brush =
        {
            System.Windows.Media.Brushes.Transparent,       //  0   Null
            System.Windows.Media.Brushes.Transparent,       //  1   （公用）
            new BrushConverter().ConvertFromString("#E9FCE3")  as SolidColorBrush,   //  2   L
            new BrushConverter().ConvertFromString("#008CF5")  as SolidColorBrush,   //  3   R

            new BrushConverter().ConvertFromString("#A6CAF0") as SolidColorBrush,    //  4  蓝色1
            new BrushConverter().ConvertFromString("#FF00FF") as SolidColorBrush,   //  5   Magenta  
            new BrushConverter().ConvertFromString("#1CA361") as SolidColorBrush,    //  6
            new BrushConverter().ConvertFromString("#3A6EA5") as SolidColorBrush,    //  7


            new BrushConverter().ConvertFromString("#FF0000") as SolidColorBrush,   //  8   红色
            new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush   //  9   黄色
        };


        /// <summary>
        /// Repeats the work of Set_F_List, Set_Q_List and Set_G_List using the FFTConstaint tables.
        /// This has to run after InitializeComponent, which creates the child controls these lines
        /// fill.
        /// </summary>
        public EQ_Ctrl_P1_V1_Style2()
        {
            InitializeComponent();

            #region 默认配置的 F G Q Double_ItemsSource
            #region F
            ObservableCollection<string> F_List_Str = new ObservableCollection<string>();

            for (int i = 0; i < FFTConstaint.FreqTable.Length; i++)
            {
                string listitem = "";
                if (FFTConstaint.FreqTable[i] < 1000)
                {
                    listitem = FFTConstaint.FreqTable[i] + "Hz";
                }
                else
                {
                    listitem = (FFTConstaint.FreqTable[i] / 1000) + "KHz";
                }

                F_List_Str.Add(listitem);
            }

            Freq_Ctrl.ItemsSource = F_List_Str;
            Freq_Ctrl.Double_ItemsSource = FFTConstaint.FreqTable;

            Freq_Ctrl.Send_Num =
                Freq_Ctrl.Show_Num = 0;
            #endregion

            #region Q
            ObservableCollection<string> Q_List_Str = new ObservableCollection<string>();
            Q_List_Str.Add("SHL");
            Q_List_Str.Add("SHH");
            for (int i = 0; i < FFTConstaint.QVFactorTable.Length; i++)
            {
                Q_List_Str.Add(FFTConstaint.QVFactorTable[i].ToString());
            }
            Q_Ctrl.ItemsSource = Q_List_Str;

            ObservableCollection<double> Q_List_Double = new ObservableCollection<double>();
            Q_List_Double.Add(-100);
            Q_List_Double.Add(-100);
            for (int i = 0; i < FFTConstaint.QVFactorTable.Length; i++)
            {
                Q_List_Double.Add(FFTConstaint.QVFactorTable[i]);
            }
            Q_Ctrl.Double_ItemsSource = Q_List_Double;

            Q_Ctrl.Send_Num =
                Q_Ctrl.Show_Num = 2;                //  因为有 SHL SHH 两项
            #endregion

            #region G
            ObservableCollection<string> G_List_Str = new ObservableCollection<string>();
            for (int i = 0; i < FFTConstaint.EqGain.Length; i++)
            {
                G_List_Str.Add(FFTConstaint.EqGain[i] + "dB");
            }
            Gain_Ctrl.ItemsSource = G_List_Str;

            Gain_Ctrl.Double_ItemsSource = FFTConstaint.EqGain;

            Gain_Ctrl.Send_Num =
                Gain_Ctrl.Show_Num = 0;
            #endregion
            #endregion

            #region Filter_Type
            // The position in this array is stored directly as Filter_Type by
            // Filter_Type_Ctrl_SelectionChanged, so PEAK is 0, LOW is 1 and HIGH is 2.
            string[] Filter_Type = new string[] { "PEAK", "LOW", "HIGH" };

            Filter_Type_Ctrl.ItemsSource = Filter_Type;

            Filter_Type_Ctrl.Send_Num =
                Filter_Type_Ctrl.Show_Num = 0;
            #endregion
        }

        #region Ctrl Even Function
        /// <summary>
        /// Every edit handler follows the same steps: start from Show_EQ_P, overwrite one field in
        /// Send_EQ_P, then raise the event with the args' own EQ_P copied from Send_EQ_P. Show_EQ_P
        /// itself is never modified here, so the panel only changes when the owner updates it.
        /// Change_Type "F" marks a frequency change.
        /// </summary>
        private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 My_Ctrl = sender as Textbox_UD_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Freq_By_Index(My_Ctrl.Send_Num);

            EQ_P1_RoutedEventArgs Send_RE = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            Send_RE.Change_Type = "F";
            Send_RE.EQ_P.Copy(Send_EQ_P);
            Send_RE.EQ_NUM = EQ_Num;
            this.RaiseEvent(Send_RE);
        }

        private void Q_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 My_Ctrl = sender as Textbox_UD_V1;

            // Rows 0 and 1 are the shelf entries, so picking one changes the filter type instead
            // of Q. Row 0 gives Filter_Type 1 and row 1 gives Filter_Type 2, reported as "T". Any
            // higher row picks Q index row − 2 and forces Filter_Type 0, reported as "Q". For
            // example, row 4 selects Q index 2.
            if (My_Ctrl.Send_Num < 2)
            {
                Send_EQ_P.Copy(Show_EQ_P);
                Send_EQ_P.Filter_Type = My_Ctrl.Send_Num + 1;

                EQ_P1_RoutedEventArgs Send_RE = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
                Send_RE.Change_Type = "T";
                Send_RE.EQ_P.Copy(Send_EQ_P);
                Send_RE.EQ_NUM = EQ_Num;
                this.RaiseEvent(Send_RE);
            }
            else
            {
                Send_EQ_P.Copy(Show_EQ_P);
                Send_EQ_P.Set_Q_By_Index(My_Ctrl.Send_Num - 2);      //    去掉 SHL SHH 项
                Send_EQ_P.Filter_Type = 0;

                EQ_P1_RoutedEventArgs Send_RE = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
                Send_RE.Change_Type = "Q";
                Send_RE.EQ_P.Copy(Send_EQ_P);
                Send_RE.EQ_NUM = EQ_Num;
                this.RaiseEvent(Send_RE);
            }

        }

        /// <summary>
        /// Send_Num indexes the gain table, so it is passed to Set_Gain_By_Index unchanged. The
        /// change is reported as "G".
        /// </summary>
        private void Gain_Ctrl_Value_Change(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 My_Ctrl = sender as Textbox_UD_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Set_Gain_By_Index(My_Ctrl.Send_Num);

            EQ_P1_RoutedEventArgs Send_RE = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            Send_RE.Change_Type = "G";
            Send_RE.EQ_P.Copy(Send_EQ_P);
            Send_RE.EQ_NUM = EQ_Num;
            this.RaiseEvent(Send_RE);
        }

        /// <summary>
        /// The check state is stored as If_Disable_Channel and reported as "E", the same field
        /// EQ_P_Class_Changed shows in Is_Enable_Ctrl.
        /// </summary>
        private void Is_Enable_Ctrl_Click(object sender, RoutedEventArgs e)
        {
            Check_Box_V1 My_Ctrl = sender as Check_Box_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.If_Disable_Channel = My_Ctrl.Send_Is_Check;

            EQ_P1_RoutedEventArgs Send_RE = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            Send_RE.Change_Type = "E";
            Send_RE.EQ_P.Copy(Send_EQ_P);
            Send_RE.EQ_NUM = EQ_Num;
            this.RaiseEvent(Send_RE);
        }

        /// <summary>
        /// The selected index becomes Filter_Type directly and is reported as "T", the same letter
        /// used for shelf picks in the Q control.
        /// </summary>
        private void Filter_Type_Ctrl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            Combobox_V1 My_Ctrl = sender as Combobox_V1;

            Send_EQ_P.Copy(Show_EQ_P);
            Send_EQ_P.Filter_Type = My_Ctrl.Send_Num;

            EQ_P1_RoutedEventArgs Send_RE = new EQ_P1_RoutedEventArgs(EQ_P_Change_Event, this);
            Send_RE.Change_Type = "T";
            Send_RE.EQ_P.Copy(Send_EQ_P);
            Send_RE.EQ_NUM = EQ_Num;
            this.RaiseEvent(Send_RE);
        }
        #endregion
    }
}
