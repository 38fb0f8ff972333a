using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORRIVIK.App.Converters
{
    /// <summary>
    /// A date, or text that parses as one, to "MMMM d, yyyy"; other text unchanged; null to "".
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        /// <summary>
        /// Invariant culture keeps English month names whatever the device language; the culture
        /// argument is never used.
        /// </summary>
        const string Format = "MMMM d, yyyy";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return String.Empty;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(Format, CultureInfo.InvariantCulture);
            }
            DateTime date;
            // Text is read month first, so "03/04/2021" gives "March 4, 2021"; unparsable text
            // falls through unchanged.
            if (value is string && DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date.ToString(Format, CultureInfo.InvariantCulture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; a two-way binding that writes back throws.
            throw new NotSupportedException();
        }
    }
}
