using System.Globalization;

namespace IntranetAlvatec.Helpers
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Two-letter code of the current thread's UI language, e.g. "es".
        /// </summary>
        public static string CurrentThreadLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
