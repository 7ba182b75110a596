using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// An icon or option name to the AutomationId of its button ("mis_apps" -> "Mis_appsButton"),
    /// as the bottom menu names its buttons.
    /// </summary>
    public class IconoToButtonNameStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            if (string.IsNullOrEmpty(name))
                return null;
            return $"{CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name).Replace(" ", "")}Button";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
