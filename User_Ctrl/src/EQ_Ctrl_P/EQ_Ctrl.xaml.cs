/*
 * Binds one equalizer band to the EQ_Parameter in EQ_P. Frequency, Q factor and gain are picked by
 * index from the FFT.FFTConstaint tables, the filter type comes from a three-item list, and a
 * checkbox marks the channel disabled. When EQ_P raises PropertyChanged, EQ_P_Class_Changed writes
 * its values into the controls with Is_Change_By_Self false, so EQ_Change_Updata ignores the
 * control events this triggers. When the user edits a control, EQ_Change_Updata raises the
 * bubbling EQ_P_Change event with the new values. It then copies them into EQ_P with
 * Is_Change_By_E false, so that notification does not rewrite the controls.
 */
using System;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Controls;

namespace User_Ctrl.EQ_Ctrl_P
{
	/// <summary>
	/// EQ_Ctrl_P1.xaml 的交互逻辑
	/// </summary>
	public partial class EQ_Ctrl_P1 : UserControl
	{
		#region 外露属性

		#region 通道数
		public int Channel_Num                        //用于PEQ的构造
		{
			get
			{
				return (int)GetValue(Channel_Num_Property);
			}
			set
			{
				SetValue(Channel_Num_Property, value);
			}
		}
		/// <summary>
		/// Defaults to 0, since the metadata supplies only a callback.
		/// </summary>
		public static readonly DependencyProperty Channel_Num_Property =
			DependencyProperty.Register(
			   "Channel_Num",
				typeof(int),
				typeof(EQ_Ctrl_P1),
				new PropertyMetadata(new PropertyChangedCallback(Channel_Num_change))
			);

		/// <summary>
		/// Copies the number into the current EQ_P only; a later EQ_P replacement gets it again in
		/// EQ_P_change, so either assignment order leaves the same Channel_Num in EQ_P.
		/// </summary>
		public static void Channel_Num_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			EQ_Ctrl_P1 C = (d as EQ_Ctrl_P1);
			if (C != null && C.EQ_P != null)
			{
				C.EQ_P.Channel_Num = C.Channel_Num;   //建议在传入控件前先给Channel_Num赋值
			}
		}
		#endregion

		#region EQ_P_Change_Event                //EQ参数改变事件

		public event RoutedEventHandler EQ_P_Change        
		{
			add
			{
				AddHandler(EQ_P_Change_Event, value);
			}
			remove
			{
				RemoveHandler(EQ_P_Change_Event, value);
			}
		}
		#region Object                           //---关注对象
		/// <summary>
		/// Handlers of EQ_P_Change cast their args to this type; its EQ_P holds the values just
		/// chosen in the controls, while the control's own EQ_P keeps the previous ones until
		/// RaiseEvent returns.
		/// </summary>
		public class EQ_P_RoutedEventArgs : RoutedEventArgs        
		{
			public EQ_Parameter EQ_P = new EQ_Parameter();
			public EQ_P_RoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
		}
		#endregion
		#region Field                            //---响应方法
		public static readonly RoutedEvent EQ_P_Change_Event =
			EventManager.RegisterRoutedEvent(      //注册路由事件   EQ_P_Change_Event 定义为关注EQ参数改变  所在的类 为EQ_Ctrl_P1
					"EQ_P_Change_Event",
					RoutingStrategy.Bubble,
					typeof(RoutedPropertyChangedEventArgs<object>),
					typeof(EQ_Ctrl_P1)
			);
		#endregion
		#endregion

		#region EQ_P
		//定义依赖属性EQ_P
		public EQ_Parameter EQ_P   //定义EQ_P  数据类型是 EQ_Parameter
		{
			get
			{
				return (EQ_Parameter)GetValue(EQ_P_Property);
			}
			set
			{
				SetValue(EQ_P_Property, value);
			}
		}
		public static readonly DependencyProperty EQ_P_Property =
			DependencyProperty.Register(
			   "EQ_P",
				typeof(EQ_Parameter),
		   typeof(EQ_Ctrl_P1),
		   new UIPropertyMetadata(new PropertyChangedCallback(EQ_P_change))
			);

		/// <summary>
		/// A new object first receives Channel_Num and fills the controls, then EQ_P_Changed moves
		/// the PropertyChanged subscription to it; setting EQ_P to null leaves the controls showing
		/// the old values.
		/// </summary>
		public static void EQ_P_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			EQ_Ctrl_P1 C = (d as EQ_Ctrl_P1);
			if (C != null)
			{
				if (C.EQ_P != null)
				{
					C.EQ_P.Channel_Num = C.Channel_Num;
					C.EQ_P_Class_Changed(null,null);
				}
				C.EQ_P_Changed((EQ_Parameter)e.OldValue, (EQ_Parameter)e.NewValue);  //监控EQ_P属性是否改变
			}
		}
		/// <summary>
		/// Unsubscribing the old object stops a replaced EQ_Parameter from still driving this
		/// control.
		/// </summary>
		private void EQ_P_Changed(object oldValue, object newValue)  //oldValue 、newValue的监控
		{
			EQ_Parameter A = oldValue as EQ_Parameter;
			if (A != null)  //如果oldValue不为空
			{
				A.PropertyChanged -= EQ_P_Class_Changed;  //当Class属性改变的时候 调用EQ_P_Class_Changed
			}

			A = newValue as EQ_Parameter;
			if (A != null)  //如果newValue不为空
			{
				A.PropertyChanged += EQ_P_Class_Changed; //当Class属性改变的时候 调用EQ_P_Class_Changed
			}
		}

		#region 全局变量
		private bool Is_Change_By_Self = true;   //用来区分是内部改变还是外部改变  当EQ_P属性改变时就为false 或 EQ_P的Class属性改变时为false  当改变结束时回复为true
		/// <summary>
		/// False only while EQ_Change_Updata copies into EQ_P, so the PropertyChanged raised by
		/// that copy does not write back into the controls.
		/// </summary>
		private bool Is_Change_By_E = true;
		#endregion

		/// <summary>
		/// Every notification rewrites all four value controls from EQ_P, whichever property
		/// changed; the checkbox is not written.
		/// </summary>
		public void EQ_P_Class_Changed(object sender, EventArgs e)  //EQ_P的Class属性改变调用这个函数   处理对应的改变
		{
			if (Is_Change_By_E)
			{
				Is_Change_By_Self = false;   //进入内部改变
				Freq_Ctrl.Text = EQ_P.Freq.ToString();
				Q_Ctrl.Text = EQ_P.Qfactor.ToString();
				Gain_Ctrl.Text = EQ_P.Gain.ToString();
				// Filter_Type counts from 1 and the list from 0: Filter_Type 2 gives index 1,
				// "HIGH".
				Filter_Type_Ctrl.SelectedIndex = EQ_P.Filter_Type - 1;
				Is_Change_By_Self = true;   //返回非内部改变
			}
		}
		#endregion

		#endregion

		#region 构造方法
		public EQ_Ctrl_P1()
		{
			InitializeComponent();

			// Must follow InitializeComponent, because the EQ_P callback calls EQ_P_Class_Changed,
			// which writes into Freq_Ctrl and the other controls.
			EQ_P = new EQ_Parameter();

			// Items are added in table order because EQ_Change_Updata uses Freq_Ctrl.Num as an
			// index into FreqTable; the Q and gain lists below follow the same rule.
			ObservableCollection<string> Collection1 = new ObservableCollection<string>();
			for (int i = 0; i < FFT.FFTConstaint.FreqTable.Length; i++)
			{
				Collection1.Add(FFT.FFTConstaint.FreqTable[i].ToString() + "Hz");
			}
			Freq_Ctrl.ItemsSource = Collection1;       //初始化频率表
			Freq_Ctrl.Num = 0;

			ObservableCollection<string> Collection2 = new ObservableCollection<string>();
			for (int i = 0; i < FFT.FFTConstaint.QVFactorTable.Length; i++)
			{
				Collection2.Add(FFT.FFTConstaint.QVFactorTable[i].ToString());
			}
			Q_Ctrl.ItemsSource = Collection2;       //初始化Q因子表
			Q_Ctrl.Num = 0;

			ObservableCollection<string> Collection3 = new ObservableCollection<string>();
			for (int i = 0; i < FFT.FFTConstaint.EqGain.Length; i++)
			{
				Collection3.Add(FFT.FFTConstaint.EqGain[i].ToString() + "dB");
			}
			Gain_Ctrl.ItemsSource = Collection3;       //初始化增益表
			Gain_Ctrl.Num = 0;

			// The order matters: SelectedIndex + 1 becomes Filter_Type, so PEAK is 1, HIGH 2 and
			// LOW 3.
			string[] Collection4 = new string[] {"PEAK", "HIGH", "LOW"};
			Filter_Type_Ctrl.ItemsSource = Collection4;   //初始化滤波器类型表
			Filter_Type_Ctrl.SelectedIndex = 0;

		}
		#endregion

		/// <summary>
		/// If reading a table index or the checkbox throws, the empty catch drops the update: no
		/// event is raised and EQ_P keeps its previous values.
		/// </summary>
		private void EQ_Change_Updata()    //更新EQ_P的值    当EQ_P的某一个值改变时会调用这条函数
		{
			try
			{
				if (Is_Change_By_Self)  //是内部改变的话执行
				{
					Is_Change_By_E = false;
					EQ_P_RoutedEventArgs C = new EQ_P_RoutedEventArgs(EQ_P_Change_Event, this);
					C.EQ_P.Copy(new EQ_Parameter() 
					{ 
						Freq = FFT.FFTConstaint.FreqTable[Freq_Ctrl.Num],
						Qfactor = FFT.FFTConstaint.QVFactorTable[Q_Ctrl.Num],
						Gain = FFT.FFTConstaint.EqGain[Gain_Ctrl.Num],
						Filter_Type = Filter_Type_Ctrl.SelectedIndex + 1,
						If_Disable_Channel = Is_Enable_Ctrl.IsChecked.Value,
						Channel_Num = Channel_Num
					});  //赋新值给C.EQ_P  只更新 C.EQ_P 并不会更新EQ_P 还需要调用下面的EQ_P.Copy(C.EQ_P)
					// Handlers run before the copy below, so they can compare the new values in
					// C.EQ_P with the old ones still in EQ_P.
					RaiseEvent(C);
					EQ_P.Copy(C.EQ_P);  //跳转 内部采用PropertyChanged通知
					Is_Change_By_E = true;
				}
			}
			catch { }
		}

		#region 各控件事件

		private void Freq_Ctrl_Value_Change(object sender, RoutedEventArgs e)      //频率控件值改变的时候调用此函数
		{
			EQ_Change_Updata();
		}

		private void Q_Ctrl_Value_Change(object sender, RoutedEventArgs e)      //Q因子控件值改变的时候调用此函数
		{
			EQ_Change_Updata();
		}

		private void Gain_Ctrl_Value_Change(object sender, RoutedEventArgs e)      //增益控件值改变的时候调用此函数
		{
			EQ_Change_Updata();
		}

		private void Filter_Type_Ctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)     //滤波器类型控件值改变的时候调用此函数
		{
			EQ_Change_Updata();
		}

		/// <summary>
		/// Checking the box disables the four value controls and unchecking re-enables them; either
		/// way EQ_Change_Updata then sends the new If_Disable_Channel state.
		/// </summary>
		private void Is_Enable_Ctrl_Click(object sender, RoutedEventArgs e)      //是否使能控件值改变执行
		{
			if (Is_Enable_Ctrl.IsChecked == true)  //禁用该通道
			{
				Freq_Ctrl.IsEnabled = false;
				Gain_Ctrl.IsEnabled = false;
				Q_Ctrl.IsEnabled = false;
				Filter_Type_Ctrl.IsEnabled = false;
			}
			else
			{
				Freq_Ctrl.IsEnabled = true;
				Gain_Ctrl.IsEnabled = true;
				Q_Ctrl.IsEnabled = true;
				Filter_Type_Ctrl.IsEnabled = true;
			}
			EQ_Change_Updata();
		}
		#endregion


	}
}
