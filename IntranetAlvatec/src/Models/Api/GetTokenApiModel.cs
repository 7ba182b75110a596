/*
 * Request and response models for an OAuth 2.0 authorization-code token exchange. The constructor
 * fixes client_id, the grant type and a redirect_uri built from AppCfg.BASE_URL, so the caller
 * only needs to set Code. The response gives the access and refresh tokens with their lifetimes.
 */
using IntranetAlvatec.Classes;
using Newtonsoft.Json;
namespace IntranetAlvatec.Models.Api
{
    public class GetTokenApiModel
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("redirect_uri")]
        public string RedirectUri { get; set; }

        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        public GetTokenApiModel()
        {
            ClientId = "YOUR_ADFS_CLIENT_ID";
            // BASE_URL is read when the object is constructed, so it must already be configured at
            // that point.
            RedirectUri = CrossBase<AppCfg>.Current.BASE_URL + "getToken?redirect=/";
            GrantType = "authorization_code";
        }
    }

    public class GetTokenResponseApiModel
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// In OAuth 2.0, expires_in is a number of seconds.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("refresh_token_expires_in")]
        public int RefreshTokenExpiresIn { get; set; }
    }
}
