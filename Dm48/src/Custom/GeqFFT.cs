/*
 * Renders a fixed graph backdrop sized from the control's current ActualWidth and ActualHeight: a
 * black fill, a dark plot area, a thin yellow line across its middle, twelve vertical-axis labels
 * down the left and ten horizontal-axis labels along the bottom. Each render runs InitParam first,
 * which turns the size into margins, spacings and rectangles stored in public fields. DrawGraphy
 * then reads only those fields to draw. Nothing data-driven is plotted, so the picture depends
 * only on the control size and the two label arrays.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom
{
    public class GeqFFT : Control
    {
        #region 定义全局变量

        private static readonly CultureInfo CIR = CultureInfo.CurrentCulture;

        /// <summary>
        /// Drawn top to bottom. The entry count sets verTopAvg, so adding or removing labels
        /// respaces them within the same height instead of extending it.
        /// </summary>
        public string[] verText =
            {" PK", " 12", "  6", "  0", " -6", "-12", "-18", "-24", "-30", "-36", "-42", "-48"};

        /// <summary>
        /// Drawn left to right. The entry count sets horAvg in the same way.
        /// </summary>
        public string[] horText = {"20", "50", "100", "200", "500", "1K", "2K", "5K", "10K", "20K"};
        public SolidColorBrush blackBrush = Brushes.Black;
        public SolidColorBrush yellowBrush = Brushes.Yellow;
        public SolidColorBrush whiteBrush = Brushes.White;
        /// <summary>
        /// Parsed into bgBrush on every InitParam call.
        /// </summary>
        public const string strBgColor = "#242424";
        public SolidColorBrush bgBrush;
        public Pen pen;
        public Rect bgRect;

        public Rect totalRect;
        public Rect midLineRect;

        public double bgLeftSpace;
        public double bgTotalHeight;
        public double bgTotalWidth;
        public double bgMarTop;
        public double bgMarRight;
        public double bgMarBot;
        public double midLineHeight;
        public double midMarTop;


        public double verTopSpace;
        public double verTopAvg;
        public double verLeftSpace;
        public double verTotalHeight;

        public double horTopSpace;
        public double horAvg;
        public double horLeftSpace;
        public double horTotalWidth;

        public double textSize;

        #endregion

        #region OnRender方法

        /// <summary>
        /// Makes the control look up a default style keyed on GeqFFT rather than on Control.
        /// </summary>
        static GeqFFT()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GeqFFT),
                new FrameworkPropertyMetadata(typeof(GeqFFT)));
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Must come before DrawGraphy, which only reads the fields written here and would
            // otherwise draw with zero or stale sizes.
            InitParam();

            DrawGraphy(dc);
        }

        public void InitParam()
        {
            var mc = (Color) ColorConverter.ConvertFromString(strBgColor);
            bgBrush = new SolidColorBrush(mc);

            pen = new Pen();
            bgRect = new Rect();
            totalRect = new Rect();

            // Everything below is a fraction of the current size. With ActualHeight 400, textSize
            // is 12.4 and the plot area is 400 - 8 - 40 = 352 tall; its width is ActualWidth minus
            // 6.5%.
            textSize = ActualHeight * 0.031;

            bgLeftSpace = ActualWidth * 0.05;
            bgMarRight = ActualWidth * 0.015;
            bgMarTop = ActualHeight * 0.02;
            bgMarBot = ActualHeight * 0.1;

            bgTotalWidth = ActualWidth - bgLeftSpace - bgMarRight;
            bgTotalHeight = ActualHeight - bgMarTop - bgMarBot;

            // Vertical centre of the plot area; the mid line starts here and extends down by
            // midLineHeight. With ActualHeight 400 this is 8 + 352 / 2 = 184.
            midMarTop = bgMarTop + bgTotalHeight / 2;
            midLineHeight = ActualHeight * 0.003;

            verLeftSpace = ActualWidth * 0.02;
            verTopSpace = ActualHeight * 0.01;
            verTotalHeight = ActualHeight * 0.87 - verTopSpace;
            // Dividing by Length - 1 puts the first label at verTopSpace and the last at 0.87 *
            // ActualHeight. With ActualHeight 400 the span is 344 and the step is about 31.3.
            verTopAvg = verTotalHeight / (verText.Length - 1);

            horLeftSpace = ActualWidth * 0.043;
            horTopSpace = ActualHeight * 0.93;
            horTotalWidth = ActualWidth * 0.975 - horLeftSpace;
            // The same scheme is used horizontally. With ActualWidth 800 the step is 745.6 / 9 ≈
            // 82.8, so the last label starts at 780, i.e. 0.975 * ActualWidth.
            horAvg = horTotalWidth / (horText.Length - 1);

            totalRect.X = 0;
            totalRect.Y = 0;
            totalRect.Width = ActualWidth;
            totalRect.Height = ActualHeight;

            bgRect.X = bgLeftSpace;
            bgRect.Y = bgMarTop;
            bgRect.Width = bgTotalWidth;
            bgRect.Height = bgTotalHeight;

            midLineRect.X = bgLeftSpace;
            midLineRect.Y = midMarTop;
            midLineRect.Width = bgTotalWidth;
            midLineRect.Height = midLineHeight;
        }

        public void DrawGraphy(DrawingContext dc)
        {
            FormattedText mText = null;

            // Drawn back to front: the full-control fill, then the plot area, then the mid line on
            // top.
            dc.DrawRectangle(blackBrush, pen, totalRect);
            dc.DrawRectangle(bgBrush, pen, bgRect);
            dc.DrawRectangle(yellowBrush, pen, midLineRect);

            // Before layout ActualHeight is 0, which makes textSize 0. The rectangles are still
            // drawn, but the labels are skipped.
            if (textSize <= 0)
            {
                return;
            }


            for (var i = 0; i < verText.Length; i++)
            {
                mText = new FormattedText(verText[i],
                    CIR, FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    textSize,
                    whiteBrush);

                // The point is the text's top-left corner, so each label hangs below its computed
                // y.
                dc.DrawText(mText,
                    new Point(verLeftSpace,
                        verTopSpace + i * verTopAvg));
            }

            for (var i = 0; i < horText.Length; i++)
            {
                mText = new FormattedText(horText[i],
                    CIR, FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    textSize,
                    whiteBrush);

                dc.DrawText(mText,
                    new Point(horLeftSpace + i * horAvg, horTopSpace));
            }
        }

        #endregion
    }
}
