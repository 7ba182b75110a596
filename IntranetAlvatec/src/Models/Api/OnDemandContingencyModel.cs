/*
 * Request and response bodies for on-demand offer calls: requests carry an event name and an
 * offerID, and responses report success with an error message.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Sends the user's accept or reject of an offer together with the position, as latitude and
    /// longitude doubles.
    /// </summary>
    public class UserAcceptRequest
    {
        [JsonProperty("event")]
        public string Event { get; set; }
        [JsonProperty("accepted")]
        public bool Accepted { get; set; }
        [JsonProperty("latitude")]
        public double Latitude { get; set; }
        [JsonProperty("longitude")]
        public double Longitude { get; set; }
        [JsonProperty("offerID")]
        public string OfferID { get; set; }
    }

    public class UserAcceptResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }

    public class OfferDetailRequest
    {
        [JsonProperty("event")]
        public string Event { get; set; }
        [JsonProperty("offerID")]
        public string OfferID { get; set; }
    }

    /// <summary>
    /// Same position and offer fields as UserAcceptRequest but without the accepted flag.
    /// </summary>
    public class GeoPositionRequest
    {
        [JsonProperty("event")]
        public string Event { get; set; }
        [JsonProperty("latitude")]
        public double Latitude { get; set; }
        [JsonProperty("longitude")]
        public double Longitude { get; set; }
        [JsonProperty("offerID")]
        public string OfferID { get; set; }
    }

    /// <summary>
    /// Adds a geopositioning flag to the success and errorMessage pair shared with
    /// UserAcceptResponse.
    /// </summary>
    public class GeoPositionResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
        [JsonProperty("geopositioning")]
        public bool Geopositioning { get; set; }        
    }
}
