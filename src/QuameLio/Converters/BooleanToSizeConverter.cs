/*
 * Converts a boolean binding value to a size: true gives the converter parameter and false gives
 * 0. Converting back gives true only when the integer value equals the integer parameter.
 */
using System;
using System.Windows.Data;

namespace QuameLio.Converters
{
    class BooleanToSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value == true)
                return parameter;
            else
                return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((int)value == (int)parameter)
                return true;
            return false;
        }
    }
}
