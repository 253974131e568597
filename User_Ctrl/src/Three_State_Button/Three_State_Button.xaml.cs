/*
 * Wraps an inner Three_State_Button_P1 named TSBP in a user control. Setting Image_Usual,
 * Image_Press or Image_Over on the outer control copies the new image into the matching TSBP
 * property through its change callback. Three_State_Button_Click passes a click on to TSBC_Click
 * subscribers with this control as the sender. Three_State_Button_P1 is a Button that only stores
 * the three images as dependency properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace User_Ctrl.Three_State_Button
{
	/// <summary>
	/// Three_State_Button.xaml 的交互逻辑
	/// </summary>
	public partial class Three_State_Button : UserControl
	{
		#region Image_Usual
		//定义依赖属性Image_Usual
		public ImageSource Image_Usual   //定义Image_Usual  数据类型是 ImageSource
		{
			get
			{
				return (ImageSource)GetValue(Image_UsualProperty);
			}
			set
			{
				SetValue(Image_UsualProperty, value);
			}
		}
		public static readonly DependencyProperty Image_UsualProperty =
			DependencyProperty.Register(
			   "Image_Usual",
				typeof(ImageSource),
				typeof(Three_State_Button),
				new UIPropertyMetadata(new PropertyChangedCallback(Image_Usual_P))
			);

		/// <summary>
		/// Only changes are forwarded, so TSBP keeps its own null default until an image is set on
		/// this control.
		/// </summary>
		public static void Image_Usual_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Three_State_Button).Image_Usual_Change();
		}
		public void Image_Usual_Change()
		{
			TSBP.Image_Usual = Image_Usual;
		}
		#endregion

		#region Image_Press
		//定义依赖属性Image_Press
		public ImageSource Image_Press   //定义Image_Press  数据类型是 ImageSource
		{
			get
			{
				return (ImageSource)GetValue(Image_PressProperty);
			}
			set
			{
				SetValue(Image_PressProperty, value);
			}
		}
		public static readonly DependencyProperty Image_PressProperty =
			DependencyProperty.Register(
			   "Image_Press",
				typeof(ImageSource),
				typeof(Three_State_Button),
				new UIPropertyMetadata(new PropertyChangedCallback(Image_Press_P))
			);

		/// <summary>
		/// Same forwarding as Image_Usual_P, for the pressed image.
		/// </summary>
		public static void Image_Press_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Three_State_Button).Image_Press_Change();
		}
		public void Image_Press_Change()
		{
			TSBP.Image_Press = Image_Press;
		}
		#endregion

		#region Image_Over
		//定义依赖属性Image_Over
		public ImageSource Image_Over   //定义Image_Over  数据类型是 ImageSource
		{
			get
			{
				return (ImageSource)GetValue(Image_OverProperty);
			}
			set
			{
				SetValue(Image_OverProperty, value);
			}
		}
		public static readonly DependencyProperty Image_OverProperty =
			DependencyProperty.Register(
			   "Image_Over",
				typeof(ImageSource),
				typeof(Three_State_Button),
				new UIPropertyMetadata(new PropertyChangedCallback(Image_Over_P))
			);

		/// <summary>
		/// Same forwarding as Image_Usual_P, for the over image.
		/// </summary>
		public static void Image_Over_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Three_State_Button).Image_Over_Change();
		}
		public void Image_Over_Change()
		{
			TSBP.Image_Over = Image_Over;
		}
		#endregion

		/// <summary>
		/// Backing delegate for TSBC_Click; it stays null until a handler is added, which the null
		/// check in Three_State_Button_Click relies on.
		/// </summary>
		private event RoutedEventHandler _TSBC_Click;
		/// <summary>
		/// A plain CLR event rather than a routed one, so it does not bubble to parent elements;
		/// subscribe on this control itself.
		/// </summary>
		public event RoutedEventHandler TSBC_Click
		{
			add
			{
				_TSBC_Click += value;
			}
			remove
			{
				_TSBC_Click -= value;
			}
		}

		/// <summary>
		/// With no subscribers the click is simply dropped.
		/// </summary>
		private void Three_State_Button_Click(object sender, RoutedEventArgs e)
		{
			if (_TSBC_Click != null)
			{
				// Raised with this control as sender and the inner button's args.
				_TSBC_Click(this, e);
			}
		}

		public Three_State_Button()
		{
			InitializeComponent();
		}
	}

	/// <summary>
	/// Declares the three images with null defaults and no change callbacks; nothing in this class
	/// reads them.
	/// </summary>
	public class Three_State_Button_P1: Button
	{
		#region 外露属性
		public ImageSource Image_Usual
		{
			get
			{
				return (ImageSource)GetValue(Image_UsualProperty);
			}
			set
			{
				SetValue(Image_UsualProperty, value);
			}
		}
		public ImageSource Image_Press
		{
			get
			{
				return (ImageSource)GetValue(Image_PressProperty);
			}
			set
			{
				SetValue(Image_PressProperty, value);
			}
		}
		public ImageSource Image_Over
		{
			get
			{
				return (ImageSource)GetValue(Image_OverProperty);
			}
			set
			{
				SetValue(Image_OverProperty, value);
			}
		}

		#endregion

		#region 构造方法
		/// <summary>
		/// Adds nothing to Button's own construction.
		/// </summary>
		public Three_State_Button_P1():base()
		{
		}
		#endregion

		#region 依赖属性
		//定义依赖属性Image_Usual
		public static readonly DependencyProperty Image_UsualProperty =
			DependencyProperty.Register(
			   "Image_Usual",
				typeof(ImageSource),
				typeof(Three_State_Button_P1),
				new UIPropertyMetadata(null)
			);

		//定义依赖属性Image_Press
		public static readonly DependencyProperty Image_PressProperty =
			DependencyProperty.Register(
			   "Image_Press",
				typeof(ImageSource),
				typeof(Three_State_Button_P1),
				new UIPropertyMetadata(null)
			);

		//定义依赖属性Image_Over
		public static readonly DependencyProperty Image_OverProperty =
			DependencyProperty.Register(
			   "Image_Over",
				typeof(ImageSource),
				typeof(Three_State_Button_P1),
				new UIPropertyMetadata(null)
			);

		#endregion
	}
}
