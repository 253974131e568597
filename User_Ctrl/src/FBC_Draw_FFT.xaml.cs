/*
 * Draws an interactive equalizer response plot: a log-frequency grid, per-channel filter curves
 * computed by FFTCaculate_V1, and draggable handles that edit gain, frequency and Q. Replacing
 * Show_EQ_Ps, or changing any of its subscribed items, calls Draw_FFT_Base_EQ_Data. That method
 * computes point lists, appends them to Points_Log and all_points_gain_Log, and starts a 1 ms
 * timer whose handler Show_FFT_Data redraws FFT_Draw_Board from the newest entry on the dispatcher
 * thread. A left click on a handle sets Current_Channel and captures the mouse;
 * FFT_Draw_Board_MouseMove then copies Show_EQ_Ps into EQ_Ps, snaps the dragged value to the
 * FFTConstaint tables and, when something changed, raises the bubbling EQ_P_Change_Event with
 * copies of EQ_Ps. The drag writes only EQ_Ps, so the plot moves only when Show_EQ_Ps is updated
 * in response, and releasing the button ends the drag and redraws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;
using User_Ctrl.FFT_Ctrl_Caculate_V1;
using User_Ctrl.EQ_Ctrl_P;
using FFT;

namespace User_Ctrl
{
    /// <summary>
    /// FBC_Draw_FFT.xaml 的交互逻辑
    /// </summary>
    public partial class FBC_Draw_FFT : UserControl
    {
        /// <summary>
        /// Vertical offset of the plotted curves, in dB; its change callback converts it to pixels
        /// and moves FFT_Draw_Board.
        /// </summary>
        public static readonly DependencyProperty Gain_PluseProperty = DependencyProperty.Register(
           "Gain_Pluse",
           typeof(double),
           typeof(FBC_Draw_FFT),
           new PropertyMetadata(default(double), Gain_Pluse_change));

        public double Gain_Pluse
        {
            get
            {
                return (double)this.GetValue(Gain_PluseProperty);
            }
            set
            {
                this.SetValue(Gain_PluseProperty, value);
            }
        }

        /// <summary>
        /// Static callback required by the dependency-property system; it forwards to the instance
        /// so the offset is reapplied each time Gain_Pluse changes.
        /// </summary>
        public static void Gain_Pluse_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FBC_Draw_FFT).Gain_Pluse_chan();
        }

        public void Gain_Pluse_chan()
        {
            // Converts dB to pixels with the same 198 / 72 = 2.75 px per dB scale as GAIN_TO_Y, so
            // Gain_Pluse = 6 gives 16.5 px.
            Gain_Pluse_Actul = FFT_Draw_Heigh / Y_Length * Gain_Pluse;
            // A negative top margin and an equal positive bottom margin shift the whole board up
            // by that many pixels without changing its height; a negative Gain_Pluse moves it
            // down.
            FFT_Draw_Board.Margin = new Thickness(0, -Gain_Pluse_Actul, 0, Gain_Pluse_Actul);
        }

        #region EQ_P 绑定属性
        /// <summary>
        /// Working copy edited by mouse drags; its values are copied into each
        /// EQ_P_RoutedEventArgs. The drawing code reads Show_EQ_Ps, not this.
        /// </summary>
        public ObservableCollection<EQ_Parameter> EQ_Ps
        {
            get { return (ObservableCollection<EQ_Parameter>)GetValue(EQ_PsProperty); }
            set { SetValue(EQ_PsProperty, value); }
        }

        /// <summary>
        /// No change callback is registered, so assigning EQ_Ps triggers no redraw.
        /// </summary>
        public static readonly DependencyProperty EQ_PsProperty =
            DependencyProperty.Register("EQ_Ps", typeof(ObservableCollection<EQ_Parameter>),
                typeof(FBC_Draw_FFT), new UIPropertyMetadata());

        /// <summary>
        /// Parameters that are drawn; every curve and handle is rebuilt from this collection.
        /// </summary>
        public ObservableCollection<EQ_Parameter> Show_EQ_Ps
        {
            get { return (ObservableCollection<EQ_Parameter>)GetValue(Show_EQ_PsProperty); }
            set { SetValue(Show_EQ_PsProperty, value); }
        }

        /// <summary>
        /// Replacing the collection redraws and moves the change subscriptions from the old
        /// collection to the new one.
        /// </summary>
        public static readonly DependencyProperty Show_EQ_PsProperty =
            DependencyProperty.Register("Show_EQ_Ps", typeof(ObservableCollection<EQ_Parameter>),
                typeof(FBC_Draw_FFT), new UIPropertyMetadata(new PropertyChangedCallback(Show_EQ_P_change)));

        /// <summary>
        /// Draws before rewiring the subscriptions; the null-conditional calls do nothing for a
        /// target that is not an FBC_Draw_FFT.
        /// </summary>
        public static void Show_EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FBC_Draw_FFT)?.Draw_FFT_Base_EQ_Data();
            (d as FBC_Draw_FFT)?.Show_OnItemsSourceChanged((ObservableCollection<EQ_Parameter>)e.OldValue, (ObservableCollection<EQ_Parameter>)e.NewValue);
            
        }

        /// <summary>
        /// Keeps listeners only on the current collection: collection-level changes and each item's
        /// PropertyChanged both lead to a redraw, while the old collection and its items are
        /// detached so they stop redrawing this control. A null old or new value is skipped.
        /// </summary>
        void Show_OnItemsSourceChanged(ObservableCollection<EQ_Parameter> oldValue, ObservableCollection<EQ_Parameter> newValue)
        {
            if (oldValue is INotifyCollectionChanged trueOldValue)
            {
                trueOldValue.CollectionChanged -= new NotifyCollectionChangedEventHandler(Show_NewValueINotifyCollectionChanged_CollectionChanged);
            }
            if (newValue is INotifyCollectionChanged trueNewValue)
            {
                trueNewValue.CollectionChanged += new NotifyCollectionChangedEventHandler(Show_NewValueINotifyCollectionChanged_CollectionChanged);
            }
            if (oldValue != null)
            {
                List<EQ_Parameter> oldValueList = oldValue.ToList();
                if (oldValueList != null)
                {
                    for (int i = 0; i < oldValueList.Count(); i++)
                    {
                        var ob = oldValueList[i];
                        ob.PropertyChanged -= new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                    }
                }
            }

            if (newValue != null)
            {
                List<EQ_Parameter> newValueList = newValue.ToList();
                if (newValueList != null)
                {
                    for (int i = 0; i < newValueList.Count(); i++)
                    {
                        var ob = newValueList[i];
                        ob.PropertyChanged += new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on add, remove, replace or reset of Show_EQ_Ps items. Each current item has its
        /// handler removed and then added, so newly added items get one subscription and existing
        /// ones do not get a second, before the redraw.
        /// </summary>
        void Show_NewValueINotifyCollectionChanged_CollectionChanged(object sender, EventArgs e)
        {
            List<EQ_Parameter> vs = Show_EQ_Ps.ToList();
            if (vs != null)
            {
                for (int i = 0; i < vs.Count(); i++)
                {
                    var ob = vs[i];
                    ob.PropertyChanged -= new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                    ob.PropertyChanged += new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                }
            }
            Draw_FFT_Base_EQ_Data();
        }

        /// <summary>
        /// Any property change on a displayed item, such as Gain or Freq, triggers a full
        /// recalculation and redraw.
        /// </summary>
        void Show_NewValueINotifyCollectionChanged_Changed(object sender, EventArgs e)
        {
            Draw_FFT_Base_EQ_Data();
        }
        /// <summary>
        /// Drag limits taken from the ends of the FFTConstaint tables; MouseMove clamps frequency
        /// to MinFreq..MaxFreq and gain to the first..last EqGain entries.
        /// </summary>
        private double MinFreq = FFTConstaint.FreqTable[0];
        private double MaxFreq = FFTConstaint.FreqTable[FFTConstaint.FreqTable.Length - 1];
        private double Min_Gain = FFTConstaint.EqGain[0];
        private double Max_Gain = FFTConstaint.EqGain[FFTConstaint.EqGain.Length - 1];

        /// <summary>
        /// Packs the current edit into a routed event. Fresh args hold Channel_Count new
        /// parameters, each filled by Copy from EQ_Ps, so handlers receive copies rather than the
        /// control's own objects. EQ_Ps must hold at least Channel_Count entries.
        /// </summary>
        private void EQ_Change_Updata_Data()
        {
            FBC_Draw_FFT.EQ_P_RoutedEventArgs e = new EQ_P_RoutedEventArgs(FBC_Draw_FFT.EQ_P_Change_Event, this, Channel_Count);
            e.Current_Channel = Current_Channel;
            for (int i = 0; i < Channel_Count; i++)
            {
                e.EQ_Ps[i].Copy(EQ_Ps[i]);
            }
            RaiseEvent(e);
        }


        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public static readonly RoutedEvent EQ_P_Change_Event = EventManager.RegisterRoutedEvent(
            "EQ_P_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(FBC_Draw_FFT));

        // Provide CLR accessors for the event
        public event RoutedEventHandler EQ_P_Change
        {
            add { AddHandler(EQ_P_Change_Event, value); }
            remove { RemoveHandler(EQ_P_Change_Event, value); }
        }



        /// <summary>
        /// Event data for EQ_P_Change_Event: the channel being edited and one parameter set per
        /// channel.
        /// </summary>
        public class EQ_P_RoutedEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// EQ_Ps is already created by its field initializer when this body runs, so the loop
            /// only adds Channel_Count default entries; a count of zero leaves it empty.
            /// </summary>
            public EQ_P_RoutedEventArgs(
                RoutedEvent routedEvent,
                object source,
                int Channel_Count) : base(routedEvent, source)
            {
                for (int i = 0; i < Channel_Count; i++)
                {
                    EQ_Ps.Add(new EQ_Parameter());
                }
            }

            /// <summary>
            /// Set from the control's Current_Channel in EQ_Change_Updata_Data.
            /// </summary>
            public int Current_Channel = 0;
            public ObservableCollection<EQ_Parameter> EQ_Ps = new ObservableCollection<EQ_Parameter>();
        }
        #endregion

        /// <summary>
        /// Board geometry in pixels; every conversion below assumes an 800 x 198 drawing area.
        /// </summary>
        double FFT_Draw_Width = 800;
        double FFT_Draw_Heigh = 198;
        /// <summary>
        /// Integer division gives exactly 99, the Y of the 0 dB line.
        /// </summary>
        double HALF_FFT_Draw_Heigh = 198 / 2;

        /// <summary>
        /// The board height spans 72 dB, that is ±36 dB around 0 dB, which gives 2.75 px per dB.
        /// </summary>
        double Y_Length = 24 * 3;

        /// <summary>
        /// Curve points whose X lies outside the open range (0, 800) are dropped in
        /// Draw_FFT_Base_EQ_Data.
        /// </summary>
        double FFT_Draw_Width_MAX = 800;
        double FFT_Draw_Width_MIN = 0;

        double Part_Points_Opacity = 0.5;

        /// <summary>
        /// True while a handle is being dragged. The mouse-down handlers set it, left button up
        /// clears it, and MouseMove and the handle builders check it to decide whether to act and
        /// what to show.
        /// </summary>
        public bool If_Move = false;
        /// <summary>
        /// Number of EQ channels drawn and copied; the default collections and the event args are
        /// sized from it.
        /// </summary>
        public int Channel_Count = 6;
        /// <summary>
        /// True when the drag started on a Q circle rather than on the centre square.
        /// </summary>
        bool Is_Move_Q = false;
        /// <summary>
        /// O_X is the X of the channel's centre frequency and C_X the mouse X during a Q drag.
        /// </summary>
        double O_X = 0;
        double C_X = 0;
        /// <summary>
        /// True when the right Q circle (R_C) is dragged and false for the left one; it decides
        /// which side's distance sets Q.
        /// </summary>
        bool R_OR_L_Q = true;

        //产生一个时间，让计算少一点
        System.Timers.Timer Show_Data_Timers = new System.Timers.Timer(1);

        //要绘图显示的线条
        ObservableCollection<Path> Paths = new ObservableCollection<Path>();

        /// <summary>
        /// History of computed curves, each entry holding one point list per channel. Show_FFT_Data
        /// draws only the last entry and clears the list once it holds more than 10.
        /// </summary>
        List<List<List<Point>>> Points_Log = new List<List<List<Point>>>();

        /// <summary>
        /// Summed gain of channels 3 and above for each redraw, 1024 values per entry, logged
        /// alongside Points_Log.
        /// </summary>
        List<double[]> all_points_gain_Log = new List<double[]>();

        /// <summary>
        /// Pixel offset applied to FFT_Draw_Board from Gain_Pluse.
        /// </summary>
        double Gain_Pluse_Actul = 0;

        /// <summary>
        /// Default collections are assigned only while the properties are still null, which holds
        /// for a fresh instance because neither registration supplies a default value. Assigning
        /// Show_EQ_Ps fires its callback, which computes curves and starts the timer; the drawing
        /// itself then arrives through the dispatcher.
        /// </summary>
        public FBC_Draw_FFT()
        {
            // Show_FFT_Data is subscribed before Show_EQ_Ps is assigned below, because that
            // assignment starts the timer.
            Show_Data_Timers.Elapsed += new ElapsedEventHandler(Show_FFT_Data);
            //EQ数据绘图
            if (EQ_Ps == null)
            {
                var ob = new ObservableCollection<EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    ob.Add(new EQ_Parameter());
                }
                // The first two entries get HPLFlags 0 and 1; Show_EQ_Ps gets the same values
                // below.
                ob[0].HPLFlags = 0;
                ob[1].HPLFlags = 1;
                EQ_Ps = ob;
            }
            if (Show_EQ_Ps == null)
            {
                var ob = new ObservableCollection<EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    ob.Add(new EQ_Parameter());
                }
                ob[0].HPLFlags = 0;
                ob[1].HPLFlags = 1;
                Show_EQ_Ps = ob;
            }
            // Named elements such as FFT_Back and Base_Grid exist only after InitializeComponent,
            // so the grid is drawn after it.
            InitializeComponent();

            // Pixel bounds of the drag area; Gain_Y_Max is the smaller Y because a higher gain
            // plots higher on screen.
            Freq_X_Min = Freq_to_X(MinFreq);
            Freq_X_Max = Freq_to_X(MaxFreq);

            Gain_Y_Min = GAIN_TO_Y(Min_Gain);
            Gain_Y_Max = GAIN_TO_Y(Max_Gain);
            FFT_XY_Grid();
        }

        /// <summary>
        /// Colours indexed by channel number for handles and curves; the last two entries are
        /// transparent.
        /// </summary>
        Brush[] Channel_Brush = new Brush[]{
            new BrushConverter().ConvertFromString("#E9FCE3") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#008CF5") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#A6CAF0") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#FF00FF") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#1CA361") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#3A6EA5") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#FF0000") as SolidColorBrush,
            new BrushConverter().ConvertFromString("#FFFF00") as SolidColorBrush,
            Brushes.Transparent,
            Brushes.Transparent
        };

        public NormeDorFFTCaculate FFTCaculate = new NormeDorFFTCaculate();
        public NormeDorFFTCaculate_V1 FFTCaculate_V1 = new NormeDorFFTCaculate_V1();

        double Freq_X_Min;
        double Freq_X_Max;

        double Gain_Y_Min;
        double Gain_Y_Max;


        /// <summary>
        /// Q handle geometry: Q_Const_Length is the gap kept next to the centre, and Q_Line_Length
        /// is the distance range mapped onto the whole Q table.
        /// </summary>
        double Q_Line_Length = 35;
        double Q_Const_Length = 10;

        /// <summary>
        /// Draws vertical lines at each multiple within a decade from 20 Hz up to 10 kHz, plus 20
        /// kHz, labelling only some of them. The horizontal lines at sixths of the height match
        /// GAIN_TO_Y: +12 dB maps to 99 - 2.75 × 12 = 66 = 198 / 6 × 2.
        /// </summary>
        void FFT_XY_Grid()
        {
            //20HZ-20000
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

            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 1, 1, "+24");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 2, 1, "+12");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 3, 1, "0dB");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 4, 1, "-12");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 5, 1, "-24");
        }
        /// <summary>
        /// x arrives in Hz and is converted with Freq_to_X, while show_x keeps the Hz value for the
        /// label; 1000 Hz lands near X = 478.
        /// </summary>
        void Draw_X_Grid(double x, int thickness,bool if_show_value)
        {
            double show_x = x;
            x = Freq_to_X(x);
            LineGeometry myLine = new LineGeometry();
            myLine.StartPoint = new Point(x, 0);
            myLine.EndPoint = new Point(x, 200);
            Path myPathx = new Path();
            myPathx.Stroke = Brushes.Green;
            myPathx.StrokeThickness = thickness;
            myPathx.Data = myLine;
            FFT_Back.Children.Add(myPathx);
            // Labels go on Base_Grid below the plot (top margin 220), 10 px right of their line.
            if (if_show_value)
            {
                Label lab = new Label();
                lab.Foreground = Brushes.White;
                lab.Margin = new Thickness {Left = x + 10,Top = 220 };
                // Values of 1000 and above are shown in kHz, so 2000 becomes "2kHz" and 20000
                // becomes "20kHz".
                if (show_x >= 1000)
                {
                    lab.Content = (show_x / 1000).ToString() + "kHz";
                }
                else
                {
                    lab.Content = show_x.ToString() + "Hz";
                }
                Base_Grid.Children.Add(lab);
            }
        }

        #region 内部方法
        /// <summary>
        /// Computes one response curve per channel and the summed curve, then leaves the drawing to
        /// the timer. The optional parameters give the method an event-handler shape. It returns at
        /// once when Show_EQ_Ps is null.
        /// </summary>
        public void Draw_FFT_Base_EQ_Data(object sender = null, EventArgs e = null)
        {
            if (Show_EQ_Ps == null)
                return;
            List<List<Point>> _points = new List<List<Point>>();
            // Per-bin sum of channels 3 and above; Show_FFT_Data reads at most 1023 of these
            // values.
            double[] all_points_gain = new double[1024];
            for (int Channel_num = 0; Channel_num < Channel_Count; Channel_num++)
            {
                _points.Add(new List<Point>());
                // A disabled channel is computed with fixed inputs: gain 0, 20 Hz, Q 0.3 and
                // filter code 1. An enabled channel passes its own values, with Filter_Type
                // shifted up by one.
                var fc = FFTCaculate_V1.CalculateEQ_FFT(Show_EQ_Ps[Channel_num].If_Disable_Channel ? 0 : Show_EQ_Ps[Channel_num].Gain,
                    Show_EQ_Ps[Channel_num].If_Disable_Channel ? 20 : Show_EQ_Ps[Channel_num].Freq,
                    Show_EQ_Ps[Channel_num].If_Disable_Channel ? 0.3 : (double)Show_EQ_Ps[Channel_num].Qfactor,
                    Show_EQ_Ps[Channel_num].If_Disable_Channel ? 1 : Show_EQ_Ps[Channel_num].Filter_Type + 1,0,0);
                for (int x = 0; x < fc.Length; x++)
                {
                    // With the default six channels, only channels 3, 4 and 5 feed the red summed
                    // curve; channels 0 to 2 are drawn as filled areas instead.
                    if (Channel_num > 2) all_points_gain[x] += fc[x];
                    //线条起始位置
                    Point p = new Point();
                    // The array index x is treated as the NFFT position, so x = 233 maps to X = 0
                    // and x = 1016 maps to X = 800.
                    p.X = NFFT_to_X(x);
                    p.Y = GAIN_TO_Y(fc[x]);
                    // Keeps only points strictly inside the board horizontally and below its top
                    // edge; gains of +36 dB or more give Y ≤ 0 and are dropped.
                    if(p.Y > 0 && p.X > FFT_Draw_Width_MIN && p.X < FFT_Draw_Width_MAX)
                    {
                        _points[Channel_num].Add(p);
                    }

                }
            }
            // Results are logged rather than drawn here; each redraw uses only the newest entry,
            // so older entries are skipped.
            Points_Log.Add(_points);
            all_points_gain_Log.Add(all_points_gain);
            // Starting a timer that is already running adds nothing; Show_FFT_Data stops it after
            // queuing a redraw.
            Show_Data_Timers.Start();
        }

        /// <summary>
        /// As a timer callback this runs on a pool thread, so all UI work is queued through the
        /// dispatcher, and the timer is stopped after queuing so it does not keep firing. The
        /// mouse-up handler also calls it directly with null arguments; neither argument is used.
        /// </summary>
        public void Show_FFT_Data(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                // Nothing is drawn until Draw_FFT_Base_EQ_Data has logged at least one entry.
                if (Points_Log.Count == 0 || all_points_gain_Log.Count == 0 || Show_EQ_Ps == null)
                    return;
                var _points = Points_Log[Points_Log.Count - 1];
                var all_points_gain = all_points_gain_Log[all_points_gain_Log.Count - 1];

                // The newest entry is read before trimming, so clearing past 10 entries loses only
                // history that would never be drawn.
                if (Points_Log.Count > 10)
                    Points_Log.Clear();
                if (all_points_gain_Log.Count > 10)
                    all_points_gain_Log.Clear();
                if (FFT_Draw_Board != null)
                {
                    // Everything on the board, including curves, handles and labels, is rebuilt
                    // from scratch on each redraw.
                    FFT_Draw_Board.Children.Clear();
                }
                Draw_Opacity_Path(_points);
                var _wpoints = new List<Point>();
                // Builds the red summed curve from up to 1023 bins, using the same NFFT_to_X and
                // GAIN_TO_Y mapping as the channel curves but without dropping off-board points.
                for (int i = 0; i < 1023; i++)
                {
                    if (i > all_points_gain.Length - 1)
                    {
                        break;
                    }
                    Point p1 = new Point();
                    p1.X = NFFT_to_X(i);
                    p1.Y = GAIN_TO_Y(all_points_gain[i]);
                    _wpoints.Add(p1);
                }
                PathGeometry myPathGeometry = new PathGeometry();
                PathFigureCollection myPathFigureCollection = new PathFigureCollection();
                PathFigure myPathFigure = new PathFigure();
                myPathFigure.IsClosed = false;
                myPathFigure.IsFilled = true;
                // The first point serves both as the start point and as the first segment.
                myPathFigure.StartPoint = _wpoints[0];
                PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
                for (int i = 0; i < _wpoints.Count; i++)
                {
                    if (i > _wpoints.Count - 1)
                    {
                        break;
                    }
                    myPathSegmentCollection.Add(new LineSegment(_wpoints[i], true));
                }
                myPathFigure.Segments = myPathSegmentCollection;
                myPathGeometry.Figures.Add(myPathFigure);
                // The summed curve is red, 1.5 px wide, and fully opaque, and it is added after
                // the channel fills.
                Path myPathx1 = new System.Windows.Shapes.Path() { Stroke = Brushes.Red, StrokeThickness = 1.5, Data = myPathGeometry, AllowDrop = true, Opacity = 1 };
                FFT_Draw_Board.Children.Add(myPathx1);

                // Handles are drawn only for enabled channels 0 to 2; channels 3 and up get no
                // draggable handle.
                for (int i = 0; i < Channel_Count; i++)
                {
                    if (!Show_EQ_Ps[i].If_Disable_Channel && i < 3)
                    {
                        Draw_Line_Box(Freq_to_X(Show_EQ_Ps[i].Freq), GAIN_TO_Y(Show_EQ_Ps[i].Gain), i);
                    }
                }
            }));
            // This runs on the timer thread right after queuing, not after the queued drawing has
            // run.
            Show_Data_Timers.Stop();
        }

        /// <summary>
        /// Returns the position of Q in QVFactorTable by exact equality, or -1 when it is absent;
        /// Draw_Line_Box uses it to size the Q line.
        /// </summary>
        public int Get_Q_Num(double Q)
        {
            for (int i = 0; i < FFTConstaint.QVFactorTable.Count(); i++)
            {
                if (Q == FFTConstaint.QVFactorTable[i])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Builds the square centre handle of a channel. Its Tag holds the bare channel number,
        /// which Draw_Board_Catch_Mouse parses. The square is added to the grid later through the
        /// dispatcher but returned at once so the caller can attach handlers.
        /// </summary>
        public Path Draw_Rect(double X, double Y, double W, double H, int channel_num, Grid grid)
        {
            Path myPath = new Path();
            // An alpha of 1 out of 255 is practically invisible yet gives a non-null fill, so the
            // whole interior reacts to clicks, not just the stroke.
            Brush Color_Brush = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            RectangleGeometry myErllipse = new RectangleGeometry();
            myErllipse.Rect = new Rect(X, Y, W, H);
            myPath.Data = myErllipse;
            myPath.Stroke = Channel_Brush[channel_num];
            myPath.StrokeThickness = 2;
            myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse;
            myPath.Fill = Color_Brush;
            myPath.AllowDrop = true;
            myPath.Tag = channel_num.ToString();
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                grid.Children.Add(myPath);
            }), new object[] { });
            return myPath;
        }

        /// <summary>
        /// Shows and enables the Q line, both Q circles and the hit border when the pointer moves
        /// over a centre square, and returns without change when the channel's Filter_Type is above
        /// 0. The parent grid's Tag holds the channel as an int.
        /// </summary>
        public void Mouse_Enter_Path(object sender, MouseEventArgs e)
        {
            var tag = (sender as Path);
            var gird = tag.Parent as Grid;
            if (Show_EQ_Ps[(int)gird.Tag].Filter_Type > 0)
                return;
            // Names are resolved in the grid's own name scope, which Draw_Line_Box sets up.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                var l = gird.FindName("L") as Path;
                var lc = gird.FindName("L_C") as Path;
                var rc = gird.FindName("R_C") as Path;
                var border = gird.FindName("OB") as Border;
                l.Visibility = Visibility.Visible;
                lc.Visibility = Visibility.Visible;
                rc.Visibility = Visibility.Visible;
                border.Visibility = Visibility.Visible;
                l.IsEnabled = true;
                lc.IsEnabled = true;
                rc.IsEnabled = true;
                border.IsEnabled = true;
            }), new object[] { });
        }

        /// <summary>
        /// Builds a circle with a 6 px radius for a Q handle. Its Tag is "channel,Name", which
        /// Draw_Board_Catch_Mouse1 splits to find the channel and which side was grabbed.
        /// </summary>
        public void Draw_Rect(double X, double Y, int channel_num, Grid grid,string Name)
        {
            Path myPath = new Path();
            EllipseGeometry myErllipse = new EllipseGeometry();
            myErllipse.Center = new Point(X, Y);
            myErllipse.RadiusX = 6;
            myErllipse.RadiusY = 6;
            myPath.Data = myErllipse;
            myPath.Stroke = Channel_Brush[channel_num];
            myPath.StrokeThickness = 2;
            Brush Brush = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            myPath.Fill = Brush;
            myPath.AllowDrop = true;
            myPath.Tag = channel_num.ToString() + "," + Name;
            // The circle starts visible only while this same channel is being dragged and has
            // Filter_Type 0; visible circles are collected in Paths so mouse-up can hide them.
            if (If_Move && Current_Channel == channel_num && Show_EQ_Ps[channel_num].Filter_Type == 0)
            {
                myPath.Visibility = Visibility.Visible;
                Paths.Add(myPath);
            }
            else
            {
                myPath.Visibility = Visibility.Collapsed;
            }
            // Clicking a circle starts a Q drag, unlike the centre square.
            myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse1;
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                grid.Children.Add(myPath);
                // Registration runs in the same queued action as the add, so FindName("L_C") or
                // FindName("R_C") on the grid finds the circle only after this action has run.
                grid.RegisterName(Name, myPath);
            }), new object[] { });
        }

        /// <summary>
        /// The channel that MouseMove edits and the handle builders highlight; a handle's Tag sets
        /// it on mouse down.
        /// </summary>
        public int Current_Channel = 0;

        /// <summary>
        /// On mouse-down over a Q circle, takes the channel and side from the Tag and captures the
        /// mouse on FFT_Draw_Board so MouseMove keeps arriving even outside the small handle.
        /// </summary>
        private void Draw_Board_Catch_Mouse1(object sender, MouseButtonEventArgs e)
        {
            Path path = sender as Path;
            Current_Channel = int.Parse((path.Tag as string).Split(',')[0]);
            // Any name other than "R_C" counts as the left circle.
            R_OR_L_Q = (path.Tag as string).Split(',')[1] == "R_C" ? true : false;
            FFT_Draw_Board.CaptureMouse();
            If_Move = true;
            Is_Move_Q = true;
            // For channel 2 and above the Q line and circles are made visible for the drag;
            // channels 0 and 1 skip this.
            if (Current_Channel >= 2)
            {
                var gird = path.Parent as Grid;
                var l = gird.FindName("L") as Path;
                var lc = gird.FindName("L_C") as Path;
                var rc = gird.FindName("R_C") as Path;
                l.Visibility = Visibility.Visible;
                lc.Visibility = Visibility.Visible;
                rc.Visibility = Visibility.Visible;
                l.IsEnabled = true;
                lc.IsEnabled = true;
                rc.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mouse-down on a centre square works like the Q variant but does not set Is_Move_Q, which
        /// mouse-up resets to false, so MouseMove edits gain and frequency.
        /// </summary>
        private void Draw_Board_Catch_Mouse(object sender, MouseButtonEventArgs e)
        {
            Path path = sender as Path;
            Current_Channel = int.Parse(path.Tag as string);
            FFT_Draw_Board.CaptureMouse();
            If_Move = true;
            if (Current_Channel >= 2)
            {
                var gird = path.Parent as Grid;
                var l = gird.FindName("L") as Path;
                var lc = gird.FindName("L_C") as Path;
                var rc = gird.FindName("R_C") as Path;
                l.Visibility = Visibility.Visible;
                lc.Visibility = Visibility.Visible;
                rc.Visibility = Visibility.Visible;
                l.IsEnabled = true;
                lc.IsEnabled = true;
                rc.IsEnabled = true;
            }
        }

        /// <summary>
        /// Draws a horizontal grid line across the full 800 px width and places its label on
        /// Base_Grid 10 px below the line's position.
        /// </summary>
        void Draw_Y_Grid(double y, int thickness, string show_value)
        {

            LineGeometry myLine = new LineGeometry();
            myLine.StartPoint = new Point(0, y);
            myLine.EndPoint = new Point(800, y);
            Path myPathx = new Path();
            myPathx.Stroke = Brushes.Green;
            myPathx.StrokeThickness = thickness;
            myPathx.Data = myLine;
            FFT_Back.Children.Add(myPathx);

            Label lab = new Label();
            lab.Foreground = Brushes.White;
            lab.Content = show_value;
            Thickness t = new Thickness { Left = 0, Top = 10 + y };
            lab.Margin = t;
            Base_Grid.Children.Add(lab);
        }

        /// <summary>
        /// Adds one red 1.5 px line to the board through the dispatcher.
        /// </summary>
        void Draw_Line(Point P1, Point P2)
        {
            LineGeometry myLine = new LineGeometry();
            myLine.StartPoint = P1;
            myLine.EndPoint = P2;

            System.Windows.Shapes.Path myPathx = new System.Windows.Shapes.Path() { Stroke = Brushes.Red, StrokeThickness = 1.5, Data = myLine };

            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                FFT_Draw_Board.Children.Add(myPathx);
            }), new object[] { });
        }



        /// <summary>
        /// Builds the draggable handle group for one channel at pixel (X, Y): a grid holding the Q
        /// line, a hit border, two Q circles and the centre square, plus a number label. The
        /// parameter shadows the Current_Channel field, so this.Current_Channel is used where the
        /// field is meant.
        /// </summary>
        void Draw_Line_Box(double X, double Y, int Current_Channel)
        {
            Brush Color_Brush = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            var ob = new Grid();
            LineGeometry myLine = new LineGeometry();
            myLine.StartPoint = new Point(3, 6);
            // The line length grows with the Q table index as (10 + 6 + index / 128 × 35) × 2.
            // Index 0 ends the line at X = 35 and index 128 at X = 105, while an unknown Q (index
            // -1) ends it at about 34.5.
            myLine.EndPoint = new Point(3 + (Q_Const_Length + 6 + (Get_Q_Num(Show_EQ_Ps[Current_Channel].Qfactor) / 128.0) * Q_Line_Length) * 2, 6);
            System.Windows.Shapes.Path myPathx = new System.Windows.Shapes.Path() {
                Stroke = Brushes.Silver,
                StrokeThickness = 2,
                Data = myLine,
                Name = "L",
                Tag = Current_Channel.ToString() };
            // The same visibility rule as the circles applies: the line is shown only while this
            // channel is dragged and its Filter_Type is 0.
            if (If_Move && this.Current_Channel == Current_Channel && Show_EQ_Ps[Current_Channel].Filter_Type == 0)
            {
                myPathx.Visibility = Visibility.Visible;
                Paths.Add(myPathx);
            }
            else
            {
                myPathx.Visibility = Visibility.Collapsed;
            }

            // A private name scope lets every handle group register the same names L, OB, L_C and
            // R_C without clashing; Mouse_Leave and Mouse_Enter_Path look them up per grid.
            NameScope nameScope = new NameScope();
            NameScope.SetNameScope(ob, nameScope);
            ob.RegisterName("L", myPathx);
            // A near-invisible strip 10 px high that gives the area around the line a hit target.
            Border Border = new Border() { Background = Color_Brush, VerticalAlignment = VerticalAlignment.Center, Height = 10 };
            ob.Children.Add(Border);
            ob.RegisterName("OB", Border);
            ob.VerticalAlignment = VerticalAlignment.Top;
            ob.HorizontalAlignment = HorizontalAlignment.Left;
            ob.Children.Add(myPathx);


            // The circles sit at both ends of the Q line.
            Draw_Rect(myLine.StartPoint.X, myLine.StartPoint.Y, Current_Channel, ob, "L_C");
            Draw_Rect(myLine.EndPoint.X, myLine.EndPoint.Y, Current_Channel, ob, "R_C");
            // Centres the 12 px square on the line: for a line from 3 to 35 the square spans 13 to
            // 25, centred on 19.
            var ppath = Draw_Rect((myLine.EndPoint.X - myLine.StartPoint.X + 6) / 2 - 6, myLine.EndPoint.Y - 6, 12, 12, Current_Channel, ob);
            // Shifts the grid so the square's centre lands on (X, Y). In the same example, left =
            // X - (35 - 3 + 6) / 2 = X - 19, and top = Y - 6 because the line sits at y = 6.
            ob.Margin = new Thickness(X - (myLine.EndPoint.X - myLine.StartPoint.X + 6) / 2, Y - 6, 0, 0);

            // Stored as an int; Mouse_Enter_Path casts it back to read the channel.
            ob.Tag = Current_Channel;
            ob.MouseLeave += Mouse_Leave;
            // The Q controls appear when the pointer moves over the square, not when it enters.
            ppath.MouseMove += Mouse_Enter_Path;

            Label label = new Label()
            {
                Content = (Current_Channel + 1).ToString(),
                Foreground = Brushes.White,
                Width = 20,
                Height = 23,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Background = Brushes.Transparent
            };
            Panel.SetZIndex(label, 1);
            // The channel number is shown 1-based above the handle, so channel 0 is labelled "1".
            label.Margin = new Thickness(X - 9, Y - 30, 0, 0);
            FFT_Draw_Board.Children.Add(label);
            FFT_Draw_Board.Children.Add(ob);
        }

        /// <summary>
        /// Hides and disables the Q line, the circles and the border when the pointer leaves the
        /// handle grid.
        /// </summary>
        void Mouse_Leave(object sender, MouseEventArgs e)
        {
            var tag = (sender as Grid);
            var l = tag.FindName("L") as Path;
            var lc = tag.FindName("L_C") as Path;
            var rc = tag.FindName("R_C") as Path;
            var border = tag.FindName("OB") as Border;
            l.Visibility = Visibility.Collapsed;
            lc.Visibility = Visibility.Collapsed;
            rc.Visibility = Visibility.Collapsed;
            border.Visibility = Visibility.Collapsed;
            l.IsEnabled = false;
            lc.IsEnabled = false;
            rc.IsEnabled = false;
            border.IsEnabled = false;
        }

        /// <summary>
        /// Draws one path per channel. Channels 0 to 2 become filled areas between the 0 dB line
        /// and the curve, at 0.5 opacity with no stroke. Channels 3 and up become 2 px lines
        /// coloured with brushes 0, 1, 2 and so on, and are added collapsed.
        /// </summary>
        void Draw_Opacity_Path(List<List<Point>> list_points)
        {
            int Channel_num = 0;
            foreach (var _points in list_points)
            {
                // An empty channel list is skipped without advancing Channel_num, so the channels
                // after it take its index and therefore its style and brush.
                if (_points.Count == 0)
                {

                }
                else
                {
                    //绘图
                    PathGeometry myPathGeometry = new PathGeometry();
                    PathFigureCollection myPathFigureCollection = new PathFigureCollection();
                    PathFigure myPathFigure = new PathFigure();
                    myPathFigure.IsClosed = false;
                    myPathFigure.IsFilled = Channel_num < 3 ? true : false;
                    // Filled channels start and end on the 0 dB line at the left and right board
                    // edges, which closes the area between that line and the curve.
                    if (Channel_num < 3)
                        myPathFigure.StartPoint = new Point(0, HALF_FFT_Draw_Heigh);
                    else
                        myPathFigure.StartPoint = _points[0];
                    PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
                    if (Channel_num < 3) myPathSegmentCollection.Add(new LineSegment(new Point(0, HALF_FFT_Draw_Heigh), true));
                    for (int i = 0; i < _points.Count; i++)
                    {
                        if (i > _points.Count - 1)
                        {
                            break;
                        }
                        myPathSegmentCollection.Add(new LineSegment(_points[i], true));
                    }
                    if (Channel_num < 3)
                    {
                        myPathSegmentCollection.Add(new LineSegment(new Point(800, HALF_FFT_Draw_Heigh), true));
                    }
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathGeometry.Figures.Add(myPathFigure);
                    Path myPathx1 = new System.Windows.Shapes.Path()
                    {
                        Stroke = Channel_Brush[Channel_num - (Channel_num < 3 ? 0 : 3)],
                        StrokeThickness = Channel_num < 3 ? 0 : 2,
                        Data = myPathGeometry,
                        AllowDrop = true,
                        Opacity = Channel_num < 3 ? 0.5 : 1,
                        Fill = Channel_num < 3 ? Channel_Brush[Channel_num] : Brushes.Transparent,
                    };
                    // These per-channel lines stay collapsed; their sum is what the red curve
                    // shows.
                    if (Channel_num > 2) myPathx1.Visibility = Visibility.Collapsed;

                    FFT_Draw_Board.Children.Add(myPathx1);
                    Channel_num++;
                }
            }
        }

        /// <summary>
        /// Builds an open polyline path from the points with the given stroke, fill flag and
        /// opacity, without adding it to any panel. It throws when points is empty, because the
        /// start point is points[0].
        /// </summary>
        public System.Windows.Shapes.Path Get_Path_By_Points(List<Point> points, double Line_Thinkness, Brush Line_Brush, bool IsFilled, double Line_Path_Opacity)
        {
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            PathFigure myPathFigure = new PathFigure();
            myPathFigure.IsClosed = false;
            myPathFigure.IsFilled = IsFilled;
            myPathFigure.StartPoint = points[0];
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            for (int i = 0; i < points.Count; i++)
            {
                if (i > points.Count - 1)
                {
                    break;
                }
                myPathSegmentCollection.Add(new LineSegment(points[i], true));
            }
            myPathFigure.Segments = myPathSegmentCollection;
            myPathGeometry.Figures.Add(myPathFigure);
            Path myPath = new System.Windows.Shapes.Path()
            {
                Stroke = Line_Brush,
                StrokeThickness = Line_Thinkness,
                Data = myPathGeometry,
                AllowDrop = true,
                Opacity = Line_Path_Opacity
            };
            return myPath;
        }

        #endregion

        #region 数值转换
        /// <summary>
        /// Linear map from NFFT position to pixels: position 233 is the left edge and 233 + 783 =
        /// 1016 is the right edge.
        /// </summary>
        double NFFT_to_X(double NFFT)
        {
            return (NFFT - 233) / 783 * FFT_Draw_Width;
        }

        double Freq_to_X(double freq)
        {
            return NFFT_to_X(Freq_to_NFFT(freq));
        }

        /// <summary>
        /// Maps log-frequency onto a 0..1024 scale where 24000 Hz maps to 1024, and 0 Hz returns 0
        /// to avoid the log of zero. For example, 1000 Hz gives 3 / 4.380 × 1024 ≈ 701, which
        /// NFFT_to_X turns into about 478 px.
        /// </summary>
        double Freq_to_NFFT(double freq)
        {
            if (freq == 0)
                return 0;
            return Math.Log10(freq) / Math.Log10(24000) * 1024;
        }

        /// <summary>
        /// Inverse of NFFT_to_X.
        /// </summary>
        double X_to_NFFT(double X)
        {
            return X / FFT_Draw_Width * 783 + 233;
        }

        double X_to_Freq(double X)
        {
            return NFFT_To_Freq(X_to_NFFT(X));
        }

        /// <summary>
        /// Inverse of Freq_to_NFFT; NFFT 1024 gives 24000 Hz.
        /// </summary>
        double NFFT_To_Freq(double NFFT)
        {
            return Math.Pow(10, NFFT / 1024 * Math.Log10(24000));
        }

        /// <summary>
        /// Inverse of GAIN_TO_Y: Y = 66 gives (99 - 66) / 198 × 72 = 12 dB.
        /// </summary>
        double Y_to_GAIN(double Y)
        {
            return (HALF_FFT_Draw_Heigh - Y) / FFT_Draw_Heigh * Y_Length;
        }

        /// <summary>
        /// 0 dB sits at Y = 99, and each dB moves the point 2.75 px, upward for positive gain, so
        /// -12 dB gives Y = 132.
        /// </summary>
        double GAIN_TO_Y(double gain)
        {
            return HALF_FFT_Draw_Heigh - FFT_Draw_Heigh / Y_Length * gain;
        }
        #endregion

        /// <summary>
        /// Applies a drag to EQ_Ps. Each move starts from a fresh copy of Show_EQ_Ps and changes
        /// only Current_Channel. EQ_P_Change_Event is raised only when the snapped value differs
        /// from the displayed one, so moves within one table step send nothing.
        /// </summary>
        private void FFT_Draw_Board_MouseMove(object sender, MouseEventArgs e)
        {
            bool V_Changed = false;
            // Acts only with the left button held and a drag begun by a handle's mouse-down.
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && If_Move)
            {
                var F = e.GetPosition(FFT_Draw_Board);
                for (int i = 0; i < Channel_Count; i++)
                {
                    EQ_Ps[i].Copy(Show_EQ_Ps[i]);
                }
                // Channels 0 and 1 move only in frequency: gain and Qfactor are forced to 0, and
                // the frequency is snapped to FreqTable and clamped to its ends.
                if (Current_Channel < 2)
                {
                    EQ_Ps[Current_Channel].Gain = 0;
                    double NFFT_Freq = X_to_Freq(F.X);
                    // Replaces a value lying strictly between two neighbouring entries with one of
                    // those entries; once replaced, it equals an entry and matches no later
                    // interval. A value equal to an entry is left unchanged.
                    for (int i = 0; i < FFTConstaint.FreqTable.Length - 1; i++)
                    {
                        if (NFFT_Freq > FFTConstaint.FreqTable[i] && NFFT_Freq < FFTConstaint.FreqTable[i + 1])
                        {
                            if (NFFT_Freq - FFTConstaint.FreqTable[i] > NFFT_Freq - FFTConstaint.FreqTable[i + 1])
                            {
                                NFFT_Freq = FFTConstaint.FreqTable[i + 1];
                            }
                            else
                            {
                                NFFT_Freq = FFTConstaint.FreqTable[i];
                            }
                        }
                    }

                    // Covers positions to the left or right of the whole table range.
                    if (NFFT_Freq > FFTConstaint.FreqTable[FFTConstaint.FreqTable.Length - 1])
                    {
                        NFFT_Freq = FFTConstaint.FreqTable[FFTConstaint.FreqTable.Length - 1];
                    }
                    if (NFFT_Freq < FFTConstaint.FreqTable[0])
                    {
                        NFFT_Freq = FFTConstaint.FreqTable[0];
                    }
                    // The comparison is made before assigning, so the event fires only on a real
                    // change.
                    if (EQ_Ps[Current_Channel].Freq != NFFT_Freq)
                        V_Changed = true;
                    EQ_Ps[Current_Channel].Freq = NFFT_Freq;
                    EQ_Ps[Current_Channel].Qfactor = 0;
                }
                else
                {
                    // For a Q drag, the mouse's distance from the centre frequency's X, minus the
                    // Q_Const_Length gap, is clamped to 0..Q_Line_Length and scaled onto the Q
                    // table.
                    if (Is_Move_Q)
                    {
                        C_X = e.GetPosition(FFT_Draw_Board).X;
                        O_X = Freq_to_X(Show_EQ_Ps[Current_Channel].Freq);
                        if (R_OR_L_Q)
                        {
                            // The right circle measures to the right of the centre; moving left of
                            // the gap clamps to 0, which selects the first table entry.
                            double Chang_L = C_X - O_X - Q_Const_Length;
                            if (Chang_L > Q_Line_Length)
                                Chang_L = Q_Line_Length;
                            if (Chang_L < 0)
                                Chang_L = 0;
                            // Rounding up means any distance above 0 selects at least index 1, and
                            // the full 35 px selects the last index.
                            int Index_Q = (int)Math.Ceiling((Chang_L / Q_Line_Length) * (FFTConstaint.QVFactorTable.Length - 1));
                            if (EQ_Ps[Current_Channel].Qfactor != FFTConstaint.QVFactorTable[Index_Q])
                                V_Changed = true;
                            EQ_Ps[Current_Channel].Set_Q_By_Index(Index_Q);
                        }
                        else
                        {
                            // The left circle mirrors the right one, measuring to the left of the
                            // centre.
                            double Chang_L = O_X - C_X - Q_Const_Length;
                            if (Chang_L > Q_Line_Length)
                                Chang_L = Q_Line_Length;
                            if (Chang_L < 0)
                                Chang_L = 0;
                            int Index_Q = (int)Math.Ceiling((Chang_L / Q_Line_Length) * (FFTConstaint.QVFactorTable.Length - 1));
                            if (EQ_Ps[Current_Channel].Qfactor != FFTConstaint.QVFactorTable[Index_Q])
                                V_Changed = true;
                            EQ_Ps[Current_Channel].Set_Q_By_Index(Index_Q);
                        }
                    }
                    else
                    {
                        double Gain;
                        // For a gain and frequency drag, a Y above the top limit gives the highest
                        // EqGain entry and a Y below the bottom limit gives the lowest. Otherwise
                        // Y_to_GAIN is snapped to EqGain in the same way as frequency.
                        if (F.Y <= Gain_Y_Max)
                        {
                            Gain = FFTConstaint.EqGain[FFTConstaint.EqGain.Length - 1];
                        }
                        else if (F.Y >= Gain_Y_Min)
                        {
                            Gain = FFTConstaint.EqGain[0];
                        }
                        else
                        {
                            Gain = Y_to_GAIN(F.Y);
                            for (int i = 0; i < FFTConstaint.EqGain.Length - 1; i++)
                            {
                                if (Gain > FFTConstaint.EqGain[i] && Gain < FFTConstaint.EqGain[i + 1])
                                {
                                    if (Gain - FFTConstaint.EqGain[i] > Gain - FFTConstaint.EqGain[i + 1])
                                    {
                                        Gain = FFTConstaint.EqGain[i + 1];
                                    }
                                    else
                                    {
                                        Gain = FFTConstaint.EqGain[i];
                                    }
                                }
                            }
                        }
                        if (EQ_Ps[Current_Channel].Gain != Gain)
                            V_Changed = true;
                        EQ_Ps[Current_Channel].Gain = Gain;
                        double NFFT_Freq;
                        // An X outside the drag range clamps to MinFreq or MaxFreq; an X inside it
                        // is converted and snapped to FreqTable.
                        if (F.X <= Freq_X_Min)
                        {
                            NFFT_Freq = MinFreq;
                        }
                        else if (F.X >= Freq_X_Max)
                        {
                            NFFT_Freq = MaxFreq;
                        }
                        else
                        {
                            NFFT_Freq = X_to_Freq(F.X);
                            for (int i = 0; i < FFTConstaint.FreqTable.Length - 1; i++)
                            {
                                if (NFFT_Freq > FFTConstaint.FreqTable[i] && NFFT_Freq < FFTConstaint.FreqTable[i + 1])
                                {
                                    if (NFFT_Freq - FFTConstaint.FreqTable[i] > NFFT_Freq - FFTConstaint.FreqTable[i + 1])
                                    {
                                        NFFT_Freq = FFTConstaint.FreqTable[i + 1];
                                    }
                                    else
                                    {
                                        NFFT_Freq = FFTConstaint.FreqTable[i];
                                    }
                                }
                            }
                        }

                        if (EQ_Ps[Current_Channel].Freq != NFFT_Freq)
                            V_Changed = true;
                        EQ_Ps[Current_Channel].Freq = NFFT_Freq;
                    }
                }
                // Copies of all channels are sent, not only the edited one.
                if (V_Changed)
                {
                    EQ_Change_Updata_Data();
                }

            }
        }

        /// <summary>
        /// Ends any drag by releasing capture, clearing both drag flags and redrawing at once, so
        /// the handles are rebuilt with If_Move false and their Q parts collapsed.
        /// </summary>
        private void FFT_Draw_Board_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FFT_Draw_Board.ReleaseMouseCapture();
            If_Move = false;
            Is_Move_Q = false;

            Show_Data_Timers.Stop();
            // Stopping first cancels a pending tick; the direct call then queues a redraw from the
            // newest logged entry.
            Show_FFT_Data(null, null);

            // Hides every Q part that was made visible during drags.
            foreach (var ob in Paths)
            {
                ob.Visibility = Visibility.Collapsed;
            }
        }
    }


}
