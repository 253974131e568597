using FFT;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;
using System.Windows.Markup;

namespace User_Ctrl
{
    public partial class FFT_Draw_Mult : UserControl
    {
        /// <summary>
        /// Payload that EQ_Change_Updata_Data raises. It carries the grabbed channel, the active
        /// line and its own copies of both parameter sets, so handlers read a copy rather than the
        /// control's working collections. Subscribers get it through the RoutedEventHandler
        /// signature and cast the args to this type to reach these fields.
        /// </summary>
        public class EQ_P_Mult_RoutedEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// Index of the grabbed channel within the copied lists. Draw_Line_Box labels entries 0
            /// and 1 HPF and LPF; entries 2 and up are the numbered bands.
            /// </summary>
            public int Current_Channel = 0;
            public int Current_Line = 0;
            public ObservableCollection<EQ_Ctrl_P.EQ_Parameter> EQ_Ps = new ObservableCollection<EQ_Ctrl_P.EQ_Parameter>();
            public ObservableCollection<EQ_Ctrl_P.EQ_Parameter> EQ_Ps1 = new ObservableCollection<EQ_Ctrl_P.EQ_Parameter>();
            /// <summary>
            /// Fills both lists with Channel_Count fresh parameter objects so EQ_Change_Updata_Data
            /// can copy into them by index without adding items.
            /// </summary>
            public EQ_P_Mult_RoutedEventArgs(RoutedEvent routedEvent, object source)
                : base(routedEvent, source)
            {
                for (int i = 0; i < Channel_Count; i++)
                {
                    EQ_Ps.Add(new EQ_Ctrl_P.EQ_Parameter());
                    EQ_Ps1.Add(new EQ_Ctrl_P.EQ_Parameter());
                }
            }
        }

        /// <summary>
        /// Number of parameter sets per line. The event args constructor, the default collections
        /// and every draw, copy and handle loop index from 0 to Channel_Count - 1. Any collection
        /// assigned from outside therefore needs at least this many items.
        /// </summary>
        static int Channel_Count = 10;

        #region // pulse
        public static readonly DependencyProperty Gain_PluseProperty
            = DependencyProperty.Register("Gain_Pluse", typeof(double), typeof(FFT_Draw_Mult),
                 new PropertyMetadata(0.0, Gain_Pluse_change));
        double Gain_Pluse_Actul = 0;
        public double Gain_Pluse
        {
            get
            {
                return (double)GetValue(Gain_PluseProperty);
            }
            set
            {
                SetValue(Gain_PluseProperty, value);
            }
        }
        /// <summary>
        /// Casts without a null check, so it depends on WPF calling it only for this control type,
        /// which the registration guarantees.
        /// </summary>
        public static void Gain_Pluse_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult grid = d as FFT_Draw_Mult;
            grid.Gain_Pluse_chan();
        }
        public void Gain_Pluse_chan()
        {
            Draw_FFT_Base_EQ_Data();
        }

        public static readonly DependencyProperty Gain_Pluse1Property
            = DependencyProperty.Register("Gain_Pluse1", typeof(double), typeof(FFT_Draw_Mult),
                 new PropertyMetadata(0.0, Gain_Pluse1_change));
        double Gain_Pluse_Actul1 = 0;
        public double Gain_Pluse1
        {
            get
            {
                return (double)GetValue(Gain_Pluse1Property);
            }
            set
            {
                SetValue(Gain_Pluse1Property, value);
            }
        }
        public static void Gain_Pluse1_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult grid = d as FFT_Draw_Mult;
            grid.Gain_Pluse1_chan();
        }
        public void Gain_Pluse1_chan()
        {
            Draw_FFT_Base_EQ_Data();
        }
        #endregion

        #region // H/L line
        public static readonly DependencyProperty Currrent_LineProperty
            = DependencyProperty.Register("Currrent_Line", typeof(int), typeof(FFT_Draw_Mult),
                 new PropertyMetadata(0, Currrent_Line_change));
        public int Currrent_Line
        {
            get
            {
                return (int)GetValue(Currrent_LineProperty);
            }
            set
            {
                SetValue(Currrent_LineProperty, value);
            }
        }
        public static void Currrent_Line_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult grid = d as FFT_Draw_Mult;
            grid.Currrent_Line_chan();
        }
        /// <summary>
        /// Enables only the active line's handle grids, so the other line's handles ignore the
        /// mouse. It also raises the active board to ZIndex 4 over the other at 3, so its handles
        /// are on top where the two curves overlap.
        /// </summary>
        public void Currrent_Line_chan()
        {
            for (int i = 0; i < Rec_Point_Ctrl_List.Count; i++)
            {
                Rec_Point_Ctrl_List[i].IsEnabled = (Currrent_Line == 0);
            }
            for (int i = 0; i < Rec_Point_Ctrl_List1.Count; i++)
            {
                Rec_Point_Ctrl_List1[i].IsEnabled = (Currrent_Line == 0 ? false : true);
            }
            Panel.SetZIndex(FFT_Draw_Board, Currrent_Line == 0? 4:3);
            Panel.SetZIndex(FFT_Draw_Board1, Currrent_Line == 1 ? 4 : 3);
        }
        #endregion

        #region // parameter
        public static readonly DependencyProperty EQ_PsProperty = DependencyProperty.Register("EQ_Ps", typeof(ObservableCollection<EQ_Ctrl_P.EQ_Parameter>), typeof(FFT_Draw_Mult), new UIPropertyMetadata());
        public ObservableCollection<EQ_Ctrl_P.EQ_Parameter> EQ_Ps
        {
            get { return (ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)GetValue(EQ_PsProperty); }
            set { SetValue(EQ_PsProperty, value); }
        }

        public static readonly DependencyProperty EQ1_PsProperty = DependencyProperty.Register("EQ_Ps1", typeof(ObservableCollection<EQ_Ctrl_P.EQ_Parameter>), typeof(FFT_Draw_Mult), new UIPropertyMetadata());
        public ObservableCollection<EQ_Ctrl_P.EQ_Parameter> EQ_Ps1
        {
            get { return (ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)GetValue(EQ1_PsProperty); }
            set { SetValue(EQ1_PsProperty, value); }
        }


        public static readonly DependencyProperty Show_EQ_PsProperty = DependencyProperty.Register("Show_EQ_Ps", typeof(ObservableCollection<EQ_Ctrl_P.EQ_Parameter>), typeof(FFT_Draw_Mult)
            , new UIPropertyMetadata(new PropertyChangedCallback(Show_EQ_P_change)));
        public ObservableCollection<EQ_Ctrl_P.EQ_Parameter> Show_EQ_Ps
        {
            get { return (ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)GetValue(Show_EQ_PsProperty); }
            set { SetValue(Show_EQ_PsProperty, value); }
        }
        /// <summary>
        /// Redraws first, then moves the collection and per-item handlers from the old collection
        /// to the new one. Edits in the new collection keep triggering redraws, and edits in the
        /// detached one no longer do.
        /// </summary>
        public static void Show_EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult grid = d as FFT_Draw_Mult;
            if (grid != null)
            {
                grid.Draw_FFT_Base_EQ_Data();
                grid.Show_OnItemsSourceChanged(e.OldValue as ObservableCollection<EQ_Ctrl_P.EQ_Parameter>,
                    e.NewValue as ObservableCollection<EQ_Ctrl_P.EQ_Parameter>);
            }
        }
        /// <summary>
        /// Walks a ToList snapshot of each collection rather than the live one. The null checks
        /// cover the first assignment (old value null) and clearing the property (new value null).
        /// </summary>
        private void Show_OnItemsSourceChanged(ObservableCollection<EQ_Ctrl_P.EQ_Parameter> oldValue, ObservableCollection<EQ_Ctrl_P.EQ_Parameter> newValue)
        {
            INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue;
            if (oldValueINotifyCollectionChanged != null)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= Show_NewValueINotifyCollectionChanged_CollectionChanged;
            }
            INotifyCollectionChanged newValueINotifyCollectionChanged = newValue;
            if (newValueINotifyCollectionChanged != null)
            {
                newValueINotifyCollectionChanged.CollectionChanged += Show_NewValueINotifyCollectionChanged_CollectionChanged;
            }

            // Items still in the old collection lose the PropertyChanged hook here. The
            // CollectionChanged hook was removed just above.
            if (oldValue != null)
            {
                var enumerable = oldValue.ToList();
                if (enumerable != null)
                {
                    for (int position = 0; position < enumerable.Count; position++)
                    {
                        var item = enumerable[position];
                        item.PropertyChanged -= Show_NewValueINotifyCollectionChanged_Changed;
                    }
                }
            }

            if (newValue != null)
            {
                var enumerable = newValue.ToList();
                if (enumerable != null)
                {
                    for (int position = 0; position < enumerable.Count; position++)
                    {
                        var item = enumerable[position];
                        item.PropertyChanged += Show_NewValueINotifyCollectionChanged_Changed;
                    }
                }
            }
        }
        /// <summary>
        /// On any add, remove, move or replace, every current item is first unsubscribed and then
        /// subscribed. Removing first keeps an item that was already hooked from getting a second
        /// handler, which would make each property change redraw twice. New items get their first
        /// handler. The curves are then rebuilt for the new contents.
        /// </summary>
        private void Show_NewValueINotifyCollectionChanged_CollectionChanged(object sender, EventArgs e)
        {
            var enumerable = Show_EQ_Ps.ToList();
            if (enumerable != null)
            {
                for (int position = 0; position < enumerable.Count; position++)
                {
                    var item = enumerable[position];
                    item.PropertyChanged -= Show_NewValueINotifyCollectionChanged_Changed;
                    item.PropertyChanged += Show_NewValueINotifyCollectionChanged_Changed;
                }
            }
            Draw_FFT_Base_EQ_Data();
        }

        /// <summary>
        /// Any property change on any line-0 item triggers a full recompute of both lines.
        /// Show_FFT_Data later draws only the newest logged entry, so a burst of changes still ends
        /// in a drawing of the latest state.
        /// </summary>
        private void Show_NewValueINotifyCollectionChanged_Changed(object sender, EventArgs e)
        {
            Draw_FFT_Base_EQ_Data();
        }


        public static readonly DependencyProperty Show_EQ1_PsProperty = DependencyProperty.Register("Show_EQ_Ps1", typeof(ObservableCollection<EQ_Ctrl_P.EQ_Parameter>), typeof(FFT_Draw_Mult)
            , new UIPropertyMetadata(new PropertyChangedCallback(Show_EQ_P1_change)));
        public ObservableCollection<EQ_Ctrl_P.EQ_Parameter> Show_EQ_Ps1
        {
            get { return (ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)GetValue(Show_EQ1_PsProperty); }
            set { SetValue(Show_EQ1_PsProperty, value); }
        }
        public static void Show_EQ_P1_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult grid = d as FFT_Draw_Mult;
            if (grid != null)
            {
                grid.Draw_FFT_Base_EQ_Data();
                grid.Show_OnItemsSourceChanged1(e.OldValue as ObservableCollection<EQ_Ctrl_P.EQ_Parameter>,
                    e.NewValue as ObservableCollection<EQ_Ctrl_P.EQ_Parameter>);
            }
        }

        /// <summary>
        /// Same snapshot, unhook and hook steps as Show_OnItemsSourceChanged, applied to the line-1
        /// handlers.
        /// </summary>
        private void Show_OnItemsSourceChanged1(ObservableCollection<EQ_Ctrl_P.EQ_Parameter> oldValue, ObservableCollection<EQ_Ctrl_P.EQ_Parameter> newValue)
        {
            INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue;
            if (oldValueINotifyCollectionChanged != null)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= Show_NewValueINotifyCollectionChanged_CollectionChanged1;
            }
            INotifyCollectionChanged newValueINotifyCollectionChanged = newValue;
            if (newValueINotifyCollectionChanged != null)
            {
                newValueINotifyCollectionChanged.CollectionChanged += Show_NewValueINotifyCollectionChanged_CollectionChanged1;
            }

            if (oldValue != null)
            {
                var enumerable = oldValue.ToList();
                if (enumerable != null)
                {
                    for (int position = 0; position < enumerable.Count; position++)
                    {
                        var item = enumerable[position];
                        item.PropertyChanged -= Show_NewValueINotifyCollectionChanged_Changed1;
                    }
                }
            }

            if (newValue != null)
            {
                var enumerable = newValue.ToList();
                if (enumerable != null)
                {
                    for (int position = 0; position < enumerable.Count; position++)
                    {
                        var item = enumerable[position];
                        item.PropertyChanged += Show_NewValueINotifyCollectionChanged_Changed1;
                    }
                }
            }
        }
        /// <summary>
        /// Re-hooks every current item of Show_EQ_Ps1 after unhooking it, so no item holds the
        /// handler twice, then recomputes both lines.
        /// </summary>
        private void Show_NewValueINotifyCollectionChanged_CollectionChanged1(object sender, EventArgs e)
        {
            var enumerable = Show_EQ_Ps1.ToList();
            if (enumerable != null)
            {
                for (int position = 0; position < enumerable.Count; position++)
                {
                    var item = enumerable[position];
                    item.PropertyChanged -= Show_NewValueINotifyCollectionChanged_Changed1;
                    item.PropertyChanged += Show_NewValueINotifyCollectionChanged_Changed1;
                }
            }
            Draw_FFT_Base_EQ_Data();
        }

        private void Show_NewValueINotifyCollectionChanged_Changed1(object sender, EventArgs e)
        {
            Draw_FFT_Base_EQ_Data();
        }

        /// <summary>
        /// Builds the event args with the grabbed channel and the active line, copies all
        /// Channel_Count entries of both working sets into the args' own objects, and raises
        /// EQ_P_Change as a bubbling routed event. The move handler calls it only when a snapped
        /// value differs from the one just copied in, so moving within one table step raises
        /// nothing.
        /// </summary>
        void EQ_Change_Updata_Data()
        {
            EQ_P_Mult_RoutedEventArgs newEventArgs = new EQ_P_Mult_RoutedEventArgs(FFT_Draw_Mult.EQ_P_Change_Event1, this);
            newEventArgs.Current_Channel = Current_Channel;
            newEventArgs.Current_Line = Currrent_Line;
            for (int i = 0; i < Channel_Count; i++)
            {
                newEventArgs.EQ_Ps[i].Copy(EQ_Ps[i]);
            }
            for (int i = 0; i < Channel_Count; i++)
            {
                newEventArgs.EQ_Ps1[i].Copy(EQ_Ps1[i]);
            }
            // Raised on the calling thread. The only caller is the mouse-move handler, so handlers
            // run on the UI thread.
            RaiseEvent(newEventArgs);
        }
        /// <summary>
        /// Registered with RoutedPropertyChangedEventArgs&lt;object&gt; as the handler type but
        /// raised with EQ_P_Mult_RoutedEventArgs. Subscribers attached through EQ_P_Change receive
        /// the args as RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent EQ_P_Change_Event1 = EventManager.RegisterRoutedEvent("EQ_P_Change_Event1", RoutingStrategy.Bubble,
    typeof(RoutedPropertyChangedEventArgs<object>), typeof(FFT_Draw_Mult));
        public event RoutedEventHandler EQ_P_Change
        {
            add { AddHandler(EQ_P_Change_Event1, value); }
            remove { RemoveHandler(EQ_P_Change_Event1, value); }
        }
        #endregion

        #region // item g f q

        /// <summary>
        /// Frequency steps that drags snap to. Its first and last entries are also MinFreq and
        /// MaxFreq. It starts as FFTConstaint.FreqTable. The snapping loops and the range
        /// properties need it non-empty and in ascending order.
        /// </summary>
        public double[] Set_F_List = FFTConstaint.FreqTable;
        public static readonly DependencyProperty F_Double_ItemsSourceProperty
            = DependencyProperty.Register("F_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FFT_Draw_Mult),
                new PropertyMetadata(F_Double_ItemsSource_Chenge));
        public IEnumerable<double> F_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(F_Double_ItemsSourceProperty); }
            set { SetValue(F_Double_ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Replaces the list with an array copy of the new sequence. Freq_X_Min and Freq_X_Max were
        /// computed in the constructor from the list in force then, and this callback does not
        /// recompute them. A null value makes ToList throw ArgumentNullException.
        /// </summary>
        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult BB = d as FFT_Draw_Mult;
            BB.Set_F_List = ((IEnumerable<double>)BB.GetValue(F_Double_ItemsSourceProperty)).ToList().ToArray();
        }


        /// <summary>
        /// Q steps chosen by index during a Q drag. The drag distance maps linearly onto indices 0
        /// to Length - 1, so the list's order is the order along the handle.
        /// </summary>
        public double[] Set_Q_List = FFTConstaint.QVFactorTable;
        public static readonly DependencyProperty Q_Double_ItemsSourceProperty
            = DependencyProperty.Register("Q_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FFT_Draw_Mult),
                new PropertyMetadata(Q_Double_ItemsSource_Chenge));
        public IEnumerable<double> Q_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(Q_Double_ItemsSourceProperty); }
            set { SetValue(Q_Double_ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Copies the new sequence into Set_Q_List. The Q bar's drawn length still comes from
        /// Get_Q_Num, which searches FFTConstaint.QVFactorTable instead.
        /// </summary>
        public static void Q_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult BB = d as FFT_Draw_Mult;
            BB.Set_Q_List = ((IEnumerable<double>)BB.GetValue(Q_Double_ItemsSourceProperty)).ToList().ToArray();
        }

        /// <summary>
        /// Gain steps that drags snap to. The first entry is the smallest gain and the last the
        /// largest, so the list must be ascending for the clamps and the snapping loop to agree.
        /// </summary>
        public double[] Set_G_List = FFTConstaint.EqGain;
        public static readonly DependencyProperty G_Double_ItemsSourceProperty
            = DependencyProperty.Register("G_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FFT_Draw_Mult),
                new PropertyMetadata(G_Double_ItemsSource_Chenge));
        public IEnumerable<double> G_Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(G_Double_ItemsSourceProperty); }
            set { SetValue(G_Double_ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Copies the new sequence into Set_G_List. Gain_Y_Min and the other pixel bounds are not
        /// recomputed here.
        /// </summary>
        public static void G_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw_Mult BB = d as FFT_Draw_Mult;
            BB.Set_G_List = ((IEnumerable<double>)BB.GetValue(G_Double_ItemsSourceProperty)).ToList().ToArray();
        }


        #endregion
        /// <summary>
        /// These range properties read the current lists on every access, unlike the pixel bounds
        /// further down, which are fixed at construction.
        /// </summary>
        double MinFreq
        {
            get { return Set_F_List[0]; }
        }

        double MaxFreq
        {
            get { return Set_F_List[Set_F_List.Length - 1]; }
        }

        /// <summary>
        /// Used only by the constructor to place the gain bounds. The mouse-move clamps use those
        /// stored pixel values and the list's end entries directly.
        /// </summary>
        double Min_Gain
        {
            get { return Set_G_List[0]; }
        }
        double Max_Gain
        {
            get { return Set_G_List[Set_G_List.Length - 1]; }
        }

        /// <summary>
        /// Pixel bounds of the frequency and gain ranges, computed once in the constructor and used
        /// by the move handler to clamp. Y grows downward, so the Max values (highest gain) are the
        /// smaller pixel numbers.
        /// </summary>
        double Freq_X_Min, Freq_X_Max;
        double Gain_Y_Min, Gain_Y_Max;
        double Gain_Y_Min1, Gain_Y_Max1;

        /// <summary>
        /// The board is 800 by 198 px and spans Y_Length = 72 dB. One dB is 198 / 72 = 2.75 px, and
        /// 0 dB sits on the 99 px midline when there is no offset, so the visible range is -36 to
        /// +36 dB.
        /// </summary>
        double FFT_Draw_Width = 800;
        double FFT_Draw_Heigh = 198;
        double HALF_FFT_Draw_Heigh = 99;
        double Y_Length = 72; 

        /// <summary>
        /// Horizontal limits for per-channel curve points. Points at or beyond either edge are
        /// dropped, but they still count in the summed curve.
        /// </summary>
        double FFT_Draw_Width_MAX = 800;
        double FFT_Draw_Width_MIN = 0;

        /// <summary>
        /// Fill opacity for Draw_Opacity_Path.
        /// </summary>
        double Part_Points_Opacity = 0.5;

        public FFT_Draw_Mult()
        {
            // Hooked before any collection is assigned, so the timer already has a handler when
            // the first recompute starts it.
            Show_Data_Timers.Elapsed += new ElapsedEventHandler(Show_FFT_Data);
            if (EQ_Ps == null)
            {
                ObservableCollection<EQ_Ctrl_P.EQ_Parameter> ps = new ObservableCollection<EQ_Ctrl_P.EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    ps.Add(new EQ_Ctrl_P.EQ_Parameter());
                    ps[i].Set_Freq_By_Index(i * 20); // index
                    ps[i].Set_Gain_By_Index(36); // index
                }
                // Channels 0 and 1, the ones drawn as HPF and LPF boxes, get HPLFlags 0 and 1.
                ps[0].HPLFlags = 0;
                ps[1].HPLFlags = 1;
                EQ_Ps = ps;
            }
            if (EQ_Ps1 == null)
            {
                ObservableCollection<EQ_Ctrl_P.EQ_Parameter> ps = new ObservableCollection<EQ_Ctrl_P.EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    ps.Add(new EQ_Ctrl_P.EQ_Parameter());
                    ps[i].Set_Freq_By_Index(i * 15); // index
                    ps[i].Set_Gain_By_Index(36); // index
                }
                ps[0].HPLFlags = 0;
                ps[1].HPLFlags = 1;
                EQ_Ps1 = ps;
            }
            if (Show_EQ_Ps == null)
            {
                ObservableCollection<EQ_Ctrl_P.EQ_Parameter> ps = new ObservableCollection<EQ_Ctrl_P.EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    ps.Add(new EQ_Ctrl_P.EQ_Parameter());
                    ps[i].Set_Freq_By_Index(i * 20); // index
                    ps[i].Set_Gain_By_Index(36); // index
                }
                ps[0].HPLFlags = 0;
                ps[1].HPLFlags = 1;
                Show_EQ_Ps = ps;
            }
            if (Show_EQ_Ps1 == null)
            {
                ObservableCollection<EQ_Ctrl_P.EQ_Parameter> ps = new ObservableCollection<EQ_Ctrl_P.EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    ps.Add(new EQ_Ctrl_P.EQ_Parameter());
                    ps[i].Set_Freq_By_Index(i * 15); // index
                    ps[i].Set_Gain_By_Index(36); // index
                }
                ps[0].HPLFlags = 0;
                ps[1].HPLFlags = 1;
                Show_EQ_Ps1 = ps;
            }
                InitializeComponent();
                // These bounds use the current tables and the Gain_Pluse and Gain_Pluse1 values at
                // this moment (0 by default). Later changes to the tables or the offsets do not
                // refresh them.
                Freq_X_Min = Freq_to_X(MinFreq);
                Freq_X_Max = Freq_to_X(MaxFreq);
                Gain_Y_Min = GAIN_TO_Y(Min_Gain);
                Gain_Y_Max = GAIN_TO_Y(Max_Gain);
                Gain_Y_Min1 = GAIN_TO_Y1(Min_Gain);
                Gain_Y_Max1 = GAIN_TO_Y1(Max_Gain);
                // Runs after InitializeComponent because it adds children to FFT_Back and
                // Base_Grid.
                FFT_XY_Grid();
        }

        public int Line_calculate_Model
        {
            get { return (int)GetValue(Line_calculate_ModelProperty); }
            set { SetValue(Line_calculate_ModelProperty, value); }
        }
        public static readonly DependencyProperty Line_calculate_ModelProperty = DependencyProperty.Register("Line_calculate_Model", typeof(int),
            typeof(FFT_Draw_Mult), new UIPropertyMetadata((int)(0)));

        /// <summary>
        /// Draws vertical lines at every whole step of each decade from 20 Hz to 20 kHz. Only 20,
        /// 30, 60 and 100 of each decade, and finally 20 kHz, get a label, which keeps the labels
        /// apart on the log axis.
        /// </summary>
        void FFT_XY_Grid()
        {
            Draw_X_Grid(20, 1, true);
            Draw_X_Grid(30, 1, true);
            Draw_X_Grid(40, 1, false);
            Draw_X_Grid(50, 1, false);
            Draw_X_Grid(60, 1, true);
            Draw_X_Grid(70, 1, false);
            Draw_X_Grid(80, 1, false);
            Draw_X_Grid(90, 1, false);
            Draw_X_Grid(100, 1, true);
            Draw_X_Grid(200, 1, true);
            Draw_X_Grid(300, 1, true);
            Draw_X_Grid(400, 1, false);
            Draw_X_Grid(500, 1, false);
            Draw_X_Grid(600, 1, true);
            Draw_X_Grid(700, 1, false);
            Draw_X_Grid(800, 1, false);
            Draw_X_Grid(900, 1, false);
            Draw_X_Grid(1000, 1, true);
            Draw_X_Grid(2000, 1, true);
            Draw_X_Grid(3000, 1, true);
            Draw_X_Grid(4000, 1, false);
            Draw_X_Grid(5000, 1, false);
            Draw_X_Grid(6000, 1, true);
            Draw_X_Grid(7000, 1, false);
            Draw_X_Grid(8000, 1, false);
            Draw_X_Grid(9000, 1, false);
            Draw_X_Grid(10000, 1, true);
            Draw_X_Grid(20000, 1, true);

            // Horizontal lines every 12 dB, 198 / 72 * 12 = 33 px apart. The +24 line is at 33 px,
            // 0 dB at 99 px and -24 at 165 px. These match GAIN_TO_Y only while the offset is 0.
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 12 * 1, 1, "+24"); //+24
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 12 * 2, 1, "+12");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 12 * 3, 1, "0dB");//0
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 12 * 4, 1, "-12");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 12 * 5, 1, "-24");
        }
        void Draw_X_Grid(double x, int thickness, bool if_show_value)
        {
            double show_x = x;
            x = Freq_to_X(x);
            LineGeometry gLine = new LineGeometry();
            gLine.StartPoint = new Point(x, 0);
            gLine.EndPoint = new Point(x, 200);
            Path myPathx = new Path();
            myPathx.Stroke = Brushes.Green;
            myPathx.StrokeThickness = thickness;
            myPathx.Data = gLine;
            FFT_Back.Children.Add(myPathx);
            if (if_show_value)
            {
                Label LLL = new Label();
                LLL.Foreground = Brushes.Yellow;
                LLL.Margin = new Thickness(x + 10, 220, 0, 0);
                // Values of 1000 and above are shown in kHz: 2000 becomes "2kHz" and 500 stays
                // "500Hz".
                if (show_x >= 1000)
                {
                    LLL.Content = (show_x / 1000).ToString() + "kHz";
                }
                else
                {
                    LLL.Content = show_x.ToString() + "Hz";
                }
                Base_Grid.Children.Add(LLL);
            }
        }

        /// <summary>
        /// Recomputes both lines from Show_EQ_Ps and Show_EQ_Ps1 without touching any visual. For
        /// each channel it gets a per-bin response, adds it bin by bin into a line total, and keeps
        /// the channel's on-board points. Each line's point lists and total are appended to its
        /// logs, and the timer is started so Show_FFT_Data draws the newest entry. The unused
        /// parameters let it serve as an event handler.
        /// </summary>
        public void Draw_FFT_Base_EQ_Data(object sender = null, EventArgs e = null)
        {
                if (Show_EQ_Ps == null) return;
                List<List<Point>> list_points = new List<List<Point>>();
                // Summed response of all channels. Each calculator result is added into it index
                // by index, so every result may hold at most 1024 values. The sum later goes
                // through GAIN_TO_Y, so it is plotted on the same dB scale as a channel's Gain.
                double[] all_points_gain = new double[1024]; // NFFT
                for (int i = 0; i < Channel_Count; i++)
                {
                    // Channels 0 and 1 are the pass filters. The first argument is 0 for channel 0
                    // and 1 for channel 1, followed by the channel's Filter_Type and Freq. Gain, Q
                    // and the disabled flag are not passed.
                    if (i < 2)
                    {
                        list_points.Add(new List<Point>());
                        double[] points_list_x = new double[1024];
                        if(Line_calculate_Model ==0)
                        {
                            points_list_x = FFTCaculate_V1.CalculateHLPF_FFT((byte)(i>0?1:0), (byte)Show_EQ_Ps[i].Filter_Type, Show_EQ_Ps[i].Freq);
                        }
                        else
                        {
                            points_list_x = FFTCaculate.CalculateHLPF_FFT((byte)(i > 0 ? 1 : 0), Show_EQ_Ps[i].Filter_Type, Show_EQ_Ps[i].Freq);
                        }
                        for (int j = 0; j < points_list_x.Length; j++)
                        {
                            all_points_gain[j] += points_list_x[j];
                            Point P = new Point();
                            P.X = NFFT_to_X(j);
                            P.Y = GAIN_TO_Y(points_list_x[j]);
                            // Keeps only points inside the board. Y > 0 drops values above the top
                            // edge (above +36 dB with no offset). X strictly between 0 and 800
                            // drops bins up to 233 and from about 1016 on.
                            if (P.Y > 0 && P.X > FFT_Draw_Width_MIN && P.X < FFT_Draw_Width_MAX)
                            {
                                list_points[i].Add(P);
                            }
                            
                        }
                    }
                    else
                    {
                        list_points.Add(new List<Point>());
                        double[] points_list_x = new double[1024];
                        if (Line_calculate_Model == 0)
                        {
                            // For bands, a disabled channel or a Filter_Type above 22 is passed as
                            // gain 0 with type code 1, and a disabled channel also gets frequency
                            // 20 and Q 0.3. Otherwise the band's Gain, Freq and Qfactor are
                            // passed, with Filter_Type raised by one. Example: an enabled band
                            // with Filter_Type 3 is passed as type 4.
                            points_list_x = FFTCaculate_V1.CalculateEQ_FFT(!Show_EQ_Ps[i].If_Disable_Channel && Show_EQ_Ps[i].Filter_Type <= 22 ? Show_EQ_Ps[i].Gain : 0, Show_EQ_Ps[i].If_Disable_Channel ? 20 : Show_EQ_Ps[i].Freq, Show_EQ_Ps[i].If_Disable_Channel ? 0.3 : Show_EQ_Ps[i].Qfactor, !Show_EQ_Ps[i].If_Disable_Channel && Show_EQ_Ps[i].Filter_Type <= 22 ? Show_EQ_Ps[i].Filter_Type + 1 : 1
                     , 0, 0);
                        }
                        else
                        {
                            points_list_x = FFTCaculate.CalculateEQ_FFT(!Show_EQ_Ps[i].If_Disable_Channel && Show_EQ_Ps[i].Filter_Type <= 22 ? Show_EQ_Ps[i].Gain : 0, Show_EQ_Ps[i].If_Disable_Channel ? 20 : Show_EQ_Ps[i].Freq, Show_EQ_Ps[i].If_Disable_Channel ? 0.3 : Show_EQ_Ps[i].Qfactor, !Show_EQ_Ps[i].If_Disable_Channel && Show_EQ_Ps[i].Filter_Type <= 22 ? Show_EQ_Ps[i].Filter_Type + 1 : 1
                     , 0, 0);
                        }
                        for (int j = 0; j < points_list_x.Length; j++)
                        {
                            all_points_gain[j] += points_list_x[j];
                            Point P = new Point();
                            P.X = NFFT_to_X(j);
                            P.Y = GAIN_TO_Y(points_list_x[j]);
                            if (P.Y > 0 && P.X > FFT_Draw_Width_MIN && P.X < FFT_Draw_Width_MAX)
                            {
                                list_points[i].Add(P);
                            }
                        }
                    }
                }
                // Appended, not replaced. Show_FFT_Data reads the last entry and empties each log
                // once it holds more than 10.
                Points_Log.Add(list_points);
                all_points_gain_Log.Add(all_points_gain);
                
                if (Show_EQ_Ps1 == null) return;
                List<List<Point>> list_points1 = new List<List<Point>>();
                double[] all_points_gain1 = new double[1024]; // NFFT
                for (int i = 0; i < Channel_Count; i++)
                {
                    if (i < 2)
                    {
                        list_points1.Add(new List<Point>());
                        double[] points_list_x = FFTCaculate.CalculateHLPF_FFT((byte)(i > 0 ? 1 : 0), Show_EQ_Ps1[i].Filter_Type, Show_EQ_Ps1[i].Freq);
                        for (int j = 0; j < points_list_x.Length; j++)
                        {
                            all_points_gain1[j] += points_list_x[j];
                            Point P = new Point();
                            P.X = NFFT_to_X(j);
                            P.Y = GAIN_TO_Y1(points_list_x[j]);
                            if (P.Y > 0 && P.X > FFT_Draw_Width_MIN && P.X < FFT_Draw_Width_MAX)
                            {
                                list_points1[i].Add(P);
                            }
                        }
                    }
                    else
                    {
                        list_points1.Add(new List<Point>());
                        double[] points_list_x = FFTCaculate.CalculateEQ_FFT(!Show_EQ_Ps1[i].If_Disable_Channel && Show_EQ_Ps1[i].Filter_Type <= 22 ? Show_EQ_Ps1[i].Gain : 0, Show_EQ_Ps1[i].If_Disable_Channel ? 20 : Show_EQ_Ps1[i].Freq, Show_EQ_Ps1[i].If_Disable_Channel ? 0.3 : Show_EQ_Ps1[i].Qfactor, !Show_EQ_Ps1[i].If_Disable_Channel && Show_EQ_Ps1[i].Filter_Type <= 22 ? Show_EQ_Ps1[i].Filter_Type + 1 : 1, 0, 0);
                        for (int j = 0; j < points_list_x.Length; j++)
                        {
                            all_points_gain1[j] += points_list_x[j];
                            Point P = new Point();
                            P.X = NFFT_to_X(j);
                            P.Y = GAIN_TO_Y1(points_list_x[j]);
                            if (P.Y > 0 && P.X > FFT_Draw_Width_MIN && P.X < FFT_Draw_Width_MAX)
                            {
                                list_points1[i].Add(P);
                            }
                        }
                    }
                }
                Points_Log1.Add(list_points1);
                all_points_gain_Log1.Add(all_points_gain1);
            // Drawing happens later on the dispatcher and always takes the newest logged entry, so
            // intermediate entries from rapid changes are skipped.
            Show_Data_Timers.Start();
        }

        /// <summary>
        /// Per-line history of computed frames. Only the last entry is ever drawn; older ones are
        /// kept until Show_FFT_Data clears the list.
        /// </summary>
        List<List<List<Point>>> Points_Log = new List<List<List<Point>>>();
        List<double[]> all_points_gain_Log = new List<double[]>();

        private ObservableCollection<Path> Paths1 = new ObservableCollection<Path>();
        List<List<List<Point>>> Points_Log1 = new List<List<List<Point>>>();
        List<double[]> all_points_gain_Log1 = new List<double[]>();
        List<Grid> Rec_Point_Ctrl_List1 = new List<Grid>();
        /// <summary>
        /// The summed-curve path most recently added to each board. Every redraw replaces it.
        /// </summary>
        public Path Last_Line = null;
        public Path Last_Line1 = null;

        public void Show_FFT_Data(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                    // Checked inside the posted work, because the logs may change between posting
                    // and running.
                    if (Points_Log.Count != 0 && all_points_gain_Log.Count != 0 && Show_EQ_Ps != null)
                    {
                        List<List<Point>> list_points = Points_Log[Points_Log.Count - 1];
                        double[] all_points_gain = all_points_gain_Log[all_points_gain_Log.Count - 1];

                        
                        // The newest entry has already been read, so emptying the log here only
                        // drops older frames. The next recompute adds a fresh one.
                        if (Points_Log.Count > 10)
                        {
                            Points_Log.Clear();
                        }
                        if (all_points_gain_Log.Count > 10)
                        {
                            all_points_gain_Log.Clear();
                        }

                        if (Points_Log1.Count == 0 || all_points_gain_Log1.Count == 0 || Show_EQ_Ps1 == null) return;
                        List<List<Point>> list_points1 = Points_Log1[Points_Log1.Count - 1];
                        double[] all_points_gain1 = all_points_gain_Log1[all_points_gain_Log1.Count - 1];
                        if (Points_Log1.Count > 10)
                        {
                            Points_Log1.Clear();
                        }
                        if (all_points_gain_Log1.Count > 10)
                        {
                            all_points_gain_Log1.Clear();
                        }

                        // Both handle lists are emptied together, since both boards are rebuilt in
                        // the same pass. The lists must match the grids on the boards for
                        // Currrent_Line_chan to enable the right ones.
                        if (FFT_Draw_Board != null) // clear board
                        {
                            FFT_Draw_Board.Children.Clear();
                            Rec_Point_Ctrl_List.Clear();
                            Rec_Point_Ctrl_List1.Clear();
                        }
                        if (FFT_Draw_Board1 != null)
                        {
                            FFT_Draw_Board1.Children.Clear();
                            Rec_Point_Ctrl_List.Clear();
                            Rec_Point_Ctrl_List1.Clear();
                        }

                        List<Point> points_list_x = new List<Point>();
                        // Takes bins 0 to 1022 of the total, stopping early if the array is
                        // shorter. Unlike the per-channel lists, these points are not clipped to
                        // the board's range.
                        for (int i = 0; i < 1023; i++)
                        {
                            if (i > (all_points_gain.Length - 1))
                            {
                                break;
                            }
                            Point P = new Point();
                            P.X = NFFT_to_X(i);
                            P.Y = GAIN_TO_Y(all_points_gain[i]);
                            points_list_x.Add(P);
                        }

                        // Builds one open polyline: the figure starts at the first point and the
                        // line segments follow the list.
                        PathGeometry pathgeometry = new PathGeometry();
                        PathFigureCollection pfc = new PathFigureCollection();
                        PathFigure pathfigure = new PathFigure();
                        pathfigure.IsClosed = false;
                        pathfigure.IsFilled = true;
                        pathfigure.StartPoint = points_list_x[0];
                        PathSegmentCollection psc = new PathSegmentCollection();
                        for (int i = 0; i < points_list_x.Count; i++)
                        {
                            if (i > (points_list_x.Count - 1))
                            {
                                break;
                            }
                            psc.Add(new LineSegment(points_list_x[i], true));
                        }
                        pathfigure.Segments = psc;
                        pathgeometry.Figures.Add(pathfigure);
                        Path myPathx = new Path();
                        myPathx.Stroke = Brushes.Red;
                        myPathx.StrokeThickness = 1.5;
                        myPathx.Data = pathgeometry;
                        myPathx.AllowDrop = true;
                        myPathx.Opacity = 1;
                        FFT_Draw_Board.Children.Add(myPathx);
                        Last_Line = myPathx;

                        // One handle per enabled channel. Both branches draw the same way here:
                        // Draw_Line_Box itself picks a circle for channels 0 and 1 and a Q bar for
                        // the others. The handle's height comes from the channel's Gain, so
                        // pass-filter circles sit at their Gain level.
                        for (int i = 0; i < Channel_Count; i++)
                        {
                            if (i < 2)
                            {
                                if(!Show_EQ_Ps[i].If_Disable_Channel)
                                Rec_Point_Ctrl_List.Add(Draw_Line_Box(Freq_to_X(Show_EQ_Ps[i].Freq), GAIN_TO_Y(Show_EQ_Ps[i].Gain), Show_EQ_Ps[i].Qfactor, i));
                            }
                            else
                            {
                                if (!Show_EQ_Ps[i].If_Disable_Channel)
                                Rec_Point_Ctrl_List.Add(Draw_Line_Box(Freq_to_X(Show_EQ_Ps[i].Freq), GAIN_TO_Y(Show_EQ_Ps[i].Gain), Show_EQ_Ps[i].Qfactor, i));
                            }
                        }
                        for (int i = 0; i < Rec_Point_Ctrl_List.Count; i++)
                        {
                            Rec_Point_Ctrl_List[i].IsEnabled = (Currrent_Line == 0? true:false);
                        }



                        List<Point> points_list_x1 = new List<Point>();
                        for (int i = 0; i < 1023; i++)
                        {
                            if (i > (all_points_gain1.Length - 1))
                            {
                                break;
                            }
                            Point P = new Point();
                            P.X = NFFT_to_X(i);
                            P.Y = GAIN_TO_Y1(all_points_gain1[i]);
                            points_list_x1.Add(P);
                        }
                        PathGeometry pathgeometry1 = new PathGeometry();
                        PathFigureCollection pfc1 = new PathFigureCollection();
                        PathFigure pathfigure1 = new PathFigure();
                        pathfigure1.IsClosed = false;
                        pathfigure1.IsFilled = true;
                        pathfigure1.StartPoint = points_list_x1[0];
                        PathSegmentCollection psc1 = new PathSegmentCollection();
                        for (int i = 0; i < points_list_x1.Count; i++)
                        {
                            if (i > (points_list_x1.Count - 1))
                            {
                                break;
                            }
                            psc1.Add(new LineSegment(points_list_x1[i], true));
                        }
                        pathfigure1.Segments = psc1;
                        pathgeometry1.Figures.Add(pathfigure1);
                        Path myPathx1 = new Path();
                        myPathx1.Stroke = Brushes.Yellow;
                        myPathx1.StrokeThickness = 1.5;
                        myPathx1.Data = pathgeometry1;
                        myPathx1.AllowDrop = true;
                        myPathx1.Opacity = 1;
                        FFT_Draw_Board1.Children.Add(myPathx1);
                        Last_Line1 = myPathx1;

                        for (int i = 0; i < Channel_Count; i++)
                        {
                            if (i < 2)
                            {
                                if(!Show_EQ_Ps1[i].If_Disable_Channel)
                                Rec_Point_Ctrl_List1.Add(Draw_Line_Box(Freq_to_X(Show_EQ_Ps1[i].Freq), GAIN_TO_Y1(Show_EQ_Ps1[i].Gain), Show_EQ_Ps1[i].Qfactor, i,1));
                            }
                            else
                            {
                                if (!Show_EQ_Ps1[i].If_Disable_Channel)
                                Rec_Point_Ctrl_List1.Add(Draw_Line_Box(Freq_to_X(Show_EQ_Ps1[i].Freq), GAIN_TO_Y1(Show_EQ_Ps1[i].Gain), Show_EQ_Ps1[i].Qfactor, i,1));
                            }
                        }
                        for (int i = 0; i < Rec_Point_Ctrl_List1.Count; i++)
                        {
                            Rec_Point_Ctrl_List1[i].IsEnabled = (Currrent_Line == 1 ? true : false);
                        }
                        // Same Z-order as Currrent_Line_chan, so the line being edited lies on top
                        // after every redraw.
                        Panel.SetZIndex(FFT_Draw_Board, Currrent_Line == 0 ? 4 : 3);
                        Panel.SetZIndex(FFT_Draw_Board1, Currrent_Line == 1 ? 4 : 3);
                    }
            }));
            // Stopped after posting, so each start leads to one queued redraw until
            // Draw_FFT_Base_EQ_Data starts the timer again.
            Show_Data_Timers.Stop();
        }
        List<Grid> Rec_Point_Ctrl_List = new List<Grid>();

        /// <summary>
        /// Finds Q's position in FFTConstaint.QVFactorTable by exact equality, not in Set_Q_List. A
        /// value not in that table, including one that differs only by rounding, gives -1. That
        /// makes the Q bar's end X about 34.45 instead of 35.
        /// </summary>
        public int Get_Q_Num(double Q)
        {
            for (int i = 0; i < FFTConstaint.QVFactorTable.Count(); i++)
            {
                if (Q == FFTConstaint.QVFactorTable[i]) return i;
            }
            return -1;
        }


        /// <summary>
        /// Adds a W by H square to the box grid; Draw_Line_Box uses it as the 12 by 12 target that
        /// drags gain and frequency. Its Tag is the bare channel number, which
        /// Draw_Board_Catch_Mouse parses. The child is added through the dispatcher, so it joins
        /// the grid later, while the returned path can be wired up at once.
        /// </summary>
        public Path Draw_Rect(double X, double Y, double W, double H, int channel_num, Grid grid)
        {
            Path myPath = new Path();

            // Alpha 1 is almost invisible but gives the shape a non-null fill, so its inside takes
            // mouse hits.
            Brush B = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            RectangleGeometry R = new RectangleGeometry();
            R.Rect = new Rect(X, Y, W, H);

            myPath.Data = R;
            myPath.Stroke = Brushes.White;
            myPath.StrokeThickness = 2;
            myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse;
            myPath.Fill = B;
            myPath.AllowDrop = true;
            myPath.Tag = channel_num.ToString();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                grid.Children.Add(myPath);
            }));
            return myPath;
        }
        /// <summary>
        /// Hooked to the target square's MouseMove. When the band on the active line has
        /// Filter_Type 0, it shows and enables that box's Q bar, both end circles and the OB strip.
        /// grid.Tag holds the channel as an int, set by Draw_Line_Box. The lookups use the box's
        /// own NameScope, so each box finds only its own parts.
        /// </summary>
        public void Mouse_Enter_Path(object sender, MouseEventArgs e)
        {
            Path P = sender as Path;
            Grid grid = P.Parent as Grid;
            if (Currrent_Line == 0)
            {
                if (Show_EQ_Ps[(int)grid.Tag].Filter_Type > 0) return;
            }
            else
            {
                if (Show_EQ_Ps1[(int)grid.Tag].Filter_Type > 0) return;
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Path L = grid.FindName("L") as Path;
                Path C1 = grid.FindName("L_C") as Path;
                Path C2 = grid.FindName("R_C") as Path;
                Border B = grid.FindName("OB") as Border;
                L.Visibility = Visibility.Visible;
                C1.Visibility = Visibility.Visible;
                C2.Visibility = Visibility.Visible;
                B.Visibility = Visibility.Visible;
                L.IsEnabled = true;
                C1.IsEnabled = true;
                C2.IsEnabled = true;
                B.IsEnabled = true;
            }));
        }
        /// <summary>
        /// Adds a circle of 6 px radius centred at (X, Y) in the box grid as one end of the Q bar
        /// and registers it under Name (L_C or R_C). Its Tag is "channel,Name", which
        /// Draw_Board_Catch_Mouse1 splits to get the channel and the side. Visible circles are
        /// collected in Paths so mouse-up can collapse them.
        /// </summary>
        public void Draw_Rect(double X, double Y, int channel_num, Grid grid, string Name,int Line)
        {
            Path myPath = new Path();

            EllipseGeometry E = new EllipseGeometry();
            E.Center = new Point(X, Y);
            E.RadiusX = 6;
            E.RadiusY = 6;

            myPath.Data = E;
            myPath.Stroke = Brushes.White;
            myPath.StrokeThickness = 2;
            Brush B = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            myPath.Fill = B;
            myPath.AllowDrop = true;
            myPath.Tag = channel_num.ToString()+","+Name;

            // Line chooses which shown set's Filter_Type is checked: 0 reads Show_EQ_Ps and
            // anything else reads Show_EQ_Ps1. The circle starts visible only on the box being
            // dragged, on the active line, for a band with Filter_Type 0.
            bool L = (Line == 0 ? Show_EQ_Ps[channel_num].Filter_Type == 0 : Show_EQ_Ps1[channel_num].Filter_Type == 0);
            if ((If_Move && Current_Channel == channel_num && Line == Currrent_Line) & L)
            {
                myPath.Visibility = Visibility.Visible;
                Paths.Add(myPath);
            }
            else
            {
                myPath.Visibility = Visibility.Hidden;
            }
            // Both name registration and the add are posted, so FindName on this grid finds L_C
            // and R_C only after the dispatcher has run them.
            myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse1;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                grid.Children.Add(myPath);
                grid.RegisterName(Name, myPath);
            }));
        }

        /// <summary>
        /// Mouse-down on a Q end circle. It records the channel from the tag, captures the mouse on
        /// FFT_Draw_Board so moves outside the box still arrive, and starts a drag. For bands with
        /// Filter_Type 0 it then sets Is_Move_Q and the grabbed side, so later moves change Q
        /// instead of gain and frequency. It shows the bar and circles if the box is enabled.
        /// </summary>
        void Draw_Board_Catch_Mouse1(object sender, MouseButtonEventArgs e)
        {
            Path P = sender as Path;
            Current_Channel = int.Parse((P.Tag as string).Split(new char[] { ',' })[0]);
            FFT_Draw_Board.CaptureMouse();
            If_Move = true;
            // Pass-filter channels keep If_Move set, so the move handler still drags their
            // frequency, but no Q mode is entered.
            if (Current_Channel < 2) return;
            if (Currrent_Line == 0)
            {
                if (Show_EQ_Ps[Current_Channel].Filter_Type > 0) return;
            }
            else
            {
                if (Show_EQ_Ps1[Current_Channel].Filter_Type > 0) return;
            }
            
            // True only for the right circle. The move handler measures right-side drags as
            // pointer minus centre and left-side drags as centre minus pointer, so pulling either
            // circle outward raises the Q index.
            R_OR_L_Q = (P.Tag as string).Split(new char[] { ',' })[1]=="R_C"; // left/right

            Is_Move_Q = true;
            Grid grid = P.Parent as Grid;
            Path L = grid.FindName("L") as Path;
            Path C1 = grid.FindName("L_C") as Path;
            Path C2 = grid.FindName("R_C") as Path;
            if (grid.IsEnabled)
            {
                L.Visibility = Visibility.Visible;
                C1.Visibility = Visibility.Visible;
                C2.Visibility = Visibility.Visible;
                L.IsEnabled = true;
                C1.IsEnabled = true;
                C2.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mouse-down on a pass-filter circle or on a band's target square. It captures the mouse
        /// and starts the drag like Draw_Board_Catch_Mouse1 but never sets Is_Move_Q, so the drag
        /// moves frequency, plus gain for bands. The tag must be a plain integer, or int.Parse
        /// throws.
        /// </summary>
        void Draw_Board_Catch_Mouse(object sender, MouseButtonEventArgs e)
        {
            Path P = sender as Path;
            Current_Channel = int.Parse(P.Tag as string);
            FFT_Draw_Board.CaptureMouse();
            If_Move = true;
            if (Current_Channel < 2) return;
            if (Currrent_Line == 0)
            {
                if (Show_EQ_Ps[Current_Channel].Filter_Type > 0) return;
            }
            else
            {
                if (Show_EQ_Ps1[Current_Channel].Filter_Type > 0) return;
            }
            Grid grid = P.Parent as Grid;
            Path L = grid.FindName("L") as Path;
            Path C1 = grid.FindName("L_C") as Path;
            Path C2 = grid.FindName("R_C") as Path;
            if (grid.IsEnabled)
            {
                L.Visibility = Visibility.Visible;
                C1.Visibility = Visibility.Visible;
                C2.Visibility = Visibility.Visible;
                L.IsEnabled = true;
                C1.IsEnabled = true;
                C2.IsEnabled = true;
            }
        }
        #region // grid grid
        /// <summary>
        /// Draws a horizontal line across the full 800 px at pixel y on FFT_Back, with its text
        /// label on Base_Grid 10 px lower. y is already a pixel value, so callers convert gains
        /// first.
        /// </summary>
        void Draw_Y_Grid(double y, int thickness, string show_value)
        {
            LineGeometry gLine = new LineGeometry();
            gLine.StartPoint = new Point(0, y);
            gLine.EndPoint = new Point(800, y);
            Path myPathx = new Path();
            myPathx.Stroke = Brushes.Green;
            myPathx.StrokeThickness = thickness;
            myPathx.Data = gLine;
            FFT_Back.Children.Add(myPathx);

            Label LLL = new Label();
            LLL.Foreground = Brushes.Yellow;
            LLL.Content = (show_value);
            LLL.Margin = new Thickness(0, 10 + y, 0, 0);
            Base_Grid.Children.Add(LLL);
        }
        /// <summary>
        /// Adds a red straight segment between two board points. The add is posted to the
        /// dispatcher rather than done inline.
        /// </summary>
        void Draw_Line(Point P1, Point P2)
        {
            LineGeometry gLine = new LineGeometry();
            gLine.StartPoint = P1;
            gLine.EndPoint = P2;
            Path myPathx = new Path();
            myPathx.Stroke = Brushes.Red;
            myPathx.StrokeThickness = 1.5;
            myPathx.Data = gLine;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                FFT_Draw_Board.Children.Add(myPathx);
            }));
        }
        #endregion

        #region // target box
        Grid Draw_Line_Box(double X, double Y, double Q, int Current_Channel, int LINE = 0)
        {
            Brush B = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            if (Current_Channel < 2)
            {
                Path myPath = new Path();
                EllipseGeometry E = new EllipseGeometry();
                E.Center = new Point(6,6);
                E.RadiusX = 6;
                E.RadiusY = 6; 
                myPath.Data = E;
                myPath.Stroke = Brushes.White;
                myPath.StrokeThickness = 2;
                myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse;
                myPath.Fill = B;
                myPath.AllowDrop = true;
                myPath.Tag = Current_Channel.ToString();

                Grid GG = new Grid();
                GG.Children.Add(myPath);
                // The circle is centred at (6, 6) inside its grid, so moving the grid by 6 px up
                // and left puts the centre on (X, Y).
                GG.Margin = new Thickness(X - 6, Y - 6, 0, 0);

                Label LL = new Label()
                {
                    Content = Current_Channel == 0 ? "HPF" : "LPF",
                    Foreground = Brushes.White,
                    Width = 33,
                    Height = 23,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                };
                // The label sits 15 px left of and 30 px above the point, and ZIndex 1 keeps it
                // over the curve.
                LL.Margin = new Thickness(X-15, Y-30, 0, 0);
                Panel.SetZIndex(LL, 1);
                if(LINE==0)
                {
                    FFT_Draw_Board.Children.Add(LL);
                    FFT_Draw_Board.Children.Add(GG);
                }
                else
                {
                    FFT_Draw_Board1.Children.Add(LL);
                    FFT_Draw_Board1.Children.Add(GG);
                }
                return GG;
            }
            else
            {
                Grid GG = new Grid();
                LineGeometry Line = new LineGeometry();
                Line.StartPoint = new Point(3, 6);
                // The bar grows with the Q index: end X = 3 + (Q_Const_Length + 6 + index / 128 *
                // Q_Line_Length) * 2. Index 0 gives 3 + 16 * 2 = 35. Index 64 gives 3 + (16 +
                // 17.5) * 2 = 70.
                Line.EndPoint = new Point(3 + (Q_Const_Length + 6 + (double)Get_Q_Num(Q) / (double)128 * Q_Line_Length) * 2, 6);

                Path myPath = new Path();
                myPath.Stroke = Brushes.Silver;
                myPath.StrokeThickness = 2;
                myPath.Data = Line;
                myPath.Name = "L"; // L Left line
                myPath.Tag = Current_Channel.ToString();
                // Same visibility rule as the end circles: shown only on the box being dragged, on
                // the active line, with Filter_Type 0. Visible bars go into Paths for mouse-up.
                if ((If_Move && this.Current_Channel == Current_Channel && LINE == Currrent_Line)&(LINE==0?Show_EQ_Ps[Current_Channel].Filter_Type == 0: Show_EQ_Ps1[Current_Channel].Filter_Type == 0))
                {
                    myPath.Visibility = Visibility.Visible;
                    Paths.Add(myPath);
                }
                else
                {
                    myPath.Visibility = Visibility.Hidden;
                }

                // A fresh NameScope per box lets every box register the same names (L, OB, L_C,
                // R_C) without clashing. FindName on the grid then resolves to this box's parts.
                NameScope scope = new NameScope();
                NameScope.SetNameScope(GG, scope);
                GG.RegisterName("L", myPath);

                // Nearly transparent 10 px strip across the box. Its alpha-1 background takes
                // mouse hits, and Mouse_Leave hides it.
                Border LL = new Border()
                {
                    Background = B,
                    VerticalAlignment = VerticalAlignment.Center,
                    Height = 10,
                };
                GG.Children.Add(LL);
                GG.RegisterName("OB", LL);

                // draw line
                GG.VerticalAlignment = VerticalAlignment.Top;
                GG.HorizontalAlignment = HorizontalAlignment.Left;
                GG.Children.Add(myPath);

                // The end circles sit on the bar's two ends, so their spacing shows the current Q.
                Draw_Rect(Line.StartPoint.X, Line.StartPoint.Y, Current_Channel, GG, "L_C",LINE); // L Left L
                Draw_Rect(Line.EndPoint.X, Line.EndPoint.Y, Current_Channel, GG, "R_C",LINE); // R Right R 
                // The 12 by 12 target is centred on the bar: its left edge is half the box width,
                // (End - Start + 6) / 2, minus 6. For index 0 the width is 38, so the square spans
                // 13 to 25 with its centre at 19.
                Path Freq = Draw_Rect((Line.EndPoint.X - Line.StartPoint.X + 6) / 2 - 6, Line.EndPoint.Y - 6, 12, 12, Current_Channel, GG); // target

                // Moves the grid left by half its width so the target's centre lands on X; for
                // index 0 the grid starts at X - 19.
                GG.Margin = new Thickness(X - (Line.EndPoint.X - Line.StartPoint.X + 6) / 2, Y - 6, 0, 0);
                GG.MouseLeave += Mouse_Leave;
                // Moving over the target reveals the Q parts, and leaving the whole box hides them
                // again.
                Freq.MouseMove += Mouse_Enter_Path;
                // draw num 
                Label nums = new Label()
                {
                    Content = (Current_Channel - 1).ToString(),
                    Foreground = Brushes.White,
                    Width = 25,
                    Height = 23,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Background = Brushes.Transparent,
                };
                // Mouse_Enter_Path reads this int to look up the band.
                GG.Tag = Current_Channel;
                Panel.SetZIndex(nums, 1);

                // The label shows the channel minus 1, so channel 2 reads "1". It sits 9 px left
                // of and 30 px above the point, and the text "10" is moved 4 px further left.
                nums.Margin = new Thickness(X - 9, Y - 30, 0, 0);
                if ((Current_Channel - 1) == 10) nums.Margin = new Thickness(X -13, Y - 30, 0, 0);

                if(LINE==0)
                {
                    FFT_Draw_Board.Children.Add(nums);
                    FFT_Draw_Board.Children.Add(GG);
                }
                else
                {
                    FFT_Draw_Board1.Children.Add(nums);
                    FFT_Draw_Board1.Children.Add(GG);
                }

                return GG;
            }
        }

        /// <summary>
        /// Hides and disables the bar, both end circles and the OB strip when the pointer leaves a
        /// box. Only band boxes get this handler, since pass-filter grids have none of these names.
        /// </summary>
        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
            Grid g = sender as Grid;
            Path Line = g.FindName("L") as Path;
            Path Start = g.FindName("L_C") as Path;
            Path End = g.FindName("R_C") as Path;
            Border grid = g.FindName("OB") as Border;
            Line.Visibility = Visibility.Hidden;
            Start.Visibility = Visibility.Hidden;
            End.Visibility = Visibility.Hidden;
            grid.Visibility = Visibility.Hidden;
            Line.IsEnabled = false;
            Start.IsEnabled = false;
            End.IsEnabled = false;
            grid.IsEnabled = false;
        }
        #endregion

        #region // graphics
        /// <summary>
        /// Fills the area between the Y = 99 midline and each channel's point list, closing it at X
        /// = 0 and X = 800, with that channel's Channel_Brush at Part_Points_Opacity. The list
        /// index picks the brush, so the first two lists (the pass filters) get transparent fills.
        /// It needs no more lists than Channel_Brush has entries.
        /// </summary>
        void Draw_Opacity_Path(List<List<Point>> list_points)
        {
            int FFT_C = 0;
            foreach (List<Point> list_point in list_points)
            {
                PathGeometry pathgeometry = new PathGeometry();
                PathFigureCollection pfc = new PathFigureCollection();
                PathFigure pathfigure = new PathFigure();
                pathfigure.IsClosed = false;
                pathfigure.IsFilled = true;
                // Starting and ending on the midline makes each filled shape rise or fall from 0
                // dB, assuming no offset.
                pathfigure.StartPoint = new Point(FFT_Draw_Width_MIN, HALF_FFT_Draw_Heigh);
                PathSegmentCollection psc = new PathSegmentCollection();
                psc.Add(new LineSegment(new Point(FFT_Draw_Width_MIN, HALF_FFT_Draw_Heigh), true));
                for (int i = 0; i < list_point.Count; i++)
                {
                    if (i > (list_point.Count - 1))
                    {
                        break;
                    }
                    psc.Add(new LineSegment(list_point[i], true));
                }
                psc.Add(new LineSegment(new Point(FFT_Draw_Width_MAX, HALF_FFT_Draw_Heigh), true));
                pathfigure.Segments = psc;
                pathgeometry.Figures.Add(pathfigure);
                Path myPathx = new Path();
                myPathx.Stroke = null;
                myPathx.StrokeThickness = 0;
                myPathx.Data = pathgeometry;
                myPathx.AllowDrop = true;
                myPathx.Opacity = Part_Points_Opacity;
                myPathx.Fill = Channel_Brush[FFT_C];
                FFT_Draw_Board.Children.Add(myPathx);
                FFT_C += 1;
            }
        }

        #endregion

        #region // transformation relationship
        /// <summary>
        /// Fill for each channel index in Draw_Opacity_Path: indices 0 and 1 are transparent, and
        /// bands from 2 up each get a colour.
        /// </summary>
        private Brush[] Channel_Brush =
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
            new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush,
        };

        public NormeDorFFTCaculate FFTCaculate = new NormeDorFFTCaculate();
        public FFT_Ctrl_Caculate_V1.NormeDorFFTCaculate_V1 FFTCaculate_V1 = new FFT_Ctrl_Caculate_V1.NormeDorFFTCaculate_V1();

        /// <summary>
        /// NFFT 0~1024
        /// </summary>
        double NFFT_to_X(double NFFT)
        {
            // Maps bins 233 to 1016 linearly onto 0 to 800 px; 783 bins span the width, so one bin
            // is about 1.02 px. Example: bin 701.3 gives (701.3 - 233) / 783 * 800 ≈ 478.5.
            return (double)(NFFT - 233) / (double)783 * (double)FFT_Draw_Width;
        }

        /// <param name="freq">20~20000</param>
        double Freq_to_X(double freq)
        {
            // 20 Hz lands at about 72.7 px, 1 kHz at about 478.5 px and 20 kHz at about 789.3 px.
            return NFFT_to_X(Freq_to_NFFT(freq));
        }

        /// <summary>
        /// freq 20~20000Hz
        /// </summary>
        double Freq_to_NFFT(double freq)
        {
            // Log scale where bin 1024 is 24000 Hz and bin 0 is 1 Hz. Example: 1000 Hz gives 3 /
            // 4.380 * 1024 ≈ 701.3. A frequency of 0 gives negative infinity, and a negative one
            // gives NaN.
            double K = Math.Log10(freq) / Math.Log10(24000) * 1024;
            return K;
        }
        double X_to_NFFT(double X)
        {
            // Inverse of NFFT_to_X. The visible 0 to 800 px thus covers roughly 9.9 Hz to 22.2
            // kHz.
            double K = X / FFT_Draw_Width * 783 + 233;
            return K;
        }
        double X_to_Freq(double X)
        {
            return NFFT_To_Freq(X_to_NFFT(X));
        }
        double NFFT_To_Freq(double NFFT)
        {
            // Inverse of Freq_to_NFFT. Example: X = 478.5 gives bin ≈ 701.3, which maps back to
            // about 1000 Hz.
            return Math.Pow(10, NFFT / 1024 * Math.Log10(24000));
        }
        #region // gain
        double Y_to_GAIN(double Y)
        {
            // Inverse of GAIN_TO_Y: gain = (99 - Y) / 2.75 - Gain_Pluse. With no offset, Y = 66
            // gives 12 dB.
            return (double)(HALF_FFT_Draw_Heigh - Y) / (double)FFT_Draw_Heigh * Y_Length - Gain_Pluse;
        }
        double GAIN_TO_Y(double gain)
        {
            // Y grows downward: Y = 99 - 2.75 * (gain + Gain_Pluse). With no offset, +12 dB gives
            // 66, -12 dB gives 132, +36 dB gives 0 and -36 dB gives 198.
            return (double)(HALF_FFT_Draw_Heigh - (double)FFT_Draw_Heigh / Y_Length * (gain + Gain_Pluse));
        }

        double Y_to_GAIN1(double Y)
        {
            return (double)(HALF_FFT_Draw_Heigh - Y) / (double)FFT_Draw_Heigh * Y_Length - Gain_Pluse1;
        }
        double GAIN_TO_Y1(double gain)
        {
            return (double)(HALF_FFT_Draw_Heigh - (double)FFT_Draw_Heigh / Y_Length * (gain + Gain_Pluse1));
        }
        #endregion
        #endregion

        /// <summary>
        /// Set by either mouse-down handler and cleared on mouse-up. The move handler acts only
        /// while it is true and the left button is down. Draw_Rect and Draw_Line_Box also read it
        /// to keep the dragged box's Q parts visible across redraws.
        /// </summary>
        public bool If_Move = false;
        /// <summary>
        /// Channel grabbed by the last mouse-down. The move handler uses it to index the working
        /// and shown sets.
        /// </summary>
        public int Current_Channel = 0;

        #region // Q
        /// <summary>
        /// Is_Move_Q is set only when a band's Q circle is grabbed. O_X is the band's centre and
        /// C_X the pointer, in pixels. The first Q_Const_Length px beyond the centre are a dead
        /// zone, and the next Q_Line_Length px map onto the whole Q list.
        /// </summary>
        bool Is_Move_Q = false;
        double O_X = 0, C_X = 0;
        bool R_OR_L_Q = true; // left
        double Q_Line_Length = 35.0;
        double Q_Const_Length = 10.0;
        #endregion

        /// <summary>
        /// A 1 ms System.Timers.Timer. Draw_FFT_Base_EQ_Data starts it and Show_FFT_Data stops it,
        /// so drawing happens after the property-change call returns. Its Elapsed event runs off
        /// the UI thread.
        /// </summary>
        Timer Show_Data_Timers = new Timer(1);
        /// <summary>
        /// While dragging, refreshes the active line's working set from the shown set, changes only
        /// the grabbed channel, and raises EQ_P_Change when any snapped value differs from the one
        /// just copied in. Pass-filter channels follow the pointer in frequency only. Bands change
        /// Q when a Q circle was grabbed, and otherwise take gain from Y and frequency from X.
        /// </summary>
        private void FFT_Draw_Board_MouseMove(object sender, MouseEventArgs e)
        {
            bool IF_Change_Conent = false;
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && If_Move)
            {
                if (Currrent_Line == 0)
                {
                    Focus_TB.Focus();
                    Point P = e.GetPosition(FFT_Draw_Board);
                    // Starting every move from the shown values means each event describes one
                    // change relative to what is drawn. The next step builds on a change only
                    // after the host feeds it back into Show_EQ_Ps.
                    for (int i = 0; i < Channel_Count; i++)
                    {
                        EQ_Ps[i].Copy(Show_EQ_Ps[i]);
                    }
                    if (Current_Channel < 2) // target
                    {
                        // Pass filters are set to gain 0 and, below, to Q 0; only the frequency
                        // follows the pointer. Only a frequency change sets IF_Change_Conent here.
                        EQ_Ps[Current_Channel].Gain = 0;// gainset 0dB

                        double I_Freq = X_to_Freq(P.X);
                        // Snaps to the nearer of the two table entries around the value; a tie
                        // goes to the lower entry, and a value equal to an entry is left alone.
                        // Example with neighbours 100 and 125: 110 snaps to 100, since 10 is not
                        // more than 15, and 115 snaps to 125.
                        for (int i = 0; i < Set_F_List.Length - 1; i++)
                        {
                            if (I_Freq > Set_F_List[i] && I_Freq < Set_F_List[i + 1])
                            {
                                if (I_Freq - Set_F_List[i] > Set_F_List[i + 1] - I_Freq)
                                {
                                    I_Freq = Set_F_List[i + 1];
                                }
                                else
                                {
                                    I_Freq = Set_F_List[i];
                                }
                            }
                        }
                        // Values outside the table take its end entries. These checks come after
                        // the loop because the loop only handles values strictly between two
                        // entries.
                        if (I_Freq > Set_F_List[Set_F_List.Length - 1])
                        {
                            I_Freq = Set_F_List[Set_F_List.Length - 1];
                        }
                        if (I_Freq < Set_F_List[0])
                        {
                            I_Freq = Set_F_List[0];
                        }
                        // Comparing against the value just copied in from the shown set means a
                        // move within one snap step raises no event.
                        if (EQ_Ps[Current_Channel].Freq != I_Freq) IF_Change_Conent = true;
                        EQ_Ps[Current_Channel].Freq = I_Freq;
                        EQ_Ps[Current_Channel].Qfactor = 0;
                    }
                    else
                    {
                        // Q mode measures horizontal distance from the band's centre frequency,
                        // not from where the circle was grabbed.
                        if (Is_Move_Q) // Q
                        {
                            C_X = e.GetPosition(FFT_Draw_Board).X;
                            O_X = Freq_to_X(Show_EQ_Ps[Current_Channel].Freq);
                            if (R_OR_L_Q)
                            {
                                // Example: with the centre at 400 px and the pointer at 427.5 px,
                                // I_Value = 27.5 - 10 = 17.5, half of Q_Line_Length, so the index
                                // is ceil(0.5 * (Length - 1)). Pointers within 10 px of the centre
                                // give index 0, and those beyond 45 px give the last index.
                                double I_Value = (C_X - O_X - Q_Const_Length);
                                if (I_Value > Q_Line_Length) I_Value = Q_Line_Length;
                                if (I_Value < 0) I_Value = 0;
                                // Ceiling moves any distance past the dead zone off index 0 when
                                // the list has more than one entry. The clamps above keep the
                                // index between 0 and Length - 1.
                                int I_index = (int)(Math.Ceiling(I_Value / Q_Line_Length * (Set_Q_List.Length - 1)));
                                if (EQ_Ps[Current_Channel].Qfactor != Set_Q_List[I_index]) IF_Change_Conent = true;
                                EQ_Ps[Current_Channel].Set_Q_By_Index(I_index);
                            }
                            else
                            {
                                // Mirror of the right side: the distance is centre minus pointer,
                                // so dragging the left circle further left raises the index.
                                double I_Value = (O_X - C_X - Q_Const_Length);
                                if (I_Value > Q_Line_Length) I_Value = Q_Line_Length;
                                if (I_Value < 0) I_Value = 0;
                                int I_index = (int)(Math.Ceiling(I_Value / Q_Line_Length * (Set_Q_List.Length - 1)));
                                if (EQ_Ps[Current_Channel].Qfactor != Set_Q_List[I_index]) IF_Change_Conent = true;
                                EQ_Ps[Current_Channel].Set_Q_By_Index(I_index);
                            }
                        }
                        else // Gain Freq
                        {
                            double value_gain = 0;
                            // Above the top bound the largest gain is taken, and below the bottom
                            // bound the smallest. The bounds are the Gain_Y_Max1 and Gain_Y_Min1
                            // values fixed in the constructor, while values in between use
                            // Y_to_GAIN with the current Gain_Pluse.
                            if (P.Y <= Gain_Y_Max1) // Gain
                            {
                                value_gain = Set_G_List[Set_G_List.Length - 1];
                            }
                            else if (P.Y >= Gain_Y_Min1)
                            {
                                value_gain = Set_G_List[0];
                            }
                            else
                            {
                                // Example with no offset: Y = 70 gives (99 - 70) / 2.75 ≈ 10.55
                                // dB, which then snaps to the nearer of its two gain table
                                // neighbours.
                                value_gain = Y_to_GAIN(P.Y);
                                for (int i = 0; i < Set_G_List.Length - 1; i++)
                                {
                                    if (value_gain > Set_G_List[i] && value_gain < Set_G_List[i + 1])
                                    {
                                        if (value_gain - Set_G_List[i] > Set_G_List[i + 1] - value_gain)
                                        {
                                            value_gain = Set_G_List[i + 1];
                                        }
                                        else
                                        {
                                            value_gain = Set_G_List[i];
                                        }
                                    }
                                }
                            }
                            if (EQ_Ps[Current_Channel].Gain != value_gain) IF_Change_Conent = true;
                            EQ_Ps[Current_Channel].Gain = value_gain;

                            double value_Freq = 0;
                            // Pointers left or right of the range take MinFreq or MaxFreq. In
                            // between, the frequency is snapped like the gain.
                            if (P.X <= Freq_X_Min)
                            {
                                value_Freq = MinFreq;
                            }
                            else if (P.X >= Freq_X_Max)
                            {
                                value_Freq = MaxFreq;
                            }
                            else
                            {
                                value_Freq = X_to_Freq(P.X);
                                for (int i = 0; i < Set_F_List.Length - 1; i++)
                                {
                                    if (value_Freq > Set_F_List[i] && value_Freq < Set_F_List[i + 1])
                                    {
                                        if (value_Freq - Set_F_List[i] > Set_F_List[i + 1] - value_Freq)
                                        {
                                            value_Freq = Set_F_List[i + 1];
                                        }
                                        else
                                        {
                                            value_Freq = Set_F_List[i];
                                        }
                                    }
                                }
                            }
                            if (EQ_Ps[Current_Channel].Freq != value_Freq) IF_Change_Conent = true;
                            EQ_Ps[Current_Channel].Freq = value_Freq;
                        }
                    }
                    // Raised once per move at most, even if both gain and frequency changed.
                    if (IF_Change_Conent)
                    {
                        EQ_Change_Updata_Data();
                    }
                }
                else
                {
                    Focus_TB.Focus();
                    Point P = e.GetPosition(FFT_Draw_Board1);
                    for (int i = 0; i < Channel_Count; i++)
                    {
                        EQ_Ps1[i].Copy(Show_EQ_Ps1[i]);
                    }
                    if (Current_Channel < 2)
                    {
                        EQ_Ps1[Current_Channel].Gain = 0;// gainset 0dB

                        double I_Freq = X_to_Freq(P.X);
                        for (int i = 0; i < Set_F_List.Length - 1; i++)
                        {
                            if (I_Freq > Set_F_List[i] && I_Freq < Set_F_List[i + 1])
                            {
                                if (I_Freq - Set_F_List[i] > Set_F_List[i + 1] - I_Freq)
                                {
                                    I_Freq = Set_F_List[i + 1];
                                }
                                else
                                {
                                    I_Freq = Set_F_List[i];
                                }
                            }
                        }
                        if (I_Freq > Set_F_List[Set_F_List.Length - 1])
                        {
                            I_Freq = Set_F_List[Set_F_List.Length - 1];
                        }
                        if (I_Freq < Set_F_List[0])
                        {
                            I_Freq = Set_F_List[0];
                        }
                        if (EQ_Ps1[Current_Channel].Freq != I_Freq) IF_Change_Conent = true;
                        EQ_Ps1[Current_Channel].Freq = I_Freq;
                        EQ_Ps1[Current_Channel].Qfactor = 0;
                    }
                    else
                    {
                        if (Is_Move_Q) // Q
                        {
                            C_X = e.GetPosition(FFT_Draw_Board1).X;
                            O_X = Freq_to_X(Show_EQ_Ps1[Current_Channel].Freq);
                            if (R_OR_L_Q)
                            {
                                double I_Value = (C_X - O_X - Q_Const_Length);
                                if (I_Value > Q_Line_Length) I_Value = Q_Line_Length;
                                if (I_Value < 0) I_Value = 0;
                                int I_index = (int)(Math.Ceiling(I_Value / Q_Line_Length * (Set_Q_List.Length - 1)));
                                if (EQ_Ps1[Current_Channel].Qfactor != Set_Q_List[I_index]) IF_Change_Conent = true;
                                EQ_Ps1[Current_Channel].Set_Q_By_Index(I_index);
                            }
                            else
                            {
                                double I_Value = (O_X - C_X - Q_Const_Length);
                                if (I_Value > Q_Line_Length) I_Value = Q_Line_Length;
                                if (I_Value < 0) I_Value = 0;
                                int I_index = (int)(Math.Ceiling(I_Value / Q_Line_Length * (Set_Q_List.Length - 1)));
                                if (EQ_Ps1[Current_Channel].Qfactor != Set_Q_List[I_index]) IF_Change_Conent = true;
                                EQ_Ps1[Current_Channel].Set_Q_By_Index(I_index);
                            }
                        }
                        else // Gain Freq
                        {
                            double value_gain = 0;
                            if (P.Y <= Gain_Y_Max1) // Gain
                            {
                                value_gain = Set_G_List[Set_G_List.Length - 1];
                            }
                            else if (P.Y >= Gain_Y_Min1)
                            {
                                value_gain = Set_G_List[0];
                            }
                            else
                            {
                                value_gain = Y_to_GAIN1(P.Y);
                                for (int i = 0; i < Set_G_List.Length - 1; i++)
                                {
                                    if (value_gain > Set_G_List[i] && value_gain < Set_G_List[i + 1])
                                    {
                                        if (value_gain - Set_G_List[i] > Set_G_List[i + 1] - value_gain)
                                        {
                                            value_gain = Set_G_List[i + 1];
                                        }
                                        else
                                        {
                                            value_gain = Set_G_List[i];
                                        }
                                    }
                                }
                            }
                            if (EQ_Ps1[Current_Channel].Gain != value_gain) IF_Change_Conent = true;
                            EQ_Ps1[Current_Channel].Gain = value_gain;

                            double value_Freq = 0;
                            if (P.X <= Freq_X_Min)
                            {
                                value_Freq = MinFreq;
                            }
                            else if (P.X >= Freq_X_Max)
                            {
                                value_Freq = MaxFreq;
                            }
                            else
                            {
                                value_Freq = X_to_Freq(P.X);
                                for (int i = 0; i < Set_F_List.Length - 1; i++)
                                {
                                    if (value_Freq > Set_F_List[i] && value_Freq < Set_F_List[i + 1])
                                    {
                                        if (value_Freq - Set_F_List[i] > Set_F_List[i + 1] - value_Freq)
                                        {
                                            value_Freq = Set_F_List[i + 1];
                                        }
                                        else
                                        {
                                            value_Freq = Set_F_List[i];
                                        }
                                    }
                                }
                            }
                            if (EQ_Ps1[Current_Channel].Freq != value_Freq) IF_Change_Conent = true;
                            EQ_Ps1[Current_Channel].Freq = value_Freq;
                        }
                    }
                    if (IF_Change_Conent)
                    {
                        EQ_Change_Updata_Data();
                    }
                }
            }
        }

        /// <summary>
        /// Q parts made visible for the dragged box during redraws. Mouse-up collapses every path
        /// in it.
        /// </summary>
        private ObservableCollection<Path> Paths = new ObservableCollection<Path>();

        /// <summary>
        /// Ends any drag: releases the capture taken on FFT_Draw_Board and clears both drag flags.
        /// It then asks for a redraw and collapses the collected Q parts. The redraw only runs
        /// later on the dispatcher, so the collapse takes effect first, and the rebuilt boxes start
        /// hidden because If_Move is now false.
        /// </summary>
        private void FFT_Draw_Board_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FFT_Draw_Board.ReleaseMouseCapture();
            If_Move = false;
            Is_Move_Q = false;

            Show_Data_Timers.Stop();
            // Called directly with null arguments, and the method never reads them. It posts the
            // redraw and stops the timer again.
            Show_FFT_Data(null, null);


            foreach (var item in Paths)
            {
                item.Visibility = Visibility.Collapsed;
            }
        }
    }
}
