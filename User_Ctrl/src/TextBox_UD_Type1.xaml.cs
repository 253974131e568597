/*
 * Provides a WPF spin box for picking one string from a list, keeping the Text string and the Num
 * index in step through the two Str_Num_Enter overloads, which every input path goes through. The
 * list comes from ItemsSource or is generated from Time_type, and is copied into Str_List, which
 * is rebuilt when the source is replaced or, if observable, modified. Typed text is matched
 * exactly, or by nearest number when a Unit is set. The buttons step the index and repeat while
 * held, and the wheel steps by notches. Bad input falls back to the last accepted value, and each
 * Num change raises Value_Change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace User_Ctrl
{
    /// <summary>
    /// TextBox_UD_Type1.xaml 的互動邏輯
    /// </summary>
    public partial class TextBox_UD_Type1 : UserControl
    {
        //要顯示的的清單
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>), typeof(TextBox_UD_Type1), new PropertyMetadata(ItemsSource_Chenge));
        //目前選取的字串
        public static readonly DependencyProperty Text_Property = DependencyProperty.Register("Text", typeof(string), typeof(TextBox_UD_Type1), new PropertyMetadata(Text_Change_P));
        //寬度
        public static readonly DependencyProperty Textbox_Width_Property = DependencyProperty.Register("Textbox_Width", typeof(int), typeof(TextBox_UD_Type1), new PropertyMetadata(20, Textbox_Width_Change_P));
        //目前選取的數字列號
        public static readonly DependencyProperty Num_Property = DependencyProperty.Register("Num", typeof(int), typeof(TextBox_UD_Type1), new PropertyMetadata(-1, Num_Change_P));
        /// <summary>
        /// Handlers attach to a bubbling routed event that Num_Change raises after every Num
        /// change, so a step pulled back from outside the list can raise it more than once.
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            add { AddHandler(Value_Change_Event, value); }
            remove { RemoveHandler(Value_Change_Event, value); }
        }
        //手動上傳的事件
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(TextBox_UD_Type1));
        //傳遞單位
        public static readonly DependencyProperty Unit_Property = DependencyProperty.Register("Unit", typeof(string), typeof(TextBox_UD_Type1), new PropertyMetadata(Unit_Change_P));
        /// <summary>
        /// Cached copy of Unit, refreshed only by Unit_Change; while it is empty, typed text must
        /// equal a list entry exactly.
        /// </summary>
        private string Unit_P = "";
        public TextBox_UD_Type1()
        {
            InitializeComponent();
        }
        //按enter或tab來完成輸入框的完成
        private void Enter_Text_Value(object sender, KeyEventArgs e)
        {
            // Only Enter is checked; moving focus to the For_Lost_Focus element makes the text box
            // lose focus, and the lost-focus handling below turns the typed text into a selection.
            if (e.Key == Key.Enter)
            {
                For_Lost_Focus.Focus();
            }
        }
        //強制清除字串非數字轉換成數字字串
        private void Lost_Focus_Text_Value(object sender, RoutedEventArgs e)
        {
            // Without a unit the raw text is passed on, so anything not in the list makes
            // Str_Num_Enter revert to the last accepted string.
            if (Unit_P == "")
            {
                Str_Num_Enter(Text_Value.Text);
            }
            else
            {
                // Example: Unit "mm", list "10mm","20mm","30mm", typed "24mm" gives 24, distances
                // 14, 4 and 6, so "20mm" is chosen.
                string new_str = Text_Value.Text.Replace(Unit_P, "");
                double val;
                if (double.TryParse(new_str, out val))
                {
                    double min = 0;
                    string final_val = "";
                    bool is_first = true;
                    for (int o = 0; o < Str_List.Count(); o++)
                    {
                        double val2;
                        if (double.TryParse(Str_List[o].Replace(Unit_P, ""), out val2))
                        {
                            // The first entry that parses seeds min, so comparisons start from a
                            // real distance; entries that do not parse are skipped, and the strict
                            // < keeps the earlier entry on a tie.
                            if (is_first)
                            {
                                min = Math.Abs(val - val2);
                                final_val = Str_List[o];
                                is_first = false;
                            }
                            if (Math.Abs(val - val2) < min)
                            {
                                min = Math.Abs(val - val2);
                                final_val = Str_List[o];
                            }
                        }
                    }
                    // If no entry parses, final_val is still "" and Str_Num_Enter falls back to
                    // Old_Str unless the list contains "".
                    Str_Num_Enter(final_val);
                }
                else Str_Num_Enter(Text_Value.Text);
            }
        }
        //儲存舊的輸入值做逆查尋與保存上個輸入的字串
        private string Old_Str = "";
        /// <summary>
        /// Last accepted string and index; the Str_Num_Enter overloads return to these when given a
        /// value outside the list.
        /// </summary>
        private int Old_Num = 0;
        //當數值所有變動函數
        private void Str_Num_Enter(string Str)
        {
            // Setting Text below re-enters through Text_Change_P, but dependency property
            // callbacks fire only on a real change, so the nested call settles; with duplicate
            // entries Num takes the first matching index.
            if (Str_List.Contains(Str))
            {
                Text_Value.Text = Str;
                Text = Str;
                Old_Str = Str;

                for (int z = 0; z < Str_List.Count(); z++)
                {
                    if (Str_List[z] == Str)
                    {
                        Num = z;
                        break;
                    }
                }
            }
            else if (Old_Str != Str)
            {
                // This recursion ends after one level, because the inner call has Str equal to
                // Old_Str; if Old_Str is also missing from the list nothing changes.
                Str_Num_Enter(Old_Str);
            }
        }
        //當數值所有變動函數
        private void Str_Num_Enter(int Num)
        {
            // Steps do not wrap: with 24 entries at index 23, Num + 1 gives 24, which fails this
            // check and falls back to Old_Num 23.
            if (Num >= 0 && Num < Str_List.Count())
            {
                Old_Num = Num;
                this.Num = Num;
                Text = Str_List[Num];
                Text_Value.Text = Str_List[Num];
            }
            else if (Old_Num != Num)
            {
                Str_Num_Enter(Old_Num);
            }
        }
        //要顯示的於陣列判斷
        private List<string> Str_List = new List<string>();
        //儲存設定的要顯示的的清單
        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        //於內容改變時
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Str_List is a snapshot of the source, and a null source gives an empty list.
            var result = d as TextBox_UD_Type1;
            result.Str_List.Clear();
            result.Str_List = ((IEnumerable<string>)result.GetValue(ItemsSourceProperty))?.ToList() ?? new List<string>();
            // The previous selection is kept when the new list still has it; otherwise only an
            // entry equal to "" can be selected, else nothing changes.
            if (result.Str_List.Contains(result.Old_Str))
            {
                result.Str_Num_Enter(result.Old_Str);
            }
            else
            {
                result.Str_Num_Enter("");
            }
            result?.OnItemsSourceChanged((IEnumerable<string>)e.OldValue, (IEnumerable<string>)e.NewValue);
        }
        /// <summary>
        /// ItemsSource 屬性發生變更時呼叫的回呼。
        /// </summary>
        /// <param name="oldValue">舊集合。</param>
        /// <param name="newValue">新集合。</param>
        private void OnItemsSourceChanged(IEnumerable<string> oldValue, IEnumerable<string> newValue)
        {
            // Detaching from the replaced collection stops it from rebuilding Str_List after it is
            // no longer the source.
            var observableOldValue = oldValue as INotifyCollectionChanged;
            if (observableOldValue != null)
            {
                observableOldValue.CollectionChanged -= NewValueINotifyCollectionChanged_CollectionChanged;
            }

            var observableNewValue = newValue as INotifyCollectionChanged;
            if (observableNewValue != null)
            {
                // ListView 的行為，每次清單有所變更時，重設來源。
                observableNewValue.CollectionChanged += NewValueINotifyCollectionChanged_CollectionChanged;
            }
        }
        /// <summary>
        /// ItemsSource 變更或 ItemsSource 集合被修改時呼叫的回呼。
        /// </summary>
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilds the snapshot after an in-place change and reselects Old_Str; if that string
            // was removed the selection stays unchanged.
            Str_List.Clear();
            Str_List = ((IEnumerable<string>)this.GetValue(ItemsSourceProperty)).ToList();
            Str_Num_Enter(Old_Str);
        }
        //儲存目前選取的字串
        public string Text
        {
            get { return (string)GetValue(Text_Property); }
            set { SetValue(Text_Property, value); }
        }
        public static void Text_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Type1)d).Text_Change();
        }
        public void Text_Change()
        {
            // A Text set from outside is validated the same way as typed text, so a string not in
            // the list is replaced by Old_Str.
            Str_Num_Enter(Text);
        }
        //儲存目前選取寬度
        public int Textbox_Width
        {
            get { return (int)GetValue(Textbox_Width_Property); }
            set { SetValue(Textbox_Width_Property, value); }
        }
        public static void Textbox_Width_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Type1)d).Textbox_Width_Change();
        }
        public void Textbox_Width_Change()
        {
            Text_Value.Width = Textbox_Width;
        }
        //儲存目前選取的數字列號
        public int Num
        {
            get { return (int)GetValue(Num_Property); }
            set { SetValue(Num_Property, value); }
        }
        public static void Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Type1)d).Num_Change();
        }
        public void Num_Change()
        {
            // Str_Num_Enter runs before the event, so an out-of-range Num has already been pulled
            // back to Old_Num when handlers run.
            Str_Num_Enter(Num);
            RoutedEventArgs ne = new RoutedEventArgs(Value_Change_Event, this);//選擇事件與參數
            RaiseEvent(ne);
        }
        //儲存單位
        public string Unit
        {
            get { return (string)GetValue(Unit_Property); }
            set { SetValue(Unit_Property, value); }
        }
        public static void Unit_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Type1)d).Unit_Change();
        }
        public void Unit_Change()
        {
            Unit_P = Unit;
        }
        //是否為按下上下
        private bool UP_OR_DOWN = true;
        //是否開始快轉
        private bool Start_Time = false;
        /// <summary>
        /// Counts button presses; volatile because the repeat task reads it from a pool thread
        /// while the UI thread increments it.
        /// </summary>
        private volatile int Press_Count = 0;
        //按下上下選數字事件
        private void Button_Set_Value(object sender, MouseButtonEventArgs e)
        {
            // Any Tag other than "up" counts as down.
            if ((string)((Button)sender).Tag == "up")
            {
                UP_OR_DOWN = true;
                Str_Num_Enter(Num + 1);
            }
            else
            {
                UP_OR_DOWN = false;
                Str_Num_Enter(Num - 1);
            }
            // Each press takes a new number, so the repeat loop of an earlier press stops once
            // Press no longer matches Press_Count.
            int Press = ++Press_Count;
            Start_Time = true;
            Task.Factory.StartNew(() => {
                // Repeat starts after 500 ms and then steps every 250 ms (five 50 ms waits),
                // checking Start_Time each 50 ms so release stops it quickly.
                System.Threading.Thread.Sleep(500);
                while (Start_Time && Press == Press_Count)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        System.Threading.Thread.Sleep(50);
                        if (!Start_Time) { break; }
                    }
                    if (Start_Time && Press == Press_Count)
                    {
                        if (UP_OR_DOWN)
                        {
                            // Dispatcher.Invoke runs the step on the UI thread, which owns the
                            // dependency properties and the text box.
                            Dispatcher.Invoke(() =>
                            {
                                Str_Num_Enter(Num + 1);
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Str_Num_Enter(Num - 1);
                            });
                        }
                    }
                }
            });
        }
        //放開滑鼠左鍵按下事件
        private void Value_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the flag ends the repeat loop of the current press.
            Start_Time = false;
        }

        //滑鼠戳輪滾動事情
        private void Text_Value_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A standard wheel notch is 120, so each notch moves one entry; integer division turns
            // a Delta of -240 into -2 and a partial Delta below 120 into 0.
            Num += e.Delta/120;
        }
        /// <summary>
        /// None is -1 and the default, meaning no list is generated.
        /// </summary>
        public enum time_type { H, M, S, Mon, D28, D29, D30, D31, clock, None = -1 };
        public static readonly DependencyProperty time_type_Property = DependencyProperty.Register("Time_type", typeof(time_type), typeof(TextBox_UD_Type1), new PropertyMetadata(time_type.None, Time_type_change));
        //儲存時間類型
        public time_type Time_type
        {
            get { return (time_type)GetValue(time_type_Property); }
            set { SetValue(time_type_Property, value); }
        }
        public static void Time_type_change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Type1)d).Time_type_chan();
        }
        public void Time_type_chan()
        {
            // With None the current ItemsSource is left as it is.
            if (Time_type == time_type.None) return;
            bool is0 = false;
            int num = 0;
            ObservableCollection<string> Str = new ObservableCollection<string>();
            switch (Time_type)
            {
                case time_type.H:
                    num = 24;is0 = true;
                    break;
                case time_type.M:
                    num = 60; is0 = true;
                    break;
                case time_type.S:
                    num = 60; is0 = true;
                    break;
                case time_type.Mon:
                    num = 12;
                    break;
                case time_type.D28:
                    num = 28;
                    break;
                case time_type.D29:
                    num = 29;
                    break;
                case time_type.D30:
                    num = 30;
                    break;
                case time_type.D31:
                    num = 31;
                    break;
                case time_type.clock:
                    num = 300;
                    break;
            }

            // Hours, minutes and seconds count from zero (H gives "0" to "23"); the other types
            // count from one (Mon gives "1" to "12", clock "1" to "300").
            for (int a = 0; a < num; a++)
            {
                if (is0)
                {
                    Str.Add(a.ToString());
                }
                else
                {
                    Str.Add((a+1).ToString());
                }
            }
            // Assigning ItemsSource runs ItemsSource_Chenge, which copies the list and watches the
            // new collection; Str_Num_Enter(0) then selects the first entry.
            ItemsSource = Str;
            Str_Num_Enter(0);
        }
    }
}
