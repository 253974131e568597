/*
 * Draws two overlaid views on drawing boards: a 31-band EQ response curve and a bar chart of gain
 * samples. Setting ItemsSource_FFT, or changing it in place when it raises collection-change
 * notifications, turns its integers into band gains. Each band's response from FFTCaculate is
 * summed into a 1024-entry array and plotted as a white line, using NFFT_to_X for a log-frequency
 * axis and GAIN_TO_Y for a dB axis. Setting ItemsSource looks up one sample for each of the 72
 * frequencies in Fres and draws filled green bars. The constructor fills Show_EQ_Ps and Fres,
 * which both drawing paths index, and lays out the axis labels.
 */
namespace User_Ctrl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using User_Ctrl.EQ_Ctrl_P;
    /// <summary>
    /// Audio_Visul.xaml 的交互逻辑
    /// </summary>
    public partial class Audio_Visul : UserControl
    {
        /// <summary>
        /// The plot area is MaxW by MaxH pixels. FFT_Draw_Heigh and its half set the dB scale, so 0
        /// dB sits at Y 185.
        /// </summary>
        private double MaxH = 370;
        private double FFT_Draw_Heigh = 370;
        private double HALF_FFT_Draw_Heigh = 370 / 2;
        private double MaxW = 1170;
        /// <summary>
        /// Y_Length is the dB span over the full height: 370 / 40 gives 9.25 px per dB, so +20 dB
        /// reaches the top edge and -20 dB the bottom.
        /// </summary>
        private double Y_Length = 40;
        /// <summary>
        /// Divisor for the bar chart: a sample of 100000 fills the full 370 px height.
        /// </summary>
        private double 播放增益 = 100000;
        /// <summary>
        /// Band count. It must not exceed XS.Length (31), because the constructor indexes XS with
        /// it.
        /// </summary>
        private int 通道数 = 31;
        private double[] all_points_gain;

        public Audio_Visul()
        {
            this.InitializeComponent();
            // XS is set by a field initializer, so it is already filled here even though it is
            // declared further down.
            for (var a = 0; a < this.通道数; a++)
            {
                // Each band starts at its centre frequency from XS with Q 3; gain and filter type
                // keep their defaults until Show_FFT_Value sets gains.
                this.Show_EQ_Ps.Add(new EQ_Parameter
                {
                    Freq = XS[a],
                    Qfactor = 3
                });
            }

            // Fres gets 9 runs of 8 frequencies, 72 in all, one for each bar in Show_Value. Each
            // run splits its span using integer division.
            var Sub = 8;
            for (int k = 0; k < Sub; k++)
            {
                // 30 / 8 is 3 as ints, so this run is 20, 23, ..., 41.
                this.Fres.Add(20 + 30 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                this.Fres.Add(50 + 50 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                this.Fres.Add(100 + 100 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                // 300 / 8 is 37, so this run goes from 200 to 459.
                this.Fres.Add(200 + 300 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                this.Fres.Add(500 + 500 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                this.Fres.Add(1000 + 1000 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                this.Fres.Add(2000 + 3000 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                this.Fres.Add(5000 + 5000 / Sub * k);
            }

            for (int k = 0; k < Sub; k++)
            {
                // 10000 / 8 is 1250, so this run reaches 18750, within the 20k axis end.
                this.Fres.Add(10000 + 10000 / Sub * k);
            }

            // The ten labels are spaced MaxW / 9 = 130 px apart. Inner labels shift 10 px right,
            // so "1k" (k = 5) sits at 660.
            for (int k = 0; k < this.横标字符.Length; k++)
            {
                TextBlock 横坐标 = new TextBlock
                {
                    Margin = new System.Windows.Thickness(MaxW / (this.横标字符.Length - 1) * k + (k == 0 || k == this.横标字符.Length - 1 ? 0 : 10), 10, 0,
                    0),
                    Foreground = Brushes.White,
                    Text = this.横标字符[k],
                    FontSize = 14
                };
                this.X_MARKS.Children.Add(横坐标);
            }

            // Each Y label's top margin comes from GAIN_TO_Y: +15 gives 185 - 9.25 * 15 = 46.25,
            // and -15 gives 323.75.
            for (int j = 0; j < this.Value_STR.Length; j++)
            {
                TextBlock 纵坐标 = new TextBlock
                {
                    Margin = new Thickness(0, this.GAIN_TO_Y(this.Mark_STR_Value[j]), 0, 0),
                    Foreground = Brushes.White,
                    Text = this.Value_STR[j],
                    FontSize = 14,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center
                };
                this.Y_MARKS.Children.Add(纵坐标);
            }
        }

        //FFT数据源
        #region ItemsSource_FFT

        public IEnumerable<int> ItemsSource_FFT
        {
            get
            {
                return (IEnumerable<int>)this.GetValue(ItemsSource_FFT_Property);
            }
            set
            {
                this.SetValue(ItemsSource_FFT_Property, value);
            }
        }
        public static readonly DependencyProperty ItemsSource_FFT_Property =
            DependencyProperty.Register("ItemsSource_FFT",
            typeof(IEnumerable<int>),
            typeof(Audio_Visul),
            new PropertyMetadata(ItemsSource_FFT_Chenge));

        public static void ItemsSource_FFT_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var a = d as Audio_Visul;
            if (a != null)
            {
                // Redraws with the gains still held, before the new values are applied.
                // Show_FFT_Value below draws again with them.
                a.Draw_FFT_Base_EQ_Data();
                // Moves the collection-change subscription from the old source to the new one.
                a.Show_OnItemsSourceChanged((IEnumerable<int>)e.OldValue, (IEnumerable<int>)e.NewValue);
            }
            a.Value_Point_Y_FFT.Clear();
            // Reads the property back rather than using e.NewValue; a null source gives an empty
            // list.
            a.Value_Point_Y_FFT = ((IEnumerable<int>)a.GetValue(ItemsSource_FFT_Property))?.ToList() ?? new List<int>();
            a.Show_FFT_Value();
        }
        #endregion

        //播放增益数据源
        #region ItemsSource

        public IEnumerable<double> ItemsSource
        {
            get
            {
                return (IEnumerable<double>)this.GetValue(ItemsSourceProperty);
            }
            set
            {
                this.SetValue(ItemsSourceProperty, value);
            }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable<double>),
            typeof(Audio_Visul),
            new PropertyMetadata(ItemsSource_Chenge));

        /// <summary>
        /// Replaces the sample list and redraws the bars. This property gets no collection-change
        /// hookup, so in-place edits to its source show only when the property is set again.
        /// </summary>
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var a = d as Audio_Visul;
            a.Value_Point_Y.Clear();
            a.Value_Point_Y = ((IEnumerable<double>)a.GetValue(ItemsSourceProperty))?.ToList() ?? new List<double>();
            a.Show_Value();
        }
        #region Show_OnItemsSourceChanged

        private void Show_OnItemsSourceChanged(IEnumerable<int> oldValue, IEnumerable<int> newValue)
        {
            //移除Poperty值变化
            if (oldValue is System.Collections.Specialized.INotifyCollectionChanged incc1)
            {
                // Unsubscribing keeps a replaced collection from still triggering redraws.
                incc1.CollectionChanged -= this.Show_NewValueINotifyCollectionChanged_CollectionChanged;
            }

            //添加
            if (newValue is System.Collections.Specialized.INotifyCollectionChanged incc2)
            {
                // The handler's (object, EventArgs) signature binds to CollectionChanged through
                // delegate parameter contravariance.
                incc2.CollectionChanged += this.Show_NewValueINotifyCollectionChanged_CollectionChanged;
            }
        }

        private void Show_NewValueINotifyCollectionChanged_CollectionChanged(object sender, System.EventArgs e)
        {
            this.Value_Point_Y_FFT.Clear();
            // Rereads the whole source instead of applying only the change. The handler is
            // subscribed only while the source is non-null.
            this.Value_Point_Y_FFT = ((IEnumerable<int>)this.GetValue(ItemsSource_FFT_Property)).ToList();
            this.Show_FFT_Value();
        }

        #endregion
        #endregion

        //获取频点
        private List<double> Fres = new List<double>();

        public void Show_FFT_Value()
        {
            for (int i = 0; i < this.通道数 && i < this.Value_Point_Y_FFT.Count; i++)
            {
                // Maps each input integer to a gain in dB: 0 gives -15, 30 gives 0, 60 gives +15.
                // Bands beyond the list's length keep their previous gain.
                this.Show_EQ_Ps[i].Gain = this.Value_Point_Y_FFT[i] * 0.5 - 15;
            }
            this.Draw_FFT_Base_EQ_Data();
        }
        /// <summary>
        /// Queues the drawing on the UI thread with BeginInvoke and returns at once. The array
        /// drawn is the one passed in, which Draw_FFT_Base_EQ_Data allocates fresh on each call.
        /// </summary>
        public void Show_FFT_Data(double[] all_points_gain)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                FFT_Draw_Board.Children.Clear();
                List<Point> points = new List<Point>();
                // Takes at most 1023 entries (indices 0 to 1022) and stops early on a shorter
                // array.
                for (int a = 0; a < 1023; a++)
                {
                    if (a > all_points_gain.Length - 1)
                    {
                        break;
                    }

                    Point point = new Point();
                    point.X = NFFT_to_X(a);
                    point.Y = GAIN_TO_Y(all_points_gain[a]);
                    // NFFT_to_X returns 0 for indices outside 20 Hz to 20 kHz, so this test drops
                    // them. With Freq_to_NFFT, that keeps indices 305 to 1005.
                    if (point.X > 0 && point.X < MaxW)
                        points.Add(point);
                }

                PathGeometry pathGeometry = new PathGeometry();
                PathFigureCollection pfc = new PathFigureCollection();
                // The figure starts at the first kept point, and the segments then run through
                // every kept point in order.
                PathFigure pf = new PathFigure
                {
                    IsClosed = false,
                    IsFilled = false,
                    StartPoint = points[0],
                };
                PathSegmentCollection psc = new PathSegmentCollection();
                for (int b = 0; b < points.Count; b++)
                {
                    if (b > points.Count - 1)
                    {
                        break;
                    }

                    psc.Add(new LineSegment(points[b], true));
                }
                pf.Segments = psc;
                pathGeometry.Figures.Add(pf);
                Path FFT_Value = new Path
                {
                    Stroke = Brushes.White,
                    StrokeThickness = 1.5,
                    Data = pathGeometry,
                    AllowDrop = true,
                    Opacity = 1
                };
                // Replaces the earlier curve, since the board was cleared at the start of this
                // action.
                FFT_Draw_Board.Children.Add(FFT_Value);
            }));
        }
        /// <summary>
        /// Rebuilds the combined curve from all 31 bands by adding each band's curve entry by
        /// entry, so each point holds the sum of every band's contribution. The optional sender and
        /// e are never read.
        /// </summary>
        public void Draw_FFT_Base_EQ_Data(System.Object sender=null, System.EventArgs e=null)//绘制基于EQ参数的数据
        {
            //计算FFT
            all_points_gain = new double[1024];
            for (int a = 0; a < this.通道数; a++)
            {
                // Filter_Type is passed offset by one, and the last two arguments are fixed at 0.
                var ds = this.FFTCaculate.CalculateEQ_FFT(this.Show_EQ_Ps[a].Gain, this.Show_EQ_Ps[a].Freq, this.Show_EQ_Ps[a].Qfactor, this.Show_EQ_Ps[a].Filter_Type + 1, 0, 0);
                // Each returned curve must have at most 1024 entries, the size of the sum array.
                for (int b = 0; b < ds.Length; b++)
                {
                    this.all_points_gain[b] += ds[b];
                }
            }
            this.Show_FFT_Data(this.all_points_gain);
        }
        #region 参数转换
        //点到坐标值转换
        private double NFFT_to_X(double NFFT)//FFT值至位置转换
        {
            //确定10个节点
            double X_Num = this.MaxW / (10 - 1);
            // The axis is 9 equal 130 px segments between the 10 frequencies in F_SET. The segment
            // holding NFFT sets StartX, and the position inside it is linear in NFFT. Example:
            // 1500 Hz gives NFFT 742.5, between 701.3 (1 kHz) and 771.7 (2 kHz), so X = 5 * 130 +
            // 0.585 * 130 ≈ 726.
            double StartX = 0;
            double addX = 0;
            double[] F_SET = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            for (int a = 0; a < F_SET.Length - 1; a++)
            {
                // The lower bound is inclusive. An NFFT below the 20 Hz value, or at or above the
                // 20 kHz value, matches no segment and leaves X at 0.
                if (NFFT >= this.Freq_to_NFFT(F_SET[a]) && NFFT < this.Freq_to_NFFT(F_SET[a + 1]))
                {
                    StartX = a;
                    addX = (NFFT - this.Freq_to_NFFT(F_SET[a])) / (this.Freq_to_NFFT(F_SET[a + 1]) - this.Freq_to_NFFT(F_SET[a])) * X_Num;
                }
            }
            double X = StartX * X_Num + addX;
            return X;
        }
        private double Freq_to_X(double freq)
        {
            return this.NFFT_to_X(this.Freq_to_NFFT(freq));
        }
        /// <summary>
        /// Maps a frequency to a log-scale position where 1 Hz is 0 and 24000 Hz is 1024. For
        /// example, 1000 Hz gives 3 / 4.380 * 1024 ≈ 701.3.
        /// </summary>
        private double Freq_to_NFFT(double freq)
        {
            double a = Math.Log10(freq) / Math.Log10(24000) * 1024;
            return (Math.Log10(freq) / Math.Log10(24000)) * 1024;
        }
        //把增益转换成FFT曲线需要的坐标点
        private double GAIN_TO_Y(double Gain)
        {
            // Y grows downward, so positive gain moves up: 0 dB gives 185, +20 gives 0, and -20
            // gives 370.
            return this.HALF_FFT_Draw_Heigh - this.FFT_Draw_Heigh / this.Y_Length * Gain;
        }
        #endregion
        /// <summary>
        /// Samples read by Get_G_By_F, where entry a stands for a * Sample_Interval Hz. The list is
        /// replaced whole on each ItemsSource change.
        /// </summary>
        public List<double> Value_Point_Y = new List<double>();
        /// <summary>
        /// Integers that Show_FFT_Value turns into band gains, one per band in band order.
        /// </summary>
        public List<int> Value_Point_Y_FFT = new List<int>();

        /// <summary>
        /// 获取指定频率一线坐标
        /// </summary>
        /// <param name="F"></param>
        /// <returns></returns>
        private double Get_G_By_F(double F)
        {
            // Returns the sample at the first index whose frequency a * Sample_Interval exceeds F,
            // which is index floor(F / interval) + 1. For F = 20 that is index 4 (21.53 Hz).
            // Returns -1 when F lies beyond the last sample or the list is empty.
            for (int a = 0; a < this.Value_Point_Y.Count; a++)
            {
                if (F < (a * this.Sample_Interval))
                {
                    return this.Value_Point_Y[a];
                }
            }
            return -1;
        }

        private double[] XS = new double[] { 20, 25, 31.5, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000 };
        private string[] Value_STR = new string[] { "+15", "+8", "0dB", "-8", "-15" };
        private double[] Mark_STR_Value = new double[] { 15, 8, 0, -8, -15, };
        private string[] 横标字符 = new string[] { "20", "50", "100", "200", "500", "1k", "2k", "5k", "10k", "20k" };

        /// <summary>
        /// One EQ_Parameter per band, created in the constructor and indexed by band number when
        /// gains are set and when the curve is summed.
        /// </summary>
        private ObservableCollection<EQ_Parameter> Show_EQ_Ps = new ObservableCollection<EQ_Parameter>();
        public FFT.NormeDorFFTCaculate FFTCaculate = new FFT.NormeDorFFTCaculate();
        private double Sample_Interval = 5.38330078125;
        /// <summary>
        /// Each of the 72 Fres frequencies becomes one bar MaxW / 72 = 16.25 px wide.
        /// </summary>
        public void Show_Value()
        {
            List<double> vs = new List<double>();
            List<Point> pp = new List<Point>();
            for (int a = 0; a < this.Fres.Count; a++)
            {
                var vv = this.Get_G_By_F(this.Fres[a]);
                // Scales a sample to pixels: 50000 gives 50000 * 370 / 100000 = 185 px, half the
                // height. A -1 miss gives a height just below zero.
                vs.Add(vv * this.MaxH / this.播放增益);
            }

            for (int a = 0; a < vs.Count; a++)
            {
                var st = this.MaxW / vs.Count * a;//起始
                var ed = this.MaxW / vs.Count * (a + 1);//结束
                // Each bar adds four points (baseline left, top left, top right, baseline right),
                // so the outline steps from bar to bar.
                pp.Add(new Point(st, this.MaxH));
                // A bar taller than MaxH is clipped to the top edge at Y 0.
                pp.Add(new Point(st, vs[a] > this.MaxH ? 0 : this.MaxH - vs[a]));
                pp.Add(new Point(ed, vs[a] > this.MaxH ? 0 : this.MaxH - vs[a]));
                pp.Add(new Point(ed, this.MaxH));
            }
            this.Draw_L(pp.ToArray());
        }

        /// <summary>
        /// Draws one filled outline from the bottom-left corner, through the bar points, to the
        /// bottom-right corner, replacing whatever Gain_Draw_Board held.
        /// </summary>
        private void Draw_L(Point[] PS)
        {
            Gain_Draw_Board.Children.Clear();
            PathGeometry pathGeometry = new PathGeometry();
            PathFigureCollection pfc = new PathFigureCollection();
            PathFigure pf = new PathFigure
            {
                IsClosed = false,
                IsFilled = true,
                StartPoint = new Point(0, this.MaxH),
            };
            PathSegmentCollection psc = new PathSegmentCollection();
            psc.Add(new LineSegment(new Point(0, this.MaxH), true));
            for (int a = 0; a < PS.Length; a++)
            {
                if (a > PS.Length - 1)
                {
                    break;
                }

                psc.Add(new LineSegment(PS[a], true));
            }
            psc.Add(new LineSegment(new Point(this.MaxW, this.MaxH), true));
            pf.Segments = psc;
            pathGeometry.Figures.Add(pf);
            Path pathFigure = new Path
            {
                Stroke = Brushes.White,
                StrokeThickness = 1,
                Data = pathGeometry,
                AllowDrop = true,
                Opacity = 1,
                Fill = Brushes.LightGreen
            };
            Gain_Draw_Board.Children.Add(pathFigure);
        }
    }
}
