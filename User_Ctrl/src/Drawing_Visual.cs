/*
 * A Canvas that hosts raw Visual objects in its own list, plus a small control that draws a line
 * directly in OnRender.
 */
using Library_For_All;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace User_Ctrl
{
    public class Drawing_Visual : System.Windows.Controls.Canvas
    {
        /// <summary>
        /// Backs the two overrides below, so only these visuals are reported as visual children and
        /// the Canvas's Children collection is not.
        /// </summary>
        private List<Visual> visuals = new List<Visual>();
        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        /// <summary>
        /// Registers the visual both in the list and as a visual and logical child, so it is
        /// rendered and hit-tested. DeleteVisual reverses all three steps.
        /// </summary>
        public void AddVisual(Visual visual)
        {
            visuals.Add(visual);
            AddVisualChild(visual);
            AddLogicalChild(visual);
        }

        public void DeleteVisual(Visual visual)
        {
            visuals.Remove(visual);
            RemoveVisualChild(visual);
            RemoveLogicalChild(visual);
        }
        /// <summary>
        /// Detaches every child before clearing the list, since clearing first would leave nothing
        /// to detach.
        /// </summary>
        public void ClearVisual()
        {
            foreach (Visual item in visuals)
            {
                RemoveLogicalChild(item);
                RemoveVisualChild(item);
            }
            visuals.Clear();
        }
        public DrawingVisual GetVisual(System.Windows.Point point)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(this, point);
            // Returns null when the hit is not a DrawingVisual, or when nothing is hit and HitTest
            // returns null.
            return hit == null ? null : hit.VisualHit as DrawingVisual;
        }
    }

    /// <summary>
    /// Draws one red line from the origin to (NX, NY).
    /// </summary>
    public class Draw_Ctrl_Example_V1 : System.Windows.Controls.UserControl
    {
        private double NX = 100;
        private double NY = 100;
        public Draw_Ctrl_Example_V1()
        {
            MouseDown += MD;
        }
        /// <summary>
        /// Each mouse press raises the line's end point by 10 pixels, and InvalidateVisual makes
        /// OnRender run again with the new NY.
        /// </summary>
        public void MD(object sender, MouseButtonEventArgs e)
        {
            NY -= 10;
            InvalidateVisual();
        }
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            dc.DrawLine(new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 5),new System.Windows.Point(0,0), new System.Windows.Point(NX,NY));
        }
    }
}
