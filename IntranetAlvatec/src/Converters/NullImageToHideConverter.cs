/*
 * Binding converter that turns an image URL string into a visibility flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Visible when there is an image URL.
    /// </summary>
    public class NullImageToHideConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Whitespace-only text or a non-string value counts as no URL, so the image is hidden.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
