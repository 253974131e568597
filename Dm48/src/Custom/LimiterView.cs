/*
 * Renders a static transfer-style graph scaled to the control size: a white-bordered black
 * background and plot area, a gray cross through the control's centre, a yellow diagonal across
 * the plot, ten tick marks on the left and bottom edges, and six labels on each axis. OnRender
 * calls Init, which builds the pens and derives every margin, step and rectangle from ActualWidth
 * and ActualHeight into public fields. DrawGraphy then draws from those fields. Label positions
 * come from fixed fraction tables rather than from the tick steps.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom
{
    public class LimiterView : Control
    {
        #region 定义全局变量

        public int RuleMax = 10;
        public string[] verArrText = {"+20", "   0", "-20", "-40", "-60", "-80"};
        public string[] horArrText = {"-80", "-60", "-40", "-20", "0", "+20"};

        /// <summary>
        /// Label positions as fractions of ActualHeight for the vertical labels and of ActualWidth
        /// for the horizontal ones, one per text entry. They are fixed and are not derived from the
        /// tick spacing computed in Init.
        /// </summary>
        public double[] verTextRate = {0.05, 0.19, 0.35, 0.50, 0.66, 0.81};
        public double[] horTextRate = {0.13, 0.28, 0.43, 0.59, 0.77, 0.89};

        public double textSize;

        private static readonly CultureInfo CIR = CultureInfo.CurrentCulture;

        public Rect BgRect;
        public Rect ImgBorderRect;

        public double MarLeft;
        public double MarTop;
        public double MarRight;
        public double MarBottom;

        public double ImgWidth;
        public double ImgHeight;
        public double ImgRight;
        public double ImgBottom;

        public double ImgActualHeight;
        public double ImgAvgHeight;
        public double ImgAvgLastSpace;
        public double HorRuleWidth;

        public double ImgActualWidth;
        public double ImgAvgWidth;
        public double ImgAvgForeSpace;
        public double VerRuleHeight;

        public SolidColorBrush GrayBrush = Brushes.Gray;
        public SolidColorBrush BlackBrush = Brushes.Black;
        public SolidColorBrush YellowBrush = Brushes.Yellow;
        public SolidColorBrush WhiteBrush = Brushes.White;

        public Pen WhitePen;
        public Pen YellowPen;
        public Pen GrayPen;

        #endregion

        #region 加载Xaml的Ehum动作

        public int MaxNum
        {
            get => (int) GetValue(MaxNumProperty);
            set => SetValue(MaxNumProperty, value);
        }

        public static readonly DependencyProperty MaxNumProperty =
            DependencyProperty.Register("MaxNum", typeof(int), typeof(LimiterView), new PropertyMetadata(0));

        #endregion

        #region OnRender方法

        static LimiterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LimiterView),
                new FrameworkPropertyMetadata(typeof(LimiterView)));
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Init must run first because it creates the pens and sets every margin and size that
            // DrawGraphy reads.
            Init();
            DrawGraphy(dc);
        }

        public void DrawGraphy(DrawingContext dc)
        {
            FormattedText mText = null;
            dc.DrawRectangle(BlackBrush,
                WhitePen,
                BgRect);

            dc.DrawRectangle(BlackBrush,
                WhitePen,
                ImgBorderRect);

            // The cross sits at the control's centre, not the plot area's. With the margins from
            // Init, the plot's centre is at 0.485 * ActualHeight and 0.525 * ActualWidth.
            dc.DrawLine(GrayPen,
                new Point(MarLeft, ActualHeight * 0.5),
                new Point(MarLeft + ImgWidth, ActualHeight * 0.5));

            dc.DrawLine(GrayPen,
                new Point(ActualWidth * 0.5, MarTop),
                new Point(ActualWidth * 0.5, MarTop + ImgHeight));

            // Runs from the plot's bottom-left corner to its top-right corner.
            dc.DrawLine(YellowPen,
                new Point(MarLeft, MarTop + ImgHeight),
                new Point(MarLeft + ImgWidth, MarTop));

            // Ten steps produce ten ticks on the left edge, the last at MarTop + ImgActualHeight,
            // which is 0.05 * ActualHeight above the plot bottom. They also produce ten ticks on
            // the bottom edge, starting ImgAvgForeSpace in from the left; the last one falls
            // ImgAvgWidth short of the right border.
            for (var i = 0; i < 10; i++)
            {
                dc.DrawLine(WhitePen,
                    new Point(MarLeft, MarTop + (i + 1) * ImgAvgHeight),
                    new Point(MarLeft + HorRuleWidth, MarTop + (i + 1) * ImgAvgHeight)
                );


                dc.DrawLine(WhitePen,
                    new Point(MarLeft + ImgAvgForeSpace + i * ImgAvgWidth, MarTop + ImgHeight),
                    new Point(MarLeft + ImgAvgForeSpace + i * ImgAvgWidth, MarTop + ImgHeight - VerRuleHeight)
                );

                // Only the first six steps get labels. verArrText, horArrText and both rate arrays
                // all hold six entries, so this single bound keeps all four indexes in range.
                if (i < verArrText.Length)
                {
                    mText = new FormattedText(verArrText[i],
                        CIR, FlowDirection.LeftToRight,
                        new Typeface("Verdana"),
                        textSize,
                        WhiteBrush);

                    // x is 0.3 * MarLeft, i.e. 0.036 * ActualWidth, which keeps the label inside
                    // the left margin.
                    dc.DrawText(mText, new Point(MarLeft - MarLeft * 0.7, ActualHeight * verTextRate[i]));

                    mText = new FormattedText(horArrText[i],
                        CIR, FlowDirection.LeftToRight,
                        new Typeface("Verdana"),
                        textSize,
                        WhiteBrush);

                    // All horizontal labels share one row at 0.91 * ActualHeight, just inside the
                    // bottom margin that begins at 0.9 * ActualHeight.
                    dc.DrawText(mText, new Point(ActualWidth * horTextRate[i], ActualHeight * 0.91));
                }
            }
        }

        /// <summary>
        /// Runs on every render and recomputes layout from the current size. Worked example with
        /// ActualWidth 500 and ActualHeight 400: MarLeft 60, MarTop 28, plot 405 by 332,
        /// ImgAvgHeight (332 - 20) / 10 = 31.2, ImgAvgWidth (405 - 20) / 10 = 38.5, textSize 900 *
        /// 0.018 = 16.2.
        /// </summary>
        public void Init()
        {
            WhitePen = new Pen();
            WhitePen.Brush = WhiteBrush;
            WhitePen.Thickness = 1;

            YellowPen = new Pen();
            YellowPen.Brush = YellowBrush;
            YellowPen.Thickness = 1;

            GrayPen = new Pen();
            GrayPen.Brush = GrayBrush;
            GrayPen.Thickness = 1;

            MarLeft = ActualWidth * 0.12;
            MarTop = ActualHeight * 0.07;
            MarRight = ActualWidth * 0.07;
            MarBottom = ActualHeight * 0.1;

            ImgWidth = ActualWidth - MarLeft - MarRight;
            ImgHeight = ActualHeight - MarTop - MarBottom;

            ImgAvgLastSpace = ActualHeight * 0.05;
            ImgActualHeight = ImgHeight - ImgAvgLastSpace;
            ImgAvgHeight = ImgActualHeight / 10;
            HorRuleWidth = ActualWidth * 0.015;

            ImgAvgForeSpace = ActualWidth * 0.04;
            ImgActualWidth = ImgWidth - ImgAvgForeSpace;
            ImgAvgWidth = ImgActualWidth / 10;
            VerRuleHeight = ActualHeight * 0.02;

            // Scales with width plus height, so the labels grow when either dimension grows.
            textSize = (ActualWidth + ActualHeight) * 0.018;

            System.Console.WriteLine("TextSize===============" + textSize);

            ImgBorderRect = new Rect(MarLeft, MarTop, ImgWidth, ImgHeight);
            BgRect = new Rect(0, 0, ActualWidth, ActualHeight);
        }

        #endregion
    }
}
