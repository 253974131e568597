/*
 * Provides zoom-and-pan viewers that place hosted content inside a frame and move it with a
 * scale-then-translate transform pair. The mouse wheel zooms about the cursor and a left-button
 * drag pans. Both replace the children of TG by index while Current_ScaleTransform remembers the
 * last accepted scale. Scale_Ctrl takes its elements from markup, only zooms above the original
 * size and pans on any drag. Scale_Ctrl_Class builds an equivalent tree in code. It needs Ctrl to
 * zoom, allows shrinking, gates dragging on Ctrl or a chosen element, and can be switched off with
 * Is_Active or moved from code with Set_Move_Point.
 */
using Library_For_All;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace User_Ctrl
{
    /// <summary>
    /// Scale_Ctrl.xaml 的互動邏輯
    /// </summary>
    public partial class Scale_Ctrl : UserControl
    {
        public Scale_Ctrl()
        {
            InitializeComponent();
            // TG holds exactly two children, the scale at index 0 and the translation at index 1.
            // The handlers replace them by index, so this order must stay. The scale applies
            // first, so the translation is in the parent's unscaled pixels.
            TG = new TransformGroup();
            TG.Children.Add(new ScaleTransform());
            TG.Children.Add(new TranslateTransform());
            Operate_Grid.RenderTransform = TG;
        }

        public static readonly DependencyProperty Content_Ctrl_Property = DependencyProperty.Register("Content_Ctrl", typeof(object), typeof(Scale_Ctrl), new PropertyMetadata(new PropertyChangedCallback(Content_Ctrl_Change_P)));

        public object Content_Ctrl
        {
            get { return GetValue(Content_Ctrl_Property); }
            set { SetValue(Content_Ctrl_Property, value); }
        }
        public static void Content_Ctrl_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Scale_Ctrl)d).Content_Ctrl_Change();
        }
        public void Content_Ctrl_Change()
        {
            // Hosted content is shown through Frame_Ctrl.
            Frame_Ctrl.Content = Content_Ctrl;
        }

        public TransformGroup TG;
        private void Operate_Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScaleTransform ss = new ScaleTransform();
            // A standard wheel notch of 120 changes the scale by 120/720 = 1/6. The new scale
            // builds on Current_ScaleTransform and is not read back from TG.
            ss.ScaleX = Current_ScaleTransform.ScaleX + e.Delta / 720.0;
            ss.ScaleY = Current_ScaleTransform.ScaleY + e.Delta / 720.0;
            // Both scales must stay above 1, so this viewer cannot zoom out past the original
            // size. A step that would reach 1 or below is dropped whole, leaving the translation
            // untouched too.
            if (ss.ScaleX > 1 && ss.ScaleY > 1)
            {
                Point S = e.GetPosition(Operate_Grid);
                Point P = e.GetPosition(O_L);
                double H = Operate_Grid.ActualHeight;
                double W = Operate_Grid.ActualWidth;

                // Keeps the content point under the cursor fixed. Local point S renders at scale*S
                // + offset, so offset = P - scale*S, since W*PW is just S.X. For example, S.X 100,
                // P.X 250 and scale 1.5 give X = 250 - 150 = 100.
                double PW = S.X / W;
                double PH = S.Y / H;

                TranslateTransform IHFDO = new TranslateTransform();
                IHFDO.X = P.X - ss.ScaleX * W * PW;
                IHFDO.Y = P.Y - ss.ScaleY * H * PH;
                TG.Children[1] = IHFDO;
                TG.Children[0] = ss;
                Current_ScaleTransform = ss;
            }
        }
        bool Is_Move = false;
        private void Operate_Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Is_Move = true;
            O_Point = e.GetPosition(O_L);
        }

        Point O_Point = new Point();
        private void Operate_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (Is_Move)
            {
                double ST_X = 0;
                double ST_Y = 0;
                ST_X = e.GetPosition(O_L).X - O_Point.X;
                ST_Y = e.GetPosition(O_L).Y - O_Point.Y;
                // The new offset is the grid's rendered origin in O_L plus the mouse travel since
                // the last move.
                Point PE_Point = Operate_Grid.TranslatePoint(new Point(0, 0), O_L);
                TranslateTransform GTT = new TranslateTransform();
                GTT.X = PE_Point.X + ST_X;
                GTT.Y = PE_Point.Y + ST_Y;
                TG.Children[1] = GTT;
                // Resetting the anchor on each move keeps deltas incremental, so travel is not
                // added twice.
                O_Point = e.GetPosition(O_L);
            }
        }

        private void Operate_Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Is_Move = false;
        }

        private void ScrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            Is_Move = false;
        }

        /// <summary>
        /// Last accepted scale. Wheel zoom reads this rather than TG.Children[0].
        /// </summary>
        ScaleTransform Current_ScaleTransform = new ScaleTransform();
        private void Original_Size()
        {
            // Current_ScaleTransform is reset as well because the next wheel step builds on it.
            TG.Children[0] = new ScaleTransform();
            TG.Children[1] = new TranslateTransform();
            Current_ScaleTransform = new ScaleTransform();
        }
    }

    public class Scale_Ctrl_Class : UserControl
    {
        public TransformGroup TG;
        private ScrollViewer SR;
        private Canvas CS;
        private Grid GD;
        private Label LL;
        private Frame FE;
        public bool Is_Active = true;
        public Scale_Ctrl_Class()
        {
            SR = new ScrollViewer();
            CS = new Canvas();
            GD = new Grid();
            LL = new Label();
            FE = new Frame();
            TG = new TransformGroup();
            TG.Children.Add(new ScaleTransform());
            TG.Children.Add(new TranslateTransform());

            // Scroll bars start hidden. Entering the viewer sets the vertical bar to Auto and
            // leaving hides it again.
            SR.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            SR.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            SR.Content = CS;
            CS.Children.Add(GD);
            FE.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            // Alpha 1 of 255 is nearly invisible but non-null, so WPF hit-tests the label and
            // empty parts of the grid still receive wheel and button events.
            LL.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01FFFFFF"));
            GD.Children.Add(LL);
            GD.Children.Add(FE);
            GD.RenderTransform = TG;

            SR.MouseLeave += ScrollViewer_MouseLeave;
            // Button release on either the viewer or the grid ends a drag.
            SR.PreviewMouseLeftButtonUp += Operate_Grid_MouseLeftButtonUp;
            SR.MouseEnter += System_Viewer_GotFocus;
            GD.PreviewMouseWheel += Operate_Grid_PreviewMouseWheel;
            GD.PreviewMouseLeftButtonUp += Operate_Grid_MouseLeftButtonUp;
            GD.PreviewMouseLeftButtonDown += Operate_Grid_MouseLeftButtonDown;
            GD.MouseMove += Operate_Grid_MouseMove;
            this.Content = SR;
        }
        private void Operate_Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Is_Move = false;
        }
        private void System_Viewer_GotFocus(object sender, MouseEventArgs e)
        {
            ScrollViewer VR = sender as ScrollViewer;
            VR.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        private void ScrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            Is_Move = false;
            ScrollViewer VR = sender as ScrollViewer;
            VR.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        ScaleTransform Current_ScaleTransform = new ScaleTransform();
        public object Move_Allow_Ctrl = null;
        private void Operate_Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Without Ctrl the wheel event stays unhandled and the ScrollViewer scrolls normally.
            // With Ctrl it is marked handled even when Is_Active is false, so no scrolling happens
            // then either.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                e.Handled = true;
                if (!Is_Active) return;
                ScaleTransform ss = new ScaleTransform();
                ss.ScaleX = Current_ScaleTransform.ScaleX + e.Delta / 720.0;
                ss.ScaleY = Current_ScaleTransform.ScaleY + e.Delta / 720.0;
                // The 0.001 floor lets this viewer shrink below original size. From scale 1, five
                // notches down reach about 0.17 and are accepted, while a sixth reaches about 0
                // and is refused.
                if (ss.ScaleX > 0.001 && ss.ScaleY > 0.001)
                {
                    Point S = e.GetPosition(GD);
                    Point P = e.GetPosition(CS);
                    double H = GD.ActualHeight;
                    double W = GD.ActualWidth;

                    double PW = S.X / W;
                    double PH = S.Y / H;

                    TranslateTransform IHFDO = new TranslateTransform();
                    IHFDO.X = P.X - ss.ScaleX * W * PW;
                    IHFDO.Y = P.Y - ss.ScaleY * H * PH;
                    TG.Children[1] = IHFDO;
                    TG.Children[0] = ss;
                    Current_ScaleTransform = ss;
                }
            }
        }
        bool Is_Move = false;
        private void Operate_Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A drag starts when Ctrl is held or the press landed on Move_Allow_Ctrl itself. The
            // test compares against OriginalSource, so a press on one of its child elements does
            // not match.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || (Move_Allow_Ctrl != null && Move_Allow_Ctrl.Equals(e.OriginalSource)))
            {
                if (!Is_Active) return;
                Is_Move = true;
                O_Point = e.GetPosition(CS);
            }
        }

        Point O_Point = new Point();
        private void Operate_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // The same test runs on every move. Letting go of Ctrl mid-drag pauses panning without
            // clearing Is_Move, and panning resumes if Ctrl is pressed again before the button is
            // released.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || (Move_Allow_Ctrl != null && Move_Allow_Ctrl.Equals(e.OriginalSource)))
            {
                if (!Is_Active) return;
                if (Is_Move)
                {
                    // The hand cursor is set on each move because nothing here keeps it between
                    // moves.
                    Mouse.SetCursor(Cursors.Hand);
                    double ST_X = 0;
                    double ST_Y = 0;
                    ST_X = e.GetPosition(CS).X - O_Point.X;
                    ST_Y = e.GetPosition(CS).Y - O_Point.Y;
                    Point PE_Point = GD.TranslatePoint(new Point(0, 0), CS);
                    TranslateTransform GTT = new TranslateTransform();
                    GTT.X = PE_Point.X + ST_X;
                    GTT.Y = PE_Point.Y + ST_Y;
                    TG.Children[1] = GTT;
                    O_Point = e.GetPosition(CS);
                }
            }
        }

        public static readonly DependencyProperty Content_CtrlProperty = DependencyProperty.Register("Content_Ctrl", typeof(object), typeof(Scale_Ctrl_Class), new PropertyMetadata(new PropertyChangedCallback(Content_Ctrl_Change_P)));

        public object Content_Ctrl
        {
            get { return GetValue(Content_CtrlProperty); }
            set { SetValue(Content_CtrlProperty, value); }
        }
        public static void Content_Ctrl_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Scale_Ctrl_Class)d).Content_Ctrl_Change();
        }
        public void Content_Ctrl_Change()
        {
            // Hosted content is shown through FE.
            FE.Content = Content_Ctrl;
        }

        /// <summary>
        /// Replaces only the translation, keeping the current scale and Current_ScaleTransform. The
        /// replacement runs in the action handed to Make_Action. The next Ctrl-wheel zoom
        /// recomputes the offset from the cursor, replacing this point.
        /// </summary>
        public void Set_Move_Point(Point Move_Point)
        {

            Library_For_All.Dispatcher_BeginInvoke.Make_Action(() =>
            {
                TranslateTransform t = new TranslateTransform();
                t.X = Move_Point.X;
                t.Y = Move_Point.Y;
                TG.Children[1] = t;
            });
        }
    }
}
