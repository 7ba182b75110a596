/*
 * Sets a new password. It checks the two entered passwords, then sends the new one to the profile
 * service with employee data taken from AppData, and goes back to the login page on success.
 * Option1 and Option2 are two flags whose setters recolour ColorFondo and ColorFondo2 through
 * HandleBackgroundColor, and OnAppearing turns on the second. The info command shows one popup
 * instance that the constructor creates.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    public partial class SetPasswordViewModel : ViewModelBase
    {
        private bool _option1;
        private bool _option2;
        private Color _colorFondo, _colorFondo2;
        private string _password;
        private string _confirmPassword;
        /// <summary>
        /// Both commands are created on first read and then cached, so bindings always receive the
        /// same instance.
        /// </summary>
        private ICommand _setNewPwdCommand;
        private ICommand _openInfoPopupCommand;
        private IProfileService _profileService;
        private TranslateExtension _translateExtension;
        private PasswordInfoPopup _pwdInfoPopup;
        public bool Option1
        {
            get { return _option1; }
            set
            {
                _option1 = value;
                HandleBackgroundColor();
                OnPropertyChanged("Option1");
            }
        }
        public bool Option2
        {
            get { return _option2; }
            set
            {
                _option2 = value;
                HandleBackgroundColor();
                OnPropertyChanged("Option2");
            }
        }
        public Color ColorFondo
        {
            get { return _colorFondo; }
            set
            {
                _colorFondo = value;
                OnPropertyChanged("ColorFondo");
            }
        }
        public Color ColorFondo2
        {
            get { return _colorFondo2; }
            set
            {
                _colorFondo2 = value;
                OnPropertyChanged("ColorFondo2");
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }
        public ICommand SetNewPwdCommand => _setNewPwdCommand ?? (_setNewPwdCommand = new Command(SetNewPwdAction));

        /// <summary>
        /// Checks run in order: both fields filled, then equal, then format, and only the first
        /// failure is reported. IsBusy is cleared after the alert or request finishes.
        /// </summary>
        private async void SetNewPwdAction()
        {
            IsBusy = true;
            // Requires at least 8 characters, with at least three of four kinds present:
            // lowercase, uppercase, digit and one of the listed symbols. For example, "abcdefg1"
            // fails, with two kinds, and "Abcdefg1" passes.
            Regex pattern = new Regex(@"^((?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])|(?=.*[a-z])(?=.*[A-Z])(?=.*[!@#$%&/=?_.,:;\\\\\\\\-])|(?=.*[a-z])(?=.*[0-9])(?=.*[!@#$%&/=?_.,:;\\\\\\\\-])|(?=.*[A-Z])(?=.*[0-9])(?=.*[!@#$%&/=?_.,:;\\\\\\\\-])).{8,}");
            if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(ConfirmPassword))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("required_fields"), AppResources.ok);
            }
            else if (!Password.Equals(ConfirmPassword))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("passwords_must_equals"), AppResources.ok);
            }
            else if (pattern.IsMatch(Password))
            {
                await PasswordMatch();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("format_password_error"), AppResources.ok);
            }
            IsBusy = false;
        }
        private async Task PasswordMatch()
        {
            var model = new GetRecoverKeyApiModel()
            {
                CodEmpleado = CrossBase<AppData>.Current.CodigoEmpleado,
                Password = Password,
                FechaNac = FormatDate(CrossBase<AppData>.Current.BirthDate),
                Dni = CrossBase<AppData>.Current.DocNumber,
                NumSS = CrossBase<AppData>.Current.NumSS,
                Type = "mobile",
                Pais = "ES",
                TipoEmpleado = "E",
                CaptchaMsg = null
            };
            // Sends the new password together with stored identity data.
            RecoverKeyApiModel result = await _profileService.RecoverKey(model);
            // A null result shows nothing, and the user stays on this page.
            if (result != null)
            {
                // The literal "ko" marks failure, and the service's message is shown, or an empty
                // text when none is given. Any other code counts as success.
                if (result.Responsecode.Equals("ko"))
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, result.Message ?? "", AppResources.ok);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.success, _translateExtension.GetTranslation("password_reset_ok"), AppResources.ok);
                    navigationService.NavigateToPage<LoginPage>();
                }
            }
        }
        public ICommand OpenInfoPopupCommand => _openInfoPopupCommand ?? (_openInfoPopupCommand = new Command(OpenInfoPopupAction));
        private async void OpenInfoPopupAction()
        {
            await PopupNavigation.Instance.PushAsync(_pwdInfoPopup, true);
        }
        public SetPasswordViewModel(INavigationService navigationService, IProfileService profileService) : base(navigationService)
        {
            TAG = "SetPassword";
            _profileService = profileService;
            _translateExtension = new TranslateExtension();
            _pwdInfoPopup = new PasswordInfoPopup();
        }
        /// <summary>
        /// Option1 is set first because Option2 copies its negation, so the second option is
        /// highlighted and the first shows light grey.
        /// </summary>
        public override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            Option1 = false;
            Option2 = !Option1;
            base.OnAppearing(navigationContext);
        }
        /// <summary>
        /// Called from both option setters, so each change recolours both backgrounds from the
        /// current flags.
        /// </summary>
        private void HandleBackgroundColor()
        {
            if(_option1)
            {
                ColorFondo = Color.FromHex("#FFD102");
            }
            else
            {
                ColorFondo = Color.LightGray;
            }
            if(_option2) 
            { 
                ColorFondo2 = Color.FromHex("#FFD102"); 
            }
            else 
            { 
                ColorFondo2 = Color.LightGray;
            }
            
        }
        /// <summary>
        /// Pads the month to two digits but leaves the day unpadded, with the year last. 5 March
        /// 1990 gives "5031990", and 15 November 1990 gives "15111990".
        /// </summary>
        private string FormatDate(DateTime date)
        {
            string month = string.Empty;
            if (date.Month.ToString().Length == 1)
            {
                month = $"0{date.Month}";
            }
            else
            {
                month = date.Month.ToString();
            }
            return $"{date.Day}{month}{date.Year}";
        }

    }
}
