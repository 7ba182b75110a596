/*
 * Holds login credentials for JSON, with AuthMethod preset by the constructor.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class AuthorizationApiModel
    {
        /// <summary>
        /// Without JsonProperty attributes, the JSON keys are the property names themselves.
        /// </summary>
        public string AuthMethod { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public AuthorizationApiModel()
        {
            AuthMethod = "FormsAuthentication";
        }
    }
}
