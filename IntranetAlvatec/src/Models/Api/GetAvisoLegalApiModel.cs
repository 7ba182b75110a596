/*
 * Request body naming the language for the legal notice. Default() requests it in "es".
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetAvisoLegalApiModel
    {
        [JsonProperty("lang")]
        public string Language { get; set; }

        public static GetAvisoLegalApiModel Default()
        {
            return new GetAvisoLegalApiModel
            {
                Language = "es"
            };
        }
    }
}
