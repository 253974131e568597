/*
 * A WPF user control that shows two bar levels with a scale beside them. Setting the Value1 or
 * Value2 dependency property runs a change callback, which resizes the bar element (Value1_B or
 * Value2_B) for that value. The constructor fills two grids with the same twelve scale labels,
 * spaced 12 units apart, right-aligned in Marks_Grid1 and left-aligned in Marks_Grid2.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Логика взаимодействия для Control_Room.xaml
    /// </summary>
    public partial class Control_Room : UserControl
    {
        #region свойства

        /// <summary>
        /// Установить значение для Value1
        /// </summary>
        public int Value1
        {
            get { return (int)GetValue(Value1Property); }
            set { SetValue(Value1Property, value); }
        }

        public static readonly DependencyProperty Value1Property =
            DependencyProperty.Register("Value1", typeof(int), typeof(Control_Room), new PropertyMetadata(0, Value1_Change_P));

        /// <summary>
        /// WPF calls this static callback after Value1 changes. It hands the work to the instance
        /// so the bar height follows the new value.
        /// </summary>
        public static void Value1_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Вызов метода для изменения необходимого члена класса.
            (d as Control_Room).Value1_Change();
        }

        void Value1_Change()
        {
            // The height is twice the value, plus a 2-unit base once the value is nonzero: 0 gives
            // 0 and 5 gives 12.
            Value1_B.Height = 2 * Value1 + (Value1 == 0 ? 0 : 2);
        }


        /// <summary>
        /// Установить значение для Value2
        /// </summary>
        public int Value2
        {
            get { return (int)GetValue(Value2Property); }
            set { SetValue(Value2Property, value); }
        }

        public static readonly DependencyProperty Value2Property =
            DependencyProperty.Register("Value2", typeof(int), typeof(Control_Room), new PropertyMetadata(0, Value2_Change_P));

        public static void Value2_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Вызов метода для изменения необходимого члена класса.
            (d as Control_Room).Value2_Change();
        }

        void Value2_Change()
        {
            // This uses the same height rule as Value1_Change, applied to the second bar.
            Value2_B.Height = 2 * Value2 + (Value2 == 0 ? 0 : 2);
        }
        #endregion

        /// <summary>
        /// These are the scale labels from top to bottom. The constructor loop reads indices 0 to
        /// 11, so the array must keep at least twelve entries.
        /// </summary>
        string[] Value_STR = new string[] { "PK", "12", "6", "0", "-6", "-12", "-18", "-24", "-30", "-36", "-42", "-48" };
        
        public Control_Room()
        {
            InitializeComponent();


            for (int i = 0; i < 12; i++)
            {
                TextBlock tb1 = new TextBlock()
                {
                    Foreground = Brushes.White,
                    FontSize = 6,
                    Height = 12,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                tb1.Text = Value_STR[i];
                // Each label sits 12 units below the one before, starting at 8, and the first
                // label is raised by 2: i=0 gives 6, i=1 gives 20 and i=11 gives 140.
                tb1.Margin = new Thickness(0, 12 * i + 8-(i==0 ? 2 : 0), 0, 0);

                TextBlock tb2 = new TextBlock()
                {
                    Foreground = Brushes.White,
                    FontSize = 6,
                    Height = 12,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                tb2.Text = Value_STR[i];
                tb2.Margin = new Thickness(0, 12 * i + 8 - (i == 0 ? 2 : 0), 0, 0);

                // Each grid gets its own TextBlock, because a WPF element can have only one
                // parent.
                Marks_Grid1.Children.Add(tb1);
                Marks_Grid2.Children.Add(tb2);
            }


           
        }
    }
}
