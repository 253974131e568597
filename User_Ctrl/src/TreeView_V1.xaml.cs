/*
 * Wraps an inner TreeView named TreeViewOrg in a reusable control. Setting ItemsSource forwards
 * the collection to that tree through the property-changed callback. Click, double-click and
 * left-button drag on item Buttons become the bubbling routed events Item_Click, Item_Dobule_Click
 * and Move_Device. Each event carries the Button as its source, so a parent handler can read the
 * item from it. The click, double-click and drag handlers cast their sender to Button, so they
 * must be attached to Button elements.
 */
using Library_For_All;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace User_Ctrl
{
    /// <summary>
    /// Interaction logic for TreeView_V1.xaml
    /// </summary>
    public partial class TreeView_V1 : UserControl
    {
        public TreeView_V1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The element type is object, so through covariance a List&lt;string&gt; can be assigned,
        /// but a List&lt;int&gt; cannot, because value-type items do not convert.
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Registering with ItemsSource_Chenge means every change, set in code or through a
        /// binding, reaches the inner tree. Assigning the same reference again raises no callback.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(TreeView_V1),
                new PropertyMetadata(new PropertyChangedCallback(ItemsSource_Chenge)));

        public static void ItemsSource_Chenge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ori = d as TreeView_V1;
            ori.TreeViewOrg.ItemsSource = ori.ItemsSource;
        }

        private void TreeViewOrg_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }


        /// <summary>
        /// Routed_Event 定义
        /// </summary>
        public static readonly RoutedEvent Item_Dobule_Click_Event = 
            EventManager.RegisterRoutedEvent("Item_Dobule_Click_Event", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>), typeof(TreeView_V1));

        /// <summary>
        /// Routed_Event 的事件包装
        /// </summary>
        public event RoutedEventHandler Item_Dobule_Click
        {
            add { AddHandler(Item_Dobule_Click_Event, value); }
            remove { RemoveHandler(Item_Dobule_Click_Event, value); }
        }


        public static readonly RoutedEvent Item_Click_Event =
            EventManager.RegisterRoutedEvent("Item_Click_Event", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>), typeof(TreeView_V1));


        public event RoutedEventHandler Item_Click
        {
            add { AddHandler(Item_Click_Event, value); }
            remove { RemoveHandler(Item_Click_Event, value); }
        }

        public static readonly RoutedEvent Move_Device_Event =
            EventManager.RegisterRoutedEvent("Move_Device_Event", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>), typeof(TreeView_V1));

        public event RoutedEventHandler Move_Device
        {
            add { AddHandler(Move_Device_Event, value); }
            remove { RemoveHandler(Move_Device_Event, value); }
        }


        /// <summary>
        /// Unlike Item_Click, this event is raised on the control itself, so its route starts here
        /// and never passes through the Button. The Button is carried only as the source. A sender
        /// that is not a Button makes the cast throw InvalidCastException.
        /// </summary>
        private void TreeViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var ea = new RoutedEventArgs(Item_Dobule_Click_Event, ((Button)sender));
            this.RaiseEvent(ea);
        }


        private void Item_Click_Click(object sender, RoutedEventArgs e)
        {
            // The event starts at the clicked Button and bubbles up. Source stays the clicked Button,
            // whose Content is the bound item.
            var ea = new RoutedEventArgs(Item_Click_Event, ((Button)sender));
            ((Button)sender).RaiseEvent(ea);
        }

        /// <summary>
        /// Acts only while the left mouse button is held. Dragging across a Button therefore raises
        /// Move_Device once per mouse move, not once per drag, each time with that Button as
        /// source.
        /// </summary>
        private void Button_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Hand);
                if (Move_Device_Event != null)
                {
                    var ea = new RoutedEventArgs(Move_Device_Event, ((Button)sender));
                    ((Button)sender).RaiseEvent(ea);
                }
            }
        }
    }
}
