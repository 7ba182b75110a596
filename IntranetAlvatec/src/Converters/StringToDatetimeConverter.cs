using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// A server date and time ("yyyy-MM-dd HH:mm:ss") to a DateTime; other text is left as is.
    /// </summary>
    public class StringToDatetimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DateTime.TryParseExact(value as string, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return date;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : value;
        }
    }
}
