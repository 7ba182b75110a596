/*
 * Deserializes a like response with count and like values, both kept as strings.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class NewLikesItemApiModel
    {
        [JsonProperty("count")]
        public string Count { get; set; }

        [JsonProperty("like")]
        public string Like { get; set; }
    }
}
