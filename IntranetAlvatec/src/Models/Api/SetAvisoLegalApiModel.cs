using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Acceptance of the legal notice with the given code.
    /// </summary>
    public class SetAvisoLegalRequestApiModel
    {
        [JsonProperty("codigoavisolegal")]
        public string CodigoAvisoLegal { get; set; }
    }

    public class SetAvisoLegalApiModel
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
