/*
 * Draws a round gauge: a black disc filling the control, a lime arc whose length follows Value,
 * and the ArcImg image inset inside the ring. Each OnRender first recomputes the pen, ring
 * thickness, radius and image rectangle from the current size in InitParam, and DrawGraphy then
 * reads those shared fields. Only an ArcImg change invalidates the visual, so a new Value,
 * StartAngle, Maximum or Minimum shows at the next render.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dm48.Custom {
	public class ArcControl:Control{

		public SolidColorBrush whiteBrush = Brushes.White;
		public SolidColorBrush blackBrush = Brushes.Black;
		public SolidColorBrush greenBrush = Brushes.Lime;

		public double StartAngle = 220.0;
		public int Maximum = 100;
		public int Minimum = 0;
		public int Value = 30;
		public double thicknes;
		public double R;
		public Pen pen;
		public Rect imgRect;

		public static readonly DependencyProperty ArcImgProperty;
		static ArcControl(){
			ArcImgProperty = DependencyProperty.Register("ArcImg", typeof(ImageSource), typeof(ArcControl), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(onArcImgChange)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ArcControl), new FrameworkPropertyMetadata(typeof(ArcControl)));
		}

		public ImageSource ArcImg {
			get { return (ImageSource)GetValue(ArcImgProperty); }
			set { SetValue(ArcImgProperty, value); }
		}

		private static void onArcImgChange(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			ArcControl ctrl = obj as ArcControl;
			if (ctrl == null) return;
			ctrl.InvalidateVisual();
		}

		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
			InitParam();
			DrawGraphy(dc);
		}

		public void InitParam(){
			pen = new Pen();
			// Ring thickness is 4% of width plus height. For a 100 by 100 control it is 8, which
			// gives R = 46, an image rectangle of 16,16,68,68, and an arc centre at R + thicknes/2
			// = 50.
			thicknes = (ActualWidth + ActualHeight) * 0.04;
			imgRect = new Rect();
			imgRect.X = 2 * thicknes;
			imgRect.Y = 2 * thicknes;
			imgRect.Width = ActualWidth - 4 * thicknes;
			imgRect.Height = ActualHeight - 4 * thicknes;
			R = ActualHeight / 2d - thicknes / 2;
		}
		public void DrawGraphy(DrawingContext dc) {
			pen.Thickness = thicknes;
			pen.Brush = greenBrush;
			// Angles run clockwise from the top, with sine giving the horizontal offset and minus
			// cosine the vertical.
			double xs = R + Math.Sin(StartAngle * Math.PI / 180) * R + thicknes / 2;
			double ys = R - Math.Cos(StartAngle * Math.PI / 180) * R + thicknes / 2;
			//process the real angle
			GeometryGroup g = new GeometryGroup();
			PathFigure figureOne = new PathFigure();
			figureOne.StartPoint = new Point(xs, ys);
			// The arc spans 360 minus twice StartAngle mod 180. With StartAngle 220, Value 30 and
			// a range of 100, the span is 280, so the arc ends at (84 + 220) % 360 = 304.
			double flag = ((360 - StartAngle%180*2) * Value / (Maximum - Minimum) + StartAngle) % 360;
			double x = 0;
			double y = 0;
			x = R + Math.Sin(flag * Math.PI / 180) * R + thicknes / 2;
			if (flag < 90 || flag > 270) y = R - Math.Cos(flag * Math.PI / 180) * R + thicknes / 2;
			else y = R - Math.Cos(flag * Math.PI / 180) * R + thicknes / 2;

			ArcSegment arc = new ArcSegment();
			arc.Point = new Point(x, y);
			arc.Size = new Size(R, R);
			arc.IsStroked = true;
			// The large-arc flag is needed once the sweep passes 180 degrees. Starting from 220,
			// that means an end angle between 40 and 220; for example, Value 100 ends at 140.
			arc.IsLargeArc = flag > (StartAngle % 180) && flag < StartAngle;
			arc.SweepDirection = SweepDirection.Clockwise;

			PathSegmentCollection psc = new PathSegmentCollection();
			psc.Add(arc);
			figureOne.Segments = psc;
			figureOne.IsFilled = false;

			PathFigureCollection pfc = new PathFigureCollection();
			pfc.Add(figureOne);

			PathGeometry geometry = new PathGeometry();
			geometry.Figures = pfc;
			geometry.FillRule = FillRule.Nonzero;

			dc.DrawEllipse(blackBrush, new Pen(),new Point(ActualWidth / 2d, ActualHeight / 2d), ActualWidth / 2d, ActualHeight / 2d);
			dc.DrawGeometry(greenBrush, pen, geometry);
			dc.DrawImage(ArcImg, imgRect);
		}
	}
}
