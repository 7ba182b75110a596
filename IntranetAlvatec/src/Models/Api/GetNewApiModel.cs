/*
 * Request body carrying the path of a news item under the key "path_noticia".
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetNewApiModel
    {
        [JsonProperty("path_noticia")]
        public string Path { get; set; }
    }
}
