/*
 * Appends the euro sign to an amount string for display; the currency is always euro.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// An amount to the amount in euros ("1.234,56" -> "1.234,56 €").
    /// </summary>
    public class StringToValueWithCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var amount = value as string;
            // Non-string or empty values give an empty string, so no lone euro sign is shown; the
            // amount itself is not reformatted.
            return string.IsNullOrEmpty(amount) ? string.Empty : $"{amount} €";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
