/*
 * Request body asking for a comment thread by reference and id. Default() fills both with fixed
 * literal values.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetNewCommentItemApiModel
    {
        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        public static GetNewCommentItemApiModel Default()
        {
            return new GetNewCommentItemApiModel
            {
                Reference = "/ES/ES117",
                Id = "b3743418-241f-4570-8352-e3fd6f88961e"
            };
        }
    }
}
