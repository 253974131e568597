/*
 * Wraps the inner Slider_Ctrl with a scale of six labels and keeps its range and value in step
 * with dependency properties. Changing MAXimum or MINimum pushes the range to the slider and
 * relabels the scale. Setting Slider_Value from outside moves the slider. A value change coming
 * from the slider itself writes Slider_Value back and raises the bubbling Value_Change_Event. Two
 * flags stop each direction of that sync from feeding back into the other.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace User_Ctrl
{
    /// <summary>
    /// Slider_Self.xaml 的交互逻辑
    /// </summary>
    public partial class Slider_Self : UserControl
    {
        public Slider_Self()
        {
            InitializeComponent();
        }
        #region 各种引用
        #region MAXimum 可用
        /// <summary>
        /// MAXimum and MINimum share the Value_Num_Change callback, so each change rebuilds the
        /// whole scale using whatever the other property currently holds.
        /// </summary>
        public static readonly DependencyProperty MAXimum_Property =
          DependencyProperty.Register(
            "MAXimum",
            typeof(Double),
            typeof(Slider_Self),
            new PropertyMetadata(0d, new PropertyChangedCallback(Value_Num_Change)));
        public Double MAXimum
        {
            get { return (Double)GetValue(MAXimum_Property); }
            set { SetValue(MAXimum_Property, value); }
        }
        public static void Value_Num_Change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Slider_Self)d).Value_Num_Change();
        }
        #endregion
        #region MINimum 可用
        public static readonly DependencyProperty MINimum_Property =
          DependencyProperty.Register(
            "MINimum",
            typeof(Double),
            typeof(Slider_Self),
            new PropertyMetadata(0d, new PropertyChangedCallback(Value_Num_Change)));
        public Double MINimum
        {
            get { return (Double)GetValue(MINimum_Property); }
            set { SetValue(MINimum_Property, value); }
        }


        /// <summary>
        /// The labels run from the top at 100% of the range down to 0% in steps of 20%. For
        /// example, with MAXimum 100 and MINimum 20, the range is 80, so level2 is 80/10*8+20=84,
        /// level3 is 68, level4 is 52 and level5 is 36.
        /// </summary>
        public void Value_Num_Change()
        {
            Slider_Ctrl.Maximum = MAXimum;
            Slider_Ctrl.Minimum = MINimum;
            level1.Text = MAXimum.ToString();
            level2.Text = ((MAXimum - MINimum) / 10 * 8 + MINimum).ToString();
            level3.Text = ((MAXimum - MINimum) / 10 * 6 + MINimum).ToString();
            level4.Text = ((MAXimum - MINimum) / 10 * 4 + MINimum).ToString();
            level5.Text = ((MAXimum - MINimum) / 10 * 2 + MINimum).ToString();
            level6.Text = MINimum.ToString();
        }
        #endregion
        #region Slider_Value 可用
        public static readonly DependencyProperty Slider_Value_Property =
          DependencyProperty.Register(
            "Slider_Value",
            typeof(Double),
            typeof(Slider_Self),
            new PropertyMetadata(0d, new PropertyChangedCallback(Value_Change)));
        public Double Slider_Value
        {
            get { return (Double)GetValue(Slider_Value_Property); }
            set { SetValue(Slider_Value_Property, value); }
        }

        public static void Value_Change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Slider_Self)d).Value_Change();
        }
        /// <summary>
        /// Is_Change_By_External is set while Slider_Value is being copied into the slider, and
        /// Is_Change_By_Self is set while the slider's value is being copied out. Each sync path
        /// checks the other path's flag.
        /// </summary>
        bool Is_Change_By_External = false;
        bool Is_Change_By_Self = false;
        private void Value_Change()
        {
            // Skipped when the change came from Slider_ValueChanged, so the value is not written
            // back into the slider it was just read from.
            if (Is_Change_By_Self == false)
            {
                Is_Change_By_External = true;
                Slider_Ctrl.Value = Slider_Value;
                Is_Change_By_External = false;
            }
        }
        #endregion
        #region 事件

        public static readonly RoutedEvent Value_Change_Event = EventManager.RegisterRoutedEvent(
          "Value_Change_Event",
          RoutingStrategy.Bubble,
          typeof(RoutedPropertyChangedEventArgs<object>),
          typeof(Slider_Self));
        public event RoutedEventHandler Value_Change_Event_Handler
        {
            add { AddHandler(Value_Change_Event, value); }
            remove { RemoveHandler(Value_Change_Event, value); }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skipped while Value_Change is pushing an outside value into the slider, so setting
            // Slider_Value does not itself raise Value_Change_Event.
            if (Is_Change_By_External == false)
            {
                Is_Change_By_Self = true;
                Slider_Value = Slider_Ctrl.Value;

                // The event carries the new value in ARGS.Value, read after Slider_Value has been
                // updated.
                ARGS args = new ARGS(Value_Change_Event, this) { Value = Slider_Value };

                this.RaiseEvent(args);

                Is_Change_By_Self = false;
            }
        }
        public class ARGS : RoutedEventArgs
        {
            public ARGS(RoutedEvent routedEvent, object source) : base(routedEvent, source)
            {
            }
            public Double Value;
        }
        #endregion
        #endregion

    }
}
