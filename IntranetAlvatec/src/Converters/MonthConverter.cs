/*
 * Formats payslip dates for display by parsing the first ten characters and writing the month name
 * in the app's resource culture.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Resx;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// A payslip date ("yyyy-MM-dd HH:mm:ss") to its month and year ("Enero 2024").
    /// </summary>
    public class MonthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (value as string)?.Trim();
            // Text shorter than ten characters, or with an invalid date, comes back trimmed, and
            // null becomes empty.
            if (text == null || text.Length < 10
                || !DateTime.TryParseExact(text.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return text ?? string.Empty;
            var ci = AppResources.Culture ?? culture ?? CultureInfo.CurrentCulture;
            var month = date.ToString("MMMM", ci);
            // Only the first letter is upper-cased, since cultures such as Spanish give lowercase
            // month names: 2024-01-15 becomes "Enero 2024".
            return $"{ci.TextInfo.ToUpper(month[0])}{month.Substring(1)} {date.Year}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
