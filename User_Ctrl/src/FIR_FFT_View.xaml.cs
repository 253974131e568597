/*
 * Plots a FIR filter's frequency response on a log-frequency chart. The constructor draws a static
 * frequency/gain grid once. Each change of the FIR_Double_ItemsSource dependency property copies
 * the coefficients into FIR_Datas, then runs Draw_Point and Show_FIR_Data. Draw_Point zero-pads
 * the coefficients to 1024 points, runs the recursive FFT, turns the first 512 bins into dB
 * magnitude and unwrapped phase, and stores screen points in Show_Points1 and Show_Points2.
 * Show_FIR_Data rebuilds FFT_Draw_Board from those fields, so it must follow Draw_Point; grid
 * lines go to FFT_Back and axis labels to Base_Grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace User_Ctrl
{
    /// <summary>
    /// Логика взаимодействия для FIR_FFT_View.xaml
    /// </summary>
    public partial class FIR_FFT_View : UserControl
    {
        public FIR_FFT_View()
        {
            InitializeComponent();
            // Set before FFT_XY_Grid so the dB grid and GAIN_TO_Y use a 72 dB span over the
            // 198-pixel height (2.75 px per dB), not the field's initial 40.
            Y_Length = 72;
            FFT_XY_Grid();
        }

        /// <summary>
        /// The default is a 512-element zero array; WPF does not call the change callback for a
        /// default value, so nothing is plotted until a value is assigned.
        /// </summary>
        public static readonly DependencyProperty FIR_Double_ItemsSourceProperty =
            DependencyProperty.Register("FIR_Double_ItemsSource", typeof(IEnumerable<double>), typeof(FIR_FFT_View), new PropertyMetadata(new double[512], Double_ItemsSource_Chenge));
        public IEnumerable<double> FIR_Double_ItemsSource { get { return (IEnumerable<double>)GetValue(FIR_Double_ItemsSourceProperty); } set { SetValue(FIR_Double_ItemsSourceProperty, value); } }
        public static void Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FIR_FFT_View FFT_View_Temp = d as FIR_FFT_View;
            // The sequence is copied into a new array; Draw_Point must run before Show_FIR_Data,
            // which only reads the point fields Draw_Point fills.
            FFT_View_Temp.FIR_Datas = ((IEnumerable<double>)FFT_View_Temp.GetValue(FIR_Double_ItemsSourceProperty)).ToList().ToArray();
            FFT_View_Temp.Draw_Point();
            FFT_View_Temp.Show_FIR_Data();
        }
        
        /// <summary>
        /// Magnitude curve points, drawn in red above the phase lines.
        /// </summary>
        private Point[] Show_Points1;
        /// <summary>
        /// Phase curve, split into separate polylines wherever it wraps past the top or bottom
        /// edge; each is drawn in lime.
        /// </summary>
        private List<List<Point>> Show_Points2;
        public void Show_FIR_Data()
        {
            // Only the curve canvas is cleared; grid lines on FFT_Back and labels on Base_Grid
            // stay.
            FFT_Draw_Board.Children.Clear();
            Draw_Point_Grid(Show_Points1, Brushes.Red, 2);
            for (int i = 0; i < Show_Points2.Count; i++)
            {
                Draw_Point_Grid(Show_Points2[i].ToArray(), Brushes.Lime);
            }
        }
        /// <summary>
        /// Draw_Point copies at most this many values from FIR_Datas, and calc_freq_response
        /// zero-pads beyond it.
        /// </summary>
        public int FIR_LEN = 512;
        public double[] Set_F_List = FFT.FFTConstaint.FreqTable;
        public double[] Set_Q_List = FFT.FFTConstaint.QVFactorTable;
        public double[] Set_G_List = FFT.FFTConstaint.EqGain;
        private double MinFreq { get { return Set_F_List[0]; } }
        private double MaxFreq { get { return Set_F_List[Set_F_List.Length - 1]; } }
        private double Min_Gain { get { return Set_G_List[0]; } }
        private double Max_Gain { get { return Set_G_List[Set_G_List.Length - 1]; } }
        private double Freq_X_Min { get { return Freq_to_X(MinFreq); } }
        private double Freq_X_Max { get { return Freq_to_X(MaxFreq); } }
        public List<Label> Y_Labels = new List<Label>();

        /// <summary>
        /// Plot height in pixels; 0 dB and 0° both map to HALF_FFT_Draw_Heigh.
        /// </summary>
        private double FFT_Draw_Heigh = 198;
        private double HALF_FFT_Draw_Heigh = 99;
        private double Y_Length = 40;
        private double Y_Length_Phase = 360;
        private double FFT_Draw_Width = 800;

        /// <summary>
        /// Draws one open polyline through all points. The array must have at least one element,
        /// because its first point becomes the start point. The first segment goes back to that
        /// same point, so it has zero length.
        /// </summary>
        public void Draw_Point_Grid(Point[] Draw_Point, Brush Line_Brush, int Z_inedx = 0)
        {
            PathGeometry geometry = new PathGeometry();

            //PathFigure
            PathFigureCollection figureCollection = new PathFigureCollection();
            PathFigure figure = new PathFigure();
            figure.IsClosed = false;//是否閉合路徑
            figure.IsFilled = true;//是否填充路徑

            //Sets the start point
            figure.StartPoint = Draw_Point[0];

            //LineSegments
            PathSegmentCollection segmentCollection = new PathSegmentCollection();
            for (int i = 0; i < Draw_Point.Length; i++)
            {
                if (i > Draw_Point.Length - 1)
                {
                    break;
                }
                LineSegment lineSegment = new LineSegment(

                   Draw_Point[i],//A1-->A2
                    true//與起始點是否相連
                );
                segmentCollection.Add(lineSegment);
            }

            figure.Segments = segmentCollection;
            geometry.Figures.Add(figure);

            //Draw path
            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
            path.Stroke = Line_Brush;//直線
            path.StrokeThickness = 1.5;//直線大小
            path.Data = geometry;
            path.AllowDrop = true;
            path.Opacity = 1;
            // Magnitude is drawn with 2, which keeps it above the phase lines drawn with the
            // default 0.
            Panel.SetZIndex(path, Z_inedx);
            FFT_Draw_Board.Children.Add(path);
        }

        /// <summary>
        /// Log-frequency to pixel. Worked example for 1000 Hz: log10(1000)/log10(24000)*1024 ≈
        /// 701.3, then (701.3-233)/783*800 ≈ 478.5. By the same steps, 20 Hz maps to ≈72.7 and 20
        /// kHz to ≈789.3, inside the 800-pixel width. freq must be positive, since log10(0) is
        /// negative infinity.
        /// </summary>
        private double Freq_to_X(double freq)
        {
            return NFFT_to_X(Freq_to_NFFT(freq));
        }
        private double NFFT_to_X(double NFFT)
        {
            return (NFFT - 233) / 783 * FFT_Draw_Width;
        }
        private double Freq_to_NFFT(double freq)
        {
            return Math.Log10(freq) / Math.Log10(24000) * 1024;
        }
        /// <summary>
        /// 0 dB maps to 99 and positive gain moves upward. With Y_Length 72, +24 dB gives 99 -
        /// 2.75*24 = 33, which is the "+24" grid line at 198/6.
        /// </summary>
        private double GAIN_TO_Y(double gain)
        {
            return HALF_FFT_Draw_Heigh - FFT_Draw_Heigh / Y_Length * gain;
        }
        /// <summary>
        /// Spreads 360° over the full height at 0.55 px per degree, so +180° maps to 0 and -180° to
        /// 198. Unwrapped phase can fall outside this range; Draw_Point folds it back.
        /// </summary>
        private double GAIN_TO_Y_Phase(double gain)
        {
            return HALF_FFT_Draw_Heigh - FFT_Draw_Heigh / Y_Length_Phase * gain;
        }
        /// <summary>
        /// Vertical lines run in 1…9 steps per decade from 20 Hz to 20 kHz, labelled only at some.
        /// Horizontal lines sit at sixths of the height, which with Y_Length 72 are +24, +12, 0,
        /// -12 and -24 dB.
        /// </summary>
        private void FFT_XY_Grid()
        {
            Draw_X_Grid(20, thickness: 1, if_show_value: true);
            Draw_X_Grid(30, thickness: 1, if_show_value: true);
            Draw_X_Grid(40, thickness: 1, if_show_value: false);
            Draw_X_Grid(50, thickness: 1, if_show_value: false);
            Draw_X_Grid(60, thickness: 1, if_show_value: true);
            Draw_X_Grid(70, thickness: 1, if_show_value: false);
            Draw_X_Grid(80, thickness: 1, if_show_value: false);
            Draw_X_Grid(90, thickness: 1, if_show_value: false);
            Draw_X_Grid(100, thickness: 1, if_show_value: true);
            Draw_X_Grid(200, thickness: 1, if_show_value: true);
            Draw_X_Grid(300, thickness: 1, if_show_value: true);
            Draw_X_Grid(400, thickness: 1, if_show_value: false);
            Draw_X_Grid(500, thickness: 1, if_show_value: false);
            Draw_X_Grid(600, thickness: 1, if_show_value: true);
            Draw_X_Grid(700, thickness: 1, if_show_value: false);
            Draw_X_Grid(800, thickness: 1, if_show_value: false);
            Draw_X_Grid(900, thickness: 1, if_show_value: false);
            Draw_X_Grid(1000, thickness: 1, if_show_value: true);
            Draw_X_Grid(2000, thickness: 1, if_show_value: true);
            Draw_X_Grid(3000, thickness: 1, if_show_value: true);
            Draw_X_Grid(4000, thickness: 1, if_show_value: false);
            Draw_X_Grid(5000, thickness: 1, if_show_value: false);
            Draw_X_Grid(6000, thickness: 1, if_show_value: true);
            Draw_X_Grid(7000, thickness: 1, if_show_value: false);
            Draw_X_Grid(8000, thickness: 1, if_show_value: false);
            Draw_X_Grid(9000, thickness: 1, if_show_value: false);
            Draw_X_Grid(10000, thickness: 1, if_show_value: true);
            Draw_X_Grid(20000, thickness: 1, if_show_value: true);
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 1, thickness: 1, show_value: "+24");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 2, thickness: 1, show_value: "+12");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 3, thickness: 1, show_value: "0dB");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 4, thickness: 1, show_value: "-12");
            Draw_Y_Grid(FFT_Draw_Heigh / 6 * 5, thickness: 1, show_value: "-24");
        }
        /// <summary>
        /// Values of 1000 and above are labelled divided by 1000, e.g. 2000 becomes "2kHz"; the
        /// label sits 10 px right of the line.
        /// </summary>
        private void Draw_X_Grid(double x, int thickness, bool if_show_value)
        {
            var Temp_x = x;
            x = Freq_to_X(x);
            LineGeometry lineGeometry = new LineGeometry();
            lineGeometry.StartPoint = new Point(x, 0);
            lineGeometry.EndPoint = new Point(x, 200);
            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
            path.Stroke = Brushes.Green;
            path.StrokeThickness = thickness;
            path.Data = lineGeometry;
            FFT_Back.Children.Add(path);
            if (if_show_value)
            {
                Label label = new Label();
                label.Foreground = Brushes.White;
                label.Margin = new Thickness() { Left = x + 10, Top = 220 };
                if (Temp_x >= 1000)
                {
                    label.Content = (Temp_x / 1000).ToString() + "kHz";
                }
                else
                {
                    label.Content = Temp_x.ToString() + "Hz";
                }
                Base_Grid.Children.Add(label);
            }
        }
        private void Draw_Y_Grid(double y, int thickness, string show_value)
        {
            LineGeometry lineGeometry = new LineGeometry();
            lineGeometry.StartPoint = new Point(0, y);
            lineGeometry.EndPoint = new Point(800, y);
            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
            path.Stroke = Brushes.Green;
            path.StrokeThickness = thickness;
            path.Data = lineGeometry;
            FFT_Back.Children.Add(path);

            Label label = new Label();
            label.Foreground = Brushes.White;
            label.Content = show_value;
            // The label is placed 10 pixels below the line's Y in Base_Grid coordinates.
            Thickness th = new Thickness() { Left = 0, Top = 10 + y };
            label.Margin = th;
            Base_Grid.Children.Add(label);
            // Only Y-axis labels are collected in the public Y_Labels list; X labels are not.
            Y_Labels.Add(label);
        }
        /// <summary>
        /// Recursive radix-2 decimation-in-time FFT. It splits the input into even and odd samples
        /// and transforms each half. It then combines them with twiddles e^(-2πi r/n): yc[r] = E +
        /// W·O and yc[r+n/2] = E - W·O. The length must be a power of two for a correct result.
        /// Each level allocates new arrays, and a length of 0 or 1 returns the input array itself.
        /// </summary>
        private Model.User_Complex[] fft(Model.User_Complex[] x)
        {
            // 傅里叶变换的长度  
            int n = x.Length;

            // 递归出口  
            if (n <= 1) 
                return x;

            // 拆分奇偶序列  
            Model.User_Complex[] xEvn = new Model.User_Complex[n / 2];
            Model.User_Complex[] xOdd = new Model.User_Complex[n / 2];
            for (int k = 0; k < (n / 2); k++)
            {
                xEvn[k] = x[2 * k];
                xOdd[k] = x[(2 * k) + 1];
            }

            // 递归计算  
            Model.User_Complex[] xEvn_fft = fft(xEvn);
            Model.User_Complex[] xOdd_fft = fft(xOdd);

            // 合并结果  
            Model.User_Complex[] yc = new Model.User_Complex[n];
            for (int i = 0; i < yc.Length; i++)
            {
                yc[i] = new Model.User_Complex(0, 0);
            }
            for (int r = 0; r < n / 2; r++)
            {
                double rexp = -2 * Math.PI * r / n;
                Model.User_Complex wr = new Model.User_Complex(Math.Cos(rexp), Math.Sin(rexp));
                // Complex product wr * xOdd_fft[r], written out in real and imaginary parts.
                Model.User_Complex temp = new Model.User_Complex(wr.real * xOdd_fft[r].real - wr.imag * xOdd_fft[r].imag, wr.real * xOdd_fft[r].imag + wr.imag * xOdd_fft[r].real);

                yc[r].real = xEvn_fft[r].real + temp.real;
                yc[r].imag = xEvn_fft[r].imag + temp.imag;
                yc[r + n / 2].real = xEvn_fft[r].real - temp.real;
                yc[r + n / 2].imag = xEvn_fft[r].imag - temp.imag;
            }

            return yc;
        }

        public double[] FIR_Datas = new double[512];
        /// <summary>
        /// Writes the first fft_size/2 bins into mag_db and phase_rad, which must be at least that
        /// long; bin i stands for frequency i*fs/fft_size. Positions from FIR_LEN on are zero, so
        /// coeff needs at least min(FIR_LEN, fft_size) entries.
        /// </summary>
        private void calc_freq_response(
        double[] coeff,
        ref double[] mag_db,
        ref double[] phase_rad,
        int fft_size,
        double fs)
        {
            // 1. 构造复数输入 (零填充到 fft_size)
            Model.User_Complex[] input = new Model.User_Complex[fft_size];
            for (int i = 0; i < fft_size; ++i)
            {
                input[i] = new Model.User_Complex(
                    i < FIR_LEN ? coeff[i] : 0.0, 0.0);
            }

            // 2. FFT
            input = fft(input);

            // 3. 只用前一半（实部镜像）
            int num_points = fft_size / 2;
            for (int i = 0; i < num_points; ++i)
            {
                double re = input[i].real;
                double im = input[i].imag;
                double amp = Math.Sqrt(re * re + im * im);
                // The 1e-12 keeps the logarithm finite when a bin is exactly zero, giving a floor
                // of -240 dB.
                mag_db[i] = 20.0 * Math.Log10(amp + 1e-12);   // 幅度
                phase_rad[i] = Math.Atan2(im, re);                // 相位 [-π, π]
            }
        }
        /// <summary>
        /// Removes 2π jumps in place: each neighbour difference is wrapped into [-π, π], then the
        /// phase is rebuilt as a running sum from phase[0]. E.g. 3.0 then -3.0 gives a difference
        /// of -6.0, wrapped to ≈0.283, so the second value becomes ≈3.283. len must be at least 1,
        /// since diff has len-1 elements.
        /// </summary>
        private void unwrap_phase(ref double[] phase, int len)
        {
            double[] diff = new double[len - 1];
            for (int i = 0; i < len - 1; ++i)
            {
                diff[i] = phase[i + 1] - phase[i];
                // 确保在 [-π, π]
                while (diff[i] < -Math.PI) diff[i] += 2 * Math.PI;
                while (diff[i] > Math.PI) diff[i] -= 2 * Math.PI;
            }
            for (int i = 1; i < len; ++i)
            {
                phase[i] = phase[i - 1] + diff[i - 1];
            }
        }

        /// <summary>
        /// FIR_Datas is zero-padded or truncated to FIR_LEN. Sampling at 48 kHz with a 1024-point
        /// FFT gives 512 bins spaced 46.875 Hz apart.
        /// </summary>
        private void Draw_Point()
        {
            double[] fir_coeff = new double[FIR_LEN];
            double fs = 48000.0;

            // 拷贝系数
            for (int i = 0; i < fir_coeff.Length; ++i)
            {
                if (i < this.FIR_Datas.Length)
                    fir_coeff[i] = this.FIR_Datas[i];
            }

            // ---------- FFT ----------
            int FFT_SIZE = 1024;          // 2 的幂
            double[] fft_mag = new double[FFT_SIZE / 2];   // 幅度
            double[] fft_phase = new double[FFT_SIZE / 2];   // 相位 [rad]

            calc_freq_response(fir_coeff, ref fft_mag, ref fft_phase, FFT_SIZE, fs);
            unwrap_phase(ref fft_phase, FFT_SIZE / 2);   // ① 解卷绕

            List<Point> draw_data_mag = new List<Point>();
            List<Point> draw_data_phase = new List<Point>();
            double[] Temp_F = new double[fft_phase.Length];
            for (int i = 0; i < Temp_F.Length; i++)
            {
                // Radians to degrees, the unit GAIN_TO_Y_Phase expects.
                Temp_F[i] = fft_phase[i] * (180) / Math.PI;
            }
            var temp_list = new List<List<Point>>();// 保存斜切的坐标

            var Line = new List<Point>();
            for (int i = 0; i < (FFT_SIZE / 2); i++)
            {
                double freq = i * fs / FFT_SIZE;              // 频点单位：Hz
                // Bin 0 is plotted at 1 Hz because the log scale cannot take 0; 1 Hz maps to X ≈
                // -238, left of the visible area.
                if (freq == 0)
                    freq = 1;
                draw_data_phase.Add(new Point(Freq_to_X(freq), GAIN_TO_Y_Phase(Temp_F[i])));
            }

            var Temp_Y = 0.0;
            for (int i = 0; i < draw_data_phase.Count; i++)
            {
                var point = draw_data_phase[i].Y;
                // Folds Y into [0, 198] by whole plot heights, i.e. 360° steps. The removed
                // offset, kept in Temp_Y, changes exactly when the curve crosses the top or bottom
                // edge.
                while (point < 0 || point > FFT_Draw_Heigh)
                {
                    if (point < 0)
                    {
                        point += FFT_Draw_Heigh;
                    }
                    else if (point > FFT_Draw_Heigh)
                    {
                        point -= FFT_Draw_Heigh;
                    }
                }

                if (i == 0)
                {
                    Line.Add(draw_data_phase[i]);
                    Temp_Y = draw_data_phase[i].Y - point;
                }
                else
                {
                    // A new offset means a wrap between the previous and current point, so the
                    // current polyline is closed and a new one begun at the crossing.
                    if (Temp_Y != draw_data_phase[i].Y - point)
                    {
                        Temp_Y = draw_data_phase[i].Y - point;
                        var Temp_p1 = draw_data_phase[i - 1];
                        var Temp_p2 = draw_data_phase[i];
                        var min = Math.Abs(Temp_p1.Y) > Math.Abs(Temp_p2.Y) ? Temp_p2.Y : Temp_p1.Y;

                        var y1 = Temp_p1.Y > Temp_p2.Y ? Temp_p2.Y : Temp_p1.Y;
                        var y2 = Temp_p1.Y > Temp_p2.Y ? Temp_p1.Y : Temp_p2.Y;

                        var max_y = 0.0;
                        //去正切
                        while (max_y > Math.Abs(y2) || max_y < y1)
                        {
                            max_y += FFT_Draw_Heigh * (min > 0 ? 1 : -1);
                        }

                        // A、B 直线方程
                        var A = (Temp_p2.Y - Temp_p1.Y) / (Temp_p2.X - Temp_p1.X);
                        var B = (Temp_p2.Y - A * Temp_p2.X);

                        // 计算坐标
                        var Temp_x = (max_y - B) / A;

                        // The crossing X marked on the top edge (0) and the bottom edge (198).
                        Point start = new Point(Temp_x, 0);
                        Point end = new Point(Temp_x, FFT_Draw_Heigh);

                        temp_list.Add(Line.ToList());
                        Line.Clear();

                        // When Y falls (phase rising), the closed polyline ends at the top edge
                        // and the new one starts at the bottom; otherwise the reverse. This way no
                        // vertical jump line is drawn.
                        temp_list[temp_list.Count - 1].Add(Temp_p1.Y > Temp_p2.Y ? start : end);
                        Line.Add(Temp_p1.Y > Temp_p2.Y ? end : start);
                    }
                    Line.Add(new Point(draw_data_phase[i].X, point));
                }
            }

            //添加幅度坐标
            for (int i = 0; i < (FFT_SIZE / 2); i++)
            {
                double freq = i * fs / FFT_SIZE;              // 频点单位：Hz
                if (freq == 0)
                    freq = 1;
                // Magnitude is not folded; with Y_Length 72, gains outside ±36 dB land outside the
                // 0..198 range.
                draw_data_mag.Add(new Point(Freq_to_X(freq), GAIN_TO_Y(fft_mag[i])));
            }

            // Adds the last open polyline, so Show_Points2 holds at least one polyline.
            temp_list.Add(Line.ToList());
            Show_Points1 = draw_data_mag.ToArray();
            Show_Points2 = temp_list;
        }
    }
}
