/*
 * Up/down spinner over a list of strings. The displayed Text and the index Num are kept pointing
 * at the same entry of Str_List, a copy of ItemsSource. Every way in (typed text, the buttons,
 * setting Text or Num, or a change to the list) goes through the two Str_Num_Enter overloads.
 * These accept a value only if it is in the list and otherwise fall back to the last accepted
 * Old_Str or Old_Num. Holding a button repeats the step on a background task until mouse-up, and
 * Value_Change is raised when Num changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Threading;
namespace User_Ctrl
{
    /// <summary>
    /// TextBox_UD.xaml 的交互逻辑
    /// </summary>
    public partial class TextBox_UD : UserControl
    {
        /// <summary>
        /// Snapshot of ItemsSource, rebuilt when the property or its collection changes; all
        /// lookups run against it.
        /// </summary>
        private List<string> Str_List = new List<string>();

        /// <summary>
        /// Last accepted string and index; the fallbacks return to these when input is not in the
        /// list.
        /// </summary>
        private string Old_Str = "";
        private int Old_Num = 0;
        /// <summary>
        /// Looks up by text. A match sets the box, Text, Old_Str and Num to the first index holding
        /// that string, so duplicates resolve to the earliest. A miss re-enters with Old_Str: with
        /// list {"a","b"}, Old_Str "b" and typed "x", "b" is restored. If Old_Str is missing too,
        /// the second call sees Old_Str equal to its argument and stops. Setting Text and Num
        /// re-enters through their callbacks, which WPF runs only on a real change, so the chain
        /// ends.
        /// </summary>
        void Str_Num_Enter(string Str)
        {
            if (Str_List.Contains(Str))
            {
                Text_Value.Text = Str;
                Text = Str;
                Old_Str = Str;
                for (int i = 0; i < Str_List.Count(); i++)
                {
                    if (Str_List[i] == Str)
                    {
                        Num = i;
                        break;

                    }
                }
            }
            else
            {
                if (Old_Str != Str)
                {
                    Str_Num_Enter(Old_Str);
                }
            }

        }
        /// <summary>
        /// Looks up by index. In range, it stores Old_Num and sets Num, Text and the box; the
        /// change to Text runs the string overload, which updates Old_Str. Out of range, it falls
        /// back to Old_Num. For example, with three items at index 2, pressing up gives 3, which
        /// snaps back to 2, so stepping stops at both ends.
        /// </summary>
        void Str_Num_Enter(int Num)
        {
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
        #region SourceItems
        /// <summary>
        /// 数据源
        /// </summary>
        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(IEnumerable<string>),
                typeof(TextBox_UD),
                new PropertyMetadata(new PropertyChangedCallback(ItemsSource_Chenge)));

        /// <summary>
        /// 每次数组改变都会触发事件，改变数组,将数组保存在List中，依据List看看是否包含于Str_List里，
        /// 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds Str_List from the new value and re-applies Old_Str, so the shown entry
            // survives a list swap while it is still present. Otherwise an empty entry goes
            // through the string lookup and its fallback. Subscribing to the new collection comes
            // last.
            TextBox_UD temp_TextBox_UD = d as TextBox_UD;
            temp_TextBox_UD.Str_List.Clear();
            // A null ItemsSource is treated as an empty list.
            temp_TextBox_UD.Str_List = (((IEnumerable<string>)temp_TextBox_UD.GetValue(ItemsSourceProperty)) ?? Enumerable.Empty<string>()).ToList();
            if (temp_TextBox_UD.Str_List.Contains(temp_TextBox_UD.Old_Str))
            {
                temp_TextBox_UD.Str_Num_Enter(temp_TextBox_UD.Old_Str);
            }
            else
            {
                temp_TextBox_UD.Str_Num_Enter("");
            }
            if (temp_TextBox_UD != null)
                temp_TextBox_UD.OnItemsSourceChanged((IEnumerable<string>)e.OldValue, (IEnumerable<string>)e.NewValue);
        }

        /// <summary>
        /// Moves the CollectionChanged handler from the old collection to the new one, so edits to
        /// a bound observable collection refresh Str_List.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable<string> oldValue, IEnumerable<string> newValue)
        {
            INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
            if (null != oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= new
                NotifyCollectionChangedEventHandler(NewValueINotifyCollectionChanged_CollectionChanged);
            }
            INotifyCollectionChanged newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (null != newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged +=
                 new NotifyCollectionChangedEventHandler(NewValueINotifyCollectionChanged_CollectionChanged);
            }
        }
        /// <summary>
        /// On any collection edit, takes a new snapshot and re-applies Old_Str, and Num follows the
        /// entry if it moved. For example, inserting at the front shifts "b" from index 1 to 2, and
        /// the change in Num raises Value_Change.
        /// </summary>
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Str_List.Clear();
            Str_List = ((IEnumerable<string>)this.GetValue(ItemsSourceProperty)).ToList();
            Str_Num_Enter(Old_Str);
        }
        #endregion
        /// <summary>
        /// 重写前端界面的显示
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(Text_Property); }
            set { SetValue(Text_Property, value); }
        }
        public static readonly DependencyProperty Text_Property =
            DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(TextBox_UD),
                new PropertyMetadata(new PropertyChangedCallback(Text_Change_P)));
        /// <summary>
        /// Setting Text from outside validates it, and a string not in the list is replaced by
        /// Old_Str.
        /// </summary>
        public static void Text_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBox_UD).Text_Change();
        }
        public void Text_Change()
        {
            Str_Num_Enter(Text);

        }
        /// <summary>
        /// 重写宽度
        /// </summary>
        public int Textbox_Width
        {
            get { return (int)GetValue(Textbox_Width_Property); }
            set { SetValue(Textbox_Width_Property, value); }
        }
        /// <summary>
        /// The default 80 is not pushed to Text_Value by this code, because the callback only runs
        /// when the value changes from the default.
        /// </summary>
        public static readonly DependencyProperty Textbox_Width_Property =
            DependencyProperty.Register(
                "Textbox_Width",
                typeof(int),
                typeof(TextBox_UD),
                new PropertyMetadata(80, new PropertyChangedCallback(Textbox_Width_Change_P)));
        public static void Textbox_Width_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBox_UD).Textbox_Width_Change();
        }
        public void Textbox_Width_Change()
        {
            Text_Value.Width = Textbox_Width;
        }

        /// <summary>
        /// 是否允许键盘输入
        /// </summary>
        public bool Is_Enter_By_Key
        {
            get { return (bool)GetValue(Is_Enter_By_Key_Property); }
            set { SetValue(Is_Enter_By_Key_Property, value); }
        }
        /// <summary>
        /// The same holds for the default false: IsReadOnly is only updated once the property is
        /// actually set.
        /// </summary>
        public static readonly DependencyProperty Is_Enter_By_Key_Property =
            DependencyProperty.Register(
                "Is_Enter_By_Key",
                typeof(bool),
                typeof(TextBox_UD),
                new PropertyMetadata(false, new PropertyChangedCallback(Is_Enter_By_Key_Change_P)));
        public static void Is_Enter_By_Key_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBox_UD).Is_Enter_By_Key_Change();
        }
        public void Is_Enter_By_Key_Change()
        {
            Text_Value.IsReadOnly = !Is_Enter_By_Key;

        }

        /// <summary>
        /// Num
        /// </summary>

        #region 数字属性第几项
        public int Num
        {
            get { return (int)GetValue(Num_Property); }
            set { SetValue(Num_Property, value); }
        }
        /// <summary>
        /// The default −1 matches no entry until a valid index or text arrives.
        /// </summary>
        public static readonly DependencyProperty Num_Property =
            DependencyProperty.Register(
                "Num",
                typeof(int),
                typeof(TextBox_UD),
                new PropertyMetadata(-1, new PropertyChangedCallback(Num_Change_P)));
        public static void Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBox_UD).Num_Change();
        }

        /// <summary>
        /// Validates first, then raises Value_Change. An out-of-range assignment is corrected
        /// inside Str_Num_Enter, which changes Num again and raises the event from that nested call
        /// too, so handlers can see two events for one assignment.
        /// </summary>
        public void Num_Change()
        {
            Str_Num_Enter(Num);
            RoutedEventArgs Args = new RoutedEventArgs(Value_Change_Event, this);
            this.RaiseEvent(Args);

        }
        #endregion

        /// <summary>
        /// 通过前端调用注册事件
        /// </summary>
        #region 通过前端调用注册事件
        public event RoutedEventHandler Value_Change
        {
            add { this.AddHandler(Value_Change_Event, value); }
            remove { this.RemoveHandler(Value_Change_Event, value); }
        }

        /// <summary>
        /// Carries plain RoutedEventArgs, so handlers read Num or Text from the source control.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event
         = EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(TextBox_UD));
        #endregion

        /// <summary>
        /// Auto-repeat state: the step direction, whether the button is still held, and a press
        /// counter. Each repeat task compares the counter with its own press number, so only the
        /// newest press keeps repeating.
        /// </summary>
        private bool UP_OR_DOWN = true;
        private bool Start_Time = false;
        private volatile int Press_Count = 0;
        public TextBox_UD()
        {
            InitializeComponent();

          
        }
        /// <summary>
        /// Return commits the typed text and moves focus to For_Lost_Focus, which takes focus away
        /// from the box.
        /// </summary>
        private void Enter_Text_Value(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Str_Num_Enter(Text_Value.Text);
                For_Lost_Focus.Focus();
            }
        }

        /// <summary>
        /// Leaving the box also commits, so invalid text reverts to Old_Str.
        /// </summary>
        private void Lost_Focus_Text_Value(object sender, RoutedEventArgs e)
        {
            Str_Num_Enter(Text_Value.Text);
        }
        /// <summary>
        /// 双击选择全部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_Value_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Text_Value.SelectAll();
        }
        /// <summary>
        /// A button tagged "up" steps forward and any other tag steps back, once on press. A
        /// background task then waits 500 ms and steps again about every 250 ms (five 50 ms sleeps)
        /// while the button is held and no newer press has started.
        /// </summary>
        private void Button_Set_Value(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if ((string)(sender as Button).Tag == "up")
            {
                UP_OR_DOWN = true;
                Str_Num_Enter(Num + 1);
            }
            else
            {
                UP_OR_DOWN = false;
                Str_Num_Enter(Num - 1);
            }
            int Press = ++Press_Count;
            Start_Time = true;
            Task.Factory.StartNew(
              () =>
              {
                  Thread.Sleep(500);
                  while (Start_Time && Press == Press_Count)
                  {
                      for (int i = 0; i < 5; i++)
                      {
                          // Checking after each short sleep lets mouse-up stop the loop within
                          // about 50 ms.
                          Thread.Sleep(50);

                          if (Start_Time == false)
                          {
                              break;
                          }
                      }

                      if (Start_Time && Press == Press_Count)
                      {
                          if (UP_OR_DOWN)
                          {
                              // Num is a dependency property owned by the UI thread, so each step
                              // is marshalled there with Dispatcher.Invoke.
                              Dispatcher.Invoke(new Action(
                                  () =>
                                  {
                                      Str_Num_Enter(Num + 1);
                                  }
                                  ));
                          }
                          else
                          {
                              Dispatcher.Invoke(new Action(
                                () =>
                                {
                                    Str_Num_Enter(Num - 1);
                                }
                                ));
                          }


                      }
                  }
              }
              );
        }
        /// <summary>
        /// Mouse-up clears Start_Time, which ends the repeat loop of the running task.
        /// </summary>
        private void Value_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Start_Time = false;
        }
    }
}
