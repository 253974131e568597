/*
 * Draws a 31-band graphic equaliser: a background image, a row of 31 thumb images, a dB scale on
 * the left, band frequency labels in two staggered rows along the bottom, and a value label above
 * each thumb. Each OnRender first runs InitParam, which recomputes all sizes from the current size
 * and keeps the thumbRect and valueText arrays across renders. DrawGraphy then draws from those
 * shared fields. Changing GeqThumb or GeqBg invalidates the visual, but nothing here redraws after
 * callers edit the arrays.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dm48.Custom {
    public class GeqControl : Control {
		private static readonly System.Globalization.CultureInfo CIR = System.Globalization.CultureInfo.CurrentCulture;

		public SolidColorBrush whiteBrush = Brushes.White;
		public double textSize;
		public Rect bgRect;
		public Rect[] thumbRect;//thumb的图片的位置大小
		public string[] leftTextArr = new string[] { "+15", " 10", " +5", "  0", " -5", "-10", "-15" };
		public string[] verTopTextArr = new string[] { "25", "40", "63", "100", "160", "250", "400", "630", "1K", "1.6K", "2.5K", "4K", "6.3K", "10K", "16K" };
		public string[] verBotTextArr = new string[] { "20", "31.5", "50", "80", "125", "200", "315", "500", "800", "1.25K", "2K", "3.15K", "5K", "8K", "12.5K", "20K" };
		public string[] valueText;//thumb上显示的数字

		public double thumbWidth;
		public double thumbHeight;
		public double thumbLeftSpace;//thumb到左边的距离
		public double thumbDefTop;//thumb默认距离顶部的位置
		public double thumbSpace;//总的thumb统一间隔宽度

		//draw leftText
		public double horLeftTextSpace;//左边纵向文本，距离左边宽度
		public double horLeftTextTop;//左边纵向文本，距离顶部高度
		public double horLeftTextBot;//左边的纵向文本，距离底部高度
		public double horLeftTotalHeight;//左边纵向文本，总计的高度
		public double horleftAvg;

		//draw verTopText
		public double verTopLeftSpace;//上面横向文本 左边宽度
        public double verTopHeightSpace;//上面段箱文本 距离顶部的高度
        public double verTopTotalWidth;//上面横向文本 总计的宽度
        public double verTopRightSpace;//上面横向文本 右边的宽度
		public double verTopAvg;

		//draw verBotText
		public double verBotLeftSpace;
        public double verBotHeightSpace;
        public double verBotTotalWidth;
        public double verBotRightSpace;
		public double verBotAvg;

		//draw each thumb label
		public double eachLeftSpace;
		public double eachTopSpace;
		public double eachTotalWidth;
		public double eachRightSpace;
		public double eachAvg;

		public Pen pen;

		public static readonly DependencyProperty GeqThumbProperty;
		public static readonly DependencyProperty GeqBgProperty;
		static GeqControl() {
			GeqThumbProperty = DependencyProperty.Register("GeqThumb", typeof(ImageSource), typeof(GeqControl), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(onGeqThumbChange)));
			GeqBgProperty = DependencyProperty.Register("GeqBg", typeof(ImageSource), typeof(GeqControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(onGeqBgChange)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(GeqControl), new FrameworkPropertyMetadata(typeof(GeqControl)));
		}


		public ImageSource GeqThumb {
			get { return (ImageSource)GetValue(GeqThumbProperty); }
			set { SetValue(GeqThumbProperty, value); }
		}

		private static void onGeqThumbChange(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			GeqControl ctrl = obj as GeqControl;
			if (ctrl == null) return;
			ctrl.InvalidateVisual();
		}

		public ImageSource GeqBg {
			get { return (ImageSource)GetValue(GeqBgProperty); }
			set { SetValue(GeqBgProperty, value); }
		}

		private static void onGeqBgChange(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			GeqControl ctrl = obj as GeqControl;
			if (ctrl == null) return;
			ctrl.InvalidateVisual();
		}

		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
			InitParam();
			DrawGraphy(dc);
		}

		public void InitParam() {
			pen = new Pen();
			bgRect = new Rect();
			// The arrays are made once, so band labels and thumb positions that a caller sets stay. A
			// label not yet set shows "0.0", and a thumb still at its default sits at 45% of the height.
			if (thumbRect == null) thumbRect = new Rect[31];
			if (valueText == null) valueText = new string[31];
			// Old_Def_Top holds the previous default top so thumbs still at it can be told apart
			// from moved ones.
			double Old_Def_Top = thumbDefTop;

			thumbLeftSpace = ActualWidth *0.044;
			thumbSpace = ActualWidth * 0.0077;
			thumbDefTop = ActualHeight * 0.45;
			thumbWidth = ActualWidth * 0.023;
			thumbHeight = ActualHeight * 0.05;
			// Text size is 3% of the height and is shared by all four label sets.
			textSize = ActualHeight * 0.03;

			horLeftTextSpace = ActualWidth * 0.02;
			horLeftTextTop = ActualHeight * 0.09;
			horLeftTextBot = ActualHeight * 0.83;
			horLeftTotalHeight = horLeftTextBot - horLeftTextTop;
			// Seven dB labels share six gaps between 9% and 83% of the height.
			horleftAvg = horLeftTotalHeight / (leftTextArr.Length - 1);

			verTopLeftSpace = ActualWidth * 0.081;
			verTopRightSpace = ActualWidth * 0.942;
			verTopHeightSpace = ActualHeight * 0.88;
            verTopTotalWidth = verTopRightSpace - verTopLeftSpace;
			// The 15 top and 16 bottom frequency labels alternate bands. Each row is spread evenly
			// between its own left and right limits, with the top row's limits set inward of the
			// bottom row's.
			verTopAvg = verTopTotalWidth / (verTopTextArr.Length - 1);

			verBotLeftSpace = ActualWidth * 0.05;
            verBotRightSpace = ActualWidth * 0.972;
            verBotHeightSpace = ActualHeight * 0.93;
            verBotTotalWidth = verBotRightSpace - verBotLeftSpace;
			verBotAvg = verBotTotalWidth / (verBotTextArr.Length - 1);

			eachLeftSpace = ActualWidth * 0.048;
            eachTopSpace = ActualHeight * 0.03;

			eachRightSpace = ActualWidth*0.97;
			eachTotalWidth = eachRightSpace - eachLeftSpace;
			// There is one value label per thumb, spread with valueText.Length - 1 gaps, so an
			// array of another length assigned by a caller still spans the same width.
			eachAvg = eachTotalWidth / (valueText.Length - 1);
			
			bgRect.X = 0;
			bgRect.Y = 0;
			bgRect.Width = ActualWidth;
			bgRect.Height = ActualHeight;

			for (int i = 0; i < thumbRect.Length; i++) {

				// Thumbs sit left to right at a fixed pitch of width plus gap. At width 1000 that
				// is 44 + i * 30.7, so thumb 30 starts at 965 and ends at 988.
				thumbRect[i].X = thumbLeftSpace + i*thumbWidth + i * thumbSpace;
				// A thumb still at the old default follows the new default when the size changes,
				// while a moved thumb keeps its absolute Y. On the first render the old default is
				// 0 and new rects have Y 0, so all thumbs start at 45% of the height. A thumb a
				// caller puts exactly on the old default is moved too.
				if (thumbRect[i].Y == Old_Def_Top) thumbRect[i].Y = thumbDefTop;
				thumbRect[i].Width = thumbWidth;
				thumbRect[i].Height = thumbHeight;
			}
			for (int i = 0; i < valueText.Length; i++) {
				
				if (valueText[i] == null) valueText[i] = "0.0";
			}
		}

		public void DrawGraphy(DrawingContext dc) {
			FormattedText tFormat = null;
			// The background is drawn first so the thumbs and text land on top of it.
			dc.DrawImage(GeqBg, bgRect);
			for (int i = 0; i < thumbRect.Length; i++) {
				dc.DrawImage(GeqThumb, thumbRect[i]);
			}
			// Before the control has a height, textSize is 0; the images are still drawn, but the
			// text passes are skipped.
			if (textSize <= 0) {
				return;
			}
			//draw left text
			for (int i = 0; i < leftTextArr.Length; i++) {
				tFormat = new FormattedText(leftTextArr[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), textSize, whiteBrush);
				dc.DrawText(tFormat, new Point(horLeftTextSpace, horLeftTextTop + i * horleftAvg));
			}
			//draw top text
			for (int i = 0; i < verTopTextArr.Length; i++) {
				tFormat = new FormattedText(verTopTextArr[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), textSize, whiteBrush);
				dc.DrawText(tFormat, new Point(verTopLeftSpace + i * verTopAvg, verTopHeightSpace));
			}
			//draw bot text
			for (int i = 0; i < verBotTextArr.Length; i++) {
				tFormat = new FormattedText(verBotTextArr[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), textSize, whiteBrush);
				dc.DrawText(tFormat, new Point(verBotLeftSpace + i*verBotAvg, verBotHeightSpace));
			}
			//draw each thumb 's text text
			for (int i = 0; i < valueText.Length; i++) {
				tFormat = new FormattedText(valueText[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), textSize, whiteBrush);
				dc.DrawText(tFormat, new Point(eachLeftSpace + i * eachAvg, eachTopSpace));
			}
		}
	}
}
