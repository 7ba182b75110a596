/*
 * Holds one availability entry of a schedule, with its date and times kept as strings. GetDate
 * parses a "yyyy-MM-dd HH:mm:ss" string into a date.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace IntranetAlvatec.Models.Api
{
    public class Disponibilidad
    {

        [JsonProperty("idCountry")]
        public string IdCountry { get; set; }

        [JsonProperty("codEmployee")]
        public string CodEmployee { get; set; }

        [JsonProperty("idCompany")]
        public string IdCompany { get; set; }

        /// <summary>
        /// Typed as object, so the list arrives as an untyped JSON token rather than a typed
        /// collection.
        /// </summary>
        [JsonProperty("listAvailableTimes")]
        public Object ListAvailableTimes { get; set; }

        [JsonProperty("dateImputation")]
        public string DateImputation { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        /// <summary>
        /// Only the exact "yyyy-MM-dd HH:mm:ss" pattern is accepted, using the invariant culture.
        /// For example, "2024-03-05 14:20:00" returns 5 March at 00:00. Any other shape throws a
        /// plain Exception, and this includes a date-only string or one with a "T" separator.
        /// </summary>
        public DateTime GetDate(string datetimeString)
        {
            if (DateTime.TryParseExact(datetimeString, "yyyy-MM-dd HH:mm:ss",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime dt))
            {
                return dt.Date;
            }
            throw new Exception("Not valid string input");
        }
    }
}
