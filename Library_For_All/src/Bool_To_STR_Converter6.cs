/*
 * Shows a bool binding as "ON" when true and "OFF" for false, null or any value that is not a
 * bool.
 */
using System;
using System.Windows.Data;

namespace Library_For_All
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class Bool_To_STR_Converter6 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool b && b ? "ON" : "OFF";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged when the target is edited.
            return Binding.DoNothing;
        }
    }
}
