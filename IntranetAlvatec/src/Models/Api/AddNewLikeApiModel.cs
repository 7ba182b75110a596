/*
 * Binds a JSON body with integer count and like values through Newtonsoft attributes.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class AddNewLikeApiModel
    {
        [JsonProperty("count")]
        public int Count { get; set; }
        [JsonProperty("like")]
        public int Like { get; set; }
    }
}
