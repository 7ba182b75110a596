/*
 * Shapes an availability submission for one company: a list of dates, each carrying the time
 * ranges offered that day as plain strings. The country and employee codes are marked JsonIgnore,
 * so they stay on the object for the program's own use and never appear in the serialized body.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IntranetAlvatec.Models.Api
{
    public class ListAviableTime
    {
        [JsonProperty("StartTime")]
        public string StartTime { get; set; }
        [JsonProperty("EndTime")]
        public string EndTime { get; set; }
    }

    public class ListDateImputation
    {
        [JsonProperty("DateImputation")]
        public string DateImputation { get; set; }
        [JsonProperty("listAvailableTimes")]
        public List<ListAviableTime> ListAviableTimes { get; set; }
    }

    public class CuadranteDisponibilidadApiModel
    {
        /// <summary>
        /// JsonIgnore also means an incoming payload never fills these two properties. They must be
        /// set in code.
        /// </summary>
        [JsonIgnore]
        public string IdCountry { get; set; }
        [JsonIgnore]
        public string CodEmployee { get; set; }
        [JsonProperty("IdCompany")]
        public string IdCompany { get; set; }

        [JsonProperty("listDateImputation")]
        public List<ListDateImputation> ListDateImputation { get; set; }
    }
}
