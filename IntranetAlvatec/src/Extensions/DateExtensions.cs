/*
 * Writes dates in the server's date and 24-hour date-time text with the invariant culture. This
 * way the device culture cannot change the digits, separators or calendar.
 */
using System;
using System.Globalization;

namespace IntranetAlvatec.Extensions
{
    /// <summary>
    /// The server's date formats.
    /// </summary>
    public static class DateExtensions
    {
        public static string ToAlvatecDateString(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static string ToAlvatecDateTimeString(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
