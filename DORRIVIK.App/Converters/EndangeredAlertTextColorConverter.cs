using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORRIVIK.App.Converters
{
    /// <summary>
    /// IsEndangered to the header's text colour: true White, false Black.
    /// </summary>
    public class EndangeredAlertTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Color.White : Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
