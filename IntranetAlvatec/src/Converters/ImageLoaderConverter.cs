/*
 * Binding converter that turns an icon name into an image source.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// An icon name to its image (see ToImageSource).
    /// </summary>
    public class ImageLoaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-string values give null, so the image shows nothing instead of throwing.
            return (value as string)?.ToImageSource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
