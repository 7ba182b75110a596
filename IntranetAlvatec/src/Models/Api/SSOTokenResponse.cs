/*
 * Deserialised response of the SSO token call; its only field is Twt.
 */
namespace IntranetAlvatec.Models.Api
{
    public class SSOTokenResponse
    {
        public string Twt { get; set; }
    }
}
