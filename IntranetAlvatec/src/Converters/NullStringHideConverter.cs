/*
 * Binding converter that turns any value's text into a visibility flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Visible when the text is not empty.
    /// </summary>
    public class NullStringHideConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any object is accepted through ToString, and whitespace-only text stays visible;
            // only null or empty text hides.
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
