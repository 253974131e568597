/*
 * A drop-down made of a button that toggles a popup holding a list box, filled from string
 * ItemsSource. Each string is wrapped in a ListBoxItem, and a parallel flag list decides which
 * items are visible, fed from Items_Enable. Show_Num sets the button text and the selection.
 * Picking a different item writes its index to Send_Num and raises Value_Change, leaving the host
 * to update Show_Num. Observable sources for both ItemsSource and Items_Enable are watched, and
 * the items are rebuilt or the flags reapplied when they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// Combobox_V1.xaml 的交互逻辑
    /// </summary>
    public partial class Combobox_V1 : UserControl
    {
        /// <summary>
        /// Snapshot of ItemsSource. Its indices match box.Items and Show_Num.
        /// </summary>
        List<string> Str_List = new List<string>();
        /// <summary>
        /// One visibility flag per item, reset to all true whenever the items are rebuilt.
        /// </summary>
        List<bool> Items_Enable_List = new List<bool>();

        public string Old_Str;
        public ListBoxItem ListBoxItem;
        public Combobox_V1()
        {
            InitializeComponent();
            this.DataContextChanged += DataContextChange;
        }
        private void DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #region 属性

        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
          DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>), typeof(Combobox_V1),
          new PropertyMetadata(ItemsSource_Chenge));
        /// <summary>
        /// Clears both lists, then rebuilds the wrappers with every flag true. On a null value it
        /// only updates the subscriptions and returns. The items are rebuilt before Items_Enable is
        /// read, so flags must arrive after the items.
        /// </summary>
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = d as Combobox_V1;
            g.Str_List.Clear();
            List<ListBoxItem> str_list = new List<ListBoxItem>();
            g.Items_Enable_List.Clear();
            if (g.GetValue(ItemsSourceProperty) == null)
            {
                g.OnItemsSourceChanged((IEnumerable<string>)e.OldValue, (IEnumerable<string>)e.NewValue);
                return;
            }
            g.Str_List = ((IEnumerable<string>)g.GetValue(ItemsSourceProperty)).ToList();
            for (int i = 0; i < g.Str_List.Count; i++)
            {
                g.Items_Enable_List.Add(true);
                str_list.Add(new ListBoxItem() { Content = g.Str_List[i] });
            }
            // The list box holds ListBoxItem wrappers, not the strings. This is why
            // Refre_Items_Enable can cast box.Items to ListBoxItem.
            g.box.ItemsSource = str_list;
            g.box.UpdateLayout();

            // Reapplies Show_Num to the new items, because the selection and button text are not
            // kept across rebuilds.
            g.Show_Num_Change();
            g?.OnItemsSourceChanged((IEnumerable<string>)e.OldValue, (IEnumerable<string>)e.NewValue);
        }
        /// <summary>
        /// Moves the CollectionChanged handler from the old source to the new one when each is
        /// observable.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable<string> oldValue, IEnumerable<string> newValue)
        {
            var oldValueINotifyCollectionChanged = oldValue as System.Collections.Specialized.INotifyCollectionChanged;

            if (null != oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(NewValueINotifyCollectionChanged_CollectionChanged);
            }
            var newValueINotifyCollectionChanged = newValue as System.Collections.Specialized.INotifyCollectionChanged;
            if (null != newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(NewValueINotifyCollectionChanged_CollectionChanged);
            }
        }
        /// <summary>
        /// Rebuilds as ItemsSource_Chenge does, but clears the button text when Show_Num is out of
        /// range, where Show_Num_Change would keep the old text. The new items come back with all
        /// flags true.
        /// </summary>
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Str_List.Clear();
            List<ListBoxItem> str_list = new List<ListBoxItem>();
            Items_Enable_List.Clear();
            Str_List = ((IEnumerable<string>)this.GetValue(ItemsSourceProperty)).ToList();
            for (int i = 0; i < Str_List.Count; i++)
            {
                Items_Enable_List.Add(true);
                str_list.Add(new ListBoxItem() { Content = Str_List[i] });
            }
            box.ItemsSource = str_list;
            box.UpdateLayout();
            box.SelectedIndex = Show_Num;
            if (Str_List.Count == 0 || Show_Num < 0 || Show_Num >= Str_List.Count)
            {
                Show_Popup_Btn.Content = "";
            }
            else
            {
                Show_Popup_Btn.Content = Str_List[Show_Num];
            }
        }

        /// <summary>
        /// Per-item visibility, matched to the items by position.
        /// </summary>
        public IEnumerable<bool> Items_Enable
        {
            get { return (IEnumerable<bool>)GetValue(Items_EnableProperty); }
            set { SetValue(Items_EnableProperty, value); }
        }
        public static readonly DependencyProperty Items_EnableProperty =
          DependencyProperty.Register("Items_Enable", typeof(IEnumerable<bool>), typeof(Combobox_V1),
          new PropertyMetadata(Items_Enable_Chenge));
        /// <summary>
        /// A null value only updates the subscriptions. Otherwise the flags are copied in by
        /// position and then applied.
        /// </summary>
        public static void Items_Enable_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = d as Combobox_V1;
            if (g.GetValue(Items_EnableProperty) == null)
            {
                g.OnItems_EnableChanged((IEnumerable<bool>)e.OldValue, (IEnumerable<bool>)e.NewValue);
                return;
            }
            List<bool> Items_Enable_L = ((IEnumerable<bool>)g.GetValue(Items_EnableProperty)).ToList();
            // Copies only indices that exist in both box.Items and Items_Enable_List. With 3
            // items, {true,false} collapses item 1 and leaves item 2 visible, and
            // {true,true,true,false} ignores the fourth flag.
            for (int i = 0; i < Items_Enable_L.Count; i++)
            {
                if (i < g.box.Items.Count && i < g.Items_Enable_List.Count)
                {
                    g.Items_Enable_List[i] = Items_Enable_L[i];
                }
            }
            g.Refre_Items_Enable();
            g?.OnItems_EnableChanged((IEnumerable<bool>)e.OldValue, (IEnumerable<bool>)e.NewValue);
        }
        private void OnItems_EnableChanged(IEnumerable<bool> oldValue, IEnumerable<bool> newValue)
        {
            var oldValueINotifyCollectionChanged = oldValue as System.Collections.Specialized.INotifyCollectionChanged;

            if (null != oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Items_EnableNewValueINotifyCollectionChanged_CollectionChanged);
            }
            var newValueINotifyCollectionChanged = newValue as System.Collections.Specialized.INotifyCollectionChanged;
            if (null != newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Items_EnableNewValueINotifyCollectionChanged_CollectionChanged);
            }
        }
        /// <summary>
        /// Same positional copy as Items_Enable_Chenge, run when the observed bool collection
        /// changes.
        /// </summary>
        private void Items_EnableNewValueINotifyCollectionChanged_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            List<bool> Items_Enable_L = ((IEnumerable<bool>)this.GetValue(Items_EnableProperty)).ToList();
            for (int i = 0; i < Items_Enable_L.Count; i++)
            {
                if (i < box.Items.Count && i < Items_Enable_List.Count)
                {
                    Items_Enable_List[i] = Items_Enable_L[i];
                }
            }
            Refre_Items_Enable();
        }
        /// <summary>
        /// Sets each ListBoxItem to Visible or Collapsed from its flag. Items without a flag are
        /// not touched.
        /// </summary>
        public void Refre_Items_Enable()
        {
            for (int i = 0; i < box.Items.Count; i++)
            {
                if (i < Items_Enable_List.Count)
                {
                    var item = (ListBoxItem)box.Items[i];
                    item.Visibility = Items_Enable_List[i] == true ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// Outbound index chosen by the user, default -1, written by Box_SelectionChanged.
        /// </summary>
        public int Send_Num
        {
            get { return (int)GetValue(Send_Num_Property); }
            set { SetValue(Send_Num_Property, value); }
        }
        public static readonly DependencyProperty Send_Num_Property =
          DependencyProperty.Register("Send_Num", typeof(int), typeof(Combobox_V1),
          new PropertyMetadata(-1));

        /// <summary>
        /// Inbound index to display, default -1.
        /// </summary>
        public int Show_Num
        {
            get { return (int)GetValue(Show_Num_Property); }
            set { SetValue(Show_Num_Property, value); }
        }
        public static readonly DependencyProperty Show_Num_Property =
          DependencyProperty.Register("Show_Num", typeof(int), typeof(Combobox_V1),
          new PropertyMetadata(-1, Show_Num_Change_P));
        public static void Show_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Combobox_V1)d).Show_Num_Change();
        }

        /// <summary>
        /// Out-of-range values, including the default -1, return early and leave the previous text
        /// and selection. With 3 items, 2 shows the third string and 3 changes nothing.
        /// </summary>
        public void Show_Num_Change()
        {
            if (Show_Num < 0 || Show_Num > Str_List.Count - 1) return;
            Show_Popup_Btn.Content = Str_List[Show_Num];
            box.SelectedIndex = Show_Num;
        }

        /// <summary>
        /// Brush for the popup button, default black. A change is copied straight to
        /// Show_Popup_Btn.Background.
        /// </summary>
        public Brush Back_Ground
        {
            get { return (Brush)GetValue(Back_Ground_Property); }
            set { SetValue(Back_Ground_Property, value); }
        }
        public static readonly DependencyProperty Back_Ground_Property =
          DependencyProperty.Register("Back_Ground", typeof(Brush), typeof(Combobox_V1),
          new PropertyMetadata(Brushes.Black, Back_Ground_Change_P));
        public static void Back_Ground_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Combobox_V1)d).Back_Ground_Change();
        }

        public void Back_Ground_Change()
        {
            Show_Popup_Btn.Background = Back_Ground;
        }
        #endregion

        #region 方法

        /// <summary>
        /// Linear search using string equality. It returns the index of the first match, or -1 when
        /// there is none or the list is empty.
        /// </summary>
        private int Str_Num_Enter(string STR)
        {
            int result = -1;
            for (int i = 0; i < Str_List.Count; i++)
            {
                if (STR == Str_List[i])
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        #endregion

        #region 事件

        /// <summary>
        /// Bubbles from this control after Send_Num has been updated.
        /// </summary>
        public event RoutedEventHandler Value_Change                    //  值改变时发生变化
        {
            add { this.AddHandler(Value_Change_Event, value); }            //  添加事件
            remove { this.RemoveHandler(Value_Change_Event, value); }      //  移除事件
        }
        public static readonly RoutedEvent Value_Change_Event =
    EventManager.RegisterRoutedEvent("Value_Change_Event"                //事件名称
    , RoutingStrategy.Bubble                                             //泡泡式事件
    , typeof(RoutedPropertyChangedEventArgs<object>)                     //绑定类型
    , typeof(Combobox_V1));                                      //条件类型


        /// <summary>
        /// Always closes the popup. If the selected index equals Show_Num no event is raised.
        /// Example: with Show_Num 1, picking item 1 only closes the popup, and picking item 2 sets
        /// Send_Num to 2 and raises Value_Change.
        /// </summary>
        private void Box_SelectionChanged(object sender, MouseButtonEventArgs e)
        {
            PUP.IsOpen = false;
            if (box.SelectedIndex == Show_Num) return;
            Send_Num = box.SelectedIndex;
            RoutedEventArgs r = new RoutedEventArgs(Value_Change_Event, this);
            this.RaiseEvent(r);
        }

        /// <summary>
        /// Toggles the popup and moves keyboard focus to the list.
        /// </summary>
        private void Show_Popup(object sender, RoutedEventArgs e)
        {
            PUP.IsOpen = PUP.IsOpen ? false : true;
            box.Focus();
        }
        #endregion
    }
}
