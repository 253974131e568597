/*
 * A WPF user control that shows a channel name and a pan position, and passes pan edits from its
 * inner PAN_Ctrl up the element tree. Channel_Name and Show_PAN_Num are pushed onto child elements
 * through static change callbacks, while Send_PAN_Num only stores what PAN_Ctrl last sent.
 * Incoming display values go to PAN_Ctrl.Show_Value and a text label. Outgoing edits arrive in
 * PAN_Change, which copies PAN_Ctrl.Send_Value into Send_PAN_Num and then raises the bubbling
 * Value_Change event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Bus_Link_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class Bus_Link_Ctrl : UserControl
    {
        public Bus_Link_Ctrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 通道名称属性
        /// </summary>
        public static readonly DependencyProperty Channel_NameProperty =
           DependencyProperty.Register("Channel_Name"
               , typeof(string)
               , typeof(Bus_Link_Ctrl)
               , new PropertyMetadata("", Channel_Name_Change_P));
        public string Channel_Name
        {
            get { return (string)GetValue(Channel_NameProperty); }
            set
            {
                SetValue(Channel_NameProperty, value);
            }
        }
        public static void Channel_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Bus_Link_Ctrl Ctrl = d as Bus_Link_Ctrl;
            Ctrl.Channel_Name_Change();
        }
        public void Channel_Name_Change()
        {
            this.Channel_Name_TB.Text = Channel_Name;
        }

        /// <summary>
        /// 发送数值 属性
        /// </summary>
        public static readonly DependencyProperty Send_PAN_NumProperty =
           DependencyProperty.Register("Send_PAN_Num"
               , typeof(int)
               , typeof(Bus_Link_Ctrl)
               , new PropertyMetadata());
        /// <summary>
        /// Has no change callback, so setting it from outside changes nothing on screen; PAN_Change
        /// writes it whenever PAN_Ctrl reports a new value.
        /// </summary>
        public int Send_PAN_Num
        {
            get { return (int)GetValue(Send_PAN_NumProperty); }
            set
            {
                SetValue(Send_PAN_NumProperty, value);
            }
        }


        /// <summary>
        /// 显示数值 属性
        /// </summary>
        public static readonly DependencyProperty Show_PAN_NumProperty =
           DependencyProperty.Register("Show_PAN_Num"
               , typeof(int)
               , typeof(Bus_Link_Ctrl)
               , new PropertyMetadata(0, Show_PAN_Num_Change_P));
        public int Show_PAN_Num
        {
            get { return (int)GetValue(Show_PAN_NumProperty); }
            set
            {
                SetValue(Show_PAN_NumProperty, value);
            }
        }
        public static void Show_PAN_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Bus_Link_Ctrl Ctrl = d as Bus_Link_Ctrl;
            Ctrl.Show_PAN_Num_Change();
        }
        public void Show_PAN_Num_Change()
        {
            // The display value goes to PAN_Ctrl unchanged; only the label below gets the letter
            // form.
            PAN_Ctrl.Show_Value = Show_PAN_Num;
            string Value = "";
            // Label format: 0 gives "C", -12 gives "L12" and 30 gives "R30", with the sign turned
            // into the side letter and the magnitude kept.
            if (Show_PAN_Num == 0)
                Value = "C";
            else if (Show_PAN_Num < 0)
                Value = "L" + Math.Abs(Show_PAN_Num);
            else if (Show_PAN_Num > 0)
                Value = "R" + Math.Abs(Show_PAN_Num);
            this.Value_Text.Text = Value;
        }

        /// <summary>
        /// 发送改变事件
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            add { AddHandler(Value_Change_Event, value); }
            remove { RemoveHandler(Value_Change_Event, value); }
        }
        /// <summary>
        /// Bubbling lets any ancestor handle Value_Change with a handler attached to itself, not
        /// only to this control.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent
            ("Value_Change"
            , RoutingStrategy.Bubble
            , typeof(RoutedPropertyChangedEventArgs<Object>)
            , typeof(Bus_Link_Ctrl));

        /// <summary>
        /// PAN的值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PAN_Change(object sender, RoutedEventArgs e)
        {
            // Send_PAN_Num is updated before the event is raised, so Value_Change handlers read
            // the new value from it.
            this.Send_PAN_Num = this.PAN_Ctrl.Send_Value;
            // The event carries no value of its own; its source is this control, whose
            // Send_PAN_Num holds the pan amount.
            RoutedEventArgs News = new RoutedEventArgs(Bus_Link_Ctrl.Value_Change_Event, this);
            this.RaiseEvent(News);
        }
    }
}
