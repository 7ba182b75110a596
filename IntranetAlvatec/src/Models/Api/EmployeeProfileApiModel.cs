/*
 * Maps the employee profile returned by the API: organisation codes and descriptions, language,
 * photo, notices, and the start and end dates of the schedule window. Most fields are strings
 * passed through unchanged. The two schedule dates are non-nullable DateTime, so if either key is
 * absent the value is left at DateTime.MinValue, and Newtonsoft throws on a JSON null. AvisoLegal
 * and ActiveAvailability read false when their keys are missing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IntranetAlvatec.Models.Api
{
    public class EmployeeProfileApiModel
    {
        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("employerank")]
        public string Employerank { get; set; }

        [JsonProperty("business")]
        public string Business { get; set; }

        [JsonProperty("company_code")]
        public string CompanyCode { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("avisoLegal")]
        public bool AvisoLegal { get; set; }

        [JsonProperty("etitle_code")]
        public string EtitleCode { get; set; }

        [JsonProperty("fechaFinCuadrante")]
        public DateTime FechaFinCuadrante { get; set; }

        [JsonProperty("area_code")]
        public string AreaCode { get; set; }

        [JsonProperty("business_code")]
        public string BusinessCode { get; set; }

        [JsonProperty("ajax")]
        public string Ajax { get; set; }

        [JsonProperty("foto")]
        public string Foto { get; set; }

        /// <summary>
        /// Items are left untyped, so each notice arrives as whatever JSON token Newtonsoft
        /// produces.
        /// </summary>
        [JsonProperty("avisos")]
        public List<object> Avisos { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("fechaInicioCuadrante")]
        public DateTime FechaInicioCuadrante { get; set; }

        [JsonProperty("usuario")]
        public string Usuario { get; set; }

        [JsonProperty("area_desc")]
        public string AreaDesc { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("delegation")]
        public string Delegation { get; set; }

        /// <summary>
        /// Maps the JSON key "etitle". The related code travels separately in EtitleCode.
        /// </summary>
        [JsonProperty("etitle")]
        public string Puesto { get; set; }

        [JsonProperty("employecode")]
        public string Employecode { get; set; }

        [JsonProperty("activeAvailability")]
        public bool ActiveAvailability { get; set; }

    }
}
