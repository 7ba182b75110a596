/*
 * Holds one shift read from JSON, with its start and end times kept as "yyyy-MM-dd HH:mm:ss" text
 * and parsed only when needed. GetHora, GetDate and GetDateTime turn such text into a time of day,
 * a midnight date or a full timestamp, and throw on text they cannot match. GetDuracionTurno
 * builds on GetDateTime, while GetDisponibilidad builds on GetHora and GetDate, so both throw when
 * StartDateTime or EndDateTime is malformed. MonthViewDescription parses its own copies with
 * TryParseExact instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IntranetAlvatec.Models.Api
{
    public class Turno
    {
        [JsonProperty("startDateTime")]
        public string StartDateTime { get; set; }

        [JsonProperty("endDateTime")]
        public string EndDateTime { get; set; }

        [JsonProperty("secondStartDateTime")]
        public string SecondStartDateTime { get; set; }

        [JsonProperty("secondEndDateTime")]
        public string SecondEndDateTime { get; set; }

        [JsonProperty("shiftType")]
        public string ShiftType { get; set; }

        [JsonProperty("companyCode")]
        public string IdCompany { get; set; }

        [JsonProperty("clientName")]
        public string ClientName { get; set; }

        [JsonProperty("centerName")]
        public string CenterName { get; set; }

        [JsonProperty("addressCenter")]
        public string AddressCenter { get; set; }

        [JsonProperty("latitudeCenter")]
        public double? LatitudeCenter { get; set; }

        [JsonProperty("longitudeCenter")]
        public double? LongitudeCenter { get; set; }

        [JsonProperty("pointServiceName")]
        public string PointServiceName { get; set; }

        /// <summary>
        /// Starts as an empty list, so a payload without "contactList" leaves callers with an empty
        /// list rather than null.
        /// </summary>
        [JsonProperty("contactList")]
        public List<ContactItem> ContactList { get; set; } = new List<ContactItem>();

        [JsonProperty("positionType")]
        public string PositionType { get; set; }

        [JsonProperty("serviceType")]
        public string ServiceType { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("incurredType")]
        public string IncurredType { get; set; }

        [JsonProperty("centerCode")]
        public string CenterCode { get; set; }

        [JsonProperty("clientCode")]
        public string ClientCode { get; set; }

        /// <summary>
        /// Returns only the time of day. For example, "2024-03-05 22:15:00" gives 22:15:00. Only
        /// the space-separated format is accepted.
        /// </summary>
        public TimeSpan GetHora(string datetimeString)
        {
            if (DateTime.TryParseExact(datetimeString, "yyyy-MM-dd HH:mm:ss",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime dt))
            {
                return dt.TimeOfDay;
            }
            throw new Exception("Not valid string input");
        }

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

        /// <summary>
        /// Tries the space-separated form first, then the ISO form with a literal T and Z. The Z is
        /// matched as plain text, so the result is taken as written, with an unspecified Kind, and
        /// is not converted from UTC.
        /// </summary>
        public DateTime GetDateTime(string datetimeString)
        {
            if (DateTime.TryParseExact(datetimeString, "yyyy-MM-dd HH:mm:ss",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime dt))
            {
               
                return dt;
            }
            if (DateTime.TryParseExact(datetimeString, "yyyy-MM-dd'T'HH:mm:ss'Z'",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime dt2))
            {

                return dt2;
            }
            throw new Exception("Not valid string input");            
        }

        /// <summary>
        /// Whole hours and minutes of the span become fractional hours, and seconds are dropped.
        /// For example, 08:00 to 16:30 gives 8*60+30 = 510 minutes, which is 8.5.
        /// </summary>
        public float GetDuracionTurno()
        {
            TimeSpan duration = this.GetDateTime(this.EndDateTime) - this.GetDateTime(this.StartDateTime);
            return ((duration.Hours * 60) + duration.Minutes) / 60f;            
        }

        /// <summary>
        /// True only when the requested slot lies wholly before the shift start or wholly after its
        /// end. Comparisons are strict, so a slot ending exactly at the start counts as not free.
        /// Only times of day are compared; a shift that ends on a later day leaves free only the
        /// hours before its start.
        /// </summary>
        public bool GetDisponibilidad(TimeSpan solicitudInicio, TimeSpan solicitudFin)
        {
            // Example with a 09:00 to 17:00 shift on one day. A request for 07:00 to 08:30 is
            // free, and so is 17:30 to 19:00. A request for 17:00 to 18:00 is not, because 17:00
            // is not strictly after the end. For a shift whose end falls on another date, the
            // second branch is skipped.
            if (solicitudInicio < this.GetHora(this.StartDateTime) && solicitudFin < this.GetHora(this.StartDateTime))
            {
                return true;
            }
            else if (this.GetDate(this.EndDateTime) == this.GetDate(this.StartDateTime) && solicitudInicio > this.GetHora(this.EndDateTime) && solicitudFin > this.GetHora(this.EndDateTime))
            {
                return true;
            }
            return false;
        }

        public string MonthViewDescription()
        {
            string resp = string.Empty;

            // Holiday shifts get the plain label, without their times being parsed.
            if (this.ShiftType == "Vacaciones")
                return "Vacaciones";

            DateTime.TryParseExact(this.StartDateTime, "yyyy-MM-dd HH:mm:ss",
                                            CultureInfo.InvariantCulture,
                                            DateTimeStyles.None, out DateTime dtStart);

            DateTime.TryParseExact(this.EndDateTime, "yyyy-MM-dd HH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None, out DateTime dtEnd);

            // If either string fails to parse, its value stays at DateTime.MinValue, and that
            // value is used in the subtraction.
            TimeSpan duration = dtEnd - dtStart;
            // Formats the hours as two digits with "hh". For example, a 7 hour 30 minute span
            // gives "07:30h", and an exact 8 hours gives "08h".
            resp = duration.ToString("hh");

            if (duration.Minutes > 0)
                resp += ":" + duration.ToString("mm\\h");
            else
                resp += "h";

            return resp;
        }
    }
}
