/*
 * Maps payslip type codes to localised names from AppResources.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Resx;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// A payslip type code to its name: "01" normal, "02" extra, "03" others.
    /// </summary>
    public class TipoNominaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The code is trimmed and then matched exactly, so " 02" matches but "2" does not;
            // unknown codes and non-strings give an empty string.
            switch ((value as string)?.Trim())
            {
                case "01":
                    return AppResources.payroll_normal;
                case "02":
                    return AppResources.payroll_extra;
                case "03":
                    return AppResources.payroll_others;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
