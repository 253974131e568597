/*
 * Draws a vertical segmented level meter: twelve labels down the left and a column of MaxNum
 * blocks on the right, of which the bottom Pos are green and the rest light gray. Both values are
 * dependency properties, and a change to either one causes a re-render: MaxNum through
 * AffectsRender and Pos through its change callback. Each render runs InitParam, which rebuilds
 * the block rectangles from the current size and MaxNum. DrawGraphy then draws them, so within a
 * render the list matches the count being drawn.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom
{
    public class Meter : Control
    {
        #region 定义全局变量

        public string[] textArr =
            {" PK", " 12", "  6", "  0", " -6", "-12", "-18", "-24", "-30", "-36", "-42", "-48"};

        /// <summary>
        /// Fractions of ActualHeight for each label's top edge, one per textArr entry. They do not
        /// depend on MaxNum or on the block layout.
        /// </summary>
        public double[] arrTextHeight =
            {0.005, 0.08, 0.16, 0.24, 0.32, 0.40, 0.48, 0.56, 0.64, 0.72, 0.80, 0.88};

        public SolidColorBrush grayBrush = Brushes.LightGray;
        public SolidColorBrush blackBrush = Brushes.Black;
        public SolidColorBrush greenBrush = Brushes.Lime;
        public SolidColorBrush yellowBrush = Brushes.Yellow;
        public SolidColorBrush redBrush = Brushes.Red;
        public SolidColorBrush whiteBrush = Brushes.White;

        public Pen pen;

        public double blockWidth;
        public double blockHeight;
        public double blockSpace;
        public double blockLeftSpace;
        public double totalBlockHeight;
        public double topBotMargin;
        public double textLeftSpace;

        public List<Rect> blockRect;

        private static readonly CultureInfo CIR = CultureInfo.CurrentCulture;

        #endregion

        #region 加载Xaml的Ehum动作

        public int MaxNum
        {
            get => (int) GetValue(MaxNumProperty);
            set => SetValue(MaxNumProperty, value);
        }

        /// <summary>
        /// AffectsRender makes a MaxNum change trigger a new render, which rebuilds blockRect with
        /// the new count.
        /// </summary>
        public static readonly DependencyProperty MaxNumProperty =
            DependencyProperty.Register("MaxNum", typeof(int), typeof(Meter), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));


        public int Pos
        {
            get => (int) GetValue(PosProperty);
            set => SetValue(PosProperty, value);
        }

        /// <summary>
        /// Registered without AffectsRender; the change callback requests the redraw instead.
        /// </summary>
        public static readonly DependencyProperty PosProperty =
            DependencyProperty.Register("Pos", typeof(int), typeof(Meter),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.None,
                    onPosValueChange
                ));

        private static void onPosValueChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var mView = obj as Meter;
            if (mView != null)
            {
                mView.SetCurrentValue(PosProperty, (int) args.NewValue);
                // Needed for the new Pos to be drawn, since the property metadata alone does not
                // cause a render.
                mView.InvalidateVisual();
            }
        }

        #endregion

        #region OnRender方法

        static Meter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Meter),
                new FrameworkPropertyMetadata(typeof(Meter)));
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            InitParam();

            DrawGraphy(dc);
        }

        public void DrawGraphy(DrawingContext dc)
        {
            FormattedText mText = null;

            for (var i = 0; i < textArr.Length; i++)
            {
                // Labels use a fixed size of 7 regardless of the control size.
                var mSize = 7;

                mText = new FormattedText(textArr[i],
                    CIR, FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    mSize,
                    whiteBrush);

                dc.DrawText(mText,
                    new Point(textLeftSpace, ActualHeight * arrTextHeight[i]));
            }

            for (var i = 0; i < MaxNum; i++)
            {
                // Block 0 is at the top, so i >= MaxNum - Pos lights the bottom Pos blocks. With
                // MaxNum 20 and Pos 5, blocks 15 to 19 are green. A Pos of 0 or below lights none,
                // and a Pos at or above MaxNum lights all.
                dc.DrawRectangle(i >= MaxNum - Pos ? greenBrush : grayBrush, pen, blockRect[i]);
            }
        }

        public void InitParam()
        {
            pen = new Pen();
            blockWidth = ActualWidth * 0.28;
            blockSpace = ActualHeight * 0.02;
            topBotMargin = ActualHeight * 0.02;
            blockLeftSpace = ActualWidth * 0.62;
            totalBlockHeight = ActualHeight - 2 * topBotMargin;
            // Each block gets its share of the height minus the gap. With ActualHeight 300 and
            // MaxNum 20, the share is 288 / 20 = 14.4, the gap is 6 and the block is 8.4 tall. The
            // height stays positive only while MaxNum is under 48; beyond that it turns negative,
            // and Rect rejects a negative Height. MaxNum 0 yields infinity, but then no blocks are
            // built.
            blockHeight = totalBlockHeight / MaxNum - blockSpace;
            textLeftSpace = ActualWidth * 0.05;

            blockRect = new List<Rect>();
            for (var i = 0; i < MaxNum; i++)
            {
                var mRect = new Rect();
                mRect.X = blockLeftSpace;
                // Blocks step down by blockHeight + blockSpace from the top margin. In the
                // example, the last block starts at 6 + 19 * 14.4 = 279.6 and ends at 288, one gap
                // above the bottom margin.
                mRect.Y = topBotMargin + i * blockHeight + i * blockSpace;
                mRect.Width = blockWidth;
                mRect.Height = blockHeight;
                blockRect.Add(mRect);
            }
        }

        #endregion
    }
}
