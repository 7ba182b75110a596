using System.Globalization;
using System.Threading;
using Android.Content.Res;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Droid;
using Java.Util;
using Xamarin.Forms;

[assembly: Dependency (typeof (Localize))]

namespace IntranetAlvatec.Droid {
    public class Localize : ILocalize
    {
        public void SetLocale(CultureInfo ci)
        {
            // CurrentCulture drives number and date formatting, and CurrentUICulture drives
            // resource lookup, so both are set.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Never returns null: if every lookup fails, the result is English.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            var androidLocale = Java.Util.Locale.Default;
            // Java locales use underscores, as in "pt_BR", while CultureInfo expects hyphens, as
            // in "pt-BR".
            var netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));
            CultureInfo ci = null;
            try
            {
                ci = new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                // If it's a language like zh-HK, it won't find it, so try it with just zh
                try
                {
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
                    ci = new CultureInfo(fallback);
                }
                catch (CultureNotFoundException)
                {
                    // it's probably a custom Android locale, so fall back to English
                    ci = new CultureInfo("en");
                }
            }

            return ci;
        }


        /// <summary>
        /// Only Android codes that .NET names differently are mapped; all others pass through
        /// unchanged.
        /// </summary>
        string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" has different code in .NET
                    netLanguage = "de-CH";  // closest supported
                    break;
            }
            return netLanguage;
        }

        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            // Any language not listed is returned as its bare code.
            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);
            switch (platCulture.LanguageCode)
            {
                // Swiss German maps to de-CH rather than to the bare "gsw" code.
                case "gsw":
                    netLanguage = "de-CH";  // equivalent to German (Switzerland) for this app
                    break;
            }
            return netLanguage;
        }
    }
}
