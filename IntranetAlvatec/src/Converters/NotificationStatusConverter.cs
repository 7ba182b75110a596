using System;
using System.Globalization;
using IntranetAlvatec.Models.Api;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// True while a notification is pending: its answer buttons are enabled and it can be closed.
    /// </summary>
    public class NotificationStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is NotificationStatus status && status == NotificationStatus.Pendiente;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
