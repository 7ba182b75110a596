/*
 * Turns a server image link bound in XAML into an image source; an empty link gives null, and
 * binding back is not supported.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Classes;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// An image link of the server, absolute or relative to BASE_URL, to an image source.
    /// </summary>
    public class LinkToImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var link = value as string;
            if (string.IsNullOrEmpty(link))
                return null;
            // A rooted path like "/img/a.png" can parse as an absolute file URI, so file URIs
            // count as relative too; trimming the slash resolves the link under BASE_URL's path
            // rather than from the host root.
            if (!Uri.TryCreate(link, UriKind.Absolute, out var uri) || uri.IsFile)
                uri = new Uri(new Uri(CrossBase<AppCfg>.Current.BASE_URL), link.TrimStart('/'));
            return ImageSource.FromUri(uri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
