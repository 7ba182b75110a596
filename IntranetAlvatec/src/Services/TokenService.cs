/*
 * Sends one GET request for the single-sign-on token and turns the reply into an SSOTokenResponse.
 * It uses the same connectivity check, alert and logging pattern as the other HTTP services.
 */
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Fetches the single-sign-on token. Returns null both offline and on an exception.
    /// </summary>
    public class TokenService : BaseHttpDataService, ITokenService
    {
        public TokenService()
        {
        }

        public async Task<SSOTokenResponse> GetSSOToken()
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // The reply is passed back as it came, so a null from SendRequestAsync reaches
                    // the caller unchanged.
                    return await SendRequestAsync<SSOTokenResponse>(new Uri(Token.SSOToken), HttpMethod.Get, null);
                }
                else
                {
                    // Reads the message straight from AppResources rather than through
                    // TranslateExtension.
                    await App.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
                    // Only the alert marks the offline case, because its null return looks the
                    // same as a logged failure.
                    return null;
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }
    }
}
