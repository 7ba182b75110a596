/*
 * Builds a method-and-params request that updates the covid permissions. It shares the
 * CovidPermissions class defined with the response model. The extra params suffix ("III") keeps
 * these classes apart from the similarly shaped ParamsII and Params.
 */
using Newtonsoft.Json;
using System;

namespace IntranetAlvatec.Models.Api
{
    public class GaiaPermissionUpdateReqApiModel
    {
        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("params")]
        public ParamsIII Params { get; set; }
    }
    public class ParamsIII
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        /// <summary>
        /// Holds only the permissions block. Unlike the response form, it has no region.
        /// </summary>
        [JsonProperty("additionalProperties")]
        public AdditionalPropertiesIII AdditionalProperties { get; set; }
    }

    public class AdditionalPropertiesIII
    {
        [JsonProperty("covidPermissions")]
        public CovidPermissions CovidPermissions { get; set; }
    }
}
