/*
 * A WPF user control that forwards two dependency properties to its inner element BB: Show_Text is
 * shown as BB.Content and Is_Select drives BB.Is_Press. Each property is registered with a static
 * change callback that casts the sender back to this control and calls an instance method, which
 * copies the current value onto BB. WPF calls these callbacks only when the value actually
 * changes. So the defaults, an empty string and false, are not pushed to BB unless a different
 * value is set first.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// bool_BTN_Page_Select.xaml 的交互逻辑
    /// </summary>
    public partial class bool_BTN_Page_Select : UserControl
    {
        /// <summary>
        /// InitializeComponent builds BB from the markup; both change handlers dereference BB, so
        /// it has to exist before any property change reaches them.
        /// </summary>
        public bool_BTN_Page_Select()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is an empty string; Show_Text_Change_P runs on each later change, whether it
        /// comes from code, a style or a binding.
        /// </summary>
        public static readonly DependencyProperty Show_Text_Property =
            DependencyProperty.Register("Show_Text"
                , typeof(string)
                , typeof(bool_BTN_Page_Select)
                , new PropertyMetadata("", Show_Text_Change_P));
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Show_Text
        {
            get { return (string)GetValue(Show_Text_Property); }
            set
            {
                SetValue(Show_Text_Property, value);
            }
        }
        /// <summary>
        /// 静态_内容改变时的处理函数
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void Show_Text_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool_BTN_Page_Select page = d as bool_BTN_Page_Select;
            page.Show_Text_Change();
        }
        /// <summary>
        /// 内容改变时的处理函数
        /// </summary>
        public void Show_Text_Change()
        {
            BB.Content = Show_Text;
        }

        public static readonly DependencyProperty Is_SelectProperty =
            DependencyProperty.Register("Is_Select"
                , typeof(bool)
                , typeof(bool_BTN_Page_Select)
                , new PropertyMetadata(false, Is_Select_Change_P));
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Is_Select
        {
            get { return (bool)GetValue(Is_SelectProperty); }
            set
            {
                SetValue(Is_SelectProperty, value);
            }
        }
        /// <summary>
        /// 静态_内容改变时的处理函数
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void Is_Select_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool_BTN_Page_Select page = d as bool_BTN_Page_Select;
            page.Is_Select_Change();
        }
        /// <summary>
        /// 内容改变时的处理函数
        /// </summary>
        public void Is_Select_Change()
        {
            BB.Is_Press = Is_Select;
        }
    }
}
