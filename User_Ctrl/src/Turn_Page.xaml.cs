/*
 * Computes paging for a list it never displays. Page_Set counts ItemsSource and derives the page
 * count from One_Page_Count. It then raises the bubbling Page_Change event with a Return_EventArgs
 * giving the zero-based Start_Index and the Items_Count of the requested page. Current_Page,
 * Total_Pages_Count and Object_Count are public fields that Page_Set updates. Page_Set runs again
 * on a new ItemsSource, on edits to an observable source, when a Page_Change handler is added,
 * from the previous and next handlers, and from the page box once it loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections;
using System.Windows.Controls.Primitives;

namespace User_Ctrl
{
	/// <summary>
	/// Turn_Page_Bar.xaml 的交互逻辑
	/// </summary>
	public partial class Turn_Page_Bar : UserControl
	{

		#region ItemsSource                      //ItemsSource的设置

		public IEnumerable<object> ItemsSource                   //定义ItemsSource   数据类型是 IEnumerable<object>
		{
			get 
			{ 
				return (IEnumerable<object>)GetValue(ItemsSourceProperty); 
			}
			set
			{ 
				SetValue(ItemsSourceProperty, value);  
			}
		}
		public static readonly DependencyProperty ItemsSourceProperty =              //ItemsSource的依赖属性
			DependencyProperty.Register(
			   "ItemsSource",
				typeof(IEnumerable<object>),
				typeof(Turn_Page_Bar),
				new PropertyMetadata(new PropertyChangedCallback(ItemsSource_Chenge_P))
			);

		/// <summary>
		/// A new source always restarts at page 1, or page 0 if it is empty, and only then is the
		/// collection subscription moved.
		/// </summary>
		public static void ItemsSource_Chenge_P(DependencyObject d, DependencyPropertyChangedEventArgs e)  //依赖属性的回调函数  当ItemsSourse改变的时候调用
		{
			if (d is Turn_Page_Bar)
			{
				Turn_Page_Bar c = d as Turn_Page_Bar;
				c.Page_Set(1);             //跳转到第1页
				c.OnItemsSourceChanged((IEnumerable<object>)e.OldValue, (IEnumerable<object>)e.NewValue);   //同时监控e.OldValue 和 e.NewValue 制定相应的事件
			}
		}
		/// <summary>
		/// Only sources implementing INotifyCollectionChanged, such as ObservableCollection, are
		/// watched; edits to any other IEnumerable go unnoticed until Page_Set runs for another
		/// reason.
		/// </summary>
		private void OnItemsSourceChanged(IEnumerable<object> oldValue, IEnumerable<object> newValue)      //e.OldValue 和 e.NewValue 的监控
		{
			var incc = oldValue as System.Collections.Specialized.INotifyCollectionChanged;   //将ObservableCollection转为INotifyCollectionChanged
			if (incc != null)  //如果oldValue不为空
			{
				incc.CollectionChanged -= NewValueINotifyCollectionChanged_CollectionChanged;  //当集合改变的时候调用 NewValueINotifyCollectionChanged_CollectionChanged
			}

			incc = newValue as System.Collections.Specialized.INotifyCollectionChanged;
			if (incc != null)  //如果newValue不为空
			{
				incc.CollectionChanged += NewValueINotifyCollectionChanged_CollectionChanged;
			}
		}
		/// <summary>
		/// Re-slices the same page number, kept within the new page range, so the counts follow added or removed items.
		/// </summary>
		private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			int count = ItemsSource != null ? ItemsSource.Count() : 0;
			// Example: on page 3 with 10 per page, shrinking from 23 to 15 items gives 2 pages, so
			// Page_Set(2); an emptied source gives Page_Set(1), which then reports page 0.
			int pages = (int)Math.Ceiling((double)count / (double)One_Page_Count);
			Page_Set(Math.Max(1, Math.Min(Current_Page, pages)));   //当里面的集合改变的时候更新当前的页面
		}

		#endregion
		
		#region Is_Enter_By_Key                  //是否能通过键盘输入数字跳转
		public bool Is_Enter_By_Key   //定义Is_Enter_By_Key  数据类型是 bool  默认是false
		{
			get
			{
				return (bool)GetValue(Is_Enter_By_Key_Property);
			}
			set
			{
				SetValue(Is_Enter_By_Key_Property, value);
			}
		}
		/// <summary>
		/// The callback runs only on a change, so while the value stays at its default false the
		/// text box keeps its initial read-only state.
		/// </summary>
		public static readonly DependencyProperty Is_Enter_By_Key_Property =       //Is_Enter_By_Key的依赖属性
			DependencyProperty.Register(
			   "Is_Enter_By_Key",
				typeof(bool),
				typeof(Turn_Page_Bar),
				new PropertyMetadata(false, (d, e) => ((Turn_Page_Bar)d).Is_Enter_By_Key_Change())
			);

		public static void Is_Enter_By_Key_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Turn_Page_Bar).Is_Enter_By_Key_Change();   //依赖属性的回调函数
		}
		public void Is_Enter_By_Key_Change()
		{
			Page_Enter_TB.IsReadOnly = !Is_Enter_By_Key;    //依赖属性的回调函数
		}
		#endregion

		#region One_Page_Count                   //一页有多少个数据项
		public int One_Page_Count   //定义One_Page_Count  数据类型是 int
		{
			get
			{
				return (int)GetValue(One_Page_Count_Property);
			}
			set
			{
				SetValue(One_Page_Count_Property, value);
			}
		}
		/// <summary>
		/// Defaults to 0, but the page math divides by this value, so it must be set above zero
		/// before items are paged.
		/// </summary>
		public static readonly DependencyProperty One_Page_Count_Property =   //One_Page_Count的依赖属性
			DependencyProperty.Register(
			   "One_Page_Count",
				typeof(int),
				typeof(Turn_Page_Bar),
				new PropertyMetadata(0, (d, e) => ((Turn_Page_Bar)d).One_Page_Count_Change())
			);

		public static void One_Page_Count_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as Turn_Page_Bar).One_Page_Count_Change();
		}
		/// <summary>
		/// Recomputes the total from the Object_Count of the last Page_Set without raising
		/// Page_Change or moving Current_Page.
		/// </summary>
		public void One_Page_Count_Change()
		{
			Total_Pages_Count = (int)Math.Ceiling((double)Object_Count / (double)One_Page_Count);
			Page_Count_TB.Text = Total_Pages_Count.ToString();
		}
		#endregion
		
		#region Page_Change_Event                //页面跳转事件

		/// <summary>
		/// Adding a handler immediately calls Page_Set(1) when the source has items, so the new
		/// handler, and any already attached, receive page 1 at once.
		/// </summary>
		public event RoutedEventHandler Page_Change        //依赖属性Page_Change_Event 的事件
		{
			add
			{
				AddHandler(Page_Change_Event, value);
				if (ItemsSource != null)
				{
					if (ItemsSource.Count() > 0)
						Page_Set(1);
				}
			}
			remove
			{
				RemoveHandler(Page_Change_Event, value);
			}
		}
		
		#region Object                           //---关注对象
		/// <summary>
		/// Handlers cast their args to this type; the page holds Items_Count items starting at
		/// Start_Index, counted from zero.
		/// </summary>
		public class Return_EventArgs : RoutedEventArgs         //定义的 关注对象类   返回页面跳转的信息
		{
			public int Start_Index;                //返回的起始序号
			public int Items_Count;                //返回的应显示数据项总数
			public Return_EventArgs(RoutedEvent routedEvent, object source): base(routedEvent, source) { }
		}
		#endregion

		#region Field                            //---响应方法
		public static readonly RoutedEvent Page_Change_Event =
				EventManager.RegisterRoutedEvent(      //注册路由事件   Page_Change_Event 定义为关注翻页  所在的类 为Turn_Page_Bar
						"Page_Change_Event",
						RoutingStrategy.Bubble,
						typeof(RoutedPropertyChangedEventArgs<object>),
						typeof(Turn_Page_Bar)
				);
		#endregion
		
		#endregion

		#region 模块全局变量
		/// <summary>
		/// After any Page_Set, Current_Page is 0 when there are no items and otherwise lies between
		/// 1 and Total_Pages_Count.
		/// </summary>
		public int Total_Pages_Count = 0;
		public int Current_Page = 0;

		public int Object_Count = 0;          //总数据量
		#endregion

		#region 模块1 分页显示

		public Turn_Page_Bar()
		{
			InitializeComponent();
		} 

		/// <summary>
		/// Every caller in this class passes a page from 1 to Total_Pages_Count when there are
		/// items; the number is used as given.
		/// </summary>
		private void Page_Set(int Page_Num)   //跳转某一页的函数
		{
			var C = ItemsSource != null ? ItemsSource.ToList() : new List<object>();
			Object_Count = C.Count();  
			Total_Pages_Count = (int)Math.Ceiling((double)Object_Count / (double)One_Page_Count);
			
			// This text update runs later through the dispatcher, not inline, and reads the field
			// as it is at that time.
			this.Dispatcher.BeginInvoke((Action)(() =>
			{
				Page_Count_TB.Text = Total_Pages_Count.ToString();
			}));  //跨线程调用

			var x = new Return_EventArgs(Page_Change_Event, this);

			if (Object_Count == 0)    //数据量=0
			{
				// With no items the page box text is left unchanged.
				Current_Page = 0;
				x.Start_Index = 0;
				x.Items_Count = 0;
			}
			else                      //数据量大于0
			{
				Current_Page = Page_Num;
				this.Dispatcher.BeginInvoke((Action)(() =>
				{
					Page_Count_TB.Text = Total_Pages_Count.ToString();
					Page_Enter_TB.Text = Current_Page.ToString();
				}));  //跨线程调用

				// Example: 23 items at 10 per page make 3 pages; page 2 starts at index 10 with 10
				// items, and page 3 starts at 20.
				x.Start_Index = (Current_Page - 1) * One_Page_Count;
                x.Items_Count = One_Page_Count;
                // Example: 23 % 10 leaves 3 items on page 3; with 20 items the remainder is 0, so
                // the last page holds a full 10; with 7 items, fewer than one page, the count is
                // 7.
                if ((Object_Count < One_Page_Count) || (Total_Pages_Count == Current_Page))	
				{
					x.Items_Count = Object_Count % One_Page_Count;
					if (Object_Count % One_Page_Count == 0)
						x.Items_Count = One_Page_Count;
				}
			}
			RaiseEvent(x);
		}
		#endregion

		#region 模块2 事件
		public void Previous_Page_Click(object sender, RoutedEventArgs e)
		{
			// The prefix decrement updates Current_Page before the call, and Page_Set stores the
			// same value again; on page 1 nothing happens.
			if (Current_Page - 1 > 0)
				Page_Set(--Current_Page);
		}

		private void Next_Page_Click(object sender, RoutedEventArgs e)
		{
			// On the last page, or with no items and 0 pages, nothing happens.
			if (Current_Page + 1 <= Total_Pages_Count)
				Page_Set(++Current_Page);
		}

		private void Enter_Page_Count(object sender, KeyEventArgs e)  //键盘按键响应函数
		{
			// Enter does not jump by itself; the jump is made in Lost_Focus_Page_Count.
			if (e.Key == Key.Enter)
			{
				LF.Focus();
			}
		}

		private void Lost_Focus_Page_Count(object sender, RoutedEventArgs e)   //失去焦点响应函数
		{
			int num; 
			// A number outside 1 to Total_Pages_Count, such as 5 with 3 pages, or text that is not
			// a number, restores the current page number in the box.
			if (int.TryParse(Page_Enter_TB.Text, out num))      //输入的文本能否转化为整数
			{
				if ((num > 0) && (num <= Total_Pages_Count))    //页码是否在范围内
				{
					Page_Set(num);
				}
				else
				{
					Page_Enter_TB.Text = Current_Page.ToString();  //不在范围内
				}
			}
			else
			{
				Page_Enter_TB.Text = Current_Page.ToString();    //不能转化为数字
			}
			
		}

		/// <summary>
		/// Selecting all lets a newly typed page number replace the old one.
		/// </summary>
		private void Page_Count_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			Page_Enter_TB.SelectAll();
		}

		#endregion

		
	}
}
