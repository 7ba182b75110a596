/*
 * Multi-binding converter that joins an amount string with a currency symbol; the public static
 * Symbol does the code lookup.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// (amount, currency code) to the amount followed by the currency's symbol: ("1.234,56", "EUR") -> "1.234,56 €".
    /// </summary>
    public class CurrencyToSymbolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing or non-string values become null instead of throwing, and an empty amount
            // gives an empty string whatever the currency.
            var amount = values?.Length > 0 ? values[0] as string : null;
            var currency = values?.Length > 1 ? values[1] as string : null;
            if (string.IsNullOrEmpty(amount))
                return string.Empty;
            // The code is trimmed before lookup; an empty currency returns the amount alone.
            return string.IsNullOrEmpty(currency) ? amount : $"{amount} {Symbol(currency.Trim())}";
        }

        public static string Symbol(string currency)
        {
            // Matching ignores case, so "usd" gives "$"; unknown codes come back as given, so
            // ("10", "CHF") gives "10 CHF".
            switch (currency.ToUpperInvariant())
            {
                case "EUR":
                    return "€";
                case "USD":
                    return "$";
                case "GBP":
                    return "£";
                default:
                    return currency;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
