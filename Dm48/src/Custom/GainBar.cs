/*
 * Draws a fader: a black slot, a thumb image and a fixed dB scale, and maps the thumb's vertical
 * position to and from an integer id between 0 and total. Layout is computed once in Init on
 * Loaded, not on each render, so setTotal must be called before loading, and later resizes keep
 * the load-time sizes. A press inside the thumb sets isDrag and records tempTop, which
 * FreshThumbPosition moves from; release stores the new top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dm48.Custom {
	public class GainBar : Control{

		public string[] textArr = new string[] { "dB", "10"," 0", "10","20", "30", "40", "50","oo" };

		public double[] arrTextHeight = new double[] { 0.01,0.07, 0.22, 0.37, 0.52, 0.61, 0.7, 0.79,0.88 };
		public SolidColorBrush whiteBrush = Brushes.White;
		public SolidColorBrush blackBrush = Brushes.Black;
		public SolidColorBrush redBrush = Brushes.Red;

		public double bgSpace;
		public double bgTopMargin;
		public double thumbSpace;
		public double thumbHeight;

		public double maxThumbTop;
		public double maxThumbBottom;
		public double realHeight;

		public double thumbDefTop;//最上端的线 距离顶部位置
		public double tempTop;
		//fresh thumb
		public double step;
		public bool isDrag;
		public int total;

		private static readonly System.Globalization.CultureInfo CIR = System.Globalization.CultureInfo.CurrentCulture;
		public static readonly DependencyProperty ThumbProperty;
		public Rect thumbRect;
		public Rect bgRect;
		public Rect blackRoundRect;

		public double textLeftSpace;//从左边到text的距离

		static GainBar() {
			ThumbProperty = DependencyProperty.Register("ImageThumb", typeof(ImageSource), typeof(GainBar), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(onThumbChange)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(GainBar), new FrameworkPropertyMetadata(typeof(GainBar)));
		}
		public GainBar() {
			blackRoundRect = new Rect(); thumbRect = new Rect(); bgRect = new Rect();
			PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(GainBar_Down_Event);
			PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(GainBar_Up_Event);
			this.Loaded += Load_Event;
		}

		private void Load_Event(object sender, RoutedEventArgs e) {
			Console.WriteLine("Gain Bar Load event");
			Init();
			this.InvalidateVisual();
		} 

		protected override void OnGotFocus(RoutedEventArgs e) {
			base.OnGotFocus(e);
		}
		public ImageSource ImageThumb {
			get { return (ImageSource)GetValue(ThumbProperty); }
			set { SetValue(ThumbProperty, value); }
		}

		private static void onThumbChange(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			GainBar ctrl = obj as GainBar;
			if (ctrl == null) return;
			ctrl.InvalidateVisual();
		}

		private void GainBar_Down_Event(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			Point p = e.GetPosition(this);
			// x holds the vertical coordinate and y the horizontal one, and the test compares them
			// against the thumb's edges in that sense.
			double x = p.Y;
			double y = p.X;
			if (y >= thumbRect.Left && y <= thumbRect.Right && x >= thumbRect.Top && x <= thumbRect.Bottom) {
				isDrag = true;
				tempTop = thumbRect.Top;
			}
		}

		private void GainBar_Up_Event(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			// Storing the current top here lets the next drag start from where the thumb now sits.
			tempTop = thumbRect.Y;
			isDrag = false;
		}

		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			DrawImg(drawingContext);
			DrawText(drawingContext);
		}
		public void Init() {
			bgSpace = ActualWidth / 2.5;
			thumbSpace = ActualWidth * 0.01;
			thumbHeight = ActualHeight * 0.14;
			bgTopMargin = 5;

			maxThumbTop = ActualHeight * 0.008;
			maxThumbBottom = ActualHeight - thumbHeight - ActualHeight * 0.025;
			realHeight = maxThumbBottom - maxThumbTop;
			// With total still 0 the division gives an infinite step. For height 500 and total 50,
			// thumbHeight is 70, travel runs from 4 to 417.5, realHeight is 413.5 and step is
			// 8.27.
			step = realHeight / total;

			double blackWidth = ActualWidth * 0.15;
			double blackLeft = ActualWidth *0.65; 
			double blackTop = ActualHeight * 0.02;
			double blackHeight = ActualHeight - 2 * blackTop;

			thumbDefTop = ActualHeight * 0.17;

			double thumbLeft = ActualWidth * 0.52;
            double thumbWidth = ActualWidth * 0.45;
            double thumbRectHeight = ActualHeight * 0.12;

			thumbRect.X = thumbLeft;
			thumbRect.Y = thumbDefTop;
			thumbRect.Width = thumbWidth;
			thumbRect.Height = thumbRectHeight;

			blackRoundRect.X = blackLeft;
			blackRoundRect.Y = blackTop;
			blackRoundRect.Width = blackWidth;
			blackRoundRect.Height = (blackHeight-blackTop);

			bgRect.X = 0;
			bgRect.Y = 0;
			bgRect.Width = ActualWidth;
			bgRect.Height = ActualHeight;

			//draw text left space
			textLeftSpace = ActualWidth * 0.13;
		}

		public void setTotal(int total) {
			this.total = total;
		}

		/// <summary>
		/// 根据thumb的y轴位置，获取id
		/// </summary>
		/// <returns> id</returns>
		public int GetId() {
			// The ends clamp to total at the top and 0 at the bottom. Between them the top is
			// divided by step, so a top of 100 gives 100 / 8.27 = 12 whole steps and id 50 - 12 =
			// 38.
			if (thumbRect.Top <= maxThumbTop) {
				return total;
			} else if (thumbRect.Top >= maxThumbBottom) {
				return 0;
			} else {
				int id = total - (int)(thumbRect.Top / step);
				return id;
			}
		}

		/// <summary>
		/// 刷新thumb的位置。根据id设置thumb的y轴坐标
		/// </summary>
		public void FreshThumbFromId(int id) {
			if (id >= total) {
				thumbRect.Y = maxThumbTop;
			} else if (id <= 0) {
				thumbRect.Y = maxThumbBottom;
			} else {
				// This is the inverse of GetId in the middle range: id 38 gives 413.5 - 38 * 8.27
				// ≈ 99.2. Unlike FreshThumbPosition, this method redraws at once.
				thumbRect.Y = this.realHeight - id * step;
			}
			this.InvalidateVisual();
		}

		/// <summary>
		/// Moves from tempTop, the top at press time, up by delY when orien is 0 and down
		/// otherwise, clamped to the travel range. It also resets the height to 14% of the control
		/// and does not invalidate the visual itself.
		/// </summary>
		public void FreshThumbPosition(int orien,double delY) {
			double top = tempTop;
			if (orien == 0) {
				top -= delY;
			} else {
				top += delY;
			}
			if (top <= maxThumbTop) top = maxThumbTop;
			if (top >= maxThumbBottom) top = maxThumbBottom;
			thumbRect.Y = top;
			thumbRect.Height = thumbHeight;
		}

		public void DrawImg(DrawingContext dc) {
			dc.DrawRoundedRectangle(blackBrush, new Pen(), blackRoundRect, 3.0, 3.0);
			dc.DrawImage(ImageThumb, thumbRect);
		}

		public void DrawText(DrawingContext dc) {
			FormattedText tFormat = null;
			for (int i = 0; i < textArr.Length; i++) {
				// Point sizes are fixed, 10 for the dB heading and 9 for the rest, so labels don't
				// scale; their vertical places are fractions of the height taken from
				// arrTextHeight.
				int size = i==0 ? 10 : 9;
				tFormat = new FormattedText(textArr[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), size, whiteBrush);
				dc.DrawText(tFormat, new Point(textLeftSpace, ActualHeight * arrTextHeight[i]));
			}
		}
	}
}
