/*
 * Maps the permission-update reply, which mirrors the request's method and params envelope. The
 * reply's additional properties also carry a region string. CovidPermissions is defined here and
 * reused by the request model. Each of its four switches is kept as a string, exactly as sent,
 * rather than converted to a bool.
 */
using Newtonsoft.Json;
using System;

namespace IntranetAlvatec.Models.Api
{
    public class GaiaPermissionUpdateResApiModel
    {
        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("params")]
        public ParamsII Params { get; set; }
    }
    public class ParamsII
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("additionalProperties")]
        public AdditionalPropertiesII AdditionalProperties { get; set; }
    }
    /// <summary>
    /// Same shape as AdditionalPropertiesIII, plus Region. The two are separate types, so values
    /// cannot be assigned from one to the other without copying.
    /// </summary>
    public class AdditionalPropertiesII
    {
        [JsonProperty("covidPermissions")]
        public CovidPermissions CovidPermissions { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }
    }

    public class CovidPermissions
    {
        [JsonProperty("contact_tracing")]
        public string ContactTracing { get; set; }

        [JsonProperty("geolocation")]
        public string Geolocation { get; set; }

        [JsonProperty("social_distancing")]
        public string SocialDistancing { get; set; }

        [JsonProperty("face_recognition")]
        public string FaceRecognition { get; set; }
    }
}
