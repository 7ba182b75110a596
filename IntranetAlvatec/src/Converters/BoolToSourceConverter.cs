/*
 * Maps the like flag to a filled or empty heart image through ToImageSource.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Whether the user likes the item to its like icon.
    /// </summary>
    public class BoolToSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a boxed true, null included, gives the empty heart.
            return (value is bool like && like ? "corazon_negro.svg" : "corazon.svg").ToImageSource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
