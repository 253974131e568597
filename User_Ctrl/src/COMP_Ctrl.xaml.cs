/*
 * Hosts a compressor panel with two sets of int dependency properties: Show_* values that drive
 * the displayed controls and a transfer curve, and Send_* values that are pushed into each nested
 * control's Send_Num. Changing any Show_* value or Is_Bypass calls Ctrl_Part.Set_Ctrl_Value and
 * then queues a redraw of the curve on the dispatcher. The redraw reads the nested controls'
 * Show_Num back and maps the ratio index through DynRatioTable_COMP. When the inner EXGATE_COMP_P
 * panel reports new values, they are copied into the Send_* properties and raised again as the
 * bubbling Values_Change event with an ARGS payload. LED_Light and Meter_Model drive a level
 * meter, and the default button raises Default_Btn_Click.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace User_Ctrl {
	/// <summary>
	/// COMP_Ctrl.xaml 的交互逻辑
	/// </summary>
	public partial class COMP_Ctrl : UserControl {
		/// <summary>
		/// 动态压缩点的表格
		/// </summary>
		public static double[] DynRatioTable_COMP = new double[] { 
			1, 
			1.17, 
			1.28, 
			1.47, 
			1.69, 
			2, 
            2.17,
            2.23,
            2.71,
			3.03, 
			3.29, 
            3.48,
            3.89,
            4.59,
            4.98,
            6.06,
			6.96, 
			7.78, 
			8.22, 
			8.68, 
			9.71, 
			10.8, 
			20 
		};

		#region 控件依赖属性（用于本机显示的值）
		/// <summary>
		/// 发送阈值依赖属性
		/// </summary>
		public static readonly DependencyProperty Send_ThresholdNum_Property = DependencyProperty.Register(
			"Send_Threshold_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_Send_P)
		);
		/// <summary>
		/// 发送阈值的快捷属性
		/// </summary>
		public int Send_Threshold_Num {
			get => (int)GetValue(Send_ThresholdNum_Property);
			set => SetValue(Send_ThresholdNum_Property, value);
		}
		/// <summary>
		/// 显示阈值依赖属性
		/// </summary>
		public static readonly DependencyProperty Show_ThresholdNum_Property = DependencyProperty.Register(
			"Show_Threshold_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_P)
		);
		/// <summary>
		/// 显示阈值的快捷属性
		/// </summary>
		public int Show_Threshold_Num {
			get => (int)GetValue(Show_ThresholdNum_Property);
			set => SetValue(Show_ThresholdNum_Property, value);
		}
		/// <summary>
		/// 发送比值依赖属性
		/// </summary>
		public static readonly DependencyProperty Send_RatioNum_Property = DependencyProperty.Register(
			"Send_Ratio_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_Send_P)
		);
		/// <summary>
		/// 发送比值的快捷属性
		/// </summary>
		public int Send_Ratio_Num {
			get => (int)GetValue(Send_RatioNum_Property);
			set => SetValue(Send_RatioNum_Property, value);
		}
		/// <summary>
		/// 显示比值依赖属性
		/// </summary>
		public static readonly DependencyProperty Show_RatioNum_Property = DependencyProperty.Register(
			"Show_Ratio_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_P)
		);
		/// <summary>
		/// 显示比值的快捷属性
		/// </summary>
		public int Show_Ratio_Num {
			get => (int)GetValue(Show_RatioNum_Property);
			set => SetValue(Show_RatioNum_Property, value);
		}
		/// <summary>
		/// 发送启动依赖属性
		/// </summary>
		public static readonly DependencyProperty Send_AttackNum_Property = DependencyProperty.Register(
			"Send_Attack_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_Send_P)
		);
		/// <summary>
		/// 发送启动的快捷属性
		/// </summary>
		public int Send_Attack_Num {
			get => (int)GetValue(Send_AttackNum_Property);
			set => SetValue(Send_AttackNum_Property, value);
		}
		/// <summary>
		/// 显示启动依赖属性
		/// </summary>
		public static readonly DependencyProperty Show_AttackNum_Property = DependencyProperty.Register(
			"Show_Attack_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_P)
		);
		/// <summary>
		/// 显示启动的快捷属性
		/// </summary>
		public int Show_Attack_Num {
			get => (int)GetValue(Show_AttackNum_Property);
			set => SetValue(Show_AttackNum_Property, value);
		}
		/// <summary>
		/// 发送释放依赖属性
		/// </summary>
		public static readonly DependencyProperty Send_ReleaseNum_Property = DependencyProperty.Register(
			"Send_Release_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_Send_P)
		);
		/// <summary>
		/// 发送释放的快捷属性
		/// </summary>
		public int Send_Release_Num {
			get => (int)GetValue(Send_ReleaseNum_Property);
			set => SetValue(Send_ReleaseNum_Property, value);
		}
		/// <summary>
		/// 显示释放依赖属性
		/// </summary>
		public static readonly DependencyProperty Show_ReleaseNum_Property = DependencyProperty.Register(
			"Show_Release_Num",
			typeof(int), typeof(COMP_Ctrl),
			new PropertyMetadata(-1,Change_P)
		);
		/// <summary>
		/// 显示释放的快捷属性
		/// </summary>
		public int Show_Release_Num {
			get => (int)GetValue(Show_ReleaseNum_Property);
			set => SetValue(Show_ReleaseNum_Property, value);
		}
		/// <summary>
		/// 发送bypass依赖属性的
		/// </summary>
		public static readonly DependencyProperty Send_BypassProperty = DependencyProperty.Register(
			"Send_Bypass",
			typeof(bool), typeof(COMP_Ctrl),
			new PropertyMetadata(false)
        );
		/// <summary>
		/// 发送的bypass快捷的属性
		/// </summary>
		public bool Send_Bypass {
			get => (bool)GetValue(Send_BypassProperty);
			set => SetValue(Send_BypassProperty, value);
		}
		/// <summary>
		/// bypass的显示依赖属性
		/// </summary>
		public static readonly DependencyProperty Is_Bypass_Property = DependencyProperty.Register(
			"Is_Bypass",
			typeof(bool), typeof(COMP_Ctrl),
			new PropertyMetadata(false, Change_P)
		);
		/// <summary>
		/// 显示bypass的快捷属性
		/// </summary>
		public bool Is_Bypass {
			get => (bool)GetValue(Is_Bypass_Property);
			set => SetValue(Is_Bypass_Property, value);
		}
		/// <summary>
		/// Shared change callback for every Show_* property and Is_Bypass; it casts d back to
		/// COMP_Ctrl, so it only suits properties registered on this class.
		/// </summary>
		public static void Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as COMP_Ctrl).P_Change();
		}
		public void P_Change() {
			// All four shown values and the bypass flag are sent together, so one changed property
			// sends the full set again.
			Ctrl_Part.Set_Ctrl_Value(Show_Threshold_Num, Show_Ratio_Num, Show_Attack_Num, Show_Release_Num, Is_Bypass);
			// The redraw must come after Set_Ctrl_Value because Refersh reads the values back from
			// Ctrl_Part rather than from the Show_* properties.
			Refersh();
		}
		/// <summary>
		/// Callback for the four Send_* int properties only; Send_Bypass is registered without a
		/// callback, so bypass changes never reach this method.
		/// </summary>
		public static void Change_Send_P(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as COMP_Ctrl).Change_Send_P_Change();
		}
		public void Change_Send_P_Change() {
			// Every Send_* value is copied into its nested control on each call, whichever single
			// property changed.
			Ctrl_Part.Threshold_Ctrl.Send_Num = Send_Threshold_Num;
			Ctrl_Part.Ratio_Ctrl.Send_Num = Send_Ratio_Num;
			Ctrl_Part.Attack_Ctrl.Send_Num = Send_Attack_Num;
			Ctrl_Part.Release_Ctrl.Send_Num = Send_Release_Num;
		}
        #endregion

        #region 表头灯
        //表头灯
        /// <summary>
        /// 表头灯依赖属性
        /// </summary>
        public static readonly DependencyProperty LED_LightProperty = DependencyProperty.Register(
            "LED_Light", typeof(int), typeof(COMP_Ctrl),
            new PropertyMetadata(0, LED_Light_Change_P)
        );
        /// <summary>
        /// 表头灯快捷属性
        /// </summary>
        public int LED_Light {
            get { return (int)GetValue(LED_LightProperty); }
            set { SetValue(LED_LightProperty, value); }
        }
        public static void LED_Light_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as COMP_Ctrl).LED_Change();
        }
        /// <summary>
        /// LED灯变化更新
        /// </summary>
        public void LED_Change() {
            // Meter1 turns lime for any positive level and is transparent at zero or below, while
            // the LED meter receives the raw value.
            Meter1.Background = (LED_Light > 0)? Brushes.Lime : Brushes.Transparent;
            LED.Value = LED_Light;
        }
        /// <summary>
        /// 表头依赖属性
        /// </summary>
        public static readonly DependencyProperty Meter_ModelProperty = DependencyProperty.Register(
            "Meter_Model", typeof(int), typeof(COMP_Ctrl),
            new PropertyMetadata(0, Meter_Model_Change_P)
        );
        /// <summary>
        /// 表头快捷属性
        /// </summary>
        public int Meter_Model {
            get { return (int)GetValue(Meter_ModelProperty); }
            set { SetValue(Meter_ModelProperty, value); }
        }
        public static void Meter_Model_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as COMP_Ctrl).Meter_Model_Change();
        }
        /// <summary>
        /// 表头更改最大值
        /// </summary>
        public void Change_Max_Meter_Value(int Max_Value) {
            // Sets only the LED meter's upper bound; Meter1 is not changed here.
            LED.MAX_Value = Max_Value;
        }
        /// <summary>
        /// 表头变化更新
        /// </summary>
        public void Meter_Model_Change() {
            // Zero selects the LED meter and any other value selects Meter1, so after each change
            // exactly one of the two is visible.
            if (Meter_Model==0) {
                LED.Visibility = Visibility.Visible;
                Meter1.Visibility = Visibility.Collapsed;
            }else {
                LED.Visibility = Visibility.Collapsed;
                Meter1.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region 值改变
        /// <summary>
        /// 值改变
        /// </summary>
        public static readonly RoutedEvent Values_Change_Event
            = EventManager.RegisterRoutedEvent(
                "Values_Change_Event",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventArgs<object>),
                typeof(COMP_Ctrl)
            );
        /// <summary>
        /// 值改变
        /// </summary>
        public event RoutedEventHandler Values_Change{
            add => AddHandler(Values_Change_Event, value);
            remove => RemoveHandler(Values_Change_Event, value);
        }
        /// <summary>
        /// Payload of Values_Change, holding the four values and the bypass flag copied from the
        /// inner panel's event.
        /// </summary>
        public class ARGS : RoutedEventArgs {
            public ARGS(RoutedEvent routedEvent, object source) : base(routedEvent, source) {
            }
            public int Threshold_Num; 
            public int Ratio_Num; 
            public int Attack_Num; 
            public int Release_Num; 
            public bool Is_Bypass; 
        }
        /// <summary>
        /// Flips a curve Y so that larger values are drawn higher: 0 maps to 500 and 500 maps to 0.
        /// </summary>
        private double Y_To_Y(double Y) {
            return 500 - Y;
        }
        /// <summary>
        /// Scales a control index into drawing units; for example, index 56 becomes 250.
        /// </summary>
        private double Value_Num_To_X(double value_num) {
            return value_num * 4.464285714285714;
        }
        /// <summary>
        /// Slope of the curve above the threshold, the reciprocal of the table ratio; every redraw
        /// overwrites it.
        /// </summary>
        private double K1;
        private void Refersh() {
            // Drawing is posted with BeginInvoke, so it runs later on the UI thread, after the
            // current property change has finished. It uses whatever Show_Num values the nested
            // controls hold at that time.
            this.Dispatcher.BeginInvoke(new Action(() => {
                var Start_Point_1 = new Point(0, 0);
                var Start_Point_2 = new Point(0, 0);
                var End_Point_0 = new Point(0, 0);
                var End_Point_1 = new Point(0, 0);
                var End_Point_2 = new Point(0, 0);
                End_Point_0.X = Value_Num_To_X(Ctrl_Part.Threshold_Ctrl.Show_Num);
                // The knee lies on the unity diagonal, so below the threshold the output equals
                // the input.
                End_Point_0.Y = End_Point_0.X;
                // The ratio Show_Num is used directly as an index into the table, so it must lie
                // between 0 and 22.
                K1 = 1 / DynRatioTable_COMP[Ctrl_Part.Ratio_Ctrl.Show_Num];
                // B1 makes the second segment pass through the knee. For example, threshold 56
                // gives a knee at (250,250), and ratio index 5 gives ratio 2 and K1 0.5. Then B1 =
                // 250 - 125 = 125, and the end point at X 500 sits at Y 375.
                double B1 = End_Point_0.X - End_Point_0.Y * K1;
                End_Point_1.X = 500;
                End_Point_1.Y = End_Point_1.X * K1 + B1;
                // After flipping, the example's points become (0,500), (250,250) and (500,125).
                Start_Point_1 = new Point(0, Y_To_Y(Start_Point_1.Y));
                Start_Point_2 = new Point(End_Point_0.X, Y_To_Y(End_Point_0.Y));
                End_Point_2 = new Point(End_Point_1.X, Y_To_Y(End_Point_1.Y));
                // The last table entry, ratio 20, is drawn as a flat line from the knee, so
                // End_Point_2 takes the knee's Y instead of the sloped value.
                if (Ctrl_Part.Ratio_Ctrl.Show_Num== DynRatioTable_COMP.Count()-1) {
                    End_Point_2.Y = Start_Point_2.Y;
                }
                // The three points form a two-segment curve: unity from the origin to the knee,
                // then the reduced slope to the right edge.
                Draw_Part.Draw_line_board(Start_Point_1, Start_Point_2, End_Point_2);
            }));
        }
        private void EXGATE_COMP_P_Values_Change(object sender, RoutedEventArgs e) {
            // The handler expects EXGATE_COMP_P.ARGS, because the cast uses as and the fields are
            // read straight away.
            var Res = e as EXGATE_COMP_P.ARGS;
            var R = new ARGS(Values_Change_Event, this);
            // Each Send_* assignment fires Change_Send_P only when its value actually changes. The
            // nested controls can therefore see a partly updated set until Release_Num is written
            // last.
            R.Attack_Num = Send_Attack_Num = Res.Attack_Num;
            R.Threshold_Num = Send_Threshold_Num = Res.Threshold_Num;
            R.Ratio_Num = Send_Ratio_Num = Res.Ratio_Num;
            R.Release_Num = Send_Release_Num = Res.Release_Num;
            // Send_Bypass has no change callback, so the bypass flag is stored and reported but
            // not pushed into Ctrl_Part.
            Send_Bypass = R.Is_Bypass = Res.Is_Bypass;
            // The event is raised with this control as its source, so parent elements can read the
            // new values from ARGS.
            this.RaiseEvent(R);
        }
		private void Default_Click(object sender,RoutedEventArgs e) {
			// The event carries no values; handlers decide which defaults to apply.
			var Res = new RoutedEventArgs(Default_Btn_Event,this);
			this.RaiseEvent(Res);
		}
        #endregion
        #region 复位事件
        /// <summary>
        /// 复位事件
        /// </summary>
		public static readonly RoutedEvent Default_Btn_Event
			= EventManager.RegisterRoutedEvent(
				"Default_Btn_Event",
				RoutingStrategy.Bubble,
				typeof(RoutedPropertyChangedEventArgs<object>),
				typeof(COMP_Ctrl)
			);
        /// <summary>
        /// 复位事件
        /// </summary>
		public event RoutedEventHandler Default_Btn_Click {
			add => AddHandler(Default_Btn_Event, value);
			remove => RemoveHandler(Default_Btn_Event, value);
		}
		#endregion
		public COMP_Ctrl() {
            // InitializeComponent creates Ctrl_Part, LED, Meter1 and Draw_Part, which every change
            // callback uses, so it must run before any property is set.
            InitializeComponent();
        }
		/// <summary>
		/// 改变控件样式
		/// </summary>
		public void Change_For_GAD5002() {
			// Passes the style change to the nested control only; this control's own meter and
			// curve are left as they are.
			Ctrl_Part.Change_For_GAD5002();
		}
    }
}
