/*
 * Runs the startup screen. When it appears it forces portrait and checks network access. It then
 * downloads an update descriptor and picks one of three outcomes: continue to the login page, ask
 * the user to download a mandatory update, or show a maintenance notice and close the app. Every
 * continue path goes through RestoreAzureSession to OpenLoginPage, and any failure in the update
 * check takes the same path. The obsolete RestoreSession path rebuilds a session from a refresh
 * token or stored credentials. It then hands off to LoginOK, which loads the employee profile,
 * subscribes push topics and picks the next page.
 */
#region Using - 

using System;
using System.Threading.Tasks;
using IntranetAlvatec.Classes;
using System.Net.Http;
using System.Net.Security;
using IntranetAlvatec.Services;
using IntranetAlvatec.Models.Api;
using Plugin.FirebasePushNotification;
using IntranetAlvatec.Helpers;

using Application = Xamarin.Forms.Application;
using Xamarin.Forms;
using FFImageLoading;
using FFImageLoading.Config;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Resx;
using System.Collections.Generic;
using IntranetAlvatec.Views;
using Xamarin.Essentials;
using IntranetAlvatec.Services.Navigation;
using Newtonsoft.Json;
using System.Linq;
#endregion

namespace IntranetAlvatec.ViewModels
{
    public class LoadingViewModel : ViewModelBase
    {
        private readonly ILoginService _loginService;
        private readonly IProfileService _profileService;
        private readonly ICountryService _countryService;

        public LoadingViewModel(INavigationService navigationService, ILoginService loginService, IProfileService profileService, ICountryService countryService) : base(navigationService)
        {
            // TAG is assigned before LogIntranet so that the log entry carries this screen's tag.
            TAG = "Loading";
            CrossBase<Logger>.Current.LogIntranet(TAG);
            _loginService = loginService;
            _profileService = profileService;
            _countryService = countryService;
        }
        /// <summary>
        /// Both branches open the login page without an error; the biometric branch differs only in
        /// writing a trace line first.
        /// </summary>
        private void RestoreAzureSession()
        {
            if (Preferences.Get(AppPreferences.Login.BiometricEnabled, false))
            {
                CrossBase<Logger>.Current.Trace("login_error", "Biometrics enabled: true");
                OpenLoginPage(false);
            }
            else
            {
                OpenLoginPage(false);
            }
        }
        /// <summary>
        /// Tries the stored refresh token first. Failing that, it tries the stored username and
        /// password, with up to two authorization and token-exchange attempts. Every dead end opens
        /// the login page, and any exception opens it with the error flag set.
        /// </summary>
        [Obsolete]
        private async Task RestoreSession()
        {
            try
            {
                if (Preferences.Get(AppPreferences.Login.BiometricEnabled, false))
                {
                    CrossBase<Logger>.Current.Trace("login_error", "Biometrics enabled: true");
                    OpenLoginPage(false);
                    return;
                }

                if (!string.IsNullOrEmpty(CrossBase<AppCfg>.Current.RefreshToken))
                {
                    var token = await _loginService.RefreshToken(new RefreshTokenApiModel
                    {
                        RefreshToken = CrossBase<AppCfg>.Current.RefreshToken
                    });
                    // The new access token is written to AppCfg before LoginOK, because LoginOK
                    // builds the authenticated image client from AppCfg.AccessToken.
                    if (token != null && !string.IsNullOrEmpty(token.AccessToken))
                    {
                        CrossBase<AppCfg>.Current.AccessToken = token.AccessToken;
                        await LoginOK();
                    }
                    else
                    {
                        // GetAuthorization returns a pair: Item1 is the success flag, and Item2 is
                        // the authorization code on success or the error text on failure. The
                        // stored username is domain-prefixed by FormatUsername, which yields an
                        // empty string when no country matches.
                        var loginCode = await _loginService.GetAuthorization(new AuthorizationApiModel
                        {
                            UserName = await FormatUsername(Preferences.Get(AppPreferences.Login.Username, string.Empty)),
                            Password = Preferences.Get(AppPreferences.Login.Password, string.Empty)
                        });
                        CrossBase<Logger>.Current.Trace("login_error", "priemr intento de login: " + (loginCode.Item1 ? "OK" : loginCode.Item2));
                        GetTokenResponseApiModel tokenGR = null;
                        if (loginCode.Item1)
                        {
                            tokenGR = await _loginService.GetToken(new GetTokenApiModel { Code = loginCode.Item2 });
                        }
                        // A second attempt runs when either the first authorization failed or the
                        // token exchange returned null.
                        if (tokenGR == null)
                        {
                            loginCode = await _loginService.GetAuthorization(new AuthorizationApiModel
                            {
                                UserName = await FormatUsername(Preferences.Get(AppPreferences.Login.Username, string.Empty)),
                                Password = Preferences.Get(AppPreferences.Login.Password, string.Empty)
                            });
                            CrossBase<Logger>.Current.Trace("login_error", "segundo itento de login: " + (loginCode.Item1 ? "OK" : loginCode.Item2));
                            if (loginCode.Item1)
                            {
                                tokenGR = await _loginService.GetToken(new GetTokenApiModel { Code = loginCode.Item2 });
                            }
                            else
                            {
                                CrossBase<Logger>.Current.Trace("login_error", "segundo intento GetAuthorization = false");
                                OpenLoginPage(true, loginCode.Item2);
                            }
                        }

                        if (tokenGR != null)
                        {
                            if (!string.IsNullOrEmpty(tokenGR?.AccessToken))
                            {
                                // The whole token response is kept as JSON under TokenInfo so it
                                // can be read back later.
                                Preferences.Set(AppPreferences.TokenInfo, JsonConvert.SerializeObject(tokenGR));
                                await this.LoginOK();
                            }
                            else
                            {
                                CrossBase<Logger>.Current.Trace("login_error", "no hay token valido");
                                OpenLoginPage(false);
                            }
                        }
                        else
                        {
                            CrossBase<Logger>.Current.Trace("login_error", "no hay token valido");
                            OpenLoginPage(false);
                        }
                    }
                }
                else
                {
                    CrossBase<Logger>.Current.Trace("login_error", "no hay refresh token");
                    OpenLoginPage(false);
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                CrossBase<Logger>.Current.Trace("login_error", "Exception: " + ex.ToString());
                OpenLoginPage(true);
            }
        }

        /// <summary>
        /// The login page is reached through the INavigationService resolved from ViewModelLocator.
        /// A navigation exception is logged and swallowed, which leaves the user on the loading
        /// screen.
        /// </summary>
        private void OpenLoginPage(bool showError, string error = null)
        {
            try
            {
                var loginPage = new LoginPage();

                var navigationService = ViewModelLocator.Resolve<INavigationService>();
                navigationService.NavigateToPage<LoginPage>();

            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        /// <summary>
        /// IsBusy is raised here and not lowered in this class; control passes to
        /// CheckConnectivity, which starts the update check.
        /// </summary>
        public override void OnAppearing(object navigationContext)
        {
            IsBusy = true;

            base.OnAppearing(navigationContext);

            CrossBase<CrossDeviceOrientation>.Current.ForcePortrait();

            this.CheckConnectivity();

        }

        private void CheckConnectivity()
        {
            // Only NetworkAccess.Internet counts as connected; local-only, constrained, none and
            // unknown states all lead to the closing alert.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                this.CheckAppUpdate();
            }
            else
            {
                // The alert is not awaited, so OnAppearing returns at once; the continuation
                // closes the app after the user dismisses the alert.
                Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, "Cerrar").ContinueWith(task =>
                {
                    DependencyService.Get<ICloseApplicationService>().CloseApplication();
                });
            }
        }

        /// <summary>
        /// Because this method is async void, every failure must be handled inside it. A failed
        /// download, bad JSON or an unparsable version string all land in the outer catch, so
        /// startup continues to the login page without an update check.
        /// </summary>
        private async void CheckAppUpdate()
        {
            var url = CrossBase<AppCfg>.Current.UPDATE_APP_URL;
            HttpClient client = new HttpClient();

            try
            {
                string appVersionJSON = await client.GetStringAsync(url);

                UpdateAppModel updateAppData = JsonConvert.DeserializeObject<UpdateAppModel>(appVersionJSON);

                // Status 0 means normal service; any other value shows the maintenance alert and
                // closes the app.
                if (updateAppData.Status == 0)
                {
                    // True when the installed version is at least the published one. For example,
                    // installed 2.3.0 against published 2.4 gives false, so the mandatory update
                    // prompt is shown.
                    var updateVersion = CompareVersions(updateAppData.Version);
                    if (updateVersion)
                    {
                        RestoreAzureSession();
                    }
                    else
                    {
                        // With both accept and cancel buttons, DisplayAlert returns true only for
                        // the download button.
                        bool download = await Application.Current.MainPage.DisplayAlert(AppResources.app_update_warning_title, AppResources.app_update_mandatory, AppResources.app_update_download_button, AppResources.app_update_close_button);
                        if (download)
                        {
                            try
                            {
                                // A null URL becomes an empty string. If the browser cannot be
                                // launched, the exception sends startup on to the login page.
                                await Browser.OpenAsync(updateAppData.URL ?? "", BrowserLaunchMode.SystemPreferred);
                            }
                            catch (Exception)
                            {
                                RestoreAzureSession();
                            }
                        }
                        else
                        {
                            DependencyService.Get<ICloseApplicationService>().CloseApplication();
                        }
                    }
                }
                else
                {
                    ShowMaintenanceAlert();
                }
            }
            catch (Exception)
            {
                RestoreAzureSession();
            }
        }

        /// <summary>
        /// Not awaited; the app is closed once the single-button alert is dismissed.
        /// </summary>
        private void ShowMaintenanceAlert()
        {
            Application.Current.MainPage.DisplayAlert(AppResources.app_update_warning_title, AppResources.app_update_maintenance, AppResources.app_update_close_button).ContinueWith(task =>
            {
               DependencyService.Get<ICloseApplicationService>().CloseApplication();
            });
        }

        /// <summary>
        /// System.Version throws on malformed strings. It also ranks fewer components lower:
        /// installed "1.2" against published "1.2.0" compares as lower, because the missing build
        /// number counts as -1, which triggers the update prompt.
        /// </summary>
        private bool CompareVersions(string version)
        {
            Version myVersion = new Version(AppInfo.VersionString);
            Version newVersion = new Version(version);
            return myVersion >= newVersion;
        }
        /// <summary>
        /// FFImageLoading is reinitialized around the current access token, so this must run after
        /// the token is stored. The certificate callback accepts a server only when there are no
        /// SSL policy errors.
        /// </summary>
        private async Task LoginOK()
        {
            ImageService.Instance.Initialize(new Configuration
            {
                HttpClient = new HttpClient(new AuthenticatedHttpImageClientHandler(CrossBase<AppCfg>.Current.AccessToken)
                {
                    ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; }
                })
            });

            // A null profile ends at the login page, with no employee data or push subscriptions
            // set.
            var profile = await _profileService.GetEmployeeProfile();

            if (profile != null)
            {
                CrossBase<LoginHelper>.Current.SetEmployeeData(profile);
                // Each profile field becomes a push topic, so the user receives notifications
                // aimed at their rank, area, country, delegation, code, company, business or
                // title.
                string[] subscribe = {
                    profile.Employerank,
                    profile.AreaCode,
                    profile.Country,
                    profile.Delegation,
                    profile.Employecode,
                    profile.CompanyCode,
                    profile.BusinessCode,
                    profile.EtitleCode
                };
                CrossFirebasePushNotification.Current.Subscribe(subscribe);
                CrossBase<AppCfg>.Current.ENABLE_DISPONIBILIDAD = profile.ActiveAvailability;
                CrossBase<Logger>.Current.Login(profile.Employecode, profile.Country, profile.Company, profile.Business, profile.Area, profile.Puesto, profile.Employerank, profile.Delegation, TAG);
                // The consent check decides the destination: users who have not accepted go to the
                // RGPD page instead of the origin page.
                var acceptedRGPD = await ViewModelLocator.Resolve<IProfileService>().HasUserAcceptedRGPD();

                if(acceptedRGPD)
                {
                    if (CrossBase<AppCfg>.Current.GoToNotifications)
                    {
                        // The origin page is restored first, and the flag is cleared before the
                        // notifications page is opened on top, so a later login does not reopen
                        // notifications.
                        navigationService.NavigateToOrigin();
                        CrossBase<AppCfg>.Current.GoToNotifications = false;
                        var resolvedNavigationService = ViewModelLocator.Resolve<INavigationService>();
                        await CrossBase<NavigationHelper>.Current.NavigateTo("notificaciones_bicolor", AppResources.notification_title, "notificaciones", resolvedNavigationService);
                    }else{
                        navigationService.NavigateToOrigin();
                    }
                }else{
                    navigationService.NavigateTo<RGPDViewModel>();
                }
            }
            else
            {
                OpenLoginPage(false);
            }
        }

        /// <summary>
        /// Takes the first two letters as a lowercase code and passes it as the Language of the
        /// country query. It then matches Countryk against the uppercase code. For example,
        /// "esuser" gives code "es"; a country with Countryk "ES" and Domain "D" stores "D" as the
        /// login domain and returns "D\esuser". A null list or no match returns an empty string, as
        /// do usernames shorter than two characters unless some Countryk is empty.
        /// </summary>
        private async Task<string> FormatUsername(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return string.Empty;
            }

            var countryCode = username.Length  >= 2 ? username.Substring(0, 2).ToLower() : string.Empty;

            List<Country> countries = await _countryService.GetCountries(new GetCountryItemApiModel { Language = countryCode });
            if (countries != null)
            {
                Country matchingCountry = countries.FirstOrDefault(c => c.Countryk.Equals(countryCode.ToUpper()));

                if (matchingCountry != null)
                {
                    Preferences.Set(AppPreferences.Login.Domain, matchingCountry.Domain);
                    return matchingCountry.Domain + "\\" + username;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
