using System;
using System.Globalization;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// The app language ("es") to the Trinity chat image of that language ("trinity_es.svg").
    /// </summary>
    public class TrinityImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var lang = value as string;
            return (string.IsNullOrEmpty(lang) ? "trinity.svg" : $"trinity_{lang}.svg").ToImageSource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
