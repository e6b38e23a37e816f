/*
 * Formats DateTime values for WPF bindings as "yyyy-MM-dd HH:mm:ss" text, shows DateTime.MinValue
 * as blank, and parses edited text back when it can.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace GalvoLio
{
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DatetimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed DateTime, so any other value, including null, throws
            // here.
            DateTime dateTime = (DateTime)value;
            if (dateTime == DateTime.MinValue)
            {
                return string.Empty;
            }
            return dateTime.ToString(@"yyyy-MM-dd HH:mm:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strvalue = value.ToString();
            DateTime resultDateTime;
            if (DateTime.TryParse(strvalue, out resultDateTime))
            {
                return resultDateTime;
            }
            // Text that does not parse is returned as the original object.
            return value;
        }
    }
}
