using System;
using IntranetAlvatec.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.i18N
{
    /// <summary>
    /// {i18n:Translate key}: the AppResources text of the key in the current culture, or the key
    /// itself when the resources have no such entry.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Text == null ? string.Empty : GetTranslation(Text);
        }

        public string GetTranslation(string key)
        {
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
        }
    }
}
