using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Visible when the list has an item at the 1-based position given as parameter ("1".."4");
    /// without a parameter, visible when the value is not null.
    /// </summary>
    public class NullToHideConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            if (!int.TryParse(parameter as string, out var position))
                return true;
            return value is ICollection list && list.Count >= position;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
