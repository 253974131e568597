/*
 * Shows one entry of a string list as a ring-shaped slider: a text box holds the current entry and
 * a lime arc sweeps up to 300 degrees in proportion to its index. Show_Num is the index the
 * control displays, while dragging the ellipse, auto-stepping and typed text write their result to
 * Send_Num and raise Value_Change. So the display follows user input only when Send_Num is fed
 * back into Show_Num from outside. ItemsSource and Double_ItemsSource are copied into private
 * lists that every lookup reads. Mouse down, move and up must come in that order for the drag
 * anchors and timer to work.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;

namespace User_Ctrl
{
    /// <summary>
    /// Slider_ArcSegment.xaml 的交互逻辑
    /// </summary>
    public partial class Slider_ArcSegment : UserControl
    {


        #region 依赖属性

        //主值选中项  绑定主项
        public int Send_Num
        {
            get
            {
                return (int)this.GetValue(Send_Num_Property);
            }
            set
            {
                this.SetValue(Send_Num_Property, value);
            }
        }

        /// <summary>
        /// The control's output index. Drag, timer and typed input write here rather than to
        /// Show_Num. There is no change callback, so setting it has no effect inside the control.
        /// </summary>
        public static readonly DependencyProperty Send_Num_Property =
            DependencyProperty.Register("Send_Num", typeof(int),
            typeof(Slider_ArcSegment), new PropertyMetadata(0));


        //原始颜色字符列表  外部绑定
        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>),
            typeof(Slider_ArcSegment),
            new PropertyMetadata(ItemsSource_Chenge));

        //改变颜色字符列表时激发的方法
        public static void ItemsSource_Chenge(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Slider = d as Slider_ArcSegment;
            Slider.Str_List.Clear();
            // ToList makes Str_List the control's own snapshot, and a null source becomes an empty
            // list. Later edits to the source reach it only through the collection-changed
            // handler.
            Slider.Str_List = Slider.GetValue(ItemsSourceProperty)
                as IEnumerable<string>
                    == null ? new List<string>() :
                ((IEnumerable<string>)Slider.GetValue(ItemsSourceProperty)).ToList<string>();
            // If the remembered Old_Str is in the new list, Show_Num moves to its first index, and
            // Show_Num's callback redraws. Otherwise the current index is redrawn against the new
            // list if it is still in range.
            if (Slider.Str_List.Contains(Slider.Old_Str))
            {
                Slider.Show_Num = Slider.Str_Num_Enter(Slider.Old_Str);
                //通知滑条刷新外观状态
            }
            else
            {

                if (Slider.Show_Num >= 0 && Slider.Show_Num < Slider.Str_List.Count)
                {

                    Slider.Refresh_Slider();
                }
            }
            // The subscription moves from the old collection to the new one only after the
            // snapshot is rebuilt.
            if (Slider != null)
                Slider.OnItemsSourceChanged((IEnumerable<string>)e.OldValue,
                    (IEnumerable<string>)e.NewValue);
        }

        //挂接或解除集合变化通知
        private void OnItemsSourceChanged(IEnumerable<string> oldValue, IEnumerable<string> newValue)
        {
            var oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
            if (oldValueINotifyCollectionChanged != null)
            {
                // Unhooking keeps a replaced collection from rewriting this control's snapshot.
                oldValueINotifyCollectionChanged.CollectionChanged -= NewValueINotifyCollectionChanged_CollectionChanged;
            }
            var newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (newValueINotifyCollectionChanged != null)
            {
                newValueINotifyCollectionChanged.CollectionChanged += NewValueINotifyCollectionChanged_CollectionChanged;
            }
        }

        //集合内容变化时刷新字符列表
        private void NewValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every kind of collection change rebuilds the whole snapshot, but only the text is
            // updated, so the arc keeps its angle until the next refresh.
            Str_List.Clear();
            Str_List = ((IEnumerable<string>)GetValue(ItemsSourceProperty)).ToList<string>();
            if (Show_Num >= 0 && Show_Num < Str_List.Count)
                Text_Value.Text = Str_List[Show_Num];
        }

        //获取字符串的序列号
        int Str_Num_Enter(string Str)
        {
            // Maps text to an index. An empty list gives -1. An exact match gives the first
            // matching index. Otherwise numeric text is placed using Double_List. When the index
            // equals Show_Num, assigning it would not change Show_Num, so Refresh_Slider is called
            // directly to bring the display back into step.
            int Result = -1;
            //列表为空
            if (Str_List.Count == 0) return Result;
            else if (Str_List.Contains(Str))//1.列表包含该值
            {
                for (int i = 0; i < Str_List.Count(); i++)
                {
                    if (Str_List[i] == Str)
                    {
                        Result = i;
                        break;
                    }
                }
                if (Result == Show_Num) { Refresh_Slider(); }
                return Result;
            }
            else//2.列表不包含该值
            {
                //可见双精度集合不为空的情况下
                if (Double_List.Count > 0)
                {

                    double dImput;

                    // Double_List is read as ascending, and its indexes are used as Str_List
                    // indexes, so the two sources are expected to line up one to one.
                    if (Double.TryParse(Str, out dImput))//判断输入值是否正常
                    {
                        //小于最小值时
                        if (dImput <= Double_List[0])
                        {
                            Result = 0;
                            if (Result == Show_Num) { Refresh_Slider(); }
                            return Result;
                        }//大于最大值时
                        if (dImput >= Double_List[Double_List.Count - 1])
                        {
                            Result = Double_List.Count - 1;
                            if (Result == Show_Num) { Refresh_Slider(); }
                            return Result;
                        }


                        // This finds the first value not below the input. With Double_List {1, 2,
                        // 5} and input 3, the tests 3<=1 and 3<=2 fail and 3<=5 holds, giving
                        // index 2.
                        for (int i = 0; i < Double_List.Count; i++)
                        {
                            if (dImput <= Double_List[i])
                            {
                                Result = i;
                                break;
                            }
                        }
                        if (Result == Show_Num) { Refresh_Slider(); }
                        return Result;
                    }
                }

                // Non-numeric or unplaced text that differs from Old_Str redraws the current entry
                // and returns Show_Num. Otherwise -1 is returned, and Lost_Focus_Text_Value passes
                // it on to Send_Num.
                if (Old_Str != Str)
                {
                    Refresh_Slider();
                    return Show_Num;
                }
                return -1;
            }
        }

        //储存字符列表
        List<string> Str_List = new List<string>();

        //Double集合  外部绑定 
        public IEnumerable<double> Double_ItemsSource
        {
            get { return (IEnumerable<double>)GetValue(Double_ItemsSourceProperty); }
            set { SetValue(Double_ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty Double_ItemsSourceProperty =
            DependencyProperty.Register("Double_ItemsSource", typeof(IEnumerable<double>),
            typeof(Slider_ArcSegment),
            new PropertyMetadata(Double_ItemsSource_Chenge));

        //改变 Double集合 时激发的方法
        public static void Double_ItemsSource_Chenge(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Slider = d as Slider_ArcSegment;
            Slider.Double_List.Clear();
            // No collection-changed hook is made here, so edits inside a bound double collection
            // are not seen until the property itself is replaced.
            Slider.Double_List = Slider.GetValue(Double_ItemsSourceProperty)
                as IEnumerable<double> == null ? new List<double>() :
                ((IEnumerable<double>)Slider.GetValue(Double_ItemsSourceProperty)).ToList<double>();
        }

        //储存Double集合
        List<double> Double_List = new List<double>();

        //原始字符串
        string Old_Str = "";

        //显示主项选中项  外部绑定
        public int Show_Num
        {
            get
            {
                return (int)this.GetValue(Show_Num_Property);
            }
            set
            {
                this.SetValue(Show_Num_Property, value);
            }
        }

        /// <summary>
        /// The index the control displays. The callback ignores -1 and anything past the last
        /// entry, so the text and arc stay as they were. The default 0 does not run the callback.
        /// </summary>
        public static readonly DependencyProperty Show_Num_Property =
            DependencyProperty.Register("Show_Num", typeof(int),
            typeof(Slider_ArcSegment), new PropertyMetadata(0, Show_Num_Change_P));

        //改变显示主项选中项时激发的方法
        public static void Show_Num_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Slider_ArcSegment)d).Show_Num_Change();
        }
        //改变显示主项选中项时激发的方法
        public void Show_Num_Change()
        {
            //传进来的num为-1时
            if (Show_Num < 0) return;
            //传进来的num大于集合最大count-1时
            if (Show_Num > Str_List.Count - 1) return;
            Refresh_Slider();

        }

        //刷新文本和滑条外观
        public void Refresh_Slider()
        {
            // With an empty list nothing is redrawn.
            if (Str_List.Count > 0)
            {
                Text_Value.Text = Show_Num < 0 ? "" : Str_List[Show_Num];
                // The angle is the index's share of Max_Angle. With 7 entries and Show_Num 3, it
                // is 3 / 6 * 300 = 150 degrees, the top of the ring. A negative Show_Num clears
                // the text and draws angle 0.
                Draw_Slider_By_Angle(Show_Num < 0 ? 0 : (double)Show_Num / (Str_List.Count - 1) * Max_Angle);
            }
        }

        //主值选中项变化
        public event RoutedEventHandler Value_Change
        {
            add { AddHandler(Value_Change_Event, value); }
            remove { RemoveHandler(Value_Change_Event, value); }
        }

        /// <summary>
        /// A bubbling event raised with plain RoutedEventArgs, sourced from this control, after
        /// every write to Send_Num, even when the value did not change.
        /// </summary>
        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent(
            "Value_Change_Event", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(Slider_ArcSegment));


        //是否可用键盘输入选中值
        public bool Is_Enter_By_Key
        {
            get { return (bool)GetValue(Is_Enter_By_Key_Property); }
            set { SetValue(Is_Enter_By_Key_Property, value); }
        }

        /// <summary>
        /// The callback runs only on change, so the text box's read-only state comes from the
        /// markup until this property is first changed.
        /// </summary>
        public static readonly DependencyProperty Is_Enter_By_Key_Property =
            DependencyProperty.Register("Is_Enter_By_Key", typeof(bool), typeof(Slider_ArcSegment),
            new PropertyMetadata(false, Is_Enter_By_Key_Change_P));

        public static void Is_Enter_By_Key_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Slider_ArcSegment)d).Is_Enter_By_Key_Change();
        }
        public void Is_Enter_By_Key_Change()
        {
            Text_Value.IsReadOnly = !Is_Enter_By_Key;
        }

        private void Enter_Text_Value(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moving focus to another element takes it off the text box, so Return commits the
                // input the same way leaving the box does.
                For_Lost_Focus.Focus();
            }
        }

        /// <summary>
        /// The sweep in degrees given to the last list entry. Draw_Slider_By_Angle's geometry puts
        /// 300 at the lower right, mirroring the start point.
        /// </summary>
        private double Max_Angle = 300;

        private void Lost_Focus_Text_Value(object sender, RoutedEventArgs e)
        {
            //更改主值
            Send_Num = Str_Num_Enter(Text_Value.Text);

            //激发主值或对话值变化事件 

            RoutedEventArgs newEventArgs = new RoutedEventArgs(Slider_ArcSegment.Value_Change_Event, this);
            // The event is raised even when Str_Num_Enter returned -1, so listeners can see
            // Send_Num at -1.
            RaiseEvent(newEventArgs);

        }


        private void Text_Value_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Selecting everything lets a double-click followed by typing replace the whole value.
            Text_Value.SelectAll();
        }


        #endregion

        //字符方向 顺时针为true
        bool Dir = false;
        //增加值的节奏
        int Num_Pluse = 1;
        /// <summary>
        /// Ticks every 60 ms on a thread-pool thread while the drag is held beyond either edge
        /// zone. Each tick steps the index by Num_Pluse in direction Dir.
        /// </summary>
        System.Timers.Timer Auto_Count_Timer = new System.Timers.Timer(60);
        /// <summary>
        /// Is_Move marks a drag begun on the ellipse. Begin_X and Begin_Show_Num anchor it, and
        /// each MIN_DX pixels of horizontal travel from Begin_X is one index step.
        /// </summary>
        bool Is_Move = false;
        double Begin_X = 0;
        int Begin_Show_Num = 0;
        double MIN_DX = 20;
        public Slider_ArcSegment()
        {
            InitializeComponent();

            // Shows a 20-degree arc before any list or index has been applied.
            Draw_Slider_By_Angle(20);


            Auto_Count_Timer.Elapsed += Auto_Count;
        }

        private void Auto_Count(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs off the UI thread, so the work is queued to the dispatcher before
            // dependency properties or the event are touched.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    int Auto_Num_2 = 0;

                    // Nothing steps past the first index going down or past the last index going
                    // up. Stepping reads Show_Num but writes Send_Num, so it advances only
                    // as far as Show_Num follows Send_Num.
                    if (Str_List.Count() == 0 || (!Dir && Show_Num == 0) || (Dir && Show_Num == Str_List.Count() - 1))
                        return;
                    //顺时针为true
                    if (Dir)
                    {
                        // The step is clamped to the list. With 7 entries, Show_Num 5 and
                        // Num_Pluse 3, 8 becomes 6.
                        Auto_Num_2 = Show_Num + Num_Pluse;
                        if (Auto_Num_2 > Str_List.Count() - 1)
                            Auto_Num_2 = Str_List.Count() - 1;
                    }
                    else
                    {
                        Auto_Num_2 = Show_Num - Num_Pluse;
                        if (Auto_Num_2 < 0)
                            Auto_Num_2 = 0;
                    }
                    //更改主值
                    Send_Num = Auto_Num_2;
                    //激发主值或对话值变化事件 
                    RoutedEventArgs newEventArgs = new RoutedEventArgs(Slider_ArcSegment.Value_Change_Event, this);
                    RaiseEvent(newEventArgs);

                }));
        }

        ///<summary>获取弧度angle角所对应的π角度</summary>
        public double Get_PI_Angle(double Angle)
        {
            // Converts degrees to radians, so 60 gives π/3 ≈ 1.047.
            return (Math.PI / 180) * Angle;
        }

        ///<summary>
        ///根据角度绘制隐藏滑块 </summary>
        public void Draw_Slider_By_Angle(double Angle)
        {
            //清空这面板的孩子
            Draw_Grid.Children.Clear();

            //根据角度设置 允许的宽度和高度
            Point PointT;
            // The end point lies on a circle of radius 200 centred at (200,200), with Angle
            // measured clockwise from the start point. The branches split at the circle's left
            // (60), top (150) and right (240) points.
            PointT = new Point();


            bool size = false;
            // WPF needs the large-arc flag to take the longer way between the points once the
            // sweep reaches 180 degrees.
            if (Angle < 180) size = false;
            else size = true;
            if (Angle < 60)
            {
                // Angle 0 gives (100, ≈373.2), the same point as StartPoint.
                PointT.X = 200 - (Math.Cos(Get_PI_Angle(60 - Angle)) * 200);
                PointT.Y = 200 + (Math.Sin(Get_PI_Angle(60 - Angle)) * 200);
                //第四象限弧形
            }
            else if (Angle < 150)
            {
                PointT.X = 200 - (Math.Cos(Get_PI_Angle(Angle - 60)) * 200);
                PointT.Y = 200 - (Math.Sin(Get_PI_Angle(Angle - 60)) * 200);
                //第一象限弧形
            }
            else if (Angle < 240)
            {
                // Angle 150 gives X = 200 + sin 0 * 200 = 200 and Y = 200 - cos 0 * 200 = 0, the
                // top.
                PointT.X = 200 + (Math.Sin(Get_PI_Angle(Angle - 150)) * 200);
                PointT.Y = 200 - (Math.Cos(Get_PI_Angle(Angle - 150)) * 200);
                //第二象限弧形
            }
            else
            {
                // Angle 300 gives (300, ≈373.2), 30 degrees right of the bottom and the mirror of
                // the start.
                PointT.X = 200 + (Math.Cos(Get_PI_Angle(Angle - 240)) * 200);
                PointT.Y = 200 + (Math.Sin(Get_PI_Angle(Angle - 240)) * 200);
                //第三象限弧形
            }



            // Each call replaces the grid's contents with this one Path, so the grid holds only
            // the current arc.
            Path path_Slider = new Path();

            PathGeometry pathGeometry = new PathGeometry();
            ArcSegment arcFig = new ArcSegment(PointT, new Size(200, 200), 0,
                size,
                SweepDirection.Clockwise, true);

            PathFigure pathFig = new PathFigure();

            // The start point is (100, ≈373.2), 30 degrees left of the circle's bottom, leaving a
            // 60-degree gap at the bottom of the ring.
            pathFig.StartPoint = new Point(200 - (Math.Sin(Math.PI / 6) * 200), (200) + (Math.Cos(Math.PI / 6) * 200));
            pathFig.Segments.Add(arcFig);

            //填充色设为透明
            path_Slider.Fill = Brushes.Transparent;

            pathGeometry.Figures.Add(pathFig);
            path_Slider.Height = 440;
            path_Slider.Width = 440;

            path_Slider.Data = pathGeometry;
            path_Slider.Stroke = Brushes.Lime;
            // The 40-pixel stroke is centred on the radius-200 path, so the band spans radii 180
            // to 220.
            path_Slider.StrokeThickness = 40;

            Draw_Grid.Children.Add(path_Slider);
        }

        private void Draw_Value_Ellipse_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Is_Move = true;
            // Capturing the mouse keeps move events coming while the pointer is outside the
            // ellipse, which the edge zones rely on.
            Draw_Value_Ellipse.CaptureMouse();
            var ppoint = e.GetPosition(Draw_Value_Ellipse);
            Begin_X = ppoint.X;
            // Begin_X and Begin_Show_Num are the anchors for relative stepping in the move
            // handler.
            Begin_Show_Num = Show_Num;
        }

        private void Draw_Value_Ellipse_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && Is_Move)
            {
                var ppoint = e.GetPosition(Draw_Value_Ellipse);

                double Get_X = ppoint.X;
                //先判断在不在 自动加值范围内，在的话就自动，不在就普通加值
                if (Get_X < -10)
                {
                    Dir = false;
                    // The step grows with distance past -10. At X = -45, (-35/10) truncates to -3,
                    // giving 3. Between -10 and -20 it truncates to 0, so ticks do not move.
                    Num_Pluse = Math.Abs((int)((Get_X + 10) / 10));
                    if (!Auto_Count_Timer.Enabled)
                        Auto_Count_Timer.Start();
                }
                else if (Get_X > 500)
                {
                    Dir = true;
                    // At X = 535, (35/10) truncates to 3 steps per tick.
                    Num_Pluse = (int)((Get_X - 500) / 10);
                    if (!Auto_Count_Timer.Enabled)
                        Auto_Count_Timer.Start();
                }
                else
                {
                    //停止计时
                    if (Auto_Count_Timer.Enabled)
                    {
                        // The drag is re-anchored at the current position and index, so normal
                        // dragging continues from where auto-stepping stopped instead of jumping
                        // back.
                        Auto_Count_Timer.Stop();
                        Begin_Show_Num = Show_Num;
                        Num_Pluse = 1;
                        Begin_X = Get_X;
                    }

                    double Shengyu = Get_X - Begin_X;
                    // Division truncates toward zero. With Begin_X 100, X 165 and Begin_Show_Num
                    // 2, 65/20 gives 3, so the index is 5.
                    int relative_Num = (int)(Shengyu / MIN_DX);
                    int absolute_Num = relative_Num + Begin_Show_Num;


                    // The index is clamped to 0..Count-1. With an empty list, Count-1 is -1, so
                    // Send_Num becomes 0 or -1.
                    if (absolute_Num < 0)
                    {
                        //更改主值
                        Send_Num = 0;
                    }
                    else if (absolute_Num > Str_List.Count() - 1)
                    {
                        //更改主值
                        Send_Num = Str_List.Count() - 1;
                    }
                    else
                    {
                        //更改主值
                        Send_Num = absolute_Num;
                    }
                    //激发主值或对话值变化事件 

                    RoutedEventArgs newEventArgs = new RoutedEventArgs(Slider_ArcSegment.Value_Change_Event, this);
                    // The event is raised on every move in the middle zone, whether or not the
                    // index changed.
                    RaiseEvent(newEventArgs);

                }
            }
        }

        private void Draw_Value_Ellipse_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Is_Move = false;
            // Stopping the timer here ends auto-stepping as soon as the button is released.
            Auto_Count_Timer.Stop();
            Draw_Value_Ellipse.ReleaseMouseCapture();
        }
    }
}
