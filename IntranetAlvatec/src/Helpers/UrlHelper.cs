using IntranetAlvatec.Classes;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IntranetAlvatec.Helpers
{
    public static class UrlHelper
    {
        /// <summary>
        /// The address a web view loads for a link: relative ones are rooted at BASE_URL and
        /// intranet ones get URL_SUFFIX when mobileView. Mail and phone links, and with
        /// openOutside every link outside the intranet, go to the phone instead and give null.
        /// </summary>
        public static string InterceptUrl(string url, bool mobileView, bool openOutside = false)
        {
            var cfg = CrossBase<AppCfg>.Current;
            if (url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
            {
                _ = Launcher.TryOpenAsync(url);
                return null;
            }
            if (!url.Contains("://"))
                url = cfg.BASE_URL + url.TrimStart('/');
            if (!url.StartsWith(cfg.BASE_URL, StringComparison.OrdinalIgnoreCase))
            {
                if (!openOutside)
                    return url;
                _ = OpenInBrowser(url, false);
                return null;
            }
            if (mobileView && !url.Contains(cfg.URL_SUFFIX))
                url += (url.Contains("?") ? "&" : "?") + cfg.URL_SUFFIX;
            return url;
        }

        public static Task OpenInBrowser(string url, bool inApp)
        {
            return Browser.OpenAsync(url, inApp ? BrowserLaunchMode.SystemPreferred : BrowserLaunchMode.External);
        }

        /// <summary>
        /// The in-app browser shares the Microsoft sign-in, so single sign-on pages open there.
        /// </summary>
        public static Task OpenInBrowserWithAzure(string url)
        {
            return OpenInBrowser(url, true);
        }
    }
}
