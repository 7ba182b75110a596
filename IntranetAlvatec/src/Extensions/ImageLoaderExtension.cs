/*
 * XAML markup extension that turns its Source name into an image through ToImageSource. A missing
 * Source gives null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Extensions
{
    /// <summary>
    /// {extensions:ImageLoader Source=name}: the image of an icon name (see ToImageSource).
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageLoaderExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            return Source?.ToImageSource();
        }

        /// <summary>
        /// The untyped interface delegates to the typed method, so XAML gets the same image either
        /// way.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
