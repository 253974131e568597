/*
 * Draws a horizontal strip of Max tall blocks on a black background, sized from the control's
 * current size. Each render first runs InitParam, which allocates the rects array and works out
 * block width, gap and vertical margin. DrawGraphy then fills the background and places and paints
 * every block from left to right.
 */
using System.Windows;
using System.Windows.Media;

namespace Dm48.Custom
{
    public class PanControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// Sets the block count and the length of rects.
        /// </summary>
        public int Max = 25;

        public double blockWidth;
        public double blockHeight;
        public double blockSpace;
        public double topBotSpace;
        public SolidColorBrush BlackBrush = Brushes.Black;

        public SolidColorBrush greenBrush = Brushes.Green;
        public SolidColorBrush grayBrush = Brushes.Gray;
        public SolidColorBrush limeBrush = Brushes.Lime;
        public SolidColorBrush redBrush = Brushes.Red;
        public Rect[] rects;
        public Pen pen;

        static PanControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PanControl),
           new FrameworkPropertyMetadata(typeof(PanControl)));
        }

        protected override void OnRender(DrawingContext dc)
        {

            base.OnRender(dc);

            // Must run before DrawGraphy, because it allocates rects, which DrawGraphy fills by
            // index.
            InitParam();

            DrawGraphy(dc);
        }

        public void InitParam()
        {
            pen = new Pen();

            rects = new Rect[Max];

            blockSpace = this.ActualWidth * 0.005;
            // The width is split into Max slots, each losing one gap. For example, a width of 500
            // gives blockSpace 2.5 and blockWidth 20 - 2.5 = 17.5.
            blockWidth = this.ActualWidth / (Max) - blockSpace;
            topBotSpace = this.ActualHeight * 0.01;
            blockHeight = this.ActualHeight - 2 * topBotSpace;
        }

        public void DrawGraphy(DrawingContext dc)
        {
            dc.DrawRectangle(BlackBrush, pen, new Rect(0, 0, this.ActualWidth, this.ActualHeight));

            for (int i = 0; i < Max; i++)
            {
                rects[i] = new Rect();
                // With those numbers, block i starts at i·20, so block 1 begins at X = 20.
                rects[i].X = i * blockSpace + i * blockWidth;
                rects[i].Width = blockWidth;
                rects[i].Y = topBotSpace;
                rects[i].Height = blockHeight;

                // With the default Max of 25, index 12 is the middle block, so it is painted red
                // and all the others green.
                dc.DrawRectangle((i == 12) ? redBrush : greenBrush, pen, rects[i]);
            }
        }
    }
}
