using System;
using System.Globalization;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// The like icon of an item, or the empty heart when it has none yet.
    /// </summary>
    public class DefaultLikeImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var icon = value as string;
            return (string.IsNullOrEmpty(icon) ? "corazon.svg" : icon).ToImageSource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
