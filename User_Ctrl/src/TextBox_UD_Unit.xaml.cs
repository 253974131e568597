/*
 * Provides a WPF spin box over a list of strings, with a unit suffix, that keeps the Text string
 * and the Num index together through the two Str_Num_Enter overloads. ItemsSource is copied into
 * Str_List, which is rebuilt on replacement and, for observable sources, on each collection
 * change. Typed text is committed on losing focus, by exact match or, with a Unit, by nearest
 * number; the up/down buttons step and auto-repeat through a background task marshalled to the UI
 * thread. Keyboard entry can be switched off with Is_Enter_By_Key, and invalid input reverts to
 * the last accepted value.
 */
using System;
using System.Collections.Generic;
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
    /// TextBox_UD_Unit.xaml 的互動邏輯
    /// </summary>
    public partial class TextBox_UD_Unit : UserControl
    {
        //要顯示的的清單
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>), typeof(TextBox_UD_Unit), new PropertyMetadata(ItemsSource_Chenge));
        //目前選取的字串
        public static readonly DependencyProperty Text_Property = DependencyProperty.Register("Text", typeof(string), typeof(TextBox_UD_Unit), new PropertyMetadata(Text_Change_P));
        //寬度
        public static readonly DependencyProperty Textbox_Width_Property = DependencyProperty.Register("Textbox_Width", typeof(int), typeof(TextBox_UD_Unit), new PropertyMetadata(20, Textbox_Width_Change_P));
        //是否允許鍵盤輸入
        public static readonly DependencyProperty Is_Enter_By_Key_Property = DependencyProperty.Register("Is_Enter_By_Key", typeof(bool), typeof(TextBox_UD_Unit), new PropertyMetadata(false, Is_Enter_By_Key_Change_P));
        //目前選取的數字列號
        public static readonly DependencyProperty Num_Property = DependencyProperty.Register("Num", typeof(int), typeof(TextBox_UD_Unit), new PropertyMetadata(-1, Num_Change_P));
        /// <summary>
        /// Bubbling routed event raised from Num_Change on every Num change, including the nested
        /// change made when an out-of-range index is pulled back.
        /// </summary>
        public event RoutedEventHandler Value_Change
        {
            add { AddHandler(Value_Change_Event, value); }
            remove { RemoveHandler(Value_Change_Event, value); }
        }
        //手動上傳的事件
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(TextBox_UD_Unit));
        //傳遞單位
        public static readonly DependencyProperty Unit_Property = DependencyProperty.Register("Unit", typeof(string), typeof(TextBox_UD_Unit), new PropertyMetadata(Unit_Change_P));
        /// <summary>
        /// Local copy of Unit set by Unit_Change; an empty value switches nearest-number matching
        /// off.
        /// </summary>
        private string Unit_P = "";
        public TextBox_UD_Unit()
        {
            InitializeComponent();
        }
        //按enter或tab來完成輸入框的完成
        private void Enter_Text_Value(object sender, KeyEventArgs e)
        {
            // Enter sends focus to the For_Lost_Focus element, so the text box loses focus and the
            // typed text is committed by the lost-focus handling.
            if (e.Key == Key.Enter) {
                For_Lost_Focus.Focus();
            }
        }
        //強制清除字串非數字轉換成數字字串
        private void Lost_Focus_Text_Value(object sender, RoutedEventArgs e)
        {
            // With no unit, typed text must equal an entry exactly, or Str_Num_Enter restores the
            // previous string.
            if(Unit_P == "")
            {
                Str_Num_Enter(Text_Value.Text);
            }
            else
            {
                // The unit is removed from both the typed text and each entry before parsing, e.g.
                // "7.5kg" against "5kg","10kg" gives distances 2.5 and 2.5, and the tie keeps
                // "5kg".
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
                            // The first parsable entry sets the starting distance; later entries
                            // replace it only when strictly closer.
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
                    // When no entry parses, "" is passed and the previous string is restored
                    // unless "" is itself in the list.
                    Str_Num_Enter(final_val);
                }
                else Str_Num_Enter(Text_Value.Text);
            }
        }
        //儲存舊的輸入值做逆查尋與保存上個輸入的字串
        private string Old_Str="";
        /// <summary>
        /// Last accepted string and index, used as fallbacks for out-of-list input.
        /// </summary>
        private int Old_Num = 0;
        //當數值所有變動函數
        private void Str_Num_Enter(string Str)
        {
            // Setting Text triggers Text_Change_P, but the nested call sees no further property
            // change and stops; Num gets the first index holding Str.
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
            else if(Old_Str != Str)
            {
                // Only one level of recursion occurs, since the inner call compares Old_Str with
                // itself.
                Str_Num_Enter(Old_Str);
            }
        }
        //當數值所有變動函數
        private void Str_Num_Enter(int Num)
        {
            // Indices outside the list are not wrapped: at index 0, Num - 1 gives -1 and falls
            // back to Old_Num.
            if(Num >= 0 && Num < Str_List.Count())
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
            // A null ItemsSource becomes an empty list.
            var result = d as TextBox_UD_Unit;
            result.Str_List.Clear();
            result.Str_List = ((IEnumerable<string>)result.GetValue(ItemsSourceProperty) ?? Enumerable.Empty<string>()).ToList();
            // Keeps the old selection when the new list contains it; otherwise nothing changes
            // unless the list has an empty entry.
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
            // Moves the CollectionChanged subscription from the replaced collection to the new
            // one, so only the current source rebuilds Str_List.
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
            // Copies the modified collection again and tries to keep Old_Str selected; a removed
            // string leaves the selection as it was.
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
            ((TextBox_UD_Unit)d).Text_Change();
        }
        public void Text_Change()
        {
                // A Text value not found in the list reverts to Old_Str.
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
            ((TextBox_UD_Unit)d).Textbox_Width_Change();
        }
        public void Textbox_Width_Change()
        {
            Text_Value.Width = Textbox_Width;
        }
        //儲存目前選取是否允許可以鍵盤輸入
        public bool Is_Enter_By_Key
        {
            get { return (bool)GetValue(Is_Enter_By_Key_Property); }
            set { SetValue(Is_Enter_By_Key_Property, value); }
        }
        public static void Is_Enter_By_Key_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Unit)d).Is_Enter_By_Key_Change();
        }
        public void Is_Enter_By_Key_Change()
        {
            // Read-only when keyboard entry is off, so the value changes only through the buttons
            // or bound properties.
            Text_Value.IsReadOnly = !Is_Enter_By_Key;
        }
        //儲存目前選取的數字列號
        public int Num
        {
            get { return (int)GetValue(Num_Property); }
            set { SetValue(Num_Property, value); }
        }
        public static void Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox_UD_Unit)d).Num_Change();
        }
        public void Num_Change()
        {
            // The index is validated first, so event handlers see Num after any pull-back.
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
            ((TextBox_UD_Unit)d).Unit_Change();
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
        /// volatile because the UI thread increments it while the repeat task reads it on another
        /// thread.
        /// </summary>
        private volatile int Press_Count = 0;
        //按下上下選數字事件
        private void Button_Set_Value(object sender, MouseButtonEventArgs e)
        {
            // Any Tag besides "up" steps down.
            if ((string)((Button)sender).Tag == "up")
            {
                UP_OR_DOWN = true;
                Str_Num_Enter(Num+1);
            }
            else
            {
                UP_OR_DOWN = false;
                Str_Num_Enter(Num - 1);
            }
            // The press number lets an older repeat loop stop as soon as a newer press begins.
            int Press = ++Press_Count;
            Start_Time = true;
            Task.Factory.StartNew(()=>{
                // After a 500 ms hold, one step every 250 ms, checking release every 50 ms.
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
                            // Steps are run through Dispatcher.Invoke because Num and the text box
                            // belong to the UI thread.
                            Dispatcher.Invoke(() =>
                            {
                                Str_Num_Enter(Num+1);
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
            // Stops the current repeat loop.
            Start_Time = false;
        }

        //滑鼠雙擊選擇全部
        private void Text_Value_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Selects the whole text on double-click, so the next typing replaces the value.
            Text_Value.SelectAll();
        }
    }
}
