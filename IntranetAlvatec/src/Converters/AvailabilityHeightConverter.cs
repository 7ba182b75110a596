using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Number of availability slots to the height of their list: one 35-unit row per slot, and
    /// one row for the empty message when there is none.
    /// </summary>
    public class AvailabilityHeightConverter : IValueConverter
    {
        public const double RowHeight = 35d;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var count = value is int n ? n : 0;
            return Math.Max(count, 1) * RowHeight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
