/*
 * Request body for listing the comments of an item by reference. Default() sends an empty
 * reference.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetCommentsItemApiModel
    {
        [JsonProperty("Reference")]
        public string Reference { get; set; }

        public static GetCommentsItemApiModel Default()
        {
            return new GetCommentsItemApiModel
            {
                Reference = string.Empty
            };
        }
    }
}
