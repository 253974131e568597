/*
 * Draws a black rounded bar down the middle third of the control with the Thumb image laid across
 * its top. Each render rebuilds both rectangles from the current size, and changing Thumb
 * invalidates the visual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom {
	public class CommonBar : Control{

		public static readonly DependencyProperty ImgProperty;
		static CommonBar(){
			ImgProperty = DependencyProperty.Register("Thumb", typeof(ImageSource), typeof(CommonBar), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(onThumbChange)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CommonBar), new FrameworkPropertyMetadata(typeof(CommonBar)));
		}

		public double bgHorSpace ;
		public double bgWidth ;
		public double bgHeight;
		public double bgVerSpace;

		public double thumbHorSpace;
		public double thumbWidth;
		public double thumbHeight;
		public double thumbVerSpace;

		public SolidColorBrush whiteBrush = Brushes.White;
		public SolidColorBrush blackBrush = Brushes.Black;
		public Rect thumbRect;
		public Rect bgRect;
		public Pen pen;

		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
			InitParam();
			DrawGraphy(dc);
		}

		public ImageSource Thumb {
			get { return (ImageSource)GetValue(ImgProperty); }
			set { SetValue(ImgProperty, value); }
		}

		private static void onThumbChange(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			CommonBar ctrl = obj as CommonBar;
			if (ctrl == null) return;
			ctrl.InvalidateVisual();
		}

		public void InitParam() {
			pen = new Pen();
			bgRect = new Rect();
			thumbRect = new Rect();
			// For a 60 by 200 control the bar is 20 wide at X 20, inset 10 at top and bottom so
			// 180 tall. The thumb spans X 3.6 to 56.4 and is 40 tall.
			bgWidth = ActualWidth / 3;
			bgHorSpace = ActualWidth / 3;
			bgVerSpace = ActualHeight * 0.05;

			bgHeight = ActualHeight - 2 * bgVerSpace;

			thumbHorSpace = ActualWidth * 0.06;
			thumbWidth = ActualWidth - 2 * thumbHorSpace;
			thumbHeight = ActualHeight * 0.2;

			bgRect.X = bgHorSpace;
			bgRect.Y = bgVerSpace;
			bgRect.Width = bgWidth;
			bgRect.Height = bgHeight;

			thumbRect.X = thumbHorSpace;
			thumbRect.Width = thumbWidth;
			// The thumb is pinned at Y 0, and nothing here moves it, so its place on the bar does
			// not follow any value.
			thumbRect.Y = 0;
			thumbRect.Height = thumbHeight;
		}

		public void DrawGraphy(DrawingContext dc) {
			dc.DrawRoundedRectangle(blackBrush, pen, bgRect, 3d, 3d);
			dc.DrawImage(Thumb, thumbRect);
		}

	}
}
