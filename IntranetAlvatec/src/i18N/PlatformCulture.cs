/*
 * Normalizes a culture name written with dashes or underscores, splits it once, and keeps the
 * normalized form as the ToString value.
 */
using System;

namespace IntranetAlvatec.i18N
{
    /// <summary>
    /// A platform culture name ("es-ES", "zh-Hant-HK") split into its language and locale codes.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (string.IsNullOrEmpty(platformCultureString))
            {
                throw new ArgumentException("Expected culture identifier", nameof(platformCultureString));
            }
            PlatformString = platformCultureString.Replace("_", "-");
            // Only the first dash splits: "zh_Hant_HK" becomes "zh-Hant-HK", with language "zh"
            // and locale "Hant-HK".
            var dashIndex = PlatformString.IndexOf("-", StringComparison.Ordinal);
            // With no dash, or a dash at position 0, the whole string becomes the language and the
            // locale is empty; for example, "-ES" keeps language "-ES".
            if (dashIndex > 0)
            {
                LanguageCode = PlatformString.Substring(0, dashIndex);
                LocaleCode = PlatformString.Substring(dashIndex + 1);
            }
            else
            {
                LanguageCode = PlatformString;
                LocaleCode = string.Empty;
            }
        }

        public string PlatformString { get; }
        public string LanguageCode { get; }
        public string LocaleCode { get; }

        public override string ToString() => PlatformString;
    }
}
