/*
 * Request body for toggling a like on an item: the item reference and a click flag.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetAddNewLikeApiModel
    {
        [JsonProperty("likeref")]
        public string Likeref { get; set; }

        [JsonProperty("click")]
        public bool Click { get; set; }
    }
}
