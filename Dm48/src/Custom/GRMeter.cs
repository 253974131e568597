/*
 * Draws a vertical column of equal gray blocks that scales to the control's current size. Each
 * render first runs Init, which derives margins, block size and spacing from ActualWidth and
 * ActualHeight and rebuilds the block rectangles. DrawGraphy then fills MaxNum of those rectangles
 * with grayBrush, using a default Pen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Dm48.Custom
{
    public class GRMeter:System.Windows.Controls.Control
    {
        public SolidColorBrush grayBrush = Brushes.LightGray;
        public SolidColorBrush blackBrush = Brushes.Black;
        public SolidColorBrush greenBrush = Brushes.Lime;
        public SolidColorBrush orangeBrush = Brushes.Orange;
        public SolidColorBrush whiteBrush = Brushes.White;

        /// <summary>
        /// Sets the block count for both the layout loop and the drawing loop.
        /// </summary>
        public int MaxNum = 18;

        public double leftRightSpace;
        public double blockWidth;
        public double blockHeight;
        public double blockSpace;
        public double topBotSpace;
        public double totalHeight;

        public List<Rect> blockRect;

        private Pen pen;

        /// <summary>
        /// Registers GRMeter as its own default style key, so a theme style keyed on this type is
        /// applied.
        /// </summary>
        static GRMeter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GRMeter),
           new FrameworkPropertyMetadata(typeof(GRMeter)));
        }
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Layout is rebuilt on every render so the blocks follow the current ActualWidth and
            // ActualHeight.
            Init();
            DrawGraphy(dc);
        }

        public void DrawGraphy(DrawingContext dc)
        {
            for (int i=0; i < MaxNum; i++)
            {
                dc.DrawRectangle(grayBrush, pen, blockRect[i]);
            }
        }

        public void Init()
        {
            pen = new Pen();

            leftRightSpace = this.ActualWidth* 0.1;
            blockWidth = (this.ActualWidth - 2* leftRightSpace);

            topBotSpace = this.ActualHeight * 0.015;
            totalHeight = (this.ActualHeight - 2 * topBotSpace);

            blockSpace = totalHeight * 0.02;
            // The total height is split into MaxNum slots, and the gap is taken from each slot.
            // For example, a height of 200 gives topBotSpace 3, totalHeight 194, blockSpace 3.88
            // and blockHeight 194/18 - 3.88 ≈ 6.90.
            blockHeight = totalHeight/ (MaxNum) - blockSpace;
            blockRect = new List<Rect>();
            for(int i=0; i < MaxNum; i++)
            {
                Rect rect = new Rect();
                rect.X = leftRightSpace;
                // With those numbers, block 0 sits at Y ≈ 6.90 and block 1 at 3.88 + 2·6.90 ≈
                // 17.68.
                rect.Y = i * blockSpace + (i + 1)*blockHeight;

                rect.Width = blockWidth;
                rect.Height = blockHeight;
                blockRect.Add(rect);
            }
        }
    }
}
