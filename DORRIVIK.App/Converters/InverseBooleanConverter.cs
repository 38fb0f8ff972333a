using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORRIVIK.App.Converters
{
    /// <summary>
    /// true to false and back, both ways.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool, null included, passes through unchanged in both
            // directions.
            return value is bool b ? !b : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : value;
        }
    }
}
