/*
 * Shows one button per string in ItemsSource and reports which one the user clicked. Changing
 * ItemsSource, Dir, or an observed source collection runs Refresh_UI, which rebuilds every
 * Button_bool and tags each with its index. A click writes that index to Send_Num and raises
 * Value_Change. The pressed look comes only from Show_Num, so the host must write Show_Num back
 * for the highlight to follow a click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace User_Ctrl
{
    /// <summary>
    /// Button_Bool_Group.xaml 的交互逻辑
    /// </summary>
    public partial class Button_Bool_Group : UserControl
    {
        /// <summary>
        /// Snapshot of ItemsSource as a list. Index i here is the index of the button built from
        /// it.
        /// </summary>
        List<string> Str_List = new List<string>();
        /// <summary>
        /// Buttons currently shown, in the same order as Str_List, so BBS[i] has Tag i. Show_Num
        /// indexes this list.
        /// </summary>
        List<Button_bool> BBS = new List<Button_bool>();
        public Button_Bool_Group()
        {
            InitializeComponent();
        }

        #region 属性

        /// <summary>
        /// Changing the stack orientation rebuilds every button through Refresh_UI rather than just
        /// flipping the panel. The pressed state is then restored from Show_Num.
        /// </summary>
        public Orientation Dir
        {
            get { return (Orientation)GetValue(Dir_Property); }
            set { SetValue(Dir_Property, value); }
        }
        public static readonly DependencyProperty Dir_Property =
          DependencyProperty.Register("Dir", typeof(Orientation), typeof(Button_Bool_Group),
          new PropertyMetadata(Orientation.Horizontal, Dir_Change_P));
        public static void Dir_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Button_Bool_Group)d).Dir_Change();
        }
        public void Dir_Change()
        {
            Refresh_UI();
        }


        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
          DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>), typeof(Button_Bool_Group),
          new PropertyMetadata(ItemsSource_Chenge));
        /// <summary>
        /// Takes a list copy of the new value, with null becoming an empty list and so zero
        /// buttons. It rebuilds the buttons, then moves the collection-change subscription from the
        /// old value to the new one.
        /// </summary>
        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = d as Button_Bool_Group;
            g.Str_List.Clear();
            g.Str_List = ((IEnumerable<string>)g.GetValue(ItemsSourceProperty))?.ToList() ?? new List<string>();
            g.Refresh_UI();
            g?.OnItemsSourceChanged((IEnumerable<string>)e.OldValue, (IEnumerable<string>)e.NewValue);
        }
        /// <summary>
        /// Listens only to sources that implement INotifyCollectionChanged. Detaching from the old
        /// value first stops a replaced collection from still triggering rebuilds.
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
        /// Every kind of change (add, remove, replace, reset) is handled the same way: the whole
        /// property is read again and all buttons are rebuilt.
        /// </summary>
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Str_List.Clear();
            Str_List = ((IEnumerable<string>)this.GetValue(ItemsSourceProperty)).ToList();
            Refresh_UI();
        }

        /// <summary>
        /// Outbound index of the last clicked button, default -1. Within this class it is written
        /// only by BB_Click_Change.
        /// </summary>
        public int Send_Num
        {
            get { return (int)GetValue(Send_Num_Property); }
            set { SetValue(Send_Num_Property, value); }
        }
        public static readonly DependencyProperty Send_Num_Property =
          DependencyProperty.Register("Send_Num", typeof(int), typeof(Button_Bool_Group),
          new PropertyMetadata(-1));
        /// <summary>
        /// Clears the panel and BBS, then creates one button per string. Existing buttons are
        /// discarded, so any per-button state is lost and only the Show_Num highlight is reapplied.
        /// </summary>
        public void Refresh_UI()
        {
            BTN_StackPanel.Orientation = Dir;
            BTN_StackPanel.Children.Clear();
            BBS.Clear();
            for (int i = 0; i < Str_List.Count; i++)
            {
                // Height is copied from the group at rebuild time, so later height changes reach
                // the buttons only on the next rebuild. Tag = i is what the click handler reads
                // back.
                var btn = new Button_bool()
                {
                    Margin = new Thickness(5, 5, 5, 5),
                    MinWidth = 70,
                    Height = Height,
                    Content = Str_List[i],
                    Tag = i,
                    FontSize = 20,

                };
                BTN_StackPanel.Children.Add(btn);
                btn.Click_Change += BB_Click_Change;
                BBS.Add(btn);
            }
            // Unpresses all buttons, then presses Show_Num only if it is a valid index. With 3
            // buttons, Show_Num -1 or 3 leaves none pressed.
            foreach (var item in BBS)
            {
                item.Is_Press = false;
            }
            if (Show_Num >= 0 && Show_Num < BBS.Count)
            {
                BBS[Show_Num].Is_Press = true;
            }
        }
        /// <summary>
        /// Example: items "A","B","C" with Show_Num 1. Clicking "C" sets Send_Num to 2 and raises
        /// Value_Change, but "B" stays pressed until Show_Num becomes 2.
        /// </summary>
        private void BB_Click_Change(object sender, RoutedEventArgs e)
        {
            Button_bool s = (Button_bool)sender;
            Send_Num = (int)s.Tag;
            RoutedEventArgs r = new RoutedEventArgs(Value_Change_Event, this);
            this.RaiseEvent(r);
        }

        /// <summary>
        /// Inbound index of the pressed button, default -1. A change only updates the pressed flags
        /// on the existing buttons and does not rebuild them.
        /// </summary>
        public int Show_Num
        {
            get { return (int)GetValue(Show_Num_Property); }
            set { SetValue(Show_Num_Property, value); }
        }
        public static readonly DependencyProperty Show_Num_Property =
          DependencyProperty.Register("Show_Num", typeof(int), typeof(Button_Bool_Group),
          new PropertyMetadata(-1, Show_Num_Change_P));
        public static void Show_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Button_Bool_Group)d).Show_Num_Change();
        }
        public void Show_Num_Change()
        {
            foreach (var item in BBS)
            {
                item.Is_Press = false;
            }
            if (Show_Num >= 0 && Show_Num < BBS.Count)
            {
                BBS[Show_Num].Is_Press = true;
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Bubbles from this control, and is raised after Send_Num is set so handlers read the new
        /// index.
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
    , typeof(Button_Bool_Group));                                      //条件类型
        #endregion
    }
}
