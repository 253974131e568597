/*
 * A WPF up/down selector that shows one item of a string list in a text box, with an optional
 * parallel list of numbers and per-item enable flags. Show_Num, or Show_Value mapped to the
 * nearest enabled number, chooses what is displayed. User actions set Send_Num and Send_Value and
 * then raise the bubbling Value_Change event. Typed text is committed when the box loses focus,
 * and Enter moves focus away to force that. The up and down buttons step to the next enabled item
 * and repeat while held, and Str_Num_Enter is the shared lookup that turns text into an index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;

namespace User_Ctrl
{
    /// <summary>
    /// Textbox_UD_V1.xaml 的交互逻辑
    /// </summary>
    public partial class Textbox_UD_V1 : UserControl
    {
        /// <summary>
        /// Displayed strings; positions in this list are the item numbers used by Show_Num and
        /// Send_Num.
        /// </summary>
        private List<string> Str_List = new List<string>();
        /// <summary>
        /// Numbers for the items at the same positions; it may be shorter than Str_List or empty,
        /// and items past its end report -1 as their value.
        /// </summary>
        private List<double> Double_List = new List<double>();
        /// <summary>
        /// One flag per string, rebuilt as all true whenever the strings are reloaded; stepping and
        /// the nearest-number search skip items whose flag is false.
        /// </summary>
        private List<bool> Items_Enable_List = new List<bool>();
        private string Old_Str = "";
        /// <summary>
        /// Direction of the latest button press, read again by the auto-repeat loop on each repeat.
        /// </summary>
        private bool UP_OR_DOWN = true;
        /// <summary>
        /// True while a button is held; a mouse release clears it, which ends the repeat loop.
        /// </summary>
        private bool Start_Time = false;
        /// <summary>
        /// Incremented on every press; each repeat task keeps the count it started with and stops
        /// once a newer press changes it, so an older task never keeps stepping. Volatile because
        /// background tasks read it.
        /// </summary>
        private volatile int Press_Count = 0;
        /// <summary>
        /// Armed by the first click on the border and cleared 500 ms later; a second click while it
        /// is armed counts as a double click.
        /// </summary>
        public bool Double_Click_Mask = false;
        public Textbox_UD_V1()
        {
            InitializeComponent();
        }

        #region 功能函数
        /// <summary>
        /// Resolves text to an item index in this order: an exact match on an enabled string, then
        /// the enabled item with the nearest number, then the current Show_Num with its string
        /// restored, otherwise -1.
        /// </summary>
        private int Str_Num_Enter(string Str)
        {
            int Num = -1;
            if (Str_List.Count == 0)
                return Num;
            if (Str_List.Contains(Str))
            {
                for (int aa = 0; aa < Str_List.Count(); aa++)
                {
                    if (Str_List[aa] == Str)
                    {
                        Num = aa;
                        break;
                    }
                }
                // An exact match on a disabled item falls through to the numeric search, which
                // picks the nearest enabled item instead.
                if (Items_Enable_List[Num])
                {
                    // Assigning Show_Num its current value raises no change callback, so the typed
                    // text is replaced here with the item's own string.
                    if (Show_Num == Num)
                    {
                        Text_Value.Text = Str_List[Show_Num];
                    }
                    return Num;
                }
            }
            if (Double_List.Count > 0)
            {
                double Str_T;
                if (double.TryParse(Str, out Str_T))
                {
                    // The best distance is seeded from the first enabled item; if no item is
                    // enabled, Num stays 0.
                    Num = 0;
                    double Last_Double = Math.Abs(Str_T - Double_List[0]);
                    for (int bb = 0; bb < Items_Enable_List.Count; bb++)
                    {
                        if (Items_Enable_List[bb])
                        {
                            Last_Double = Math.Abs(Str_T - Double_List[bb]);
                            Num = bb;
                            break;
                        }
                    }
                    // Strict less-than keeps the earliest index on ties. Example: numbers {1, 2.5,
                    // 5}, all enabled, text "3" gives distances 2, 0.5 and 2, so the result is 1.
                    for (int b = 0; b < Double_List.Count; b++)
                    {
                        if (Items_Enable_List[b])
                        {
                            if (Math.Abs(Str_T - Double_List[b]) < Last_Double)
                            {
                                Last_Double = Math.Abs(Str_T - Double_List[b]);
                                Num = b;
                            }
                        }
                    }
                    if (Show_Num == Num)
                    {
                        Text_Value.Text = Str_List[Show_Num];
                    }
                    return Num;
                }
            }
            // Text that neither matches nor parses keeps the current item and restores its string,
            // so the edit is dropped; this branch also requires a non-empty number list.
            if (Show_Num != -1 && Double_List.Count > 0 && Show_Num < Double_List.Count)
            {
                Text_Value.Text = Str_List[Show_Num];
                return Show_Num;
            }
            else
                return -1;
        }
        #endregion

        #region ItemsSource ---- 在ComboBox中的Item属性
        /// <summary>
        /// 在ComboBox中的Item属性
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable<string>), typeof(Textbox_UD_V1),
            new PropertyMetadata(ItemsSource_Chenge));
        public IEnumerable<string> ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IEnumerable<string>; }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Copies the new source into Str_List, resets every flag to true, shows the current item
        /// and moves the collection-change subscription to the new source. An empty list leaves the
        /// text as it was, and an out-of-range Show_Num shows an empty string.
        /// </summary>
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Textbox_UD_V1 con = d as Textbox_UD_V1;
            con.Str_List.Clear();
            con.Items_Enable_List.Clear();
            // Str_List is a separate list, so later edits to the source reach this control only
            // through the collection-changed handler.
            con.Str_List = (con.GetValue(ItemsSourceProperty) as IEnumerable<string> ?? Enumerable.Empty<string>()).ToList();
            for (int a = 0; a < con.Str_List.Count; a++)
            {
                con.Items_Enable_List.Add(true);
            }
            if (con.Str_List.Count > 0)
            {
                con.Text_Value.Text = (con.Show_Num >= 0 && con.Show_Num <= con.Str_List.Count - 1) ? con.Str_List[con.Show_Num] : "";
            }
            con?.OnItemsSourceChanged(e.OldValue as IEnumerable<string>, e.NewValue as IEnumerable<string>);
        }
        private void OnItemsSourceChanged(IEnumerable<string> oldValue, IEnumerable<string> newValue)
        {
            // Detaching from the old collection stops a replaced source from still refreshing this
            // control.
            var oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
            if (null != oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= NewValueINotifyCollectionChanged_CollectionChanged;
            }
            var newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (null != newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += NewValueINotifyCollectionChanged_CollectionChanged;
            }
        }
        /// <summary>
        /// Any change to an observable source rebuilds the strings and again resets all flags to
        /// true, so per-item flags have to be set again afterwards; an index beyond the new list
        /// leaves the text unchanged.
        /// </summary>
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //"当Items内容改变时触发"
            Str_List.Clear();
            Items_Enable_List.Clear();
            Str_List = (GetValue(ItemsSourceProperty) as IEnumerable<string>).ToList();
            for (int a = 0; a < Str_List.Count; a++)
            {
                Items_Enable_List.Add(true);
            }
            if (Show_Num == -1 || Show_Num >= Str_List.Count)
                return;
            Text_Value.Text = Str_List[Show_Num];
        }
        #endregion

        #region Items_Enable ---- 组件内项目的有效性
        /// <summary>
        /// 组件内项目的有效性
        /// </summary>
        public static readonly DependencyProperty Items_EnableProperty = DependencyProperty.Register(
            "Items_Enable", typeof(IEnumerable<bool>), typeof(Textbox_UD_V1),
            new PropertyMetadata(Items_Enable_Chenge));
        /// <summary>
        /// 组件内项目的有效性
        /// </summary>
        public IEnumerable<bool> Items_Enable
        {
            get { return GetValue(Items_EnableProperty) as IEnumerable<bool>; }
            set { SetValue(Items_EnableProperty, value); }
        }
        /// <summary>
        /// 项目变化时触发
        /// </summary>
        public static void Items_Enable_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Textbox_UD_V1 con = d as Textbox_UD_V1;
            // Flags are copied by position: extra flags beyond the string count are ignored, and a
            // shorter list leaves the remaining flags as they were. Since item reloads reset the
            // flags, this has to be set after ItemsSource.
            List<bool> Items_Enable_1 = (con.GetValue(Items_EnableProperty) as IEnumerable<bool> ?? Enumerable.Empty<bool>()).ToList();
            for (int a = 0; a < Items_Enable_1.Count; a++)
            {
                if (a < con.Str_List.Count)
                {
                    con.Items_Enable_List[a] = Items_Enable_1[a];
                }
            }
        }
        #endregion

        #region Double ---- 带精确的数值
        /// <summary>
        /// 带精确的数值
        /// </summary>
        public static readonly DependencyProperty Double_ItemsSourceProperty = DependencyProperty.Register(
            "Double_ItemsSource", typeof(IEnumerable<double>), typeof(Textbox_UD_V1),
            new PropertyMetadata(Double_ItemsSource_Chenge));
        /// <summary>
        /// 带精确的数值
        /// </summary>
        public IEnumerable<double> Double_ItemsSource
        {
            get { return GetValue(Double_ItemsSourceProperty) as IEnumerable<double>; }
            set { SetValue(Double_ItemsSourceProperty, value); }
        }
        /// <summary>
        /// 带精确数值变化时触发
        /// </summary>
        public static void Double_ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Textbox_UD_V1 con = d as Textbox_UD_V1;
            con.Double_List.Clear();
            // Only the number list is replaced; the display is not refreshed, so the new numbers
            // are used on the next lookup or step.
            con.Double_List = (con.GetValue(Double_ItemsSourceProperty) as IEnumerable<double> ?? Enumerable.Empty<double>()).ToList();
        }
        #endregion

        #region Send_Num ---- 发送结果的序号
        /// <summary>
        /// 发送结果的序号
        /// </summary>
        public static readonly DependencyProperty Send_NumProperty = DependencyProperty.Register(
             "Send_Num", typeof(int), typeof(Textbox_UD_V1), new PropertyMetadata(-1));
        /// <summary>
        /// 发送结果的序号
        /// </summary>
        public int Send_Num
        {
            get { return (int)GetValue(Send_NumProperty); }
            // Send_Value follows Send_Num only when it is assigned through this setter; a binding
            // or a direct SetValue call on the property skips this code. Example: numbers {0.5, 1}
            // and Send_Num 3 give Send_Value -1, while -1 leaves Send_Value unchanged.
            set
            {
                SetValue(Send_NumProperty, value);
                if (Send_Num < Double_List.Count)
                {
                    if (Send_Num == -1)
                        return;
                    SetValue(Send_ValueProperty, Double_List[Send_Num]);
                }
                else
                {
                    SetValue(Send_ValueProperty, -1.0000);
                }
            }
        }
        #endregion
        #region Send_Value ---- 发送结果的数值
        /// <summary>
        /// 发送结果的数值
        /// </summary>
        public static readonly DependencyProperty Send_ValueProperty = DependencyProperty.Register(
             "Send_Value", typeof(double), typeof(Textbox_UD_V1), new PropertyMetadata((double)-1));
        /// <summary>
        /// 发送结果的数值
        /// </summary>
        public double Send_Value
        {
            get { return (double)GetValue(Send_ValueProperty); }
            set { SetValue(Send_ValueProperty, value); }
        }
        #endregion

        #region Show_Num ---- 显示指定序号的项目
        /// <summary>
        /// 显示指定序号的项目
        /// </summary>
        public static readonly DependencyProperty Show_NumProperty = DependencyProperty.Register(
             "Show_Num", typeof(int), typeof(Textbox_UD_V1), new PropertyMetadata(-1, Show_Num_Change_P));
        /// <summary>
        /// 显示指定序号的项目
        /// </summary>
        public int Show_Num
        {
            get { return (int)GetValue(Show_NumProperty); }
            set { SetValue(Show_NumProperty, value); }
        }
        /// <summary>
        /// 序号变化时触发
        /// </summary>
        public static void Show_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Textbox_UD_V1)d).Show_Num_Change();
        }
        /// <summary>
        /// Clamps the index to the last item, e.g. 3 items and Show_Num 7 become 2. That assignment
        /// re-enters this method through the property callback before the rest runs here. An empty
        /// list clamps to -1 and stops.
        /// </summary>
        public void Show_Num_Change()
        {
            if (Show_Num < 0)
                return;
            if (Show_Num > Str_List.Count - 1)
                Show_Num = Str_List.Count - 1;
            if (Show_Num < 0)
                return;
            Text_Value.Text = Str_List[Show_Num];
            if (Show_Num < Double_List.Count)
            {
                // Setting Show_Value runs its callback, which maps the number back through
                // Str_Num_Enter and assigns Show_Num. Dependency properties notify only on change,
                // so the chain stops once the index stays the same.
                SetValue(Show_ValueProperty, Double_List[Show_Num]);
            }
            else
            {
                SetValue(Show_ValueProperty, -1.0000);
            }
        }
        #endregion
        #region Show_Value ---- 显示指定数值
        /// <summary>
        /// 显示指定数值
        /// </summary>
        public static readonly DependencyProperty Show_ValueProperty = DependencyProperty.Register(
             "Show_Value", typeof(double), typeof(Textbox_UD_V1), new PropertyMetadata(-1.0000, Show_Value_Change_P));
        /// <summary>
        /// 显示指定数值
        /// </summary>
        public double Show_Value
        {
            get { return (double)GetValue(Show_ValueProperty); }
            set { SetValue(Show_ValueProperty, value); }
        }
        /// <summary>
        /// 设置显示数值变化时触发
        /// </summary>
        public static void Show_Value_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Textbox_UD_V1)d).Show_Value_Change();
        }
        public void Show_Value_Change()
        {
            // The number is formatted with the current culture, so it matches item strings written
            // the same way; otherwise the nearest enabled number decides.
            Show_Num = Str_Num_Enter(Show_Value.ToString());
        }
        #endregion

        #region UNPart_Visibility ---- 隐藏或显示组件外的UP和DOWN按钮
        /// <summary>
        /// 隐藏或显示组件外的UP和DOWN按钮
        /// </summary>
        public static readonly DependencyProperty UNPart_VisibilityProperty = DependencyProperty.Register(
             "UNPart_Visibility", typeof(Visibility), typeof(Textbox_UD_V1), new PropertyMetadata(Visibility.Visible, UNPart_Visibility_Change_P));
        /// <summary>
        /// 隐藏或显示组件外的UP和DOWN按钮
        /// </summary>
        public Visibility UNPart_Visibility
        {
            get { return (Visibility)GetValue(UNPart_VisibilityProperty); }
            set { SetValue(UNPart_VisibilityProperty, value); }
        }

        public static void UNPart_Visibility_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Textbox_UD_V1)d).UNPart_Visibility_Change();
        }
        /// <summary>
        /// Like the width and read-only callbacks below, this runs only when the value changes, so
        /// the inner element keeps its own initial setting while the property is still at its
        /// default.
        /// </summary>
        public void UNPart_Visibility_Change()
        {
            UN_Part.Visibility = UNPart_Visibility;
        }
        #endregion

        #region 设置回传事件
        /// <summary>
        /// 设置回传事件
        /// </summary>
        public static readonly RoutedEvent Value_ChangeEvent = EventManager.RegisterRoutedEvent(
            "Value_ChangeEvent", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<Object>), typeof(Textbox_UD_V1));
        /// <summary>
        /// 设置回传事件
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            // Handlers go through the routed-event system, so ancestors of this control can also
            // handle the event as it bubbles up.
            add { AddHandler(Value_ChangeEvent, value); }
            remove { RemoveHandler(Value_ChangeEvent, value); }
        }
        #endregion

        #region 设置文本框宽度
        /// <summary>
        /// 设置文本框宽度
        /// </summary>
        public static readonly DependencyProperty Textbox_WidthProperty = DependencyProperty.Register(
             "Textbox_Width", typeof(int), typeof(Textbox_UD_V1), new PropertyMetadata(80, Textbox_Width_Change_P));
        /// <summary>
        /// 设置文本框宽度
        /// </summary>
        public int Textbox_Width
        {
            get { return (int)GetValue(Textbox_WidthProperty); }
            set { SetValue(Textbox_WidthProperty, value); }
        }
        /// <summary>
        /// 文本框宽度变幻时触发
        /// </summary>
        public static void Textbox_Width_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Textbox_UD_V1)d).Textbox_Width_Change();
        }
        public void Textbox_Width_Change()
        {
            VB_W.Width = Textbox_Width;
        }
        #endregion

        #region 设置文本框是否可以直接输入的属性
        /// <summary>
        /// 设置文本框是否可以直接输入的属性
        /// </summary>
        public static readonly DependencyProperty Is_Enter_By_Key_Property = DependencyProperty.Register(
             "Is_Enter_By_Key", typeof(bool), typeof(Textbox_UD_V1), new PropertyMetadata(true, Is_Enter_By_Key_Change_P));
        /// <summary>
        /// 设置文本框是否可以直接输入的属性
        /// </summary>
        public bool Is_Enter_By_Key
        {
            get { return (bool)GetValue(Is_Enter_By_Key_Property); }
            set { SetValue(Is_Enter_By_Key_Property, value); }
        }
        /// <summary>
        /// 直接输入属性变化时触发
        /// </summary>
        public static void Is_Enter_By_Key_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Textbox_UD_V1)d).Is_Enter_By_Key_Change();
        }
        public void Is_Enter_By_Key_Change()
        {
            Text_Value.IsReadOnly = !Is_Enter_By_Key;
        }
        #endregion


        #region 文本框按回车时
        private void Enter_Text_Value(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moving focus to another element makes the text box lose focus, and
                // Lost_Focus_Text_Value then commits the entry; Enter itself commits nothing.
                For_Lost_Focus.Focus();
            }
        }
        #endregion
        #region 文本框焦点消失时
        private void Lost_Focus_Text_Value(object sender, RoutedEventArgs e)
        {
            // Unmatched text can give -1 here, and the event below is raised even when the index
            // did not change.
            Send_Num = Str_Num_Enter(Text_Value.Text);
            RoutedEventArgs newEventArgs = new RoutedEventArgs(Textbox_UD_V1.Value_ChangeEvent, this);
            // Raised after Send_Num and Send_Value are set, so handlers read the new values.
            RaiseEvent(newEventArgs);
        }
        #endregion

        #region 设置值
        /// <summary>
        /// Steps from Show_Num, not from Send_Num, to the next enabled item in the given direction.
        /// Example: Show_Num 1 and flags {T, T, F, T} going up skip index 2 and send 3. Going down
        /// from 0 finds nothing, so no value is sent and no event is raised.
        /// </summary>
        private void Send_Num_Change(bool UOD)
        {
            int a = Show_Num + (UOD ? 1 : -1);
            bool val = false;
            if (UOD)
            {
                for (int aa = a; aa < Str_List.Count; aa++)
                {
                    if (Items_Enable_List[aa])
                    {
                        a = aa;
                        val = true;
                        break;
                    }
                }
            }
            else
            {
                for (int aa = a; aa >= 0; aa--)
                {
                    if (Items_Enable_List[aa])
                    {
                        a = aa;
                        val = true;
                        break;
                    }
                }
            }
            if (!val)
                return;
            Send_Num = a;
            RoutedEventArgs newEventArgs = new RoutedEventArgs(Textbox_UD_V1.Value_ChangeEvent, this);
            RaiseEvent(newEventArgs);
        }
        #endregion

        #region MouseDoubleClick
        /// <summary>
        /// Also called by the border handler with null arguments, so it must not use sender or e.
        /// </summary>
        private void Text_Value_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Text_Value.Focus();
            Text_Value.SelectAll();
        }
        #endregion

        #region UD按钮按下时触发
        /// <summary>
        /// Steps once at once, then a background task repeats the step after a 500 ms hold and then
        /// every 250 ms (five 50 ms checks) until the button is released or pressed again.
        /// </summary>
        private void Button_Set_Value(object sender, MouseButtonEventArgs e)
        {
            if ((string)((Button)sender).Tag == "up")
            {
                UP_OR_DOWN = true;
                Send_Num_Change(UP_OR_DOWN);
            }
            else
            {
                UP_OR_DOWN = false;
                Send_Num_Change(UP_OR_DOWN);
            }
            // The task keeps this press's count; a later press increments Press_Count and ends
            // this task's loop.
            int Press = ++Press_Count;
            Start_Time = true;
            Task.Factory.StartNew(() => {
                Thread.Sleep(500);
                // A release during the first 500 ms means a single click, so no repeat happens.
                if (e.MouseDevice.LeftButton == MouseButtonState.Released)
                {
                    Start_Time = false;
                }
                while (Start_Time && Press == Press_Count)
                {
                    // The wait is split into 50 ms slices so that a release is seen within about
                    // 50 ms, not after the full 250 ms.
                    for (int a = 0; a < 5; a++)
                    {
                        if (e.MouseDevice.LeftButton == MouseButtonState.Released)
                        {
                            Start_Time = false;
                        }
                        Thread.Sleep(50);
                        if (!Start_Time)
                        {
                            break;
                        }
                    }
                    if (Start_Time && Press == Press_Count)
                    {
                        if (UP_OR_DOWN)
                        {
                            // Send_Num_Change sets dependency properties and raises a routed
                            // event, which must run on the UI thread that owns the control; Invoke
                            // also blocks the task until the step is done.
                            this.Dispatcher.Invoke(new Action(() => {
                                Send_Num_Change(UP_OR_DOWN);
                            }));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() => {
                                Send_Num_Change(UP_OR_DOWN);
                            }));
                        }
                    }
                }
            });
        }
        private void Value_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release over the control clears the flag, and the repeat loop sees it at its next
            // check.
            Start_Time = false;
        }
        #endregion

        #region 双击设置部分
        /// <summary>
        /// Detects double clicks by hand: e.Handled keeps the text box from getting this release.
        /// The first click focuses the box with the caret at the end of the text, and a second
        /// click within 500 ms selects all of it.
        /// </summary>
        private void Back_Border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (Double_Click_Mask)
            {
                Double_Click_Mask = false;
                Text_Value_MouseDoubleClick(null, null);
            }
            else
            {
                Double_Click_Mask = true;
                Text_Value.Focus();
                Text_Value.CaretIndex = Text_Value.Text.Length;
                // The mask is cleared on a pool thread after 500 ms; a click after that counts as
                // a new first click.
                Task.Factory.StartNew(()=> {
                    Thread.Sleep(500);
                    Double_Click_Mask = false;
                });
            }
        }
        #endregion


    }
}
