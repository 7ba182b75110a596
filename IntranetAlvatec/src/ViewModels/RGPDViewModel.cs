/*
 * Builds the legal-notice check boxes at run time into a StackLayout the page supplies. It keeps
 * them in _checks so the confirm button's state can be worked out again on each change. GetLegal
 * needs StackContainer and BotonConfirmar to be set first. Continuing sends the notice's code to
 * the server and goes to the origin only on a successful reply.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// Legal notice shown after sign-in until accepted: one check box per clause of the employee's
    /// country or of all; the continue button is enabled once every compulsory clause is checked, and
    /// accepting goes on to the dashboard.
    /// </summary>
    public class RGPDViewModel : ViewModelBase
    {
        private readonly IProfileService _profileService;
        private readonly List<CustomCheckBox> _checks = new List<CustomCheckBox>();
        private AvisoLegalApiModel _avisoLegal;

        public StackLayout StackContainer { get; set; }
        public Button BotonConfirmar { get; set; }

        public AvisoLegalApiModel AvisoLegal
        {
            get => _avisoLegal;
            set => SetProperty(ref _avisoLegal, value);
        }

        public ICommand ContinueCommand => new Command(ContinueAction);

        public RGPDViewModel(INavigationService navigationService, IProfileService profileService) : base(navigationService)
        {
            TAG = "RGPD";
            _profileService = profileService;
        }

        public async void GetLegal()
        {
            IsBusy = true;
            AvisoLegal = await _profileService.GetAvisoLegal(new GetAvisoLegalApiModel { Language = CrossBase<AppCfg>.Current.Idioma });
            // Both the list and the layout are cleared, so running GetLegal again does not stack
            // duplicate rows.
            _checks.Clear();
            StackContainer.Children.Clear();
            var pais = Preferences.Get(AppPreferences.Perfil.Pais, string.Empty);
            // An empty Country counts as applying to everyone, like "ALL". A null notice gives no
            // rows.
            foreach (var element in (AvisoLegal?.Elements ?? new List<Models.Api.Element>()).Where(x => string.IsNullOrEmpty(x.Country) || x.Country == "ALL" || x.Country == pais))
            {
                var check = new CustomCheckBox { Name = element.Name, BindingContext = element };
                // Each change checks every box again, so unchecking a compulsory clause disables
                // the button again.
                check.CheckedChanged += (s, e) => BotonConfirmar.IsEnabled = Obligatorios();
                _checks.Add(check);
                var fila = new StackLayout { Orientation = StackOrientation.Horizontal };
                fila.Children.Add(check);
                fila.Children.Add(new CustomRGPDLabel { Text = element.Texto, TextType = TextType.Html, VerticalOptions = LayoutOptions.Center });
                StackContainer.Children.Add(fila);
            }
            // With no notice the button stays disabled, since Obligatorios alone is true for an
            // empty list.
            BotonConfirmar.IsEnabled = AvisoLegal != null && Obligatorios();
            IsBusy = false;
        }

        /// <summary>
        /// True when every compulsory clause is checked, and optional ones never block it. Each
        /// box's Element comes from its BindingContext.
        /// </summary>
        private bool Obligatorios() => _checks.All(c => c.IsChecked || !((Models.Api.Element)c.BindingContext).Obligatorio);

        private async void ContinueAction()
        {
            // IsBusy stops a second tap from sending the acceptance twice.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            var response = await _profileService.SetAvisoLegal(new SetAvisoLegalRequestApiModel { CodigoAvisoLegal = AvisoLegal?.Codigoavisolegal });
            IsBusy = false;
            // A null or unsuccessful reply leaves the user on this page with no message.
            if (response?.Success == true)
            {
                navigationService.NavigateToOrigin();
            }
        }
    }
}
