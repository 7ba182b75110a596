/*
 * Lists every cookie in a CookieContainer by calling its GetAllCookies method through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace IntranetAlvatec.Helpers
{
    public static class CookieHelper
    {
        /// <summary>
        /// Every cookie in the jar, whatever its domain.
        /// </summary>
        public static IEnumerable<Cookie> GetAllCookies(CookieContainer container)
        {
            // A null container, or a runtime without that method, gives an empty list.
            var cookies = container?.GetType().GetMethod("GetAllCookies")?.Invoke(container, null) as CookieCollection;
            return cookies?.Cast<Cookie>().ToList() ?? new List<Cookie>();
        }
    }
}
