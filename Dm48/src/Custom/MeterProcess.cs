/*
 * Draws a static meter backdrop scaled to the control size: a gray fill over the whole control, a
 * black bar on the right, and twelve labels spaced evenly down the left. OnRender runs InitParam,
 * which parses the background colour and derives sizes and rectangles into public fields.
 * DrawGraphy then draws from those fields.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom
{
    public class MeterProcess : Control
    {
        #region 定义全局变量

        private static readonly CultureInfo CIR = CultureInfo.CurrentCulture;

        public string[] textArr =
            {" PK", " 12", "  6", "  0", " -6", "-12", "-18", "-24", "-30", "-36", "-42", "-48"};

        public SolidColorBrush BlackBrush = Brushes.Black;
        public SolidColorBrush limeBrush = Brushes.Lime;
        public SolidColorBrush WhiteBrush = Brushes.White;
        /// <summary>
        /// Parsed into grayBrush on every InitParam call.
        /// </summary>
        public const string strBgColor = "#4f4d4d";

        public SolidColorBrush grayBrush;

        public Pen pen;

        public Rect topBgRect;
        public Rect barBgRect;
        public Rect limeRect;

        public double topBgHeight;
        public double midSpace;

        public double barWidth;
        public double barHeight;
        public double barLeftMargin;
        public double barTopBotMargin;

        public double textLeftSpace;
        public double verAvg;

        public double limeWidth;
        public double limeHeight;
        public double limeAvg;
        public double limeLeftMargin;

        public double textSize;

        #endregion

        #region OnRender方法

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Must precede DrawGraphy, which reads the brush, pen and rectangles created here.
            InitParam();

            DrawGraphy(dc);
        }

        public void DrawGraphy(DrawingContext dc)
        {
            FormattedText mText = null;

            dc.DrawRectangle(grayBrush,
                pen,
                topBgRect);


            dc.DrawRectangle(BlackBrush, pen, barBgRect);

            // Before layout ActualHeight is 0, which makes textSize 0. The backgrounds are still
            // drawn, but the labels are skipped.
            if (textSize <= 0)
            {
                return;
            }

            for (var i = 0; i < textArr.Length; i++)
            {
                mText = new FormattedText(textArr[i],
                    CIR, FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    textSize,
                    WhiteBrush);

                // Each label's top edge sits one verAvg step below the previous one.
                dc.DrawText(mText,
                    new Point(textLeftSpace,
                        barTopBotMargin + i * verAvg));
            }
        }


        public void InitParam()
        {
            var mc = (Color) ColorConverter.ConvertFromString(strBgColor);
            grayBrush = new SolidColorBrush(mc);

            pen = new Pen();
            topBgRect = new Rect();
            barBgRect = new Rect();
            limeRect = new Rect();

            // With ActualHeight 240, textSize is 11.28 and barTopBotMargin is 2.4.
            textSize = ActualHeight * 0.047;
            midSpace = ActualHeight * 0.02;
            barTopBotMargin = ActualHeight * 0.01;
            textLeftSpace = ActualWidth * 0.01;

            topBgHeight = ActualHeight;
            // Dividing by the full count rather than count - 1 leaves one step of room below the
            // last label. With ActualHeight 240 the step is 20, and the last label starts at 2.4 +
            // 11 * 20 = 222.4.
            verAvg = topBgHeight / textArr.Length;

            barHeight = topBgHeight - 2 * barTopBotMargin;

            limeHeight = barHeight;

            // The black bar spans 0.55 to 0.9 of ActualWidth and 0.01 to 0.99 of ActualHeight,
            // clear of the labels at the left edge.
            barLeftMargin = ActualWidth * 0.55;
            barWidth = ActualWidth * 0.35;

            limeWidth = barWidth * 0.85;
            limeLeftMargin = ActualWidth * 0.57;

            topBgRect.X = 0;
            topBgRect.Y = 0;
            topBgRect.Width = ActualWidth;
            topBgRect.Height = topBgHeight;

            barBgRect.X = barLeftMargin;
            barBgRect.Y = barTopBotMargin;
            barBgRect.Width = barWidth;
            barBgRect.Height = barHeight;

            limeRect.X = limeLeftMargin;
            limeRect.Y = barTopBotMargin;
            limeRect.Width = limeWidth;
            limeRect.Height = limeHeight;
        }

        #endregion
    }
}
