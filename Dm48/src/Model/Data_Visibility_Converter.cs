/*
 * Maps any bound value to a Visibility: null gives Collapsed, so the element takes no layout
 * space, and anything else gives Visible. ConvertBack returns null, so the converter only serves
 * one-way bindings.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Dm48.Model
{
    /// <summary>
    /// 值转可见转换器
    /// </summary>
    [ValueConversion(typeof(object), typeof(System.Windows.Visibility))]
    public class Data_Visibility_Converter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }
        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
