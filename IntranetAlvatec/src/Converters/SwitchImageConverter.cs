/*
 * Picks one of two images according to a boolean binding value.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// A flag to one of two images named by the parameter "whenTrue,whenFalse".
    /// </summary>
    public class SwitchImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var images = (parameter as string ?? string.Empty).Split(',');
            // Without a comma the parameter cannot name both images, so no image is returned.
            if (images.Length < 2)
                return null;
            // Anything other than a boxed true picks the second name; names are trimmed, so
            // "on.svg, off.svg" works.
            return (value is bool b && b ? images[0] : images[1]).Trim().ToImageSource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
