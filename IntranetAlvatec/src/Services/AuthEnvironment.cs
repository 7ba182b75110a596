/*
 * Builds the sign-in settings. GetEnvironment creates a new instance holding the client ID, Graph
 * profile endpoint and authority that every platform shares, then sets AppId and RedirectUri for
 * the device platform it is running on.
 */
using Xamarin.Essentials;
namespace IntranetAlvatec.Services
{
    public class AuthEnvironment
    {

        public string RedirectUri { get; set; }
        public string AppId { get; set; }

        public string ClientID { get; set; }
        public string GraphUrl { get; set; }

        public string Authority { get; set; }

        public static AuthEnvironment GetEnvironment()
        {
            AuthEnvironment env = new AuthEnvironment() { ClientID = "YOUR_CLIENT_ID", GraphUrl = "https://graph.microsoft.com/v1.0/me", Authority = "https://login.microsoftonline.com/YOUR_TENANT_ID" };

            // On any platform other than Android or iOS, AppId and RedirectUri stay null.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                env.AppId = "com.alvatec.rrhh.intranet";
                // The Android redirect URI uses the msauth scheme, with the package name as its
                // host.
                env.RedirectUri = "msauth://com.alvatec.rrhh.intranet/YOUR_SIGNATURE_HASH";
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                env.AppId = "com.alvatec.rrhh.intranet.ios";
                env.RedirectUri = "msauth.com.alvatec.rrhh.intranet.ios://auth";
            }

            return env;
        }
    }
}
