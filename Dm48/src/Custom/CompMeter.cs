/*
 * Draws a level meter: a black column, an orange bar growing down from the top in proportion to
 * Value, and a seven-step scale of white dots on the left with labels on the right. Value is a
 * dependency property flagged AffectsRender, so setting it re-renders. Every OnRender recomputes
 * the layout in Init before DrawGraphy uses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.Custom {
	public class CompMeter : Control{
		private static readonly System.Globalization.CultureInfo CIR = System.Globalization.CultureInfo.CurrentCulture;
		public string[] verText = new string[] { "  0", " -6", "-12", "-18", "-24", "-30", "-36" };
		public SolidColorBrush BlackBrush = Brushes.Black;
		public SolidColorBrush YellowBrush = Brushes.Yellow;
		public SolidColorBrush WhiteBrush = Brushes.White;
		public SolidColorBrush OrangeBrush = Brushes.Orange;

		public double radius = 3;
		public const int VerMax = 7;
		public const int MeterTotal = 42;
		public Rect BgRect;
		public Rect BlackRect;
		public Rect MeterRect;
		public Pen pen;

		public double textSize;
		public double verHeight;
		public double verAvg;
		public double roundSpaceLeft;
		public double textSpaceLeft;
		public double spaceTop;
		public double spaceBot;

		public double blackLeft;
		public double blackRight;
		public double meterLeft;
		public double meterRight;
		public double meterHeight;
		public double meterAvg;

		public static readonly DependencyProperty MaxNumProperty;
		static CompMeter() {
			MaxNumProperty = DependencyProperty.Register("Value", typeof(int),
				typeof(CompMeter), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CompMeter), new FrameworkPropertyMetadata(typeof(CompMeter)));
		}
		public int Value {
			get { return (int)GetValue(MaxNumProperty); }
			set { SetValue(MaxNumProperty, value); }
		}
		public void Init() {
			pen = new Pen();
			BgRect = new Rect(0, 0, ActualWidth, ActualHeight);

			roundSpaceLeft = ActualWidth * 0.11;
			textSpaceLeft = ActualWidth * 0.73;
			spaceTop = ActualHeight * 0.03;
			spaceBot = ActualHeight * 0.03;
			verHeight = ActualHeight - spaceTop - spaceBot;
			// Seven marks share six gaps, so the first dot sits at spaceTop and the last at the
			// bottom margin; at height 210 the gap is 197.4 / 6 = 32.9.
			verAvg = verHeight / (VerMax - 1);
			textSize = (ActualWidth + ActualHeight) * 0.045;

			blackLeft = ActualWidth/4;
			blackRight = ActualWidth/2.4;
			meterLeft = ActualWidth/3.5;
			meterRight = ActualWidth/2.9;
			// The bar grows by one 42nd of the height per unit of Value, so 42 fills the control;
			// at height 210, a Value of 12 gives 60 pixels. A negative Value would give a negative
			// height, which the Rect constructor rejects.
			meterAvg = ActualHeight/MeterTotal;

			BlackRect = new Rect(blackLeft, 0, blackRight, ActualHeight);
			MeterRect = new Rect(meterLeft,0, meterRight, meterAvg*Value);
		}

		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
			Init();
			DrawGraphy(dc);
		}

		public void DrawGraphy(DrawingContext dc) {
			FormattedText tFormat = null;
			dc.DrawRectangle(BlackBrush, pen, BlackRect);
			dc.DrawRectangle(OrangeBrush, pen, MeterRect);
			for (int i = 0; i < VerMax; i++) {
				dc.DrawEllipse(WhiteBrush, pen, new Point(roundSpaceLeft,
					spaceTop + i * verAvg), radius, radius);
				tFormat = new FormattedText(verText[i], CIR, FlowDirection.LeftToRight, new Typeface("Verdana"), textSize, WhiteBrush);
				// Labels are placed from y 0 rather than spaceTop, so each label's top sits
				// spaceTop above its dot's centre.
				dc.DrawText(tFormat, new Point(textSpaceLeft, i * verAvg));
			}
		}

	}
}
