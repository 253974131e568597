/*
 * Implements a send-level strip with a channel name label, an on button, a post button and a gain
 * fader drawn as a bar over 1024 steps. User input never sets the shown gain directly. Dragging,
 * edge auto-stepping and typed entry write the requested step to Send_Gain_Num, set Change_Type
 * and raise the bubbling Value_Change event. Gain_Num, which this control never assigns, redraws
 * the label and the bar. The drag state (Is_Move, Begin_X, Begin_Show_Num) is set on mouse down,
 * used while the mouse moves, and cleared on mouse up, which also stops the auto-step timer. A
 * second quick press opens the text box for typed entry, which is committed when the box loses
 * focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Dm48.UserCtrl;
using Dm48.Bean;
using Dm48.View;
using System.Threading;
using System.Timers;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// SendLevelUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SendLevelUserControl : UserControl
    {
        #region//变量相关

        /// <summary>
        /// Display labels for steps 0 to 1023, filled in the constructor. Gain_Num indexes this
        /// list directly, and its Count - 1 (1023) is the upper clamp for every gain change.
        /// </summary>
        List<string> Gain_Values_STR = new List<string>();
        /// <summary>
        /// Holds each step's own index as a double (entry i equals i), so the bar width grows
        /// linearly with the step number rather than with dB.
        /// </summary>
        List<double> Gain_Values = new List<double>();
        /// <summary>
        /// 滑块最大值
        /// </summary>
        double MAX_Num = 10;
        /// <summary>
        /// 滑块最大长度
        /// </summary>
        double MaxLength = 61;
        /// <summary>
        /// 值修改类型
        /// O => 开关值修改
        /// P => POST值修改
        /// G => DBV值修改
        /// </summary>
        public string Change_Type = "";
        /// <summary>
        /// 翻倍参数
        /// </summary>
        int Num_Pluse = 1;
        /// <summary>
        /// 增量方向
        /// </summary>
        bool Dir = false;
        /// <summary>
        /// Ticks every 60 ms while the pointer is held past either end of the fader, and each tick
        /// runs Auto_Count. Only the mouse handlers start and stop it.
        /// </summary>
        System.Timers.Timer Auto_Count_Timer = new System.Timers.Timer(60);
        /// <summary>
        /// 正在移动状态
        /// </summary>
        bool Is_Move = false;
        /// <summary>
        /// 开始鼠标按下的X位置
        /// </summary>
        double Begin_X = 0;
        /// <summary>
        /// 开始按下时滑块值
        /// </summary>
        int Begin_Show_Num = 0;
        /// <summary>
        /// 是否被双击
        /// </summary>
        bool Double_Click = false;
        #endregion
        #region//值变化
        /// <summary>
        /// 按键1显示
        /// </summary>
        public string Btn1_Content
        {
            set { this.SetValue(Btn1_ContentProperty, value); }
            get { return (string)this.GetValue(Btn1_ContentProperty); }
        }
        public static readonly DependencyProperty Btn1_ContentProperty =
            DependencyProperty.Register("Btn1_Content", typeof(string),
            typeof(SendLevelUserControl), new PropertyMetadata("", new PropertyChangedCallback(Btn1_Content_Change_P)));
        public static void Btn1_Content_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Btn1_Content_Change();
        }
        public void Btn1_Content_Change()
        {
            Is_Post_BTN.Content = Btn1_Content;
        }
        /// <summary>
        /// 通道名
        /// </summary>
        public string Channel_Name
        {
            set { this.SetValue(Channel_Name_Property, value); }
            get { return (string)this.GetValue(Channel_Name_Property); }
        }
        public static readonly DependencyProperty Channel_Name_Property =
            DependencyProperty.Register("Channel_Name", typeof(string),
            typeof(SendLevelUserControl), new PropertyMetadata("", new PropertyChangedCallback(Channel_Name_Change_P)));
        public static void Channel_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Channel_Name_Change();
        }
        public void Channel_Name_Change()
        {
            Channel_Name_TB.Text = Channel_Name;
        }
        /// <summary>
        /// 增益显示值
        /// </summary>
        public int Gain_Num
        {
            set { this.SetValue(Gain_Num_Property, value); }
            get { return (int)this.GetValue(Gain_Num_Property); }
        }
        /// <summary>
        /// The default of -1 means no gain has been applied yet. The change callback does not run
        /// for a default value, and Gain_TB_LostFocus shows an empty label while the value is
        /// negative.
        /// </summary>
        public static readonly DependencyProperty Gain_Num_Property =
            DependencyProperty.Register("Gain_Num", typeof(int),
            typeof(SendLevelUserControl), new PropertyMetadata(-1, new PropertyChangedCallback(Gain_Num_Change_P)));
        public static void Gain_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Gain_Num_Change();
        }
        public void Gain_Num_Change()
        {
            // Gain_Num must be in 0..1023 here because it indexes both lists. For the width, 61 /
            // 1023 * 1023 = 61 at full scale, and step 511 gives about 30.5.
            Gain_TB.Text = Gain_Values_STR[Gain_Num];
            Show_Value.Width = MaxLength / MAX_Num * Gain_Values[Gain_Num];
        }
        /// <summary>
        /// 发送的增益位置
        /// </summary>
        public int Send_Gain_Num
        {
            set { this.SetValue(Send_Gain_Num_Property, value); }
            get { return (int)this.GetValue(Send_Gain_Num_Property); }
        }
        /// <summary>
        /// The step the user asked for. It has no change callback, so writing it alone changes
        /// nothing on screen.
        /// </summary>
        public static readonly DependencyProperty Send_Gain_Num_Property =
            DependencyProperty.Register("Send_Gain_Num", typeof(int),
            typeof(SendLevelUserControl), new PropertyMetadata(0));
        /// <summary>
        /// IS ON
        /// </summary>
        public bool Is_ON
        {
            set { this.SetValue(Is_ON_Property, value); }
            get { return (bool)this.GetValue(Is_ON_Property); }
        }
        public static readonly DependencyProperty Is_ON_Property =
            DependencyProperty.Register("Is_ON", typeof(bool),
            typeof(SendLevelUserControl), new PropertyMetadata(false, new PropertyChangedCallback(Is_ON_Change_P)));
        public static void Is_ON_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Is_ON_Change();
        }
        public void Is_ON_Change()
        {
            Is_ON_BTN.Is_Press = Is_ON;
        }
        public bool Is_POST
        {
            set { this.SetValue(Is_POST_Property, value); }
            get { return (bool)this.GetValue(Is_POST_Property); }
        }
        public static readonly DependencyProperty Is_POST_Property =
            DependencyProperty.Register("Is_POST", typeof(bool),
            typeof(SendLevelUserControl), new PropertyMetadata(false, new PropertyChangedCallback(Is_POST_Change_P)));
        public static void Is_POST_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Is_POST_Change();
        }
        public void Is_POST_Change()
        {
            Is_Post_BTN.Is_Press = Is_POST;
        }
        /// <summary>
        /// Is_POST按键是否显示
        /// </summary>
        public Visibility Is_POST_Visibility
        {
            set { this.SetValue(Is_POST_Visibility_Property, value); }
            get { return (Visibility)this.GetValue(Is_POST_Visibility_Property); }
        }
        public static readonly DependencyProperty Is_POST_Visibility_Property =
            DependencyProperty.Register("Is_POST_Visibility", typeof(Visibility),
            typeof(SendLevelUserControl), new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(Is_POST_Visibility_P_Change)));
        public static void Is_POST_Visibility_P_Change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Is_POST_Visibility_Change();
        }
        public void Is_POST_Visibility_Change()
        {
            Is_Post_BTN.Visibility = Is_POST_Visibility;
        }
        /// <summary>
        /// 增益数值发生变化
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }
        /// <summary>
        /// Bubbles, so an ancestor can handle it for many strips at once. The source control's
        /// Change_Type says which input changed, and Send_Gain_Num carries the new step when that
        /// type is G.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent(
            "Value_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(SendLevelUserControl));
        /// <summary>
        /// 状态是否被选择
        /// </summary>
        public bool Is_Select
        {
            set { this.SetValue(Is_Select_Property, value); }
            get { return (bool)this.GetValue(Is_Select_Property); }
        }
        public static readonly DependencyProperty Is_Select_Property =
            DependencyProperty.Register("Is_Select", typeof(bool),
            typeof(SendLevelUserControl), new PropertyMetadata(false, new PropertyChangedCallback(Is_Select_Change_P)));
        public static void Is_Select_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SendLevelUserControl User_Control = (SendLevelUserControl)d;
            User_Control.Is_Select_Change();
        }
        public void Is_Select_Change()
        {
            // The control never sets Is_Select itself; only the border colour follows it.
            Borad_Select.BorderBrush = Is_Select ? Brushes.Lime : Brushes.Gray;
        }
        /// <summary>
        /// Button按键触发
        /// </summary>
        public event RoutedEventHandler Select_Change
        {
            add { this.AddHandler(Select_Change_Event, value); }
            remove { this.RemoveHandler(Select_Change_Event, value); }
        }
        public static readonly RoutedEvent Select_Change_Event = EventManager.RegisterRoutedEvent(
           "Select_Change", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(SendLevelUserControl));
        #endregion
        #region//构造函数
        /// <summary>
        /// Builds all 1024 labels and steps before any Gain_Num can be applied, and attaches the
        /// timer handler a single time.
        /// </summary>
        public SendLevelUserControl()
        {
            InitializeComponent();
            //添加增益值列表
            for (int i = 0; i < 1024; i++)
            {
                // Bands of the dB table: step 0 is inf; 1–14 run from -138 to -99 in 3 dB steps;
                // 15–33 from -98 to -80 in 1 dB steps; 34–73 from -79.5 to -60 in 0.5 dB steps;
                // 74–123 from -59.8 to -50 in 0.2 dB steps; 124–423 from -49.9 to -20 in 0.1 dB
                // steps; and 424–1023 from -19.95 to +10 in 0.05 dB steps.
                if (i < 15)
                {
                    if (i == 0)
                        Gain_Values_STR.Add("inf");
                    else
                    {
                        int j = i * 3;
                        // For example, i = 1 gives -141 + 3 = -138.0dB and i = 14 gives -99.0dB.
                        Gain_Values_STR.Add((-141 + j).ToString("#0.0") + "dB");
                    }
                }
                else if (i >= 15 && i < 34)
                {
                    int j = i - 14;
                    // i = 15 gives -98.0dB, so the -99 that ends the previous band is not
                    // repeated.
                    Gain_Values_STR.Add((-99 + j).ToString("#0.0") + "dB");
                }
                else if (i >= 34 && i < 74)
                {
                    float j = (i - 33) * 0.5f;
                    Gain_Values_STR.Add((-80 + j).ToString("#0.00") + "dB");
                }
                else if (i >= 74 && i < 124)
                {
                    float j = (i - 73) * 0.2f;
                    Gain_Values_STR.Add((-60 + j).ToString("#0.00") + "dB");
                }
                else if (i >= 124 && i < 424)
                {
                    // Rounding to 2 places removes float error from the 0.1f product before it is
                    // added, so i = 124 gives exactly -49.90dB.
                    double j = Math.Round(((i - 123) * 0.1f), 2);
                    Gain_Values_STR.Add((-50 + j).ToString("#0.00") + "dB");
                }
                else if (i >= 424 && i < 1024)
                {
                    // i = 424 gives -19.95dB, and i = 1023 gives 600 * 0.05 - 20 = 10.00dB, the
                    // top of the scale.
                    double j = Math.Round(((i - 423) * 0.05f), 2) - 20;
                    Gain_Values_STR.Add((j).ToString("#0.00") + "dB");
                }
                Gain_Values.Add(i);
            }
            // MAX_Num becomes 1023, so the bar reaches MaxLength only at the last step.
            MAX_Num = Gain_Values[Gain_Values.Count - 1];
            Auto_Count_Timer.Elapsed += new ElapsedEventHandler(Auto_Count);
        }
        /// <summary>
        /// The timer raises Elapsed on a thread-pool thread, so the work is posted to the UI thread
        /// before it touches any dependency property.
        /// </summary>
        private void Auto_Count(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => {
                int Gain = 0;
                // Auto-stepping stops at the end it runs towards, so it cannot run past 0 or
                // 1023.
                if ((!Dir && Gain_Num == 0) || (Dir && Gain_Num == (Gain_Values_STR.Count - 1)))
                    return;
                if (Dir == true)
                {
                    // Each tick steps from Gain_Num rather than Send_Gain_Num, so it advances only
                    // as far as Gain_Num has been updated. For example, Gain_Num 1020 with
                    // Num_Pluse 5 gives 1025, which is clamped to 1023.
                    Gain = Gain_Num + Num_Pluse;
                    if (Gain > Gain_Values_STR.Count - 1)
                        Gain = Gain_Values_STR.Count - 1;
                }
                else
                {
                    Gain = Gain_Num - Num_Pluse;
                    if (Gain < 0)
                        Gain = 0;
                }
                Send_Gain_Num = Gain;
                Change_Type = "G";
                RoutedEventArgs Route_E = new RoutedEventArgs(SendLevelUserControl.Value_Change_Event, this);
                this.RaiseEvent(Route_E);
            }));
        }
        #endregion

        #region//事件处理
        /// <summary>
        /// Is_ON BTN按键值发生变化
        /// </summary>
        private void IS_ON_Click_Change(object sender, RoutedEventArgs e)
        {
            // Raised on the click; the button's pressed state reaches Is_ON separately through
            // Is_ON_BTN_Is_Press_Change.
            Change_Type = "O";
            RoutedEventArgs Route_E = new RoutedEventArgs(SendLevelUserControl.Value_Change_Event, this);
            this.RaiseEvent(Route_E);
        }
        /// <summary>
        /// Is_POST BTN按键值发生变化
        /// </summary>
        private void Is_Post_BTN_Click_Change(object sender, RoutedEventArgs e)
        {
            Change_Type = "P";
            RoutedEventArgs Route_E = new RoutedEventArgs(SendLevelUserControl.Value_Change_Event, this);
            this.RaiseEvent(Route_E);
        }
        /// <summary>
        /// UserControl按键按下事件
        /// </summary>
        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Announces every left press on the control and changes no local state.
            RoutedEventArgs _Select_Route_E = new RoutedEventArgs(Select_Change_Event, this);
            this.RaiseEvent(_Select_Route_E);
        }
        /// <summary>
        /// 画布按下鼠标事件
        /// </summary>
        private void Draw_Value_Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a drag; Is_Move gates MouseMove until the button is released.
            Is_Move = true;
            // Moving focus away first ends any edit in Gain_TB, and its LostFocus handler commits
            // the typed text.
            Lost_Focus_TB.Focus();
            // Double_Click is still true if the previous press came less than 500 ms ago. This
            // second press raises Gain_TB above the bar (z-index 4, set back to 2 when it loses
            // focus) and opens it for typing.
            if (Double_Click)
            {
                Panel.SetZIndex(Gain_TB, 4);
                Gain_TB.Focus();
                Gain_TB.IsReadOnly = false;
                Gain_TB.SelectAll();
            }
            // Capture keeps MouseMove arriving after the pointer leaves the grid, and the edge
            // auto-step below depends on that.
            Draw_Value_Grid.CaptureMouse();
            var p = e.GetPosition(Draw_Value_Grid);
            Begin_X = p.X;
            // Anchors the drag: later positions are measured from Begin_X, and the resulting steps
            // are added to this value.
            Begin_Show_Num = Gain_Num;
            Double_Click = true;
            // Clears the double-click window 500 ms later on a background thread.
            Task.Factory.StartNew(() => {
                Thread.Sleep(500);
                Double_Click = false;
            });
        }
        /// <summary>
        /// 画布按下移动
        /// </summary>
        private void Draw_Value_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                if (Is_Move == true)
                {
                    var p = e.GetPosition(Draw_Value_Grid);
                    double X = p.X;
                    // Left of the grid the fader auto-steps down, taking one step per tick for
                    // each pixel past the edge. X = -7.6 truncates to 7 steps every 60 ms, and X =
                    // -0.5 gives 0 steps.
                    if (X < 0)
                    {
                        Dir = false;
                        Num_Pluse = Math.Abs((int)((X - 0) / 1));
                        if (!Auto_Count_Timer.Enabled)
                        {
                            Auto_Count_Timer.Start();
                        }
                    }
                    else if (X > 71)
                    {
                        // Right of 71 px the fader auto-steps up the same way; X = 80 gives 9
                        // steps per tick.
                        Dir = true;
                        Num_Pluse = (int)((X - 71) / 1);
                        if (!Auto_Count_Timer.Enabled)
                        {
                            Auto_Count_Timer.Start();
                        }
                    }
                    else
                    {
                        // Back inside the grid, if auto-stepping was running, the drag re-anchors
                        // to the current gain and pointer. The drag then continues from there
                        // instead of jumping back to the value at mouse down.
                        if (Auto_Count_Timer.Enabled)
                        {
                            Auto_Count_Timer.Stop();
                            Begin_Show_Num = Gain_Num;
                            Begin_X = X;
                        }
                        double j = X - Begin_X;
                        // Five pixels make one step, truncated toward zero: 17 px right gives +3,
                        // and 12 px left gives -2.
                        int c = (int)(j / 5);
                        int Gain = c + Begin_Show_Num;
                        // Clamps the result to 0..1023 before publishing it.
                        if (Gain < 0)
                        {
                            Send_Gain_Num = 0;
                        }
                        else if (Gain > Gain_Values_STR.Count() - 1)
                        {
                            Send_Gain_Num = Gain_Values_STR.Count - 1;
                        }
                        else
                        {
                            Send_Gain_Num = Gain;
                        }
                        Change_Type = "G";
                        RoutedEventArgs Route_E = new RoutedEventArgs(SendLevelUserControl.Value_Change_Event, this);
                        this.RaiseEvent(Route_E);
                    }
                }
            }
        }
        /// <summary>
        /// 画布松开鼠标
        /// </summary>
        private void Draw_Value_Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag and any auto-stepping, and releases the capture taken on mouse down.
            Is_Move = false;
            Auto_Count_Timer.Stop();
            Draw_Value_Grid.ReleaseMouseCapture();
        }
        /// <summary>
        /// 失去焦点
        /// </summary>
        private void Gain_TB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Closes editing and drops the text box back under the bar.
            Gain_TB.IsReadOnly = true;
            Panel.SetZIndex(Gain_TB, 2);
            double _Get_T = 0;
            // Text that does not parse as a plain number, including a label still ending in dB,
            // goes to the else branch, which restores the label.
            if (double.TryParse(Gain_TB.Text, out _Get_T))
            {
                // Picks the first index whose Const_P.Channel_Gain_Dou value is at least the typed
                // one. If no value is, Send_Gain_Num keeps its previous value.
                for (int i = 0; i < Const_P.Channel_Gain_Dou.Count; i++)
                {
                    if (Const_P.Channel_Gain_Dou[i] >= _Get_T)
                    {
                        Send_Gain_Num = i;
                        break;
                    }
                }
                // The two ends override the search: a value at or below -138 goes to step 0, and a
                // value at or above 10 goes to step 1023.
                if (_Get_T <= -138)
                {
                    Send_Gain_Num = 0;
                }
                if (_Get_T >= 10)
                {
                    Send_Gain_Num = 1023;
                }
                // If Gain_Num is later set to this same value, its callback does not run to
                // rewrite the text, so the label is restored here.
                if(Send_Gain_Num== Gain_Num)
                {
                    Gain_TB.Text = Const_P.Channel_Gain_STR[Gain_Num];
                }
                // Value_Change is raised even when the step is unchanged.
                Change_Type = "G";
                RoutedEventArgs Route_E = new RoutedEventArgs(SendLevelUserControl.Value_Change_Event, this);
                this.RaiseEvent(Route_E);
            }
            else
            {
                // Restores the label, or clears it while Gain_Num is still negative.
                Gain_TB.Text = Gain_Num >= 0 ? Const_P.Channel_Gain_STR[Gain_Num] : "";
            }
        }
        /// <summary>
        /// 键盘事件
        /// </summary>
        private void Gain_TB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the entry by moving focus away, which runs Gain_TB_LostFocus.
            if (e.Key == Key.Return)
            {
                Lost_Focus_TB.Focus();
            }
        }
        /// <summary>
        /// 鼠标双击按下选择所有字符
        /// </summary>
        private void Select_All_Text(object sender, MouseButtonEventArgs e)
        {
            // Unlike the double press on the grid, this opens the box for typing without changing
            // its z-index.
            Gain_TB.IsReadOnly = false;
            Gain_TB.SelectAll();
        }
        /// <summary>
        /// IS_ON按键值发生变化
        /// </summary>
        private void Is_ON_BTN_Is_Press_Change(object sender, RoutedEventArgs e)
        {
            // Copies the button state into Is_ON. Is_ON_Change then writes the same value back to
            // the button, and the loop stops because setting a dependency property to its current
            // value does not rerun its callback.
            Is_ON = Is_ON_BTN.Is_Press;
        }
        /// <summary>
        /// Is_POST按键值发生变化
        /// </summary>
        private void Is_Post_BTN_Is_Press_Change(object sender, RoutedEventArgs e)
        {
            // Mirrors the post button into Is_POST the same way.
            Is_POST = Is_Post_BTN.Is_Press;
        }
        #endregion
    }
}
