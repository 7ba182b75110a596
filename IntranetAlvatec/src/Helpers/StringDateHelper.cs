using System;
using System.Globalization;

namespace IntranetAlvatec.Helpers
{
    public static class StringDateHelper
    {
        /// <summary>
        /// Reads the server's "yyyy-MM-dd HH:mm:ss" dates (or a bare "yyyy-MM-dd").
        /// </summary>
        public static DateTime AlvatecStringToDateTime(this string value)
        {
            return DateTime.ParseExact(value, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
