/*
 * Signs the user in with MSAL, keeps the access token in shared app config, and uses it for Graph
 * calls (passed through AppCfg.Reroot) on the signed-in user's profile and photo. SignInAsync
 * first tries a silent token and falls back to interactive sign-in in an embedded web view. It
 * then fetches the profile and downloads the photo to a fixed file in app data.
 * GetProfilePhotoPath reads that file, UpdateProfilePhotoAsync uploads a replacement behind a
 * progress popup, and SignOutAsync clears cached accounts, the stored token and the photo file.
 * Download and upload read the token from CrossBase<AppCfg>.Current.AccessToken, so they need a
 * prior successful sign-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Resx;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Net.Http;
using System.IO;

namespace IntranetAlvatec.Services
{
    public class AuthService : BaseHttpDataService, IAuthService
    {
        /// <summary>
        /// Requested in both the silent and the interactive token acquisition.
        /// </summary>
        private readonly string[] Scopes = { "User.ReadWrite" };

        private readonly IPublicClientApplication _pca;
        /// <summary>
        /// Set outside this class and handed to WithParentActivityOrWindow, only when interactive
        /// sign-in runs.
        /// </summary>
        public static object ParentWindow { get; set; }

        /// <summary>
        /// Returned by GetToken. Only SignInAsync assigns it, and SignOutAsync leaves it unchanged.
        /// </summary>
        private string _token;


        readonly AuthEnvironment environment;
        public AuthService()
        {
            environment = AuthEnvironment.GetEnvironment();

            // Client ID, iOS keychain group (taken from AppId), redirect URI and authority all
            // come from the environment picked by GetEnvironment, so the client is fixed for this
            // instance's lifetime.
            _pca = PublicClientApplicationBuilder.Create(environment.ClientID)
                                                 .WithIosKeychainSecurityGroup(environment.AppId)
                                                 .WithRedirectUri(environment.RedirectUri)
                                                 .WithAuthority(environment.Authority)
                                                 .Build();
        }

        public string GetToken()
        {
            return _token;
        }

        /// <summary>
        /// Returns the response body of GET /me whatever the status code. On any exception it
        /// returns the exception text instead of throwing, so the caller receives a string in every
        /// case.
        /// </summary>
        public async Task<string> GetHttpContentWithTokenAsync(string token)
        {
            try
            {
                var client = new HttpClient();
                var message = new HttpRequestMessage(HttpMethod.Get, AppCfg.Reroot("https://graph.microsoft.com/v1.0/me"));
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var response = await client.SendAsync(message);
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Uses the shared config token rather than _token. Errors are only logged, so after a
        /// failure no file may exist and GetProfilePhotoPath falls back to the placeholder.
        /// </summary>
        public async Task DownloadProfilePhotoAsync( string savePath)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", CrossBase<AppCfg>.Current.AccessToken);

                    string url = AppCfg.Reroot($"https://graph.microsoft.com/v1.0/me/photo/$value");

                    HttpResponseMessage response = await client.GetAsync(url);
                    // A non-success status throws here and lands in the catch below, so no file is
                    // created or overwritten for an error response.
                    response.EnsureSuccessStatusCode();
                    using (Stream contentStream = await response.Content.ReadAsStreamAsync())
                    {
                        // FileMode.Create replaces any previously downloaded photo.
                        using (FileStream fileStream = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                        {
                            contentStream.CopyTo(fileStream);
                        }
                    }
                    Console.WriteLine("Photo downloaded successfully.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error occurred: " + ex.Message);
            }

        }
        public async Task<bool> UpdateProfilePhotoAsync(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                    throw new FileNotFoundException("File not found.", filePath);

                var fileInfo = new FileInfo(filePath);
                // Size in MiB: a 5,242,880-byte file gives 5,242,880 / 1,048,576 = 5.0, which
                // exceeds 4 and stops before any request. A file of exactly 4 MiB (4.0) is
                // allowed.
                var sizeInMb = fileInfo.Length / (1024.0 * 1024.0);

                if (sizeInMb > 4)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.photo_upload_too_large, AppResources.ok);
                    return false;
                }

                // Shared by the upload callback and the popup, so progress written by the callback
                // shows on screen. Values run from 0 to 1.
                var progressBar = new ProgressBar { ProgressColor = Color.Green };
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", CrossBase<AppCfg>.Current.AccessToken);
                    using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        using (var content = new StreamContent(fileStream))
                        {
                            // The callback sets the bar to uploaded/total. For example, 2,048 of
                            // 8,192 bytes gives 0.25.
                            using (var progressableContent = new ProgressableStreamContent(
                                 content,
                                 4096,
                                 (uploaded, total) =>
                                 {
                                     Console.WriteLine(string.Format("{0} of {1} bytes uploaded: {2}%", uploaded, total, ((double)uploaded / total)));
                                     progressBar.Progress = ((double)uploaded / total);
                                 }
                                ))
                            {
                                var popupPage = new Rg.Plugins.Popup.Pages.PopupPage
                                {
                                    Content = new StackLayout
                                    {
                                        BackgroundColor = Color.White,
                                        Margin = 40,
                                        Padding = new Thickness(40, 60, 40, 60),
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children = {
                                                     new Label { Text = AppResources.photo_upload_progress_text, HorizontalTextAlignment = TextAlignment.Center, FontSize = 18, TextColor = Color.Black },
                                                     progressBar
                                                   }
                                    }
                                };

                                // Pushed before the request so the popup is visible for the whole
                                // upload.
                                await PopupNavigation.Instance.PushAsync(popupPage);

                                // The body is labelled image/jpeg whatever the file's real format,
                                // and the server's reply decides whether it is accepted.
                                content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");

                                var url = AppCfg.Reroot($"https://graph.microsoft.com/v1.0/me/photo/$value");
                                HttpResponseMessage response;
                                // Only on Android is the progress-reporting wrapper sent. Other
                                // platforms send the plain content.
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    response = await httpClient.PutAsync(url, progressableContent);
                                }
                                else
                                {
                                    response = await httpClient.PutAsync(url, content);
                                }

                                // The popup is closed before any alert is shown, so an error
                                // dialog is not hidden behind it.
                                await PopupNavigation.Instance.PopAllAsync();

                                if (response.IsSuccessStatusCode)
                                {
                                    Console.WriteLine("Photo uploaded successfully.");
                                    return true;
                                }
                                else
                                {
                                    // A 400 body is read as an error object. The code
                                    // ValidationByteSizeTooLarge shows the too-large message, and
                                    // any other 400 code shows the invalid-format message. Every
                                    // other non-success status shows the server-error message.
                                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                                    {
                                        UploadError userError = JsonConvert.DeserializeObject<UploadError>(await response.Content.ReadAsStringAsync());
                                        Console.WriteLine(userError.Error.Code);
                                        if (userError.Error.Code == "ValidationByteSizeTooLarge")
                                            await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.photo_upload_too_large, AppResources.ok);
                                        else
                                            await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.photo_upload_invalid_format, AppResources.ok);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.photo_upload_server_error, AppResources.ok);
                                    }
                                    return false;
                                }
                            }

                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // The failure may occur before the popup was pushed (for example, the missing-file
                // exception thrown above) or after it was already closed, so it is popped only
                // when one is open.
                if (PopupNavigation.Instance.PopupStack?.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync();
                await Application.Current.MainPage.DisplayAlert(AppResources.error, "Error occurred: " + ex.Message, AppResources.ok);
                Console.WriteLine("Error occurred: " + ex.Message);
                return false;
            }

        }
        /// <summary>
        /// The local photo path, or the bundled placeholder name when no photo has been downloaded.
        /// </summary>
        public string GetProfilePhotoPath()
        {
            // The same fixed path that sign-in writes and sign-out deletes.
            var savePath = FileSystem.AppDataDirectory + "/profilephoto.jpg";
            if (File.Exists(savePath))
                return savePath;
            else
                return "no_image.png";
        }
        /// <summary>
        /// Returns true once a token is obtained, even if the profile request or photo download
        /// fails, because both of those swallow their errors.
        /// </summary>
        public async Task<bool> SignInAsync()
        {
            try
            {
                var accounts = await _pca.GetAccountsAsync();
                // With no cached account, FirstOrDefault yields null. That case, or any silent
                // failure needing user interaction, raises MsalUiRequiredException and moves to
                // interactive sign-in.
                AuthenticationResult authResult = await _pca.AcquireTokenSilent(Scopes, accounts.FirstOrDefault())
                                                              .WithAuthority(environment.Authority)
                                                              .ExecuteAsync();

                // Stored in shared config because the photo download and upload read it from
                // there.
                CrossBase<AppCfg>.Current.AccessToken = authResult?.AccessToken;
                _token = authResult.AccessToken;
                // The returned body is discarded.
                await GetHttpContentWithTokenAsync(authResult.AccessToken);

                var savePath = FileSystem.AppDataDirectory + "/profilephoto.jpg";
                await DownloadProfilePhotoAsync(savePath);

                return true;
            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    AuthenticationResult authResult = await _pca.AcquireTokenInteractive(Scopes)
                                                              .WithParentActivityOrWindow(ParentWindow)
                                                              .WithUseEmbeddedWebView(true)
                                                              .WithAuthority(environment.Authority)
                                                              .ExecuteAsync();

                    // Only the interactive path writes the token to SecureStorage. The silent path
                    // leaves that entry unchanged.
                    await SecureStorage.SetAsync("AccessToken", authResult?.AccessToken);
                    CrossBase<AppCfg>.Current.AccessToken = authResult?.AccessToken;
                    _token = authResult?.AccessToken;
                    await GetHttpContentWithTokenAsync(authResult?.AccessToken);

                    var savePath = FileSystem.AppDataDirectory + "/profilephoto.jpg";
                    await DownloadProfilePhotoAsync(savePath);
                    return true;
                }
                catch (Exception)
                {

                    // Any interactive failure, including the user cancelling, returns false.
                    return false;
                }

            }
            catch (Exception)
            {

                // Other exceptions from the silent path return false without trying interactive
                // sign-in.
                return false;
            }

        }

        public async Task<bool> SignOutAsync()
        {
            try
            {
                IEnumerable<IAccount> accounts = await _pca.GetAccountsAsync();
                // Re-reads the account list after each removal and loops until it is empty, so
                // every cached account is removed.
                while (accounts.Any())
                {
                    await _pca.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await _pca.GetAccountsAsync();
                }
                SecureStorage.Remove("AccessToken");
                // A failure deleting the photo is ignored, so sign-out still returns true once the
                // accounts and the token entry are cleared.
                try
                {
                    File.Delete(FileSystem.AppDataDirectory + "/profilephoto.jpg");
                }
                catch (Exception)
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Shape of a 400 upload response body: an "error" object holding "code" and "message". Only
    /// Code is read by the upload logic.
    /// </summary>
    public class UploadError
    {
        [JsonProperty("error")]
        public UploadErrorDetails Error;

        public class UploadErrorDetails
        {
            [JsonProperty("code")]
            public string Code;

            [JsonProperty("message")]
            public string Message;
        }
    }
}
