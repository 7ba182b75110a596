// Stand-in for Microsoft.Identity.Client (MSAL): signs in against the token endpoint under the authority (rerooted at
// INTRANET_SERVER_URL) with DEVICE_ACCOUNT/DEVICE_PASSWORD, and keeps the account and its tokens in DEVICE_DATA/msal-cache.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Identity.Client
{
    public interface IAccount
    {
        string Username { get; }
    }

    public class AuthenticationResult
    {
        public AuthenticationResult(string accessToken) => AccessToken = accessToken;

        public string AccessToken { get; }
    }

    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();

        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);

        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);

        Task RemoveAsync(IAccount account);
    }

    public class PublicClientApplicationBuilder
    {
        readonly string clientId;
        string authority;

        PublicClientApplicationBuilder(string clientId) => this.clientId = clientId;

        public static PublicClientApplicationBuilder Create(string clientId) => new PublicClientApplicationBuilder(clientId);

        /// <summary>
        /// The keychain group is ignored in this stub, unlike MSAL, which uses it for the shared
        /// token cache on iOS.
        /// </summary>
        public PublicClientApplicationBuilder WithIosKeychainSecurityGroup(string keychainSecurityGroup) => this;

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri) => this;

        public PublicClientApplicationBuilder WithAuthority(string authorityUri)
        {
            authority = authorityUri;
            return this;
        }

        /// <summary>
        /// With no authority set, this stub fails later when it builds a Uri from null, unlike
        /// MSAL, which defaults to the common Microsoft authority.
        /// </summary>
        public IPublicClientApplication Build() => new PublicClientApplication(clientId, authority);
    }

    public class AcquireTokenSilentParameterBuilder
    {
        readonly PublicClientApplication application;
        readonly IEnumerable<string> scopes;
        readonly IAccount account;
        string authority;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication application, IEnumerable<string> scopes, IAccount account)
        {
            this.application = application;
            this.scopes = scopes;
            this.account = account;
        }

        public AcquireTokenSilentParameterBuilder WithAuthority(string authorityUri)
        {
            authority = authorityUri;
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync() => application.RefreshAsync(authority, scopes, account);
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        readonly PublicClientApplication application;
        readonly IEnumerable<string> scopes;
        string authority;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication application, IEnumerable<string> scopes)
        {
            this.application = application;
            this.scopes = scopes;
        }

        /// <summary>
        /// The parent and the web view choice are ignored because this stub shows no sign-in page;
        /// MSAL uses them to present one.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent) => this;

        public AcquireTokenInteractiveParameterBuilder WithUseEmbeddedWebView(bool useEmbeddedWebView) => this;

        public AcquireTokenInteractiveParameterBuilder WithAuthority(string authorityUri)
        {
            authority = authorityUri;
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync() => application.SignInAsync(authority, scopes);
    }

    internal class CachedAccount : IAccount
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        static readonly HttpClient Http = new HttpClient();
        readonly string clientId;
        readonly string authority;

        public PublicClientApplication(string clientId, string authority)
        {
            this.clientId = clientId;
            this.authority = authority;
        }

        static string CachePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("DEVICE_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".intranetalvatec-device");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "msal-cache.json");
            }
        }

        static CachedAccount ReadCache() => File.Exists(CachePath) ? JsonConvert.DeserializeObject<CachedAccount>(File.ReadAllText(CachePath)) : null;

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            var account = ReadCache();
            return Task.FromResult<IEnumerable<IAccount>>(account == null ? new IAccount[0] : new IAccount[] { account });
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account) =>
            new AcquireTokenSilentParameterBuilder(this, scopes, account);

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes) =>
            new AcquireTokenInteractiveParameterBuilder(this, scopes);

        public Task RemoveAsync(IAccount account)
        {
            var cached = ReadCache();
            if (cached != null && cached.Username == account?.Username)
                File.Delete(CachePath);
            return Task.CompletedTask;
        }

        /// <summary>
        /// This stub posts a refresh grant on every silent call, unlike MSAL, which returns a
        /// cached access token while it is still valid.
        /// </summary>
        internal async Task<AuthenticationResult> RefreshAsync(string authorityUri, IEnumerable<string> scopes, IAccount account)
        {
            var cached = ReadCache();
            if (account == null || cached == null || cached.Username != account.Username)
                throw new MsalUiRequiredException("user_null", "No account is signed in.");
            try
            {
                return await RequestTokenAsync(authorityUri, new Dictionary<string, string>
                {
                    ["grant_type"] = "refresh_token",
                    ["client_id"] = clientId,
                    ["scope"] = string.Join(" ", scopes),
                    ["refresh_token"] = cached.RefreshToken
                }, cached);
            }
            catch (Exception ex) when (!(ex is MsalUiRequiredException))
            {
                // Every failure, network errors included, becomes a UI-required error in this
                // stub, whereas MSAL raises other exception types for service or network faults.
                throw new MsalUiRequiredException("invalid_grant", ex.Message);
            }
        }

        /// <summary>
        /// This stub signs in with a password grant built from environment variables instead of an
        /// interactive page, and reports a cancel when either variable is empty.
        /// </summary>
        internal Task<AuthenticationResult> SignInAsync(string authorityUri, IEnumerable<string> scopes)
        {
            var username = Environment.GetEnvironmentVariable("DEVICE_ACCOUNT");
            var password = Environment.GetEnvironmentVariable("DEVICE_PASSWORD");
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                throw new MsalException("authentication_canceled", "The user canceled the sign-in.");
            return RequestTokenAsync(authorityUri, new Dictionary<string, string>
            {
                ["grant_type"] = "password",
                ["client_id"] = clientId,
                ["scope"] = string.Join(" ", scopes),
                ["username"] = username,
                ["password"] = password
            }, null);
        }

        /// <summary>
        /// Posts to {authority}/oauth2/v2.0/token, the authority's host replaced by INTRANET_SERVER_URL when set,
        /// and stores the account with the tokens it answers.
        /// </summary>
        async Task<AuthenticationResult> RequestTokenAsync(string authorityUri, Dictionary<string, string> form, CachedAccount cached)
        {
            var authorityUrl = new Uri(authorityUri ?? authority);
            var server = Environment.GetEnvironmentVariable("INTRANET_SERVER_URL");
            var root = string.IsNullOrEmpty(server) ? authorityUrl.GetLeftPart(UriPartial.Authority) : server.TrimEnd('/');
            var endpoint = $"{root}/{authorityUrl.AbsolutePath.Trim('/')}/oauth2/v2.0/token";

            using (var response = await Http.PostAsync(endpoint, new FormUrlEncodedContent(form)))
            {
                var body = JObject.Parse(await response.Content.ReadAsStringAsync());
                if (!response.IsSuccessStatusCode)
                    throw new MsalException((string)body["error"] ?? "request_failed", (string)body["error_description"] ?? response.ReasonPhrase);

                var account = new CachedAccount
                {
                    Username = (string)body["username"] ?? cached?.Username,
                    Name = (string)body["name"] ?? cached?.Name,
                    RefreshToken = (string)body["refresh_token"] ?? cached?.RefreshToken,
                    AccessToken = (string)body["access_token"]
                };
                File.WriteAllText(CachePath, JsonConvert.SerializeObject(account, Formatting.Indented));
                return new AuthenticationResult(account.AccessToken);
            }
        }
    }
}
