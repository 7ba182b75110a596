/*
 * Request body naming the language for the country list. Default() fills it with upper-case "ES".
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetCountryItemApiModel
    {
        [JsonProperty("lang")]
        public string Language { get; set; }

        public static GetCountryItemApiModel Default()
        {
            return new GetCountryItemApiModel
            {
                Language = "ES"
            };
        }
    }
}
