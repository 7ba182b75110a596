/*
 * Backs the login screen. It holds the entered credentials and error text for binding, and exposes
 * commands for credential login, Azure sign-in, two web-view pages and key recovery. Credential
 * login runs LoginAction, which checks the fields and resets the user, then LoginTask. LoginTask
 * prefixes the username with a domain, requests an authorization code and exchanges it for a
 * token, retrying once. On appearing, a silent Azure sign-in is tried first. Each successful path
 * ends in LoginOK, which loads the employee profile, configures image loading and push topics, and
 * navigates to RGPD consent or the origin page.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Services;
using System.Threading.Tasks;
using Application = Xamarin.Forms.Application;
using System.Linq;
using IntranetAlvatec.Classes;
using System.Net.Http;
using System.Net.Security;
using IntranetAlvatec.Models.Api;
using Plugin.FirebasePushNotification;
using IntranetAlvatec.Helpers;
using FFImageLoading.Config;
using FFImageLoading;
using IntranetAlvatec.Resx;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.Collections.Generic;
using IntranetAlvatec.Views;
using IntranetAlvatec.Services.Navigation;
using Autofac;

namespace IntranetAlvatec.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {

        bool _rememberCredentialsChecked;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool RememberCredentialsChecked
        {
            get => _rememberCredentialsChecked;
            set
            {
                _rememberCredentialsChecked = value;
                OnPropertyChanged(nameof(RememberCredentialsChecked));
            }
        }

        private string _username;
        /// <summary>
        /// Input is stored upper-cased, so later country-code matching sees uppercase letters.
        /// Callers must not assign null, because ToUpper is called on the value.
        /// </summary>
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value.ToUpper();
                OnPropertyChanged(nameof(Username));
            }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// Recomputed on every read, with no change notification, so bindings see a new language
        /// only when they re-read it.
        /// </summary>
        public string CurrentLang
        {
            get
            {
                return LanguageHelper.CurrentThreadLanguage();
            }
        }

        private string _error;
        public string Error
        {
            get { return _error; }
            set
            {
                SetProperty(ref _error, value);
            }
        }


        private readonly ILoginService _loginService;
        private readonly IProfileService _profileService;
        private readonly ICountryService _countryService;

        private readonly IAuthService _authService;

        private bool _firstLoading;

        public LoginViewModel(
            INavigationService navigationService,
            ILoginService loginService,
            IProfileService profileService,
            ICountryService countryService,
            IAuthService authService
            ) : base(navigationService)
        {
            TAG = "Login";
            CrossBase<Logger>.Current.LogIntranet(TAG);
            _loginService = loginService;
            _profileService = profileService;
            _countryService = countryService;
            _firstLoading = true;
            _authService = authService;
        }

        ICommand _loginCommand;

        public ICommand LoginCommand
        {
            get
            {
                // Created on first access and cached, so the same Command instance is returned
                // afterwards; the chat and two-factor commands below create a new instance on each
                // read.
                return _loginCommand ?? (_loginCommand = new Command(LoginAction));
            }
        }

        ICommand _azureLoginCommand;
        public ICommand AzureLoginCommand
        {
            get
            {
                return _azureLoginCommand ?? (_azureLoginCommand = new Command(AzureLoginCommandExecuted));
            }
        }

        public ICommand TrinityChatCommand
        {
            get
            {
                return new Command(() => TrinityChatCommandExecuted());
            }
        }

        public ICommand DobleFactorCommand
        {
            get
            {
                return new Command(() => DobleFactorCommandExecuted());
            }
        }

        /// <summary>
        /// Sets the URL, title and button visibility on the WebViewNavigationViewModel resolved
        /// from the locator, then navigates to WebViewNavigationPage.
        /// </summary>
        private void TrinityChatCommandExecuted()
        {
            var webViewParams = ViewModelLocator.Resolve<WebViewNavigationViewModel>();
            webViewParams.Uri = CrossBase<AppCfg>.Current.TRINITY_CHAT_URL;
            webViewParams.Titulo = AppResources.chat_with_trinity_title;
            webViewParams.ShowFavButton = false;
            webViewParams.IconVisible = false;

            ViewModelLocator.Resolve<INavigationService>().NavigateToPage<WebViewNavigationPage>();
        }

        private void DobleFactorCommandExecuted()
        {
            var webViewParams = ViewModelLocator.Resolve<WebViewNavigationViewModel>();
            webViewParams.Uri = CrossBase<AppCfg>.Current.DOBLE_FACTOR_URL;
            webViewParams.Titulo = AppResources.two_factor_authentication_title;
            webViewParams.ShowFavButton = false;
            webViewParams.IconVisible = false;

            ViewModelLocator.Resolve<INavigationService>().NavigateToPage<WebViewNavigationPage>();
        }

        /// <summary>
        /// This method is async void, so exceptions are caught here and shown as a retry alert;
        /// IsBusy is always cleared in finally.
        /// </summary>
        private async void AzureLoginCommandExecuted()
        {
            try
            {
                IsBusy = true;

                // A false result, like an exception, only shows the retry alert and leaves the
                // user on this page.
                if (await _authService.SignInAsync())
                {
                    await LoginOK();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.connection_retry, AppResources.retry_again, AppResources.ok);
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.connection_retry, AppResources.retry_again, AppResources.ok);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void LoginAction()
        {
            // The busy flag blocks a second submission while a login is running.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                await Application.Current.MainPage.DisplayAlert(
                    AppResources.error,
                    AppResources.all_fields_are_required,
                    AppResources.ok);
                IsBusy = false;
                return;
            }
            Error = string.Empty;
            // Previous user state in AppCfg is reset before the new attempt.
            CrossBase<AppCfg>.Current.ResetUser();
            // LoginTask is not awaited; IsBusy stays true until LoginTask lowers it.
            LoginTask();
        }

        private async void LoginTask()
        {
            IsBusy = true;
            // The bound Username is used when present, otherwise the stored one;
            // FormatUsernameAsync returns the name unchanged when no domain is found.
            var username = !string.IsNullOrEmpty(Username) ? await FormatUsernameAsync(Username) : await FormatUsernameAsync(Preferences.Get(AppPreferences.Login.Username, string.Empty));

            if (string.IsNullOrEmpty(username))
            {
                Error = AppResources.login_error;
                IsBusy = false;
                return;
            }
            var credentials = new AuthorizationApiModel { UserName = username, Password = Password };
            // Item1 is the success flag, and Item2 is either the authorization code or the failure
            // text.
            var loginCode = await _loginService.GetAuthorization(credentials);
            GetTokenResponseApiModel token = null;

            if (loginCode.Item1)
            {
                token = await _loginService.GetToken(new GetTokenApiModel { Code = loginCode.Item2 });
            }
            // One retry with the same credentials runs when either the authorization failed or the
            // token exchange returned null.
            if (token == null)
            {
                loginCode = await _loginService.GetAuthorization(credentials);
                if (loginCode.Item1)
                {
                    token = await _loginService.GetToken(new GetTokenApiModel { Code = loginCode.Item2 });
                }
            }

            if (token != null)
            {
                Preferences.Set(AppPreferences.TokenInfo, JsonConvert.SerializeObject(token));
                await this.LoginOK();
            }
            else
            {
                // When the last authorization failed, its text is shown. When authorization
                // succeeded but no token came back, Error becomes null and then falls back to
                // error_server.
                Error = loginCode.Item1 ? null : loginCode.Item2;
                if (string.IsNullOrEmpty(Error))
                    Error = AppResources.error_server;
            }

            // Reached after LoginOK as well, so the busy indicator is cleared on both success and
            // failure.
            IsBusy = false;
        }
        ICommand _recoverKeyCommand;
        public ICommand RecoverKeyCommand
        {
            get
            {
                return _recoverKeyCommand ?? (_recoverKeyCommand = new Command(RecoverKeyAction));
            }
        }
        private void RecoverKeyAction()
        {
            navigationService.NavigateToPage<Views.KeyRecovery.KeyRecoveryPage>();
        }
        
        /// <summary>
        /// Differs from the loading screen's version in two ways: the busy flag is lowered before
        /// the consent check, and a null profile shows a retry alert instead of opening the login
        /// page.
        /// </summary>
        private async Task LoginOK()
        {
            IsBusy = true;
            ImageService.Instance.Initialize(new Configuration
            {
                HttpClient = new HttpClient(new AuthenticatedHttpImageClientHandler(CrossBase<AppCfg>.Current.AccessToken)
                {
                    ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; }
                })
            });

            var profile = await _profileService.GetEmployeeProfile();

            if (profile != null)
            {
                CrossBase<LoginHelper>.Current.SetEmployeeData(profile);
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
                CrossBase<Logger>.Current.Login(profile.Employecode, profile.Country, profile.Company, profile.Business, profile.Area, profile.Puesto, profile.Employerank, profile.Delegation, "LoginPage");
                // Busy is cleared before the RGPD lookup, so navigation happens with the indicator
                // already off.
                IsBusy = false;
                var acceptedRGPD = await ViewModelLocator.Resolve<IProfileService>().HasUserAcceptedRGPD();
                if(acceptedRGPD)
                {
                    if (CrossBase<AppCfg>.Current.GoToNotifications)
                    {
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
                await Application.Current.MainPage.DisplayAlert(AppResources.connection_retry, AppResources.retry_again, AppResources.ok);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Maps the first two letters to a fixed domain group, with DEBUG_MODE choosing the
        /// alternative value. For example, "ESUSER" outside debug mode gives "EMEA\ESUSER". An
        /// unlisted prefix leaves the domain empty, giving "\ESUSER", and names shorter than two
        /// characters throw in Substring.
        /// </summary>
        private string FormatUsername(string username)
        {
            var domain = string.Empty;
            var country = username.Substring(0, 2);
            switch (country)
            {
                case "ES":
                case "DE":
                case "FR":
                case "PT":
                case "ZA":
                case "TR":
                    domain = CrossBase<AppCfg>.Current.DEBUG_MODE ? "TESTEMEA" : "EMEA";
                    break;

                case "PE":
                case "PY":
                case "MX":
                case "CO":
                case "CL":
                case "UY":
                case "AR":
                    domain = CrossBase<AppCfg>.Current.DEBUG_MODE ? "TESTLATAM1" : "LATAM1";
                    break;

                case "CN":
                case "AU":
                case "IN":
                case "SG":
                    domain = CrossBase<AppCfg>.Current.DEBUG_MODE ? "TESTAPAC" : "APAC";
                    break;

                case "BR":
                    domain = CrossBase<AppCfg>.Current.DEBUG_MODE ? "latam2.corp.example" : "LATAM2";
                    break;

                default:
                    break;
            }
            return domain + "\\" + username;
        }

        /// <summary>
        /// Same lookup as the loading screen's FormatUsername, but a null list or no match returns
        /// the raw username instead of an empty string. Because Username is upper-cased, "ESUSER"
        /// becomes code "es" and is compared with Countryk "ES".
        /// </summary>
        private async Task<string> FormatUsernameAsync(string username)
        {
            var countryCode = username.Length >= 2 ? username.Substring(0, 2).ToLower() : string.Empty;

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
                    return username;
                }
            }
            else
            {
                return username;
            }
        }

        // se procesa tarea en el método OnAppearing de la vista para comprobar la validez
        // del token guardado sin necesidad de pasar por esta página
        public override async void OnAppearing(object navigationContext)
        {
            IsBusy = true;

            // The Azure sign-in check runs on the thread pool; it is awaited below, and a true
            // result continues straight into LoginOK.
            var azureLoginTask = Task.Run(() => AzureHelper.AzureLoginTask(_authService));

            Task.WaitAll();
            if (await azureLoginTask)
            {
                await LoginOK();
            }
            IsBusy = false;
            // The base handler runs only after the silent sign-in attempt, and LoginOK when it
            // ran, have finished.
            base.OnAppearing(navigationContext);
        }

        /// <summary>
        /// The flag is written only when checked; unchecking never clears a value that was stored
        /// earlier.
        /// </summary>
        private void SetRememberLoginData()
        {
            if (RememberCredentialsChecked)
            {
                Preferences.Set(AppPreferences.Login.RememberCredentials, RememberCredentialsChecked);
            }
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
        }

    }
}
