/*
 * A drop-down style selector: a button shows the item at index Show_Num, and clicking it toggles a
 * popup (PUP) holding a ListBox (box). ItemsSource is copied into a private list, with a parallel
 * list of enable flags that Items_Enable overwrites by index to collapse or show items. When the
 * user picks an item, its index goes to Send_Num and the bubbling Value_Change event is raised.
 * Show_Num is not changed by the pick, so the caller decides whether the button follows. Both
 * collection properties subscribe to INotifyCollectionChanged so that edits to the bound
 * collection rebuild the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Collections.Specialized;
using System.Windows.Input;
using Library_For_All;

namespace User_Ctrl
{
    /// <summary>
    /// Tab_Items_Combobox.xaml 的交互逻辑
    /// </summary>
    public partial class Tab_Items_Combobox : UserControl
    {
        /// <summary>
        /// Enable flag per item, kept at the same length and order as ListBoxItem_List; true means
        /// visible.
        /// </summary>
        private List<bool> Items_Enable_List = new List<bool>();
        /// <summary>
        /// Private copy of ItemsSource that box is bound to and that Show_Num indexes into.
        /// </summary>
        private List<ListBoxItem> ListBoxItem_List = new List<ListBoxItem>();

        public string Old_Str=null;

        public ListBoxItem ListBoxItem=null;


        #region--<< ItemsSource >>--
        public static readonly DependencyProperty ItemsSourceProperty =
                        DependencyProperty.Register("ItemsSource", typeof(IEnumerable<ListBoxItem>), typeof(Tab_Items_Combobox),
                        new PropertyMetadata(ItemsSource_Chenge));

        public IEnumerable<ListBoxItem> ItemsSource
        {
            get => (IEnumerable<ListBoxItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Rebuilds the item list and resets every flag to true, so flags from an earlier
        /// Items_Enable are not reapplied here. It then reapplies Show_Num and moves the change
        /// subscription to the new collection.
        /// </summary>
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as Tab_Items_Combobox;

            _this.ListBoxItem_List.Clear();
            _this.Items_Enable_List.Clear();

            // A null source empties both private lists and only unhooks the old collection; box
            // and the button content are left as they were.
            if (_this.GetValue(ItemsSourceProperty) == null)
            {
                _this.OnItemsSourceChanged((IEnumerable<ListBoxItem>)e.OldValue, null);
                return;
            }

            _this.ListBoxItem_List = (_this.GetValue(ItemsSourceProperty) as IEnumerable<ListBoxItem>).ToList();

            for (int i=0;i<_this.ListBoxItem_List.Count;i++)
            {
                _this.Items_Enable_List.Add(true);
            }

            _this.box.ItemsSource = _this.ListBoxItem_List;
            // Runs a layout pass on the rebuilt list before Show_Num selects an item in it.
            _this.box.UpdateLayout();

            _this.Show_Num_Change();

            // The handler must be moved on every change; otherwise edits to the old collection
            // would keep rebuilding this control.
            _this?.OnItemsSourceChanged((IEnumerable<ListBoxItem>)e.OldValue,(IEnumerable<ListBoxItem>)e.NewValue);
           
        }

        private void OnItemsSourceChanged(IEnumerable<ListBoxItem> oldValue,IEnumerable<ListBoxItem> newValue)
        {
            var oldValueINotifyCollectionChanged=oldValue as INotifyCollectionChanged;
            if (oldValueINotifyCollectionChanged!=null)
            {
                // The handler is removed before it is added, so a collection that was set twice
                // does not call it twice.
                oldValueINotifyCollectionChanged.CollectionChanged -= NewValueINotifyCollectionChanged_CollectionChanged;
            }

            var newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (newValueINotifyCollectionChanged != null)
            {
                newValueINotifyCollectionChanged.CollectionChanged += NewValueINotifyCollectionChanged_CollectionChanged;
            }
        }
        /// <summary>
        /// Runs on any kind of collection change and rebuilds from the whole current source rather
        /// than applying the single change. Flags again all restart at true.
        /// </summary>
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Items_Enable_List.Clear();
            ListBoxItem_List.Clear();

            ListBoxItem_List = (this.GetValue(ItemsSourceProperty) as IEnumerable<ListBoxItem>).ToList();

            for (int i = 0; i < ListBoxItem_List.Count; i++)
            {
                Items_Enable_List.Add(true);
            }

            box.ItemsSource = ListBoxItem_List;
            box.UpdateLayout();

            box.SelectedIndex = Show_Num;

            // An empty list blanks the button. A Show_Num outside the range leaves the old content
            // in place.
            if (ListBoxItem_List.Count == 0) Show_Popup_Btn.Content = "";
            else if (Show_Num >= 0 && Show_Num < ListBoxItem_List.Count) Show_Popup_Btn.Content = ListBoxItem_List[Show_Num];
        }

        #endregion--<< ItemsSource >>--

        #region--<< Items_Enable >>--
        public static readonly DependencyProperty Items_EnableProperty =
                        DependencyProperty.Register("Items_Enable", typeof(IEnumerable<bool>), typeof(Tab_Items_Combobox),
                        new PropertyMetadata(Items_Enable_Chenge));

        public IEnumerable<bool> Items_Enable
        {
            get => (IEnumerable<bool>)GetValue(Items_EnableProperty);
            set => SetValue(Items_EnableProperty, value);
        }

        /// <summary>
        /// Copies the given flags onto the existing items by index.
        /// </summary>
        public static void Items_Enable_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as Tab_Items_Combobox;

            

           // Setting null keeps the current flags and visibility and only stops listening to the
           // old collection.
           if (_this.GetValue(Items_EnableProperty)==null)
           {
                _this.OnItems_EnableChanged((IEnumerable<bool>)e.OldValue, null);
                return;
           }

            List<bool> Ietms_Ens_List=(_this.GetValue(Items_EnableProperty) as IEnumerable<bool>).ToList();
            for(int i=0;i<Ietms_Ens_List.Count;i++)
            {
                // Flags beyond the item count are ignored, and items without a flag keep their
                // current one. For example, with 3 items and flags [false], item 0 is collapsed
                // and items 1 and 2 stay as they were.
                if(i< _this.box.Items.Count && i < _this.Items_Enable_List.Count)
                {
                    _this.Items_Enable_List[i]=Ietms_Ens_List[i];
                }
            }

            _this.Refre_Items_Enable();

            _this?.OnItems_EnableChanged((IEnumerable<bool>)e.OldValue,(IEnumerable<bool>)e.NewValue);
            
        }

        private void OnItems_EnableChanged(IEnumerable<bool> oldValue,IEnumerable<bool> newValue)
        {
            var oldValueINotifyCollectionChanged=oldValue as INotifyCollectionChanged;
            if (oldValueINotifyCollectionChanged != null)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= Items_EnableNewValueINotifyCollectionChanged_CollectionChanged;
            }

            var newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (newValueINotifyCollectionChanged != null)
            {
                newValueINotifyCollectionChanged.CollectionChanged += Items_EnableNewValueINotifyCollectionChanged_CollectionChanged;
            }
        }

        private void Items_EnableNewValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<bool> Ietms_Ens_List = (this.GetValue(Items_EnableProperty) as IEnumerable<bool>).ToList();
            for (int i = 0; i < Ietms_Ens_List.Count; i++)
            {
                if (i < box.Items.Count && i < Items_Enable_List.Count)
                {
                    Items_Enable_List[i] = Ietms_Ens_List[i];
                }
            }

            Refre_Items_Enable();
        }

        /// <summary>
        /// Pushes the flags onto the visual items. Collapsed items take no space in the popup list.
        /// Each entry of box.Items is cast to ListBoxItem.
        /// </summary>
        public void Refre_Items_Enable()
        {
            for (int i = 0; i < box.Items.Count; i++)
            {
                if (i < Items_Enable_List.Count)
                {
                    ListBoxItem listBoxItem_Temp = (ListBoxItem)box.Items[i];
                    listBoxItem_Temp.Visibility = Items_Enable_List[i] ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        #endregion--<< Items_Enable >>--

        #region --<< Send_Num >>--
        /// <summary>
        /// Index of the item the user last picked. It defaults to -1 and is written only by
        /// Box_SelectionChanged.
        /// </summary>
        public static readonly DependencyProperty Send_Num_Property =
                        DependencyProperty.Register("Send_Num", typeof(int), typeof(Tab_Items_Combobox), new PropertyMetadata(-1));

        public int Send_Num
        {
            get => (int)GetValue(Send_Num_Property);
            set => SetValue(Send_Num_Property, value);
        }




        #endregion--<< Send_Num >>--

        

        #region--<< Show_Num >>--
        /// <summary>
        /// Index of the item shown on the button and selected in box. It defaults to -1, which
        /// shows nothing.
        /// </summary>
        public static readonly DependencyProperty Show_Num_Property =
                        DependencyProperty.Register("Show_Num", typeof(int), typeof(Tab_Items_Combobox),
                        new PropertyMetadata(-1, Show_Num_Change_P));

        public int Show_Num
        {
            get => (int)GetValue(Show_Num_Property);
            set => SetValue(Show_Num_Property, value);
        }

        public static void Show_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as Tab_Items_Combobox;

            _this.Show_Num_Change();
        }

        /// <summary>
        /// An index outside 0..Count-1 is ignored. For example, with 3 items, a Show_Num of 3 fails
        /// 3 &gt; 2 and returns, so the button and the selection stay unchanged.
        /// </summary>
        public void Show_Num_Change()
        {
            if (Show_Num < 0 || Show_Num > ListBoxItem_List.Count - 1)
            {
                return;
            }
            Show_Popup_Btn.Content = ListBoxItem_List[Show_Num];
            box.SelectedIndex = Show_Num;
        }

        #endregion--<< Show_Num >>--

        #region--<< Back_Ground >>--
        /// <summary>
        /// The callback runs only on a change, so the Black default is never pushed to the button.
        /// The button keeps its own background until Back_Ground is set.
        /// </summary>
        public static readonly DependencyProperty Back_Ground_Property =
                        DependencyProperty.Register("Back_Ground", typeof(Brush), typeof(Tab_Items_Combobox),
                        new PropertyMetadata(Brushes.Black, Back_Ground_Change_P));

        public Brush Back_Ground
        {
            get => (Brush)GetValue(Back_Ground_Property);
            set => SetValue(Back_Ground_Property, value);
        }

        public static void Back_Ground_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as Tab_Items_Combobox;
            _this.Back_Ground_Change();
        }

        public void Back_Ground_Change()
        {
            Show_Popup_Btn.Background = Back_Ground;
        }

        #endregion--<< Back_Ground >>--





        #region --<< 构造函数 >>--
        public Tab_Items_Combobox()
        {
            InitializeComponent();
        }
        #endregion--<< 构造函数 >>--

        #region --<< SelectionChanged >>--

        #region --<< Value_Change >>--
        /// <summary>
        /// Bubbling event, raised only when the user picks an index different from Show_Num.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event =
        EventManager.RegisterRoutedEvent("Value_Change_Event", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventArgs<object>), typeof(Tab_Items_Combobox));

        public event RoutedEventHandler Value_Change
        {
            add => AddHandler(Value_Change_Event, value);
            remove => RemoveHandler(Value_Change_Event, value);
        }

        #endregion--<< Value_Change >>--

        #endregion--<< SelectionChanged >>--

        /// <summary>
        /// Handles a mouse button event from box and closes the popup first, even when the pick is
        /// the same item. On a new index it stores Send_Num and raises Value_Change. The button
        /// still shows the old item until Show_Num is set.
        /// </summary>
        private void Box_SelectionChanged(object sender, MouseButtonEventArgs e)
        {

            PUP.IsOpen = false;

            if (box.SelectedIndex== Show_Num)
                return;

            Send_Num = box.SelectedIndex;

            RoutedEventArgs arg = new RoutedEventArgs(Value_Change_Event, this);
            this.RaiseEvent(arg);

        }

        #region --<< Show_Popup >>--

        /// <summary>
        /// Each click flips the popup between open and closed. Focus moves to box so the list can
        /// take keyboard input.
        /// </summary>
        private void Show_Popup(object sender, RoutedEventArgs e)
        {

            PUP.IsOpen = !PUP.IsOpen;
            box.Focus();
        }

        #endregion--<< Show_Popup >>--

        
    }

    /// <summary>
    /// Routed event data with a Cancel flag that a handler can set.
    /// </summary>
    public class SelectionChangingEventArgs : RoutedEventArgs
    {
        public bool Cancel { set; get; }
        public SelectionChangingEventArgs() : base() { }
    }
}
