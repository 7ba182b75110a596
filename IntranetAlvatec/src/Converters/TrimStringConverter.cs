/*
 * Shows any value's text without surrounding whitespace; ConvertBack passes edits through
 * unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    public class TrimStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null stays null rather than becoming an empty string.
            return value?.ToString().Trim();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
