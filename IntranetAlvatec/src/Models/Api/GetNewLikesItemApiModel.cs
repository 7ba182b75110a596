/*
 * Request body asking for the likes of an item by reference. Default() supplies one fixed
 * reference.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetNewLikesItemApiModel
    {
        [JsonProperty("likeref")]
        public string LikeRef { get; set; }

        public static GetNewLikesItemApiModel Default()
        {
            return new GetNewLikesItemApiModel
            {
                LikeRef = "BR287"
            };
        }
    }
}
