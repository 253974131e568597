/*
 * Draws two black meter columns side by side and the same twelve-step scale, from PK down to -48,
 * on the left edge and again at 82% of the width. It has no dependency properties, so it redraws
 * only when WPF re-renders it, each time recomputing layout in InitParam first. DrawGraphy also
 * writes the sizes to the console on every render.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom {
	public class ControlRoom : Control{
		private static readonly System.Globalization.CultureInfo CIR = System.Globalization.CultureInfo.CurrentCulture;
		private string[] arrText = new string[] { " PK", " 12", "  6", "  0", " -6", "-12", "-18", "-24", "-30", "-36", "-42", "-48" };
		private double[] ratio = new double[] { 0.02, 0.07, 0.12, 0.17, 0.22, 0.27, 0.32, 0.37, 0.42, 0.47, 0.52, 0.57 };
		public SolidColorBrush BlackBrush = Brushes.Black;
		public SolidColorBrush greenBrush = Brushes.Green;
		public SolidColorBrush whiteBrush = Brushes.White;

		public double bgSpace;
		public double bgWidth;
		public double midEdge;
		public double marTopText;
		public double marBotText;
		public double textTotalHeight;
		public double textSize;
		public double avgHeight;
		public Rect leftRect;
		public Rect rightRect;
		public Pen pen;

		static ControlRoom() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlRoom), new FrameworkPropertyMetadata(typeof(ControlRoom)));
		}

		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
			InitParam();
			DrawGraphy(dc);
		}

		public void InitParam() {
			pen = new Pen();
			leftRect = new Rect(); rightRect = new Rect();
			bgSpace = ActualWidth * 0.2;
			bgWidth = ActualWidth * 0.25;
			midEdge = ActualWidth * 0.08;
			marTopText = ActualHeight*0.02;
			marBotText = ActualHeight * 0.01;
			textTotalHeight = ActualHeight - marTopText - marBotText;
			// Twelve labels share the text height evenly. Each starts at marTopText plus its index
			// times avgHeight, so the first sits at the top margin.
			avgHeight = textTotalHeight / arrText.Length;

			leftRect.X = bgSpace;
			leftRect.Y = 0;
			leftRect.Width = bgWidth;
			leftRect.Height = ActualHeight;

			// At width 100 the left column spans X 20 to 45, and the right one starts after an
			// 8-pixel gap at 53.
			rightRect.X = bgSpace + bgWidth + midEdge;
			rightRect.Y = 0;
			rightRect.Width = bgWidth;
			rightRect.Height = ActualHeight;
		}

		public void DrawGraphy(DrawingContext dc) {
			Console.WriteLine("ActualHeight==="+ActualHeight+"====textTotalHeight=="+textTotalHeight+"===avgheight==="+avgHeight);
			// Label size is 9% of the width and is set here rather than in InitParam.
			textSize = ActualWidth * 0.09; ;
			FormattedText tFormat = null;
			dc.DrawRectangle(BlackBrush, pen, leftRect);
			dc.DrawRectangle(BlackBrush, pen, rightRect);
			for (int i = 0; i < arrText.Length; i++) {
				double ye = i == 0 ? (marTopText) : (marTopText + i * avgHeight);
				tFormat = new FormattedText(arrText[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), textSize, whiteBrush);
				dc.DrawText(tFormat, new Point(0, ye));
				dc.DrawText(tFormat, new Point(ActualWidth * 0.82, ye));
			}


		}
	}
}
