using IntranetAlvatec.Classes;
using System;
using Xamarin.Forms;

namespace IntranetAlvatec.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// An address or a file name (with its extension) is used as it is; a bare icon name is a
        /// menu icon of the server, e.g. "noticias" -> MAGNOLIA_ICONS_URL + "noticias.svg".
        /// </summary>
        public static ImageSource ToImageSource(this string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (name.Contains("://"))
                return ImageSource.FromUri(new Uri(name));
            if (name.Contains("."))
                return ImageSource.FromFile(name);
            return ImageSource.FromUri(new Uri(CrossBase<AppCfg>.Current.MAGNOLIA_ICONS_URL + name + ".svg"));
        }
    }
}
