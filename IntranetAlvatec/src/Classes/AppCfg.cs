/*
 * Holds app-wide configuration and session state in a singleton reached through
 * CrossBase<AppCfg>.Current. URL properties choose a debug or release host from DEBUG_MODE and
 * pass it through Reroot. Reroot can point every host at one server named by the
 * INTRANET_SERVER_URL environment variable. Tokens, flags and notification state are cached in
 * fields and written to Xamarin.Essentials Preferences when set, and the two tokens also load
 * lazily from Preferences. ResetUser tears all of this down, including the AppData singleton and
 * every stored preference.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using Newtonsoft.Json;
using System;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Classes
{
    public class AppCfg : CrossBase<AppCfg>
    {
        public const string __DUMMY_IMAGE_TAG_SRC__ = "playDummyImage";

        static readonly string ServerUrl = Environment.GetEnvironmentVariable("INTRANET_SERVER_URL");

        /// <summary>
        /// With INTRANET_SERVER_URL set, the same path on that server.
        /// </summary>
        public static string Reroot(string url) => string.IsNullOrEmpty(ServerUrl) ? url : ServerUrl.TrimEnd('/') + new Uri(url).AbsolutePath;

        /// <summary>
        /// Each URL property below is recomputed on every read, so flipping DEBUG_MODE switches
        /// every host at once.
        /// </summary>
        public string MAGNOLIA_ICONS_URL
        {
            get
            {
                if (DEBUG_MODE)
                    return Reroot("https://preprod-extranet.example/dam/pro-kit/APPINTRANET/MenuIcons/");
                else
                    return Reroot("https://extranet.example/dam/pro-kit/APPINTRANET/MenuIcons/");
            }
        }

        /// <summary>
        /// Ends in a slash in both branches, and still does after Reroot because the path of a bare
        /// host is "/". The Api paths rely on that trailing slash.
        /// </summary>
        public string BASE_URL
        {
            get
            {
                if (DEBUG_MODE)
                    return Reroot("https://preprod-extranet.example/");
                else
                    return Reroot("https://extranet.example/");
            }
        }

        /// <summary>
        /// Both branches assign the same rerooted address to UPDATE_APP_BASE_URL. The branches
        /// differ only in the per-platform folder, which has a debug variant, and each platform
        /// reads its own status_app.json.
        /// </summary>
        public string UPDATE_APP_URL
        {
            get
            {
                if (DEBUG_MODE)
                {
                    UPDATE_APP_BASE_URL = Reroot("https://extranet.example/dam");
                    if (Device.RuntimePlatform == Device.iOS)
                        return UPDATE_APP_BASE_URL + "/GLOBAL/public/Guia-App-Intranet/app-ios-debug/status_app.json";
                    else return UPDATE_APP_BASE_URL + "/GLOBAL/public/Guia-App-Intranet/app-android-debug/status_app.json";
                }
                else
                {
                    UPDATE_APP_BASE_URL = Reroot("https://extranet.example/dam");
                    if (Device.RuntimePlatform == Device.iOS)
                        return UPDATE_APP_BASE_URL + "/GLOBAL/public/Guia-App-Intranet/app-ios/status_app.json";
                    else return UPDATE_APP_BASE_URL + "/GLOBAL/public/Guia-App-Intranet/app-android/status_app.json";
                }
            }
        }

        /// <summary>
        /// Assigned only inside the UPDATE_APP_URL getter, so read that property first whenever
        /// this value is needed.
        /// </summary>
        public string UPDATE_APP_BASE_URL = "";

        /// <summary>
        /// Returned without a leading ? or &amp;, so callers must add the separator themselves.
        /// </summary>
        public string URL_SUFFIX
        {
            get
            {
                return "mobileView=T";
            }
        }

        /// <summary>
        /// Host for the OAuth2 endpoints built in Api.Login.
        /// </summary>
        public string LOGIN_BASE_URL
        {
            get
            {
                if (DEBUG_MODE)
                    return Reroot("https://adfs-test.example/");
                else
                    return Reroot("https://adfs.example/");
            }
        }

        public string GAIA_URL
        {
            get
            {
                if (DEBUG_MODE)
                    return Reroot("https://rpc-uat.example/rpc/");
                else
                    return Reroot("https://rpc.example/rpc/");
            }
        }

        /// <summary>
        /// Initialize sets this to false. Every host property above branches on it.
        /// </summary>
        public bool DEBUG_MODE { get; set; }
        public bool ENABLE_DISPONIBILIDAD { get; set; }

        /// <summary>
        /// Chooses between two strings by DEBUG_MODE. Each string holds one entry per platform,
        /// separated by a semicolon.
        /// </summary>
        public string APPCENTER_APPSECRET
        {
            get
            {
                if (DEBUG_MODE)
                    return "ios=YOUR_IOS_DEBUG_APP_SECRET;android=YOUR_ANDROID_DEBUG_APP_SECRET";
                else
                    return "ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET";
            }
        }

        /// <summary>
        /// Returns a relative path rather than a full URL, and it is not passed through Reroot. The
        /// language is taken from the current thread on each read; for "es" the result is
        /// /es/intranetalvatec/public/ChatTrinity.
        /// </summary>
        public string TRINITY_CHAT_URL
        {
            get
            {
                var language = LanguageHelper.CurrentThreadLanguage();
                return $"/{language}/intranetalvatec/public/ChatTrinity";
            }
        }

        /// <summary>
        /// Built the same way as TRINITY_CHAT_URL: a relative path keyed by the current thread's
        /// language.
        /// </summary>
        public string DOBLE_FACTOR_URL
        {
            get
            {
                var language = LanguageHelper.CurrentThreadLanguage();
                return $"/{language}/intranetalvatec/public/doble-factor-autenticacion";
            }
        }

        public string WEBAPP_PARAM { get; set; } = "webapp=1";

        /// <summary>
        /// Fixed value, independent of DEBUG_MODE and Reroot.
        /// </summary>
        public string MAGNOLIA_MODEL_EXECUTION_UUID
        {
            get
            {
                return "e9b3f9ca-96d2-4329-9baf-64daf07200e4";
            }
        }
        /// <summary>
        /// These constants are fixed at compile time. Unlike the properties above, they neither
        /// switch on DEBUG_MODE nor pass through Reroot.
        /// </summary>
        public const string MSAL_DATAHOST_ANDROID = "com.alvatec.rrhh.intranet";
        public const string MSAL_DATAHOST_IOS = "com.alvatec.rrhh.intranet.ios";
        public const string MSAL_DATAPATH_ANDROID = "/xSLzBBuLJunOQPB89rtzM54FXx4=";
        public const string MSAL_SCHEME = "msalYOUR_CLIENT_ID";
        public const string MSAL_CLIENTID = "YOUR_CLIENT_ID";
        public const string MSAL_AUTHORITY = "https://login.microsoftonline.com/YOUR_TENANT_ID";
        public const string MSAL_GRAPHURL = "https://graph.microsoft.com/v1.0/me";
        public const string DPPPT_KEY = "LS0tLS1CRUdJTiBQVUJMSUMgS0VZLS0tLS0KTUZrd0V3WUhLb1pJemowQ0FRWUlLb1pJemowREFRY0RRZ0FFSndKMkErS2taR0p6QlMzM3dEOUUyaEI1K3VNYgpZcitNU2pOUGhmYzR6Q2w2amdSWkFWVHBKbE0wSmI4RERqcDNRUDZhK2VEK1I1SFYyNzhROVN0SUhnPT0KLS0tLS1FTkQgUFVCTElDIEtFWS0tLS0t";
        public const string DPPPT_REPORT_BASE_URL = "https://dp3t-uat.example/";
        public const string DPPPT_BUCKET_BASE_URL = "https://dp3t-uat.example/";
        private string _accessToken = string.Empty;
        /// <summary>
        /// The getter loads from Preferences only while the cached field is empty; after that, a
        /// stored token is served from memory. If nothing is stored, Preferences is checked again
        /// on the next read. The setter writes both the field and Preferences, keeping the two in
        /// step.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (string.IsNullOrEmpty(_accessToken))
                {
                    var value = Preferences.Get(AppPreferences.Login.AccessToken, null);
                    if (!string.IsNullOrEmpty(value))
                    {
                        _accessToken = value;
                    }
                }

                return _accessToken;
            }
            set
            {
                _accessToken = value;

                Preferences.Set(AppPreferences.Login.AccessToken, value);
            }
        }

        public string IdEmpleado { get; set; }

        private string _refreshToken = string.Empty;
        /// <summary>
        /// Read-only. The value is taken from the token JSON stored under AppPreferences.TokenInfo,
        /// deserialised as GetTokenResponseApiModel, and cached once non-empty. While cached, a
        /// newer TokenInfo is not picked up until ResetUser clears the field. If the stored JSON is
        /// malformed, JsonConvert throws from this getter.
        /// </summary>
        public string RefreshToken
        {
            get
            {
                if (string.IsNullOrEmpty(_refreshToken))
                {
                    var value = Preferences.Get(AppPreferences.TokenInfo, null);
                    if (!string.IsNullOrEmpty(value))
                    {
                        _refreshToken = JsonConvert.DeserializeObject<GetTokenResponseApiModel>(value).RefreshToken;
                    }
                }

                return _refreshToken;
            }
        }

        private bool _contactTracingEnabled;

        /// <summary>
        /// This flag and the ones below share a write-through pattern. The setter writes both the
        /// field and Preferences, but the getter returns only the in-memory field.
        /// </summary>
        public bool ContactTracingEnabled
        {
            get { return _contactTracingEnabled; }
            set
            {
                _contactTracingEnabled = value;
                Preferences.Set(AppPreferences.Covid.ContactTracingEnabled, value);
            }
        }

        private bool _geolocationEnabled;

        public bool GeolocationEnabled
        {
            get { return _geolocationEnabled; }
            set
            {
                _geolocationEnabled = value;
                Preferences.Set(AppPreferences.Covid.GeolocationEnabled, value);
            }
        }

        private bool _socialDistancingEnabled;

        public bool SocialDistancingEnabled
        {
            get { return _socialDistancingEnabled; }
            set
            {
                _socialDistancingEnabled = value;
                Preferences.Set(AppPreferences.Covid.SocialDistancingEnabled, value);
            }
        }

        private string _lastestPushNotificationOpened;

        /// <summary>
        /// Same write-through pattern as the flags above: the getter never reads Preferences.
        /// </summary>
        public string LastestPushNotificationOpened
        {
            get { return _lastestPushNotificationOpened; }
            set
            {
                _lastestPushNotificationOpened = value;
                Preferences.Set(AppPreferences.PushNotifications.LastestPushNotificationOpened, value);

            }
        }

        private bool _goToNotifications;

        public bool GoToNotifications
        {
            get { return _goToNotifications; }
            set
            {
                _goToNotifications = value;
                Preferences.Set(AppPreferences.PushNotifications.GoToNotifications, value);

            }
        }

        private string _searchText;
        /// <summary>
        /// Raised only when SearchText actually changes. Assigning the current value again returns
        /// early without firing.
        /// </summary>
        public event EventHandler<string> SearchTextChanged;
        public string SearchText
        { get => _searchText;
            set
            {
                if (_searchText == value)
                    return;

                _searchText = value;
                SearchTextChanged?.Invoke(this, this._searchText);
            }
        }

        public CookieContainer Cookies { get; set; }

        /// <summary>
        /// Read from Preferences on every access, defaulting to "es". After ResetUser clears
        /// Preferences, this returns "es" until a language is stored again.
        /// </summary>
        public string Idioma
        {
            get
            {
                return Preferences.Get(AppPreferences.Perfil.Lang, "es");
            }
        }

        /// <summary>
        /// Loads a container from disk through BaseHttpDataService under the name "Cookies" and
        /// returns it without assigning the Cookies property.
        /// </summary>
        public CookieContainer GetCookies()
        {
            return BaseHttpDataService.ReadCookiesFromDisk("Cookies");
        }

        public void ClearCookies()
        {
            BaseHttpDataService.ClearCookies();
        }

        /// <summary>
        /// Runs in this order: tokens and cookies are dropped, then AppData.Reset swaps in a fresh
        /// AppData singleton, and finally Preferences.Clear wipes every stored key, including
        /// language. Fields not touched here, such as DEBUG_MODE, IdEmpleado or
        /// _contactTracingEnabled, keep their in-memory values.
        /// </summary>
        public void ResetUser()
        {
            Preferences.Set(AppPreferences.TokenInfo, null);
            _accessToken = string.Empty;
            _refreshToken = string.Empty;
            Cookies = null;
            ClearCookies();
            AppData.Reset();

            Preferences.Clear();
        }

        public void Initialize()
        {
            DEBUG_MODE = false;
        }

        public void ResetLocalization(string culture)
        {
            // Changes culture for the calling thread only. An unknown culture name makes the
            // CultureInfo constructor throw before either culture is set.
            var ci = new System.Globalization.CultureInfo(culture);
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        public string CryptoPassPhrase { get; } = "YOUR_CRYPTO_PASSPHRASE";


        public AppCfg() { }

        public bool DisableAllOrientation = true;



        private bool _navigateBackPending;

        public bool NavigateBackPending
        {
            get { return _navigateBackPending; }
            set { _navigateBackPending = value; }
        }

    }
}
