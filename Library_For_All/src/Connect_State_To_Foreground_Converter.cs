/*
 * Maps an integer connection state to a brush for one-way bindings: state 1 gives black, and
 * states 0 and 2, or any other integer, give white.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace Library_For_All
{
    [ValueConversion(typeof(int), typeof(Brush))]
    public class Connect_State_To_Foreground_Converter : IValueConverter
    {
        /// <summary>
        /// 连接状态 0 离线 1在线未选择 黑色 2 在线选择 白色
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentNullException("value can not be null");
            // The unboxing cast needs a boxed int; a value of any other type, even another number
            // type, throws InvalidCastException here.
            int State = (int)value;
            if (State == 0)
            {
                return Brushes.White;
            }
            else if (State == 1)
            {
                return Brushes.Black;
            }
            else if (State == 2)
            {
                return Brushes.White;
            }
            // Any state outside 0 to 2 falls through to white, the same as 0 and 2.
            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported; the method always returns null.
            return null;
        }
    }
}
