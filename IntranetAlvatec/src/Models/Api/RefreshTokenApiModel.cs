/*
 * OAuth refresh-token request body. JsonProperty gives the snake_case field names, and only
 * RefreshToken starts unset.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Refresh-token request.
    /// </summary>
    public class RefreshTokenApiModel
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; } = "YOUR_ADFS_CLIENT_ID";

        [JsonProperty("grant_type")]
        public string GrantType { get; set; } = "refresh_token";

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
