/*
 * Draws an interactive equalizer response chart on a log-frequency grid for ten channels. Channels
 * 0 and 1 appear as HPF and LPF circles and channels 2 to 9 as numbered band handles with Q bars.
 * When Show_EQ_Ps or one of its items changes, Draw_FFT_Base_EQ_Data computes each channel's gain
 * and phase arrays, sums them, queues the frame in the log lists and starts a short timer;
 * Show_FFT_Data then redraws the newest frame on the UI thread. Dragging a handle copies
 * Show_EQ_Ps into EQ_Ps, snaps the pointer position to the frequency, gain or Q tables and raises
 * EQ_P_Change_Event with a copy, while the curve moves once new values come back through
 * Show_EQ_Ps. The grid, curves and mouse math share one frequency-to-X and one gain-to-Y mapping,
 * and a separate bar graph of ItemsSource_RTA values is drawn into Audio_Visul_Grid.
 */
using FFT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;
using User_Ctrl.EQ_Ctrl_P;
using User_Ctrl.FFT_Ctrl_Caculate_V1;
namespace User_Ctrl
{
    /// <summary>
    /// FFT_Draw.xaml 的交互逻辑
    /// </summary>
    public partial class FFT_Draw : UserControl
    {
        /// <summary>
        /// Index into Show_EQ_Ps and EQ_Ps of the handle being dragged; it is set from the clicked
        /// path's Tag and read by the mouse-move logic and EQ_Change_Updata_Data, so it must stay
        /// below Channel_Count.
        /// </summary>
        public int Current_Channel;
        /// <summary>
        /// Frequency, Q and gain tables that dragging snaps to; they start from the FFTConstaint
        /// tables and are replaced when the matching ItemsSource property is set. The first and
        /// last entries are read as minimum and maximum, so each table is expected in ascending
        /// order.
        /// </summary>
        public double[] Set_F_List = FFT.FFTConstaint.FreqTable;
        public double[] Set_Q_List = FFT.FFTConstaint.QVFactorTable;
        public double[] Set_G_List = FFT.FFTConstaint.EqGain;
        /// <summary>
        /// Range limits are read live from the tables, so replacing a table moves them at once.
        /// </summary>
        private double MinFreq { get{ return Set_F_List[0]; } }
        private double MaxFreq { get { return Set_F_List[Set_F_List.Length - 1]; } }
        private double Min_Gain { get { return Set_G_List[0]; } }
        private double Max_Gain { get { return Set_G_List[Set_G_List.Length - 1]; } }
        /// <summary>
        /// Pixel forms of the frequency limits for comparing the pointer X; for example a 20 Hz
        /// entry maps to about X = 72.7 and a 20 kHz entry to about X = 789.3.
        /// </summary>
        private double Freq_X_Min { get { return Freq_to_X(MinFreq); } }
        private double Freq_X_Max { get { return Freq_to_X(MaxFreq); } }
        /// <summary>
        /// Because Y grows downward, Gain_Y_Max (the highest gain) is the smaller Y value, which is
        /// why the mouse-move code tests Y &lt;= Gain_Y_Max for the top clamp.
        /// </summary>
        private double Gain_Y_Min { get { return GAIN_TO_Y(Min_Gain); } }
        private double Gain_Y_Max { get { return GAIN_TO_Y(Max_Gain); } }

        /// <summary>
        /// EQ图的绘制大小
        /// </summary>
        private double FFT_Draw_Width = 800;
        /// <summary>
        /// Plot height in pixels; HALF_FFT_Draw_Heigh must stay exactly half of it, since the 0 dB
        /// line sits at that Y and both gain mappings measure from it.
        /// </summary>
        private double FFT_Draw_Heigh = 198;
        private double HALF_FFT_Draw_Heigh = 99;
        /// <summary>
        /// Decibels spanned by the full plot height, giving 198 / Y_Length pixels per dB. At the
        /// default 72 that is 2.75 px per dB, so the visible range is +36 to -36 dB around 0 dB at
        /// Y = 99; Back_Change rewrites it to 48 or 40.
        /// </summary>
        private double Y_Length = 72;
        /// <summary>
        /// Degrees spanned by the phase curve over the full height, so +180 maps to Y = 0 and -180
        /// to Y = 198.
        /// </summary>
        private double Y_Length_Phase = 180 * 2;
        /// <summary>
        /// Horizontal clip bounds: per-channel points are kept only when their X lies strictly
        /// between these, and the filled channel areas are closed at these edges.
        /// </summary>
        private double FFT_Draw_Width_MAX = 800;
        private double FFT_Draw_Width_MIN = 0;
        /// <summary>
        /// Opacity of the per-channel filled areas drawn under the summed curve.
        /// </summary>
        private double Part_Points_Opacity = 0.5;
        /// <summary>
        /// 鼠标标识
        /// </summary>
        public bool If_Move = false;
        /// <summary>
        /// True while a Q circle (L_C or R_C) is being dragged rather than a centre handle; set on
        /// click and cleared on left button up.
        /// </summary>
        private bool Is_Move_Q = false;
        /// <summary>
        /// Pixel X of the band's centre frequency and of the pointer, recomputed on every move of a
        /// Q drag.
        /// </summary>
        private double O_X = 0;
        private double C_X = 0;
        /// <summary>
        /// Which Q circle was grabbed: true for the right one (R_C), where the distance to the
        /// right of the centre sets the Q index, false for the left one, where the distance to the
        /// left does.
        /// </summary>
        private bool R_OR_L_Q = true;
        /// <summary>
        /// 数据显示时钟
        /// </summary>
        System.Timers.Timer Show_Data_Timers = new System.Timers.Timer(1);
        /// <summary>
        /// 是否显示相位曲线
        /// </summary>
        public bool Is_Show_Phase_Line { get { return (bool)GetValue(Is_Show_Phase_LineProperty); } set { SetValue(Is_Show_Phase_LineProperty, value); } }
        /// <summary>
        /// Its change callback draws nothing itself; the phase path's visibility is taken from this
        /// property when Show_FFT_Data next builds it.
        /// </summary>
        public static readonly DependencyProperty Is_Show_Phase_LineProperty = DependencyProperty.Register("Is_Show_Phase_Line", typeof(bool), typeof(FFT_Draw), new PropertyMetadata(false, Is_Show_Phase_Line_change));
        public static void Is_Show_Phase_Line_change(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        { 
            var A = (FFT_Draw)d;
            A.Is_Show_Phase_Line_chan();
        }
        public void Is_Show_Phase_Line_chan()
        {
        }
        /// <summary>
        /// 全部图形
        /// </summary>
        ObservableCollection<System.Windows.Shapes.Path> Paths = new ObservableCollection<System.Windows.Shapes.Path>();
        /// <summary>
        /// 驱动增益
        /// </summary>
        public double Gain_Pluse { get { return (double)GetValue(Gain_PluseProperty); } set { SetValue(Gain_PluseProperty, value); } }
        /// <summary>
        /// Offset in dB added to every gain before it is mapped to Y and subtracted again in
        /// Y_to_GAIN, so it shifts the drawn response and the handles together. With Gain_Pluse = 6
        /// on the 72 dB scale a 0 dB point moves from Y = 99 to 99 - 2.75 * 6 = 82.5. A change
        /// recalculates at once.
        /// </summary>
        public static readonly DependencyProperty Gain_PluseProperty = DependencyProperty.Register("Gain_Pluse", typeof(double), typeof(FFT_Draw), new PropertyMetadata(0.0, Gain_Pluse_change));
        public static void Gain_Pluse_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = (FFT_Draw)d;
            o.Gain_Pluse_chan();
        }
        public void Gain_Pluse_chan()
        {
            Draw_FFT_Base_EQ_Data();
        }
        /// <summary>
        /// Frame history: Draw_FFT_Base_EQ_Data appends one entry per call and Show_FFT_Data draws
        /// only the last, clearing a list once it holds more than ten entries. Several calculations
        /// before one timer tick therefore collapse into a single redraw of the newest state.
        /// </summary>
        List<List<List<Point>>> Points_Log = new List<List<List<Point>>>();
        List<List<List<Point>>> IIR_Points_Log = new List<List<List<Point>>>();
        /// <summary>
        /// Summed gain and summed phase arrays of 1024 bins per frame, appended alongside the
        /// matching Points_Log entry.
        /// </summary>
        List<double[]> all_points_gain_Log = new List<double[]>();
        List<double[]> IIR_all_points_gain_Log = new List<double[]>();
        /// <summary>
        /// Number of entries in every parameter collection: indices 0 and 1 are the HPF and LPF
        /// entries, 2 to 9 the bands. Loops index EQ_Ps and Show_EQ_Ps up to this count without
        /// checks, so both collections need at least ten items.
        /// </summary>
        private static int Channel_Count = 10;

        /// <summary>
        /// EQ图形参数PUCollection
        /// </summary>
        public ObservableCollection<EQ_Parameter> EQ_Ps { get { return (ObservableCollection<EQ_Parameter>)GetValue(EQ_PsProperty); } set { SetValue(EQ_PsProperty, value); } }
        /// <summary>
        /// Working copy that each mouse move overwrites from Show_EQ_Ps and then edits; it has no
        /// change callback, so writing it redraws nothing.
        /// </summary>
        public static readonly DependencyProperty EQ_PsProperty = DependencyProperty.Register("EQ_Ps", typeof(ObservableCollection<EQ_Parameter>), typeof(FFT_Draw), new UIPropertyMetadata());
        /// <summary>
        /// 紫色图形参数
        /// </summary>
        public ObservableCollection<EQ_Parameter> Show_EQ_Ps { get { return (ObservableCollection<EQ_Parameter>)GetValue(Show_EQ_PsProperty); } set { SetValue(Show_EQ_PsProperty, value); } }
        /// <summary>
        /// Parameters that are actually drawn; replacing the collection redraws and moves the
        /// change subscriptions to the new collection and its items.
        /// </summary>
        public static readonly DependencyProperty Show_EQ_PsProperty = DependencyProperty.Register("Show_EQ_Ps", typeof(ObservableCollection<EQ_Parameter>), typeof(FFT_Draw), new UIPropertyMetadata(Show_EQ_P_change));
        public static void Show_EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            var A = d as FFT_Draw;
            if (A != null)
            {
                // Redraws before rewiring handlers, so the new collection is drawn even if none of
                // its items ever raises a change.
                A.Draw_FFT_Base_EQ_Data();
                A.Show_OnItemsSourceChanged((ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)e.OldValue, (ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)e.NewValue);
            }
        }
        /// <summary>
        /// Moves the CollectionChanged handler and every item's PropertyChanged handler from the
        /// old collection to the new one; either side may be null, as on the first assignment made
        /// in the constructor.
        /// </summary>
        private void Show_OnItemsSourceChanged(ObservableCollection<EQ_Ctrl_P.EQ_Parameter> oldValue, ObservableCollection<EQ_Ctrl_P.EQ_Parameter> newValue)
        {
            var c = oldValue as INotifyCollectionChanged;
            if (c != null)
                c.CollectionChanged -= new NotifyCollectionChangedEventHandler(Show_NewValueINotifyCollectionChanged_CollectionChanged);
            var n = newValue as INotifyCollectionChanged;
            if (n != null)
                n.CollectionChanged += new NotifyCollectionChangedEventHandler(Show_NewValueINotifyCollectionChanged_CollectionChanged);
            if (oldValue != null)
            {
                List<EQ_Ctrl_P.EQ_Parameter> temp_Items = ((System.Collections.ObjectModel.ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)oldValue).ToList();
                if (temp_Items != null)
                {
                    for (int i = 0; i < temp_Items.Count(); i++)
                    {
                        EQ_Ctrl_P.EQ_Parameter EQ_P = temp_Items[i];
                        EQ_P.PropertyChanged -= new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                    }
                }
            }
            if (newValue != null)
            {
                List<EQ_Ctrl_P.EQ_Parameter> temp_Items = ((System.Collections.ObjectModel.ObservableCollection<EQ_Ctrl_P.EQ_Parameter>)newValue).ToList();
                if (temp_Items != null)
                {
                    for (int i = 0; i < temp_Items.Count(); i++)
                    {
                        EQ_Ctrl_P.EQ_Parameter EQ_P = temp_Items[i];
                        EQ_P.PropertyChanged += new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                    }
                }
            }
        }
        /// <summary>
        /// Any add, remove or reset on Show_EQ_Ps lands here: each current item is unsubscribed and
        /// then subscribed again, so an item already present keeps a single handler and a new item
        /// gains one, and then the chart is recalculated.
        /// </summary>
        private void Show_NewValueINotifyCollectionChanged_CollectionChanged(object sender, EventArgs e)
        {
            List<EQ_Ctrl_P.EQ_Parameter> temp_Items = Show_EQ_Ps.ToList();
            if (temp_Items != null)
            {
                for (int i = 0; i < temp_Items.Count(); i++)
                {
                    EQ_Ctrl_P.EQ_Parameter EQ_P = temp_Items[i];
                    EQ_P.PropertyChanged -= new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                    EQ_P.PropertyChanged += new PropertyChangedEventHandler(Show_NewValueINotifyCollectionChanged_Changed);
                }
            }
            Draw_FFT_Base_EQ_Data();
        }
        /// <summary>
        /// Any property change on a shown item triggers a full recalculation of all ten channels.
        /// </summary>
        private void Show_NewValueINotifyCollectionChanged_Changed(object sender, EventArgs e)
        {
            Draw_FFT_Base_EQ_Data();
        }
        /// <summary>
        /// 当EQ参数发生改变后，应用到EQ界面。
        /// </summary>
        private void EQ_Change_Updata_Data()
        {
            // Raises EQ_P_Change_Event with the dragged channel and a fresh ten-item copy of
            // EQ_Ps; within this control the only caller is the mouse-move handler, after a value
            // changed.
            EQ_P_RoutedEventArgs e = new EQ_P_RoutedEventArgs(EQ_P_Change_Event, this);
            e.Current_Channel = Current_Channel;
            // Fills the args' own EQ_Parameter objects through Copy instead of handing out EQ_Ps
            // itself.
            for (int i = 0; i < Channel_Count; i++)
            {
                e.EQ_Ps[i].Copy(EQ_Ps[i]);
            }
            // For filter type 3 the event takes the current channel's Q and gain by index from
            // Show_EQ_Ps, and for type 4 only the gain, so drag edits of those fields are not sent
            // for those types.
            if (Show_EQ_Ps[Current_Channel].Filter_Type == 3)
            {
                e.EQ_Ps[Current_Channel].Set_Q_By_Index(Show_EQ_Ps[Current_Channel].Q_Index);
                e.EQ_Ps[Current_Channel].Set_Gain_By_Index(Show_EQ_Ps[Current_Channel].G_Index);
            }
            if (Show_EQ_Ps[Current_Channel].Filter_Type == 4)
            {
               e.EQ_Ps[Current_Channel].Set_Gain_By_Index(Show_EQ_Ps[Current_Channel].G_Index);
            }
            RaiseEvent(e);
        }
        /// <summary>
        /// Bubbling routed event through which parent elements receive edited parameters as
        /// EQ_P_RoutedEventArgs.
        /// </summary>
        public event RoutedEventHandler EQ_P_Change
        {
            add { AddHandler(EQ_P_Change_Event, value); }
            remove { RemoveHandler(EQ_P_Change_Event, value); }
        }
        public static readonly RoutedEvent EQ_P_Change_Event = EventManager.RegisterRoutedEvent("EQ_P_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(FFT_Draw));
        /// <summary>
        /// Event payload: the dragged channel and ten new EQ_Parameter objects created in the
        /// constructor, ready for EQ_Change_Updata_Data to fill by index.
        /// </summary>
        public class EQ_P_RoutedEventArgs : RoutedEventArgs
        {
            public int Current_Channel = 0;
            public ObservableCollection<EQ_Parameter> EQ_Ps = new ObservableCollection<EQ_Parameter>();
            public EQ_P_RoutedEventArgs(RoutedEvent routedEvent, object source)
                : base(routedEvent, source) 
            {
                for (int i = 0; i < Channel_Count; i++)
                {
                    EQ_Ps.Add(new EQ_Parameter());
                }
            }
        }
        /// <summary>
        /// F轴绘制图形参数
        /// </summary>
        public IEnumerable<double> F_Double_ItemsSource { get { return (IEnumerable<double>)GetValue(F_Double_ItemsSourceProperty); } set { SetValue(F_Double_ItemsSourceProperty, value); } }
        /// <summary>
        /// Replacing the frequency table also moves MinFreq and MaxFreq; the callback reads the
        /// property back instead of e.NewValue and expects a non-null sequence.
        /// </summary>
        public static readonly DependencyProperty F_Double_ItemsSourceProperty = DependencyProperty.Register("F_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FFT_Draw), new PropertyMetadata(F_Double_ItemsSource_Chenge));
        public static void F_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw o = d as FFT_Draw;
            o.Set_F_List = ((IEnumerable<double>)o.GetValue(F_Double_ItemsSourceProperty)).ToList().ToArray();
        }
        /// <summary>
        /// Q轴绘制图形参数
        /// </summary>
        public IEnumerable<double> Q_Double_ItemsSource { get { return (IEnumerable<double>)GetValue(Q_Double_ItemsSourceProperty); } set { SetValue(Q_Double_ItemsSourceProperty, value); } }
        /// <summary>
        /// The Q table drives both the Q bar length through Get_Q_Num and the Q index chosen while
        /// dragging a Q circle.
        /// </summary>
        public static readonly DependencyProperty Q_Double_ItemsSourceProperty = DependencyProperty.Register("Q_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FFT_Draw), new PropertyMetadata(Q_Double_ItemsSource_Chenge));
        public static void Q_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw o = d as FFT_Draw;
            o.Set_Q_List = ((IEnumerable<double>)o.GetValue(Q_Double_ItemsSourceProperty)).ToList().ToArray();
        }

        /// <summary>
        /// G轴绘制图形参数
        /// </summary>
        public IEnumerable<double> G_Double_ItemsSource { get { return (IEnumerable<double>)GetValue(G_Double_ItemsSourceProperty); } set { SetValue(G_Double_ItemsSourceProperty, value); } }
        /// <summary>
        /// The gain table sets Min_Gain and Max_Gain, which clamp gain drags at the top and bottom
        /// of the range.
        /// </summary>
        public static readonly DependencyProperty G_Double_ItemsSourceProperty = DependencyProperty.Register("G_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FFT_Draw), new PropertyMetadata(G_Double_ItemsSource_Chenge));
        public static void G_Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FFT_Draw o = d as FFT_Draw;
            o.Set_G_List = ((IEnumerable<double>)o.GetValue(G_Double_ItemsSourceProperty)).ToList().ToArray();
        }

        /// <summary>
        /// Vertical scale presets: Y_24, Y_18 and Y_15 set Y_Length to 72, 48 and 40 dB in
        /// Back_Change, with outer grid lines at plus and minus 24, 18 and 15 dB.
        /// </summary>
        public enum Y_Mask_Type
        {
            Y_24,
            Y_18,
            Y_15
        }
        /// <summary>
        /// Y轴绘制类型
        /// </summary>
        public Y_Mask_Type Y_Length_Mask_Type { get { return (Y_Mask_Type)GetValue(Y_Length_Mask_TypeProperty); } set { SetValue(Y_Length_Mask_TypeProperty, value); } }
        /// <summary>
        /// Defaults to Y_24, matching the Y_Length of 72 and the grid drawn in the constructor; a
        /// change rebuilds the background grid.
        /// </summary>
        public static readonly DependencyProperty Y_Length_Mask_TypeProperty = DependencyProperty.Register("Y_Length_Mask_Type", typeof(Y_Mask_Type), typeof(FFT_Draw), new UIPropertyMetadata(Y_Mask_Type.Y_24, Y_Length_Mask_Type_change));
        public static void Y_Length_Mask_Type_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as FFT_Draw;
            if (o != null)
            {
                o.Back_Change(o.Y_Length_Mask_Type);
            }
        }
        /// <summary>
        /// Rebuilds the background for a scale preset: clears FFT_Back, adds the 800 by 198 frame,
        /// takes the old Y labels off Base_Grid, sets Y_Length and draws the matching grid.
        /// Y_Length must be set before FFT_XY_Grid_18 or FFT_XY_Grid_15 runs, because both place
        /// their lines with it. Curves take the new scale on the next redraw, since GAIN_TO_Y reads
        /// Y_Length.
        /// </summary>
        public void Back_Change(Y_Mask_Type Change_Type)
        {
            FFT_Back.Children.Clear();
            FFT_Back.Children.Add(new Border
            {
                Height = 198,
                Width = 800,
                BorderThickness = new Thickness(1),
                BorderBrush = System.Windows.Media.Brushes.Green,
                IsEnabled = false
            });
            for (int i = 0; i < Y_Labels.Count; i++)
            {
                Base_Grid.Children.Remove(Y_Labels[i]);
            }
            if (Change_Type == Y_Mask_Type.Y_24)
            {
                Y_Length = 72;
                FFT_XY_Grid();
            }
            if (Change_Type == Y_Mask_Type.Y_18)
            {
                Y_Length = 48;
                FFT_XY_Grid_18();
            }
            if (Change_Type == Y_Mask_Type.Y_15)
            {
                Y_Length = 40;
                FFT_XY_Grid_15();
            }
        }
        /// <summary>
        /// Q handle geometry in pixels: the gap from the centre before Q travel starts, and the
        /// travel length that covers the whole Q table. Dragging 10 px or less from the centre
        /// gives index 0, and 45 px or more gives the last index.
        /// </summary>
        private double Q_Line_Length = 35;
        private double Q_Const_Length = 10;
        /// <summary>
        /// EQ曲线计算模式
        /// </summary>
        public int Line_calculate_Model
        {
            // 0 selects the FFTCaculate_V1 calculator in Draw_FFT_Base_EQ_Data and any other value
            // selects FFTCaculate; there is no change callback, so a new value applies on the next
            // recalculation.
            get { return (int)GetValue(Line_calculate_ModelProperty); }
            set { SetValue(Line_calculate_ModelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Line_calculate_Model.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty Line_calculate_ModelProperty =
            DependencyProperty.Register("Line_calculate_Model", typeof(int), typeof(FFT_Draw), new UIPropertyMetadata(0));
        /// <summary>
        /// RTA values indexed by bins of Sample_Interval Hz, replaced whenever ItemsSource_RTA
        /// changes and read by Get_G_By_F.
        /// </summary>
        public List<double> Value_Point_Y = new List<double>();
        /// <summary>
        /// Seventy-two bar frequencies built in the constructor, eight per segment from 20 Hz up to
        /// 18750 Hz.
        /// </summary>
        List<double> Fres = new List<double>();
        /// <summary>
        /// Width in Hz of one Value_Point_Y bin, used by Get_G_By_F to turn a frequency into an
        /// index.
        /// </summary>
        double Sample_Interval = 5.38330078125;

        /// <summary>
        /// Summed response path from the latest redraw, kept so a Line_Brush change can recolour it
        /// without redrawing.
        /// </summary>
        public Path Main_Path=null;
        /// <summary>
        /// 绘制图形线条颜色
        /// </summary>
        public System.Windows.Media.Brush Line_Brush { get { return (System.Windows.Media.Brush)GetValue(Line_BrushProperty); } set { SetValue(Line_BrushProperty, value); } }
        /// <summary>
        /// Defaults to red; the callback only restyles Main_Path, and later redraws read the
        /// property directly.
        /// </summary>
        public static readonly DependencyProperty Line_BrushProperty = DependencyProperty.Register("Line_Brush", typeof(System.Windows.Media.Brush), typeof(FFT_Draw), new PropertyMetadata(System.Windows.Media.Brushes.Red, Line_Brush_Chenge));
        public static void Line_Brush_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (d as FFT_Draw);
            if (target != null)
            {
                if (target.Main_Path != null)
                {
                    target.Main_Path.Stroke = target.Line_Brush;
                }
            }
        }
        /// <summary>
        /// 绘制辅助图形的参数集
        /// </summary>
        private System.Windows.Media.Brush[] Channel_Brush = new System.Windows.Media.Brush[10]
        {
            System.Windows.Media.Brushes.Transparent,
            System.Windows.Media.Brushes.Transparent,

            new System.Windows.Media.BrushConverter().ConvertFromString("#E9FCE3")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#008CF5")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#A6CAF0")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#FF00FF")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#1CA361")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#3A6EA5")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#FF0000")as System.Windows.Media.SolidColorBrush,
            new System.Windows.Media.BrushConverter().ConvertFromString("#FFFF00")as System.Windows.Media.SolidColorBrush,
        };
        /// <summary>
        /// Y-axis labels added by Draw_Y_Grid, kept so Back_Change can take them off Base_Grid
        /// before drawing another scale.
        /// </summary>
        public List<Label> Y_Labels = new List<Label>();
        //计算FFT和IIR波形
        public FFT.NormeDorFFTCaculate FFTCaculate = new FFT.NormeDorFFTCaculate();
        /// <summary>
        /// Second calculator, used when Line_calculate_Model is 0; both calculators are called
        /// through the same five calculation methods in Draw_FFT_Base_EQ_Data.
        /// </summary>
        public User_Ctrl.FFT_Ctrl_Caculate_V1.NormeDorFFTCaculate_V1 FFTCaculate_V1 = new User_Ctrl.FFT_Ctrl_Caculate_V1.NormeDorFFTCaculate_V1();
        /// <summary>
        /// Wires the timer, supplies default collections when none are set yet, loads the XAML,
        /// builds the RTA bar frequencies and draws the default 72 dB grid.
        /// </summary>
        public FFT_Draw()
        {
            Show_Data_Timers.Elapsed += new ElapsedEventHandler(Show_FFT_Data);
            // Default set of ten parameters, with HPLFlags 0 on the first entry and 1 on the
            // second.
            if (EQ_Ps == null)
            {
                ObservableCollection<EQ_Parameter> T_EQ = new ObservableCollection<EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    T_EQ.Add(new EQ_Parameter());
                }
                T_EQ[0].HPLFlags = 0;
                T_EQ[1].HPLFlags = 1;
                EQ_Ps = T_EQ;
            }
            // Assigning Show_EQ_Ps fires Show_EQ_P_change, which runs a first calculation and
            // starts the timer before InitializeComponent; the drawing itself is posted to the
            // dispatcher and runs after the constructor returns.
            if (Show_EQ_Ps == null)
            {
                ObservableCollection<EQ_Parameter> T_EQ = new ObservableCollection<EQ_Parameter>();
                for (int i = 0; i < Channel_Count; i++)
                {
                    T_EQ.Add(new EQ_Parameter());
                }
                T_EQ[0].HPLFlags = 0;
                T_EQ[1].HPLFlags = 1;
                Show_EQ_Ps = T_EQ;
            }
            InitializeComponent();
            // Integer arithmetic truncates each segment's step, so 30 / 8 gives 3 and the first
            // segment is 20, 23, up to 41, while the last segment steps by 1250 from 10000 to
            // 18750.
            int Fre_Num = 8;
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(20 + 30 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(50 + 50 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(100 + 100 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(200 + 300 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(500 + 500 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(1000 + 1000 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(2000 + 3000 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(5000 + 5000 / Fre_Num * i);
            }
            for (int i = 0; i < Fre_Num; i++)
            {
                Fres.Add(10000 + 10000 / Fre_Num * i);
            }
            // Draws the Y_24 grid to match the default Y_Length of 72.
            FFT_XY_Grid();
        }

        //绘制x轴
        private void FFT_XY_Grid()
        {
            // Vertical lines from 20 Hz to 20 kHz on the log scale, with labels only where the
            // flag is true (20, 30, 60, 100, 200, 300, 600 and so on per decade); every preset
            // draws the same set.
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

            // Lines at sixths of the height, 33, 66, 99, 132 and 165 px, which at 2.75 px per dB
            // are exactly +24, +12, 0, -12 and -24 dB.
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 1, 1, "+24");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 2, 1, "+12");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 3, 1, "0dB");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 4, 1, "-12");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 5, 1, "-24");
        }
        /// <summary>
        /// Same X grid; Y lines sit at multiples of 198 / 48 = 4.125 px, so 6 units gives 24.75 px,
        /// which GAIN_TO_Y returns for +18 dB once Y_Length is 48.
        /// </summary>
        private void FFT_XY_Grid_18()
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

            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 6, 1, "+18");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 15, 1, " +9");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 24, 1, "0dB");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 33, 1, " -9");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 42, 1, "-18");
        }
        /// <summary>
        /// With Y_Length 40 each unit is 4.95 px: +15 dB sits at 5 units (24.75 px), 0 dB at 20
        /// units (99 px), and 12 and 28 units give exactly +8 and -8 dB.
        /// </summary>
        private void FFT_XY_Grid_15()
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

            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 5, 1, "+15");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 12, 1, " +8");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 20, 1, "0dB");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 28, 1, " -8");
            Draw_Y_Grid(FFT_Draw_Heigh / Y_Length * 35, 1, "-15");
        }

        /// <summary>
        /// Full-scale RTA value: a Value_Point_Y entry equal to this fills the plot height in
        /// Show_Value, and larger values are clamped at the top.
        /// </summary>
        double Y_P = 100000;
        /// <summary>
        /// 绘制对应X轴、Y轴的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Draw_FFT_Base_EQ_Data(object sender = null, EventArgs e = null)
        {
            // Calculates every channel's response from Show_EQ_Ps and queues it for drawing
            // without drawing anything itself; it returns at once while no collection is set, and
            // its parameters let it serve as an event handler.
            if(Show_EQ_Ps == null)
            {
                return;
            }
            // One point list per channel is added in channel order, so list_points[Channel] is
            // always the current channel's list; the two arrays are running sums over 1024 bins.
            List<List<Point>> list_points = new List<List<Point>>();
            double[] all_points_gain = new double[1024];
            double[] all_points_gain_PHASE = new double[1024];
            for (int Channel = 0; Channel < Channel_Count; Channel++)
            {
                // Channels 0 and 1 use the high/low pass calculation, passing 0 for channel 0 and
                // 1 for channel 1 as the first argument.
                if (Channel < 2)
                {
                    list_points.Add(new List<Point>());
                    double[] points_gain = new double[1024];
                    double[] PHASE = new double[1024];
                    // Model 0 uses the V1 calculator, any other value the FFTCaculate one.
                    if (Line_calculate_Model == 0)
                    {
                        points_gain = FFTCaculate_V1.CalculateHLPF_FFT((byte)(Channel > 0 ? 1 : 0), (byte)Show_EQ_Ps[Channel].Filter_Type, Show_EQ_Ps[Channel].Freq);
                        PHASE = FFTCaculate_V1.Return_IIR_Datas_HLP((byte)(Channel > 0 ? 1 : 0), (byte)Show_EQ_Ps[Channel].Filter_Type, Show_EQ_Ps[Channel].Freq);
                    }
                    else
                    {
                        points_gain = FFTCaculate.CalculateHLPF_FFT((byte)(Channel > 0 ? 1 : 0), Show_EQ_Ps[Channel].Filter_Type, Show_EQ_Ps[Channel].Freq);
                        PHASE = FFTCaculate.Return_IIR_Datas_HLP((byte)(Channel > 0 ? 1 : 0), (byte)Show_EQ_Ps[Channel].Filter_Type, Show_EQ_Ps[Channel].Freq);
                    }
                    // A disabled channel contributes no phase, as its array is zeroed before
                    // summing; the loop bound is the 1024-bin sum array, so PHASE needs at least
                    // that many entries.
                    if (Show_EQ_Ps[Channel].If_Disable_Channel)
                    {
                        for (int i = 0; i < all_points_gain_PHASE.Length; i++)
                        {
                            PHASE[i] = 0;
                        }
                    }
                    for (int i = 0; i < PHASE.Length; i++)
                    {
                        all_points_gain_PHASE[i] += PHASE[i];
                    }
                    // Each bin index maps straight to X through NFFT_to_X, so bin 233 lands at X =
                    // 0 and bin 1016 at X = 800. Gain always enters the sum, but only points
                    // strictly inside the width and below the top edge (Y > 0) are kept for the
                    // channel's filled area.
                    for (int ii = 0; ii < points_gain.Length; ii++)
                    {
                        all_points_gain[ii] += points_gain[ii];
                        Point Ps = new Point();
                        Ps.X = NFFT_to_X(ii);
                        Ps.Y = GAIN_TO_Y(points_gain[ii]);
                        
                        if (Ps.Y > 0 && Ps.X > FFT_Draw_Width_MIN && Ps.X < FFT_Draw_Width_MAX)
                        {
                            list_points[Channel].Add(Ps);
                        }
                    }
                }
                else
                {
                    // Bands 2 to 9 go through the EQ calculation.
                    list_points.Add(new List<Point>());
                    double[] points_gain = new double[1024];
                    double[] PHASE = new double[1024];
                    //IIR计算
                    if(Line_calculate_Model == 0)
                    {
                        // With the V1 calculator a disabled band gets gain, frequency and Q of 0
                        // and type 1; enabled bands of type 3 or above also get gain 0 and type 1,
                        // while types 0 to 2 pass their gain and Filter_Type + 1.
                        points_gain = 
                        FFTCaculate_V1.CalculateEQ_FFT(
                        !Show_EQ_Ps[Channel].If_Disable_Channel && Show_EQ_Ps[Channel].Filter_Type <= 2 ? Show_EQ_Ps[Channel].Gain : 0, 
                        Show_EQ_Ps[Channel].If_Disable_Channel ? 0 : Show_EQ_Ps[Channel].Freq, 
                        Show_EQ_Ps[Channel].If_Disable_Channel ? 0 : Show_EQ_Ps[Channel].Qfactor, 
                        !Show_EQ_Ps[Channel].If_Disable_Channel && Show_EQ_Ps[Channel].Filter_Type <= 2 ? Show_EQ_Ps[Channel].Filter_Type + 1 : 1, 
                        0, 
                        0);
                        // Types below 3 take phase from Return_IIR_Datas, called without arguments
                        // right after CalculateEQ_FFT on the same calculator; types 3 and up ask
                        // for an all-pass phase from type, frequency and Q.
                        if (Show_EQ_Ps[Channel].Filter_Type < 3)
                        {
                            PHASE = FFTCaculate_V1.Return_IIR_Datas();
                        }else{
                            PHASE = FFTCaculate_V1.Return_IIR_Datas_Allpass(Show_EQ_Ps[Channel].Filter_Type, Show_EQ_Ps[Channel].Freq, Show_EQ_Ps[Channel].Qfactor);
                        }
                    }else
                    {
                        // This calculator maps a disabled band to gain 0, 20 Hz, Q 0.3 and type 1,
                        // and passes every enabled type as Filter_Type + 1 with its own gain.
                        points_gain = 
                        FFTCaculate.CalculateEQ_FFT(
                        Show_EQ_Ps[Channel].If_Disable_Channel ? 0 : Show_EQ_Ps[Channel].Gain, 
                        Show_EQ_Ps[Channel].If_Disable_Channel ? 20 : Show_EQ_Ps[Channel].Freq, 
                        Show_EQ_Ps[Channel].If_Disable_Channel ? 0.3 : Show_EQ_Ps[Channel].Qfactor, 
                        Show_EQ_Ps[Channel].If_Disable_Channel ? 1 : Show_EQ_Ps[Channel].Filter_Type + 1, 
                        0, 
                        0);
                        if (Show_EQ_Ps[Channel].Filter_Type < 3)
                        {
                            PHASE = FFTCaculate.Return_IIR_Datas();
                        }
                        else
                        {
                            PHASE = FFTCaculate.Return_IIR_Datas_Allpass(Show_EQ_Ps[Channel].Filter_Type, Show_EQ_Ps[Channel].Freq, Show_EQ_Ps[Channel].Qfactor);
                        }
                    }
                    if (Show_EQ_Ps[Channel].If_Disable_Channel)
                    {
                        for (int i = 0; i < all_points_gain_PHASE.Length; i++)
                        {
                            PHASE[i] = 0;
                        }
                    }
                    for (int i = 0; i < PHASE.Length; i++)
                    {
                        all_points_gain_PHASE[i] += PHASE[i];
                    }
                    for (int ii = 0; ii < points_gain.Length; ii++)
                    {
                        all_points_gain[ii] += points_gain[ii];
                        Point Ps = new Point();
                        Ps.X = NFFT_to_X(ii);
                        Ps.Y = GAIN_TO_Y(points_gain[ii]);
                        if (Ps.Y > 0 && Ps.X > FFT_Draw_Width_MIN && Ps.X < FFT_Draw_Width_MAX)
                        {
                            list_points[Channel].Add(Ps);
                        }
                    }
                }
            }
            // Queues the frame and starts the timer; if several calculations happen before it
            // fires, Show_FFT_Data draws only the newest.
            Points_Log.Add(list_points);
            IIR_all_points_gain_Log.Add(all_points_gain_PHASE);
            all_points_gain_Log.Add(all_points_gain);
            Show_Data_Timers.Start();
        }
        /// <summary>
        /// 展示EQ数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Show_FFT_Data(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread, so all drawing is posted to the dispatcher. The posted work
            // rebuilds FFT_Draw_Board from the newest frame in this order: channel fills, the
            // phase curve, the summed gain curve, then handles for enabled channels. Mouse-up also
            // calls this directly with null arguments.
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if ((Points_Log.Count == 0 || all_points_gain_Log.Count == 0) || Show_EQ_Ps == null)
                    {
                        return;
                    }
                    // The last entries are read before the size checks, so clearing a log that
                    // grew past ten entries never drops the frame about to be drawn.
                    List<List<Point>> list_points = Points_Log[Points_Log.Count - 1];
                    double[] all_points_gain = all_points_gain_Log[all_points_gain_Log.Count - 1];
                    if (Points_Log.Count > 10) Points_Log.Clear();
                    if (all_points_gain_Log.Count > 10) all_points_gain_Log.Clear();
                    if (FFT_Draw_Board != null)
                    {
                        FFT_Draw_Board.Children.Clear();
                    }

                    Draw_Opacity_Path(list_points);

                    // The phase sum is drawn as a lime line on the plus or minus 180 degree scale,
                    // with visibility taken from Is_Show_Phase_Line at this moment.
                    if (IIR_all_points_gain_Log.Count != 0)
                    {
                        double[] IIR_all_points_gain = IIR_all_points_gain_Log[IIR_all_points_gain_Log.Count - 1];
                        List<Point> IIR_points_list = new List<Point>();
                        if (IIR_all_points_gain_Log.Count > 10) IIR_all_points_gain_Log.Clear();
                        for (int ii = 0; ii < IIR_all_points_gain.Length; ii++)
                        {
                            if (ii > IIR_all_points_gain.Length - 1) break;
                            Point Ps = new Point();
                            Ps.X = NFFT_to_X(ii);
                            Ps.Y = GAIN_TO_Y_Phase(IIR_all_points_gain[ii]);
                            IIR_points_list.Add(Ps);
                        }
                        if (IIR_points_list.Count > 0)
                        {
                            var geometry = new PathGeometry();
                            var figureCollection = new PathFigureCollection();
                            var figure = new PathFigure();
                            figure.IsClosed = false;
                            figure.IsFilled = true;
                            figure.StartPoint = IIR_points_list[0];
                            var segmentCollection = new PathSegmentCollection();
                            for (int i = 0; i < IIR_points_list.Count; i++)
                            {
                                if (i > IIR_points_list.Count - 1) break;
                                segmentCollection.Add(new LineSegment(IIR_points_list[i], true));
                            }
                            figure.Segments = segmentCollection;
                            geometry.Figures.Add(figure);
                            var myPath = new Path();
                            myPath.Stroke = System.Windows.Media.Brushes.Lime;
                            myPath.StrokeThickness = 1.5;
                            myPath.Data = geometry;
                            myPath.AllowDrop = true;
                            myPath.Opacity = 1;
                            myPath.Visibility = Is_Show_Phase_Line ? Visibility.Visible : Visibility.Collapsed;
                            FFT_Draw_Board.Children.Add(myPath);
                        }
                        if (IIR_Points_Log.Count > 10) IIR_Points_Log.Clear();
                    }
                    // The summed gain curve uses bins 0 to 1022 without clipping, so it includes
                    // points left of X = 0 (bin 0 maps to about X = -238); it is drawn in
                    // Line_Brush and kept in Main_Path.
                    List<Point> all_points_list = new List<Point>();
                    for (int iii = 0; iii < all_points_gain.Length - 1; iii++)
                    {
                        if (iii > all_points_gain.Length - 1) break;
                        Point Ps = new Point();
                        Ps.X = NFFT_to_X(iii);
                        Ps.Y = GAIN_TO_Y(all_points_gain[iii]);
                        all_points_list.Add(Ps);
                    }
                    var geometry1 = new PathGeometry();
                    var figureCollection1 = new PathFigureCollection();
                    var figure1 = new PathFigure();
                    figure1.IsClosed = false;
                    figure1.IsFilled = true;
                    figure1.StartPoint = all_points_list[0];
                    var segmentCollection1 = new PathSegmentCollection();
                    for (int i = 0; i < all_points_list.Count; i++)
                    {
                        if (i > all_points_list.Count - 1) break;
                        segmentCollection1.Add(new LineSegment(all_points_list[i], true));
                    }
                    figure1.Segments = segmentCollection1;
                    geometry1.Figures.Add(figure1);
                    var myPath1 = new Path();
                    myPath1.Stroke = Line_Brush;
                    myPath1.StrokeThickness = 1.5;
                    myPath1.Data = geometry1;
                    myPath1.AllowDrop = true;
                    myPath1.Opacity = 1;
                    FFT_Draw_Board.Children.Add(myPath1);
                    Main_Path = myPath1;
                    // Each enabled channel gets a handle at the X of its frequency and the Y of
                    // its gain; Draw_Line_Box draws a circle for channels 0 and 1 and a Q bar
                    // handle for the rest.
                    for (int Channel = 0; Channel < Channel_Count; Channel++)
                    {
                        if (Channel < 2)
                        {
                            if (!Show_EQ_Ps[Channel].If_Disable_Channel)
                                Draw_Line_Box(Freq_to_X(Show_EQ_Ps[Channel].Freq), GAIN_TO_Y(Show_EQ_Ps[Channel].Gain), Channel);
                        }
                        else
                        {
                            if (!Show_EQ_Ps[Channel].If_Disable_Channel)
                                Draw_Line_Box(Freq_to_X(Show_EQ_Ps[Channel].Freq), GAIN_TO_Y(Show_EQ_Ps[Channel].Gain), Channel);
                        }

                    }
                }));
           // Stops the timer from the timer thread right after posting, so one Start in
           // Draw_FFT_Base_EQ_Data gives one redraw; the posted work may still run after this
           // line.
           Show_Data_Timers.Stop();
        }
        /// <summary>
        /// 获取Q值所在集合的索引
        /// </summary>
        /// <param name="Q">Q值</param>
        /// <returns>对应Q值的索引</returns>
        public int Get_Q_Num(double Q)
        {
            // Exact equality search, so a Q that is not exactly a table entry returns -1, and
            // Draw_Line_Box then draws a Q bar about 0.27 px shorter per side than index 0 would.
            for (int i = 0; i < Set_Q_List.Count(); i++)
            {
                if (Q == Set_Q_List[i]) return i;
            }
            return -1;
        }
        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="W"></param>
        /// <param name="H"></param>
        /// <param name="channel_num"></param>
        /// <param name="grid"></param>
        public Path Draw_Rect(double X, double Y, double W, double H, int channel_num, Grid grid)
        {
            // Builds the 12 by 12 centre square of a band handle; dragging starts from it through
            // Draw_Board_Catch_Mouse, which reads the channel from Tag. The path is returned at
            // once but joins the grid later, on the dispatcher.
            Path myPath = new Path();
            // White at alpha 1 is nearly invisible, but a non-null fill makes the inside of the
            // shape receive clicks, not just its outline.
            System.Windows.Media.Brush rect_fill = new SolidColorBrush(Color.FromArgb(0x01, 0xFF, 0xFF, 0xFF));
            var rect = new RectangleGeometry();
            rect.Rect = new Rect(X, Y, W, H);
            myPath.Data = rect;
            myPath.Stroke = Channel_Brush[channel_num];
            myPath.StrokeThickness = 2;
            myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse;
            myPath.Fill = rect_fill;
            myPath.AllowDrop = true;
            myPath.Tag = channel_num.ToString();
            this.Dispatcher.BeginInvoke(new Action(
               () =>
               {
                   grid.Children.Add(myPath);
               }));
            return myPath;
        }
        /// <summary>
        /// Attached to the centre square's MouseMove: shows the Q bar, both Q circles and the OB
        /// strip, but only for filter types 0 and 4. The grid's Tag holds the channel as an int,
        /// set in Draw_Line_Box.
        /// </summary>
        public void Mouse_Enter_Path(object sender, MouseEventArgs e)
        {
            Path temp_Path = (Path)sender;
            Grid Temp_Grid = temp_Path.Parent as Grid;
            if (Show_EQ_Ps[(int)Temp_Grid.Tag].Filter_Type > 0 && Show_EQ_Ps[(int)Temp_Grid.Tag].Filter_Type != 4)
            {
                return;
            }
            this.Dispatcher.BeginInvoke(new Action(
               () =>
               {
                   // Looked up in the band grid's own name scope, created in Draw_Line_Box, so
                   // only this band's parts are found.
                   Path L1 = Temp_Grid.FindName("L") as Path;
                   Path L_C1 = Temp_Grid.FindName("L_C") as Path;
                   Path R_C1 = Temp_Grid.FindName("R_C") as Path;
                   Border OB1 = Temp_Grid.FindName("OB") as Border;
                   L1.Visibility = Visibility.Visible;
                   L_C1.Visibility = Visibility.Visible;
                   R_C1.Visibility = Visibility.Visible;
                   OB1.Visibility = Visibility.Visible;
                   L1.IsEnabled = true;
                   L_C1.IsEnabled = true;
                   R_C1.IsEnabled = true;
                   OB1.IsEnabled = true;
               }));
        }
        /// <summary>
        /// Draws a Q circle of radius 6 at one end of the Q bar and registers it under Name (L_C or
        /// R_C) in the grid's name scope, on the dispatcher. Tag is channel,name, which
        /// Draw_Board_Catch_Mouse1 splits. The circle is visible only while this channel is dragged
        /// and its type is 0 or 4; visible circles go into Paths so mouse-up can hide them.
        /// </summary>
        public void Draw_Rect(double X, double Y, int channel_num, Grid grid, string Name)
        {
            Path myPath = new Path();
            var rect = new EllipseGeometry();
            rect.Center = new Point(X, Y);
            rect.RadiusX = 6;
            rect.RadiusY = 6;
            myPath.Data = rect;
            myPath.Stroke = Channel_Brush[channel_num];
            myPath.StrokeThickness = 2;
            System.Windows.Media.Brush rect_fill = new SolidColorBrush(Color.FromArgb(0x01, 0xFF, 0xFF, 0xFF));
            myPath.Fill = rect_fill;
            myPath.AllowDrop = true;
            myPath.Tag = channel_num.ToString() + "," + Name;
            if (If_Move && Current_Channel == channel_num && (Show_EQ_Ps[channel_num].Filter_Type == 0 || Show_EQ_Ps[channel_num].Filter_Type == 4))
            {
                myPath.Visibility = Visibility.Visible;
                Paths.Add(myPath);
            }
            else
            {
                myPath.Visibility = Visibility.Hidden;
            }
            myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse1;
            this.Dispatcher.BeginInvoke(new Action(
               () =>
               {
                   grid.Children.Add(myPath);
                   grid.RegisterName(Name, myPath);
               }));
        }
        /// <summary>
        /// Click on a Q circle: takes the channel and side from Tag, captures the mouse on
        /// FFT_Draw_Board so moves keep arriving after the pointer leaves the circle, and sets
        /// Is_Move_Q so moves change Q rather than frequency and gain.
        /// </summary>
        private void Draw_Board_Catch_Mouse1(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Path Temp_Path = sender as System.Windows.Shapes.Path;
            Current_Channel = int.Parse(((string)Temp_Path.Tag).Split(',')[0]);
            R_OR_L_Q = ((string)Temp_Path.Tag).Split(',')[1] == "R_C";
            FFT_Draw_Board.CaptureMouse();
            If_Move = true;
            Is_Move_Q = true;
            // Shows the Q bar and both circles of the clicked band for the duration of the drag.
            if (Current_Channel >= 2)
            {
                Grid Temp_Grid = Temp_Path.Parent as Grid;
                Path L1 = Temp_Grid.FindName("L") as Path;
                Path L_C1 = Temp_Grid.FindName("L_C") as Path;
                Path R_C1 = Temp_Grid.FindName("R_C") as Path;
                L1.Visibility = Visibility.Visible;
                L_C1.Visibility = Visibility.Visible;
                R_C1.Visibility = Visibility.Visible;
                L1.IsEnabled = true;
                L_C1.IsEnabled = true;
                R_C1.IsEnabled = true;
            }
        }
        /// <summary>
        /// Click on an HPF or LPF circle or a band's centre square: sets the channel from Tag,
        /// captures the mouse and starts a frequency and gain drag. If_Move is set before the type
        /// check, so bands of other types still drag; only their Q parts stay hidden.
        /// </summary>
        private void Draw_Board_Catch_Mouse(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Path Temp_Path = sender as System.Windows.Shapes.Path;
            Current_Channel = int.Parse((string)Temp_Path.Tag);
            FFT_Draw_Board.CaptureMouse();
            If_Move = true;
            if (Current_Channel >= 2)
            {
                if (Show_EQ_Ps[Current_Channel].Filter_Type > 0 && Show_EQ_Ps[Current_Channel].Filter_Type != 4)
                {
                    return;
                }
                Grid Temp_Grid = Temp_Path.Parent as Grid;
                Path L1 = Temp_Grid.FindName("L") as Path;
                Path L_C1 = Temp_Grid.FindName("L_C") as Path;
                Path R_C1 = Temp_Grid.FindName("R_C") as Path;
                L1.Visibility = Visibility.Visible;
                L_C1.Visibility = Visibility.Visible;
                R_C1.Visibility = Visibility.Visible;
                L1.IsEnabled = true;
                L_C1.IsEnabled = true;
                R_C1.IsEnabled = true;
            }
        }
        //绘制x轴
        private void Draw_X_Grid(double x, int thickness, bool if_show_value)
        {
            // Draws one vertical line at the X of frequency x; labelled lines also get a label in
            // Base_Grid 220 px down and 10 px right, printed in kHz from 1000 upward, so 2000
            // gives 2kHz.
            double temp = x;
            x = Freq_to_X(x);
            var rect = new LineGeometry();
            rect.StartPoint = new Point(x, 0);
            rect.EndPoint = new Point(x, 200);
            var myPath = new Path();
            myPath.Stroke = System.Windows.Media.Brushes.Green;
            myPath.StrokeThickness = thickness;
            myPath.Data = rect;
            FFT_Back.Children.Add(myPath);
            if (if_show_value)
            {
                Label New_Label = new Label();
                New_Label.Foreground = System.Windows.Media.Brushes.White;
                New_Label.Margin = new Thickness()
                {
                    Left = x + 10,
                    Top = 220,
                };
                if (temp >= 1000)
                {
                    New_Label.Content = (temp / 1000).ToString() + "kHz";
                }
                else
                {
                    New_Label.Content = temp.ToString() + "Hz";
                }
                Base_Grid.Children.Add(New_Label);
            }
        }
        /// <summary>
        /// Draws one horizontal line across the 800 px width and a label 10 px below it at the left
        /// edge, recording the label in Y_Labels so a scale change can remove it.
        /// </summary>
        private void Draw_Y_Grid(double y, int thickness, string show_value)
        {
            var rect = new LineGeometry();
            rect.StartPoint = new Point(0, y);
            rect.EndPoint = new Point(800, y);
            var myPath = new Path();
            myPath.Stroke = System.Windows.Media.Brushes.Green;
            myPath.StrokeThickness = thickness;
            myPath.Data = rect;
            FFT_Back.Children.Add(myPath);
            Label New_Label = new Label();
            New_Label.Foreground = System.Windows.Media.Brushes.White;
            New_Label.Content = show_value;
            Thickness Thic = new Thickness();
            Thic.Left = 0;
            Thic.Top = 10 + y;
            New_Label.Margin = Thic;
            Base_Grid.Children.Add(New_Label);
            Y_Labels.Add(New_Label);
        }
        /// <summary>
        /// Posts a red 1.5 px line between two points onto FFT_Draw_Board through the dispatcher.
        /// </summary>
        private void Draw_Line(Point P1, Point P2)
        {
            var rect = new LineGeometry();
            rect.StartPoint = P1;
            rect.EndPoint = P2;
            var myPath = new Path();
            myPath.Stroke = System.Windows.Media.Brushes.Red;
            myPath.StrokeThickness = 1.5;
            myPath.Data = rect;
            this.Dispatcher.BeginInvoke(new Action(
               () =>
               {
                   FFT_Draw_Board.Children.Add(myPath);
               }));
        }
        /// <summary>
        /// 绘制下方控制线条和圆圈
        /// </summary>
        /// <param name="X">绘制图形的中心点X坐标</param>
        /// <param name="Y">绘制图形的中心点Y坐标</param>
        /// <param name="Current_Channel">当前通道</param>
        private void Draw_Line_Box(double X,double Y, int Current_Channel)
        {
            // Nearly transparent fill shared by the handle shapes so their interiors take clicks.
            System.Windows.Media.Brush rect_fill = new SolidColorBrush(Color.FromArgb(0x01, 0xFF, 0xFF, 0xFF));
            // Channels 0 and 1: a white circle of radius 6 in its own grid, offset by 6 so its
            // centre lands on (X, Y), with an HPF label for channel 0 and LPF for channel 1 placed
            // 15 px left of and 35 px above the centre.
            if (Current_Channel < 2)
            {
                var rect = new EllipseGeometry();
                rect.Center = new Point(6, 6);
                rect.RadiusX = 6;
                rect.RadiusY = 6;
                var myPath = new Path();
                myPath.Data = rect;
                myPath.Stroke = System.Windows.Media.Brushes.White;
                myPath.StrokeThickness = 2;
                myPath.MouseLeftButtonDown += Draw_Board_Catch_Mouse;
                myPath.Fill = rect_fill;
                myPath.AllowDrop = true;
                myPath.Tag = Current_Channel.ToString(); 
                Grid A1_1 = new Grid();
                A1_1.Children.Add(myPath);
                A1_1.Margin = new Thickness(X - 6, Y - 6, 0, 0);
                Viewbox A1 = new Viewbox()
                {
                    Width = 38,
                    Height = 27,
                    Stretch = Stretch.Uniform,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                TextBlock Show_TB = new TextBlock()
                {
                    Text = Current_Channel == 0 ? "HPF" : "LPF",
                    Foreground = System.Windows.Media.Brushes.White,
                    FontSize = 18,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                Show_TB.Margin = new Thickness(X - 15, Y - 35, 0, 0);
                Panel.SetZIndex(Show_TB, 1);
                FFT_Draw_Board.Children.Add(Show_TB);
                FFT_Draw_Board.Children.Add(A1_1);
            }
            else
            {
                // Bands: one grid with its own name scope holds the Q bar L, the strip OB, the Q
                // circles L_C and R_C and the centre square, so FindName on that grid reaches only
                // this band's parts.
                Grid TempGrid = new Grid();
                var rect = new LineGeometry();
                rect.StartPoint = new Point(3, 6);
                // The bar grows with the Q index: each side is 6 px for the circle plus
                // Q_Const_Length plus index / 128 of Q_Line_Length. Index 0 gives an end X of 3 +
                // 16 * 2 = 35, and index 128 gives 3 + 51 * 2 = 105.
                rect.EndPoint = new Point(3 + (Q_Const_Length + 6 + (Get_Q_Num(Show_EQ_Ps[Current_Channel].Qfactor) / 128.0) * Q_Line_Length) * 2, 6);
                var myPath = new Path();
                myPath.Stroke = System.Windows.Media.Brushes.Silver;
                myPath.StrokeThickness = 2;
                myPath.Data = rect;
                myPath.Name = "L";
                myPath.Tag = Current_Channel.ToString();
                // Here this.Current_Channel is the dragged channel and the parameter is the
                // channel being drawn; the bar stays visible across redraws only during a drag of
                // this band with type 0 or 4, otherwise it starts hidden.
                if (If_Move && this.Current_Channel == Current_Channel && (Show_EQ_Ps[Current_Channel].Filter_Type == 0 || Show_EQ_Ps[Current_Channel].Filter_Type == 4))
                {
                    myPath.Visibility = Visibility.Visible;
                    Paths.Add(myPath);
                }
                else
                {
                    myPath.Visibility = Visibility.Hidden;
                }
                NameScope scope = new NameScope();
                NameScope.SetNameScope(TempGrid, scope);
                TempGrid.RegisterName("L", myPath);
                Border rectOB = new Border()
                {
                    Background = rect_fill,
                    VerticalAlignment = VerticalAlignment.Center,
                    Height = 10
                };
                TempGrid.Children.Add(rectOB);
                TempGrid.RegisterName("OB", rectOB);
                TempGrid.VerticalAlignment = VerticalAlignment.Top;
                TempGrid.HorizontalAlignment = HorizontalAlignment.Left;
                TempGrid.Children.Add(myPath);
                Draw_Rect(rect.StartPoint.X, rect.StartPoint.Y, Current_Channel, TempGrid, "L_C");
                Draw_Rect(rect.EndPoint.X, rect.EndPoint.Y, Current_Channel, TempGrid, "R_C");
                // The centre square sits at the bar's midpoint and the grid is offset so that
                // midpoint falls on X: with an end X of 35 the midpoint is (35 - 3 + 6) / 2 = 19,
                // the square starts at 13 and the grid's left margin is X - 19.
                Path A = Draw_Rect((rect.EndPoint.X - rect.StartPoint.X + 6) / 2 - 6, rect.EndPoint.Y - 6, 12, 12, Current_Channel, TempGrid);
                TempGrid.Margin = new Thickness(X - (rect.EndPoint.X - rect.StartPoint.X + 6) / 2, Y - 6, 0, 0);
                TempGrid.Tag = Current_Channel;
                // Leaving the grid hides the Q parts again, and moving over the centre square
                // shows them.
                TempGrid.MouseLeave += Mouse_Leave;
                A.MouseMove += Mouse_Enter_Path;
                Viewbox A1 = new Viewbox()
                {
                    Width = 22,
                    Height = 25,
                    Stretch = Stretch.Uniform,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                // The band label is the channel minus one, so channel 2 shows 1 and channel 9
                // shows 8.
                TextBlock Show_TB = new TextBlock()
                {
                    Text = (Current_Channel - 1).ToString(),
                    Foreground = System.Windows.Media.Brushes.White,
                    FontSize = 18,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Background = System.Windows.Media.Brushes.Transparent
                };
                A1.Child = Show_TB;
                Panel.SetZIndex(A1, 2);
                A1.Margin = new Thickness(X-6, Y - 35, 0, 0);
                FFT_Draw_Board.Children.Add(A1);
                FFT_Draw_Board.Children.Add(TempGrid);
            }
        }
        /// <summary>
        /// Hides and disables the Q bar, Q circles and OB strip of the band grid the pointer left;
        /// all four names must already be registered in that grid's scope.
        /// </summary>
        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
            Grid Temp_Grid = sender as Grid;
            Path L1 = Temp_Grid.FindName("L") as Path;
            Path L_C1 = Temp_Grid.FindName("L_C") as Path;
            Path R_C1 = Temp_Grid.FindName("R_C") as Path;
            Border OB1 = Temp_Grid.FindName("OB") as Border;
            L1.Visibility = Visibility.Hidden;
            L_C1.Visibility = Visibility.Hidden;
            R_C1.Visibility = Visibility.Hidden;
            OB1.Visibility = Visibility.Hidden;
            L1.IsEnabled = false;
            L_C1.IsEnabled = false;
            R_C1.IsEnabled = false;
            OB1.IsEnabled = false;
        }
        /// <summary>
        /// 绘制各通道图形
        /// </summary>
        /// <param name="list_points">点集</param>
        private void Draw_Opacity_Path(List<List<Point>> list_points)
        {
            // Fills each channel's area between its curve and the 0 dB line, closing the shape at
            // X = 0 and X = 800 at the heights of the first and last points. Brushes follow list
            // order, so channels 0 and 1 get transparent fills. Each list needs at least one
            // point, since its first and last points are read directly.
            int i = 0;
            foreach (List<Point> Points in list_points)
            {
                var geometry = new PathGeometry();
                var figureCollection = new PathFigureCollection();
                var figure = new PathFigure();
                figure.IsClosed = false;
                figure.IsFilled = true;
                figure.StartPoint = new Point(FFT_Draw_Width_MIN, GAIN_TO_Y(0));
                var segmentCollection = new PathSegmentCollection();
                segmentCollection.Add(new LineSegment(new Point(FFT_Draw_Width_MIN, Points[0].Y), true));
                for (int ii = 0; ii < Points.Count; ii++)
                {
                    if (ii > Points.Count - 1) break;
                    segmentCollection.Add(new LineSegment(Points[ii], true));
                }
                segmentCollection.Add(new LineSegment(new Point(FFT_Draw_Width_MAX, Points[Points.Count - 1].Y), true));
                segmentCollection.Add(new LineSegment(new Point(FFT_Draw_Width_MAX, GAIN_TO_Y(0)), true));
                figure.Segments = segmentCollection;
                geometry.Figures.Add(figure);
                var myPath1 = new Path();
                myPath1.Stroke = null;
                myPath1.StrokeThickness = 0;
                myPath1.Data = geometry;
                myPath1.AllowDrop = true;
                myPath1.Opacity = Part_Points_Opacity;
                myPath1.Fill = Channel_Brush[i];
                FFT_Draw_Board.Children.Add(myPath1);
                i++;
            }
        }
        /// <summary>
        /// NFFT值转XY轴坐标
        /// </summary>
        /// <param name="NFFT"></param>
        /// <returns></returns>
        private double NFFT_to_X(double NFFT)
        {
            // Linear map from bin index to pixels: 783 bins over 800 px, bin 233 at X = 0 and bin
            // 1016 at X = 800.
            return (NFFT - 233) / 783 * FFT_Draw_Width;
        }
        /// <summary>
        /// Freq值转X轴坐标
        /// </summary>
        /// <param name="freq"></param>
        /// <returns></returns>
        private double Freq_to_X(double freq)
        {
            // For 1000 Hz: log10(1000) / log10(24000) * 1024 is about 701.3, and (701.3 - 233) /
            // 783 * 800 is about 478.5.
            return NFFT_to_X(Freq_to_NFFT(freq));
        }
        private double Freq_to_NFFT(double freq)
        {
            // Bins lie on a log scale with 24000 Hz at bin 1024, so equal bin steps are equal
            // frequency ratios.
            return Math.Log10(freq) / Math.Log10(24000) * 1024;
        }
        /// <summary>
        /// XY轴坐标转NFFT值
        /// </summary>
        /// <param name="X"></param>
        /// <returns></returns>
        private double X_to_NFFT(double X)
        {
            // Inverse of NFFT_to_X: X = 0 gives bin 233, about 9.9 Hz, and X = 800 gives bin 1016,
            // about 22.2 kHz.
            return X / FFT_Draw_Width * 783 + 233;
        }
        /// <summary>
        /// X坐标转Freq值
        /// </summary>
        /// <param name="X"></param>
        /// <returns></returns>
        private double X_to_Freq(double X)
        {
            return NFFT_To_Freq(X_to_NFFT(X));
        }
        private double NFFT_To_Freq(double NFFT)
        {
            return Math.Pow(10, (NFFT / 1024) * Math.Log10(24000));
        }
        /// <summary>
        /// Y坐标转Gain值
        /// </summary>
        /// <param name="Y"></param>
        /// <returns></returns>
        private double Y_to_GAIN(double Y)
        {
            // Inverse of GAIN_TO_Y including the Gain_Pluse offset; on the 72 dB scale Y = 33
            // gives (99 - 33) / 198 * 72 = 24 dB.
            return (HALF_FFT_Draw_Heigh - Y) / (FFT_Draw_Heigh) * Y_Length - Gain_Pluse;
        }
        private double GAIN_TO_Y(double gain)
        {
            // Gain plus Gain_Pluse of 0 sits at Y = 99 and each dB moves 198 / Y_Length px up;
            // with Y_Length 72, +12 dB lands at 99 - 33 = 66.
            return HALF_FFT_Draw_Heigh - (FFT_Draw_Heigh) / Y_Length * (gain + Gain_Pluse);
        }
        private double GAIN_TO_Y_Phase(double Phase)
        {
            // Phase uses neither Gain_Pluse nor Y_Length: 90 degrees maps to 99 - 49.5 = 49.5.
            return HALF_FFT_Draw_Heigh - (FFT_Draw_Heigh) / Y_Length_Phase * Phase;
        }
        /// <summary>
        /// 鼠标移动原件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FFT_Draw_Board_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only while the left button is down after a handle click set If_Move. Each move
            // starts from a fresh copy of Show_EQ_Ps in EQ_Ps, edits the dragged channel and
            // raises the change event only if a value differs from that copy.
            bool Is_EQ_Value_Change = false;
            //获取鼠标移动
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && If_Move)
            {
                Point TempP = e.GetPosition(FFT_Draw_Board);
                //改变EQ参数
                for (int i = 0; i < Channel_Count; i++)
                {
                    EQ_Ps[i].Copy(Show_EQ_Ps[i]);
                }
                // HPF and LPF handles move along frequency only: gain and Q are written as 0, and
                // the pointer frequency is snapped to the table and then clamped to its ends.
                if (Current_Channel < 2)
                {
                    EQ_Ps[Current_Channel].Gain = 0;
                    double TempF = X_to_Freq(TempP.X);
                    // Once snapped the value equals a table entry, so later pairs no longer match,
                    // and a value already equal to an entry stays as it is. With neighbours 100
                    // and 125, 115 Hz becomes 125, 110 Hz becomes 100, and an exact tie at 112.5
                    // goes to 100.
                    for (int i = 0; i < Set_F_List.Count() - 1; i++)
                    {
                        if (TempF > Set_F_List[i] && TempF < Set_F_List[i + 1])
                        {
                            // Takes the upper entry when TempF is farther from the lower entry
                            // than from the upper one.
                            if (TempF - Set_F_List[i] > Set_F_List[i + 1] - TempF)
                            {
                                TempF = Set_F_List[i + 1];
                            }
                            else
                            {
                                TempF = Set_F_List[i];
                            }
                        }
                    }
                    // Clamps positions beyond the first or last entry, which the snapping loop
                    // leaves untouched.
                    if (TempF > Set_F_List[Set_F_List.Count() - 1])
                    {
                        TempF = Set_F_List[Set_F_List.Count() - 1];
                    }
                    if (TempF < Set_F_List[0])
                    {
                        TempF = Set_F_List[0];
                    }
                    if (EQ_Ps[Current_Channel].Freq != TempF)
                        Is_EQ_Value_Change = true;
                    EQ_Ps[Current_Channel].Freq = TempF;
                    EQ_Ps[Current_Channel].Qfactor = 0;
                }
                else
                {
                    // Q drag: the pointer's distance from the band centre, minus the 10 px gap and
                    // kept within 0 to 35 px, is scaled onto the Q table and rounded up. For an
                    // 11-entry table a distance of 27.5 px gives L = 17.5 and Index = ceil(17.5 /
                    // 35 * 10) = 5.
                    if (Is_Move_Q)
                    {
                        C_X = e.GetPosition(FFT_Draw_Board).X;
                        O_X = Freq_to_X(Show_EQ_Ps[Current_Channel].Freq);
                        // The right circle measures rightward from the centre and the left circle
                        // leftward, so crossing to the other side gives L = 0 and index 0.
                        if (R_OR_L_Q)
                        {
                            double L = C_X - O_X - Q_Const_Length;
                            if (L > Q_Line_Length) L = Q_Line_Length;
                            if (L < 0) L = 0;
                            int Index = (int)Math.Ceiling(L / Q_Line_Length * (Set_Q_List.Length - 1));
                            if (EQ_Ps[Current_Channel].Qfactor != Set_Q_List[Index])
                                Is_EQ_Value_Change = true;
                            EQ_Ps[Current_Channel].Set_Q_By_Index(Index);
                        }
                        else
                        {
                            double L = O_X - C_X - Q_Const_Length;
                            if (L > Q_Line_Length) L = Q_Line_Length;
                            if (L < 0) L = 0;
                            int Index = (int)Math.Ceiling(L / Q_Line_Length * (Set_Q_List.Length - 1));
                            if (EQ_Ps[Current_Channel].Qfactor != Set_Q_List[Index])
                                Is_EQ_Value_Change = true;
                            EQ_Ps[Current_Channel].Set_Q_By_Index(Index);
                        }
                    }
                    else
                    {
                        // Centre drag: gain and frequency are each clamped by pixel position
                        // against the table limits first, then snapped to the nearest table entry
                        // inside the range.
                        double TempG;
                        double TempF;
                        // Y at or above the pixel of the largest gain gives the largest table
                        // gain, and Y at or below the pixel of the smallest gives the smallest.
                        if (TempP.Y <= Gain_Y_Max)
                        {
                            TempG = Set_G_List[Set_G_List.Length - 1];
                        }
                        else if (TempP.Y >= Gain_Y_Min)
                        {
                            TempG = Set_G_List[0];
                        }
                        else
                        {
                            TempG = Y_to_GAIN(TempP.Y);
                            for (int i = 0; i < Set_G_List.Length - 1; i++)
                            {
                                if (TempG > Set_G_List[i] && TempG < Set_G_List[i + 1])
                                {
                                    if (TempG - Set_G_List[i] > Set_G_List[i + 1] - TempG)
                                    {
                                        TempG = Set_G_List[i + 1];
                                    }
                                    else
                                    {
                                        TempG = Set_G_List[i];
                                    }
                                }
                            }
                        }
                        if (EQ_Ps[Current_Channel].Gain != TempG)
                            Is_EQ_Value_Change = true;
                        EQ_Ps[Current_Channel].Gain = TempG;
                        // Frequency is clamped by comparing X with the pixels of the table ends
                        // before any conversion to Hz.
                        if (TempP.X <= Freq_X_Min)
                        {
                            TempF = MinFreq;
                        }
                        else if (TempP.X >= Freq_X_Max)
                        {
                            TempF = MaxFreq;
                        }
                        else
                        {
                            TempF = X_to_Freq(TempP.X);
                            for (int i = 0; i < Set_F_List.Length - 1; i++)
                            {
                                if (TempF > Set_F_List[i] && TempF < Set_F_List[i + 1])
                                {
                                    if (TempF - Set_F_List[i] > Set_F_List[i + 1] - TempF)
                                    {
                                        TempF = Set_F_List[i + 1];
                                    }
                                    else
                                    {
                                        TempF = Set_F_List[i];
                                    }
                                }
                            }
                        }
                        if (EQ_Ps[Current_Channel].Freq != TempF)
                            Is_EQ_Value_Change = true;
                        EQ_Ps[Current_Channel].Freq = TempF;
                    }
                }
                // With no change no event is raised, so moves within one snap step stay silent.
                if (Is_EQ_Value_Change)
                {
                    EQ_Change_Updata_Data();
                }
            }
        }
        /// <summary>
        /// 当鼠标左键抬起时响应的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FFT_Draw_Board_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends any drag: releases capture, clears both drag flags, stops a pending tick and
            // redraws right away from the last frame so handles lose their drag-only visibility,
            // then hides every path collected in Paths.
            FFT_Draw_Board.ReleaseMouseCapture();
            If_Move = false;
            Is_Move_Q = false;
            Show_Data_Timers.Stop();
            Show_FFT_Data(null, null);
            foreach(var temp in Paths)
            {
                temp.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 根据频率获取对应的频谱值
        /// </summary>
        /// <param name="F">频率</param>
        /// <returns>频谱值，找不到时返回-1</returns>
        private double Get_G_By_F(double F)
        {
            // Returns the entry at the first index i with F < i * Sample_Interval. For F = 20,
            // index 3 starts at about 16.1 and index 4 at about 21.5, so entry 4 is returned; -1
            // comes back when F lies beyond the list.
            for (int i = 0; i < Value_Point_Y.Count; i++)
            {
                if (F < i * Sample_Interval)
                {
                    return Value_Point_Y[i];
                }
            }
            return -1;
        }
        /// <summary>
        /// RTA spectrum source; each change replaces Value_Point_Y and redraws the bars.
        /// </summary>
        public IEnumerable<double> ItemsSource_RTA { get { return (IEnumerable<double>)GetValue(ItemsSource_RTAProperty); } set { SetValue(ItemsSource_RTAProperty, value); } }
        public static readonly DependencyProperty ItemsSource_RTAProperty = DependencyProperty.Register("ItemsSource_RTA", typeof(IEnumerable<double>), typeof(FFT_Draw), new PropertyMetadata(ItemsSource_RTA_Chenge));
        public static void ItemsSource_RTA_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as FFT_Draw;
            o.Value_Point_Y.Clear();
            // A null source gives an empty list. The bars are redrawn right away.
            o.Value_Point_Y = ((IEnumerable<double>)o.GetValue(ItemsSource_RTAProperty))?.ToList() ?? new List<double>();
            o.Show_Value();
        }
        /// <summary>
        /// Draws one bar per Fres entry, 72 in all, evenly spaced by index at 800 / 72, about 11.1
        /// px each, with height value * 198 / Y_P. Bars taller than the plot stop at the top edge,
        /// and a frequency with no bin gets -1, giving a bar of almost zero height.
        /// </summary>
        public void Show_Value()
        {
            List<double> All_Points_H = new List<double>();
            List<Point> all_points = new List<Point>();
            for (int i = 0; i < Fres.Count; i++)
            {
                All_Points_H.Add(Get_G_By_F(Fres[i]) * FFT_Draw_Heigh / Y_P);
            }
            for (int i = 0; i < All_Points_H.Count; i++)
            {
                double X_Start = FFT_Draw_Width / All_Points_H.Count * i;
                double X_End = FFT_Draw_Width / All_Points_H.Count * (i + 1);
                // Each bar adds four points: up from the baseline, across the top, and back down
                // to the baseline.
                all_points.Add(new Point(X_Start, FFT_Draw_Heigh));

                all_points.Add(new Point(X_Start, All_Points_H[i] > FFT_Draw_Heigh ? 0 : FFT_Draw_Heigh - All_Points_H[i]));
                all_points.Add(new Point(X_End, All_Points_H[i] > FFT_Draw_Heigh ? 0 : FFT_Draw_Heigh - All_Points_H[i]));

                all_points.Add(new Point(X_End, FFT_Draw_Heigh));
            }
            Draw_L(all_points.ToArray());
        }
        /// <summary>
        /// Replaces the contents of Audio_Visul_Grid with one filled light-green path through all
        /// bar points, starting and ending on the baseline at X = 0 and X = 800.
        /// </summary>
        private void Draw_L(Point[] PS)
        {
            Audio_Visul_Grid.Children.Clear();
            var geometry = new PathGeometry();
            var figureCollection = new PathFigureCollection();
            var figure = new PathFigure();
            figure.IsClosed = false;
            figure.IsFilled = true;
            figure.StartPoint = new Point(0, FFT_Draw_Heigh);
            var segmentCollection = new PathSegmentCollection();
            segmentCollection.Add(new LineSegment(new Point(0, FFT_Draw_Heigh), true));
            for (int i = 0; i < PS.Length; i++)
            {
                if (i > PS.Length - 1) break;
                segmentCollection.Add(new LineSegment(PS[i], true));
            }
            segmentCollection.Add(new LineSegment(new Point(FFT_Draw_Width, FFT_Draw_Heigh), true));
            figure.Segments = segmentCollection;
            geometry.Figures.Add(figure);
            var myPath1 = new Path();
            myPath1.Stroke = System.Windows.Media.Brushes.White;
            myPath1.StrokeThickness = 1;
            myPath1.Data = geometry;
            myPath1.AllowDrop = true;
            myPath1.Opacity = 1;
            myPath1.Fill = System.Windows.Media.Brushes.LightGreen;
            Audio_Visul_Grid.Children.Add(myPath1);
        }
    }
}
