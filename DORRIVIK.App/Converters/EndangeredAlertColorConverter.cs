using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORRIVIK.App.Converters
{
    /// <summary>
    /// IsEndangered to the card's border and header colour: true Red, false Silver.
    /// </summary>
    public class EndangeredAlertColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Color.Red : Color.Silver;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
