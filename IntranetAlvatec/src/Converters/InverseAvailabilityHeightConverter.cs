using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Number of availability slots to the height left in the availability panel (180 units, or
    /// the parameter) below their list.
    /// </summary>
    public class InverseAvailabilityHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var panel = double.TryParse(parameter as string, NumberStyles.Float, CultureInfo.InvariantCulture, out var p) ? p : 180d;
            var used = (double)new AvailabilityHeightConverter().Convert(value, targetType, null, culture);
            return Math.Max(panel - used, 0d);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
