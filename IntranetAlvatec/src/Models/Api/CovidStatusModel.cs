/*
 * Holds a status record read from JSON: id, integer status, a "tout_next_req" value kept as text,
 * a numeric "ts" and an info string.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class CovidStatusModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("tout_next_req")]
        public string ToutNextReq { get; set; }

        [JsonProperty("ts")]
        public long TimeStamp { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }        
    }
}
