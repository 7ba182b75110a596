/*
 * Defines two error shapes. ErrorResponseApiModel reads the snake_case keys "error" and
 * "error_description". ErrorApiModel has no attributes, so its property names are used as the JSON
 * keys.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class ErrorApiModel
    {
        public string Error { get; set; }
        public string ErrorDescripcion { get; set; }
    }

    public class ErrorResponseApiModel
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }
    }
}
