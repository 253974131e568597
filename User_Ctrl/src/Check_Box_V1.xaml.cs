/*
 * A check box whose mark is driven only by Show_Is_Check. A click writes the opposite of what is
 * shown into Send_Is_Check and raises Check_Change, leaving the host to decide whether to set
 * Show_Is_Check and actually flip the mark. The control dims to half opacity while disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace User_Ctrl
{
    /// <summary>
    /// Check_Box_V1.xaml 的交互逻辑
    /// </summary>
    public partial class Check_Box_V1 : UserControl
    {
        public Check_Box_V1()
        {
            InitializeComponent();
            this.IsEnabledChanged += Check_Box_V1_IsEnabledChanged;
        }
        /// <summary>
        /// Uses IsEnabled at the time of the event, not the event args: 1 when enabled, 0.5 when
        /// disabled.
        /// </summary>
        private void Check_Box_V1_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled == true)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = 0.5;
            }
        }
        #region 属性
        /// <summary>
        /// Outbound requested state, default false, written by Check_Change_Click.
        /// </summary>
        public bool Send_Is_Check
        {
            get { return (bool)GetValue(Send_Is_CheckProperty); }
            set { SetValue(Send_Is_CheckProperty, value); }
        }
        public static readonly DependencyProperty Send_Is_CheckProperty =
          DependencyProperty.Register("Send_Is_Check", typeof(bool), typeof(Check_Box_V1),
          new UIPropertyMetadata((bool)false));


        /// <summary>
        /// Inbound displayed state, default false. In this class it is the only value that sets the
        /// mark's visibility.
        /// </summary>
        public bool Show_Is_Check
        {
            get { return (bool)GetValue(Show_Is_CheckProperty); }
            set { SetValue(Show_Is_CheckProperty, value); }
        }
        public static readonly DependencyProperty Show_Is_CheckProperty =
          DependencyProperty.Register("Show_Is_Check", typeof(bool), typeof(Check_Box_V1),
          new UIPropertyMetadata((bool)false, Show_Is_Check_Change_P));
        public static void Show_Is_Check_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Check_Box_V1)d).Show_Is_Check_Change();
        }
        void Show_Is_Check_Change()
        {
            Check_Mark.Visibility = Show_Is_Check == true ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
        #region 事件
        public event RoutedEventHandler Check_Change                    //  值改变时发生变化
        {
            add { this.AddHandler(Check_Change_Event, value); }            //  添加事件
            remove { this.RemoveHandler(Check_Change_Event, value); }      //  移除事件
        }
        public static readonly RoutedEvent Check_Change_Event =
    EventManager.RegisterRoutedEvent("Check_Change_Event"                //事件名称
    , RoutingStrategy.Bubble                                             //泡泡式事件
    , typeof(RoutedPropertyChangedEventArgs<object>)                     //绑定类型
    , typeof(Check_Box_V1));                                      //条件类型
        /// <summary>
        /// Reads the mark's current visibility, not Show_Is_Check, and requests the opposite. A
        /// visible mark gives Send_Is_Check false, a collapsed one gives true. The mark itself does
        /// not change here.
        /// </summary>
        void Check_Change_Click(object sender, MouseButtonEventArgs e)
        {
            if (Check_Mark.Visibility == Visibility.Visible)
            {
                Send_Is_Check = false;
            }
            else
            {
                Send_Is_Check = true;
            }
            RoutedEventArgs r = new RoutedEventArgs(Check_Change_Event, this);
            this.RaiseEvent(r);
        }
        #endregion
    }
}
