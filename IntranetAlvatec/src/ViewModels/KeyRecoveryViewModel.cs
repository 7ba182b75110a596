/*
 * Backs the key-recovery screen: a form for employee code, document number and type, social
 * security number and birth date, two option flags that drive two background colors, and a country
 * list from ICountryService. OnAppearing resets the options, creates the document types once,
 * picks the first type and fetches countries in the current thread language only when none are
 * loaded. NextCommand stores the form in the shared AppData instance and opens SetPasswordPage.
 * UpdateView instead opens a password URL in the browser, built from a chosen country's language
 * and code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.KeyRecovery;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    public class KeyRecoveryViewModel : ViewModelBase
    {
        #region Variables
        IProfileService _profileService;
        ICountryService _countryService;
            
        private ObservableCollection<Country> _paises;
        private Country _pais;

        private bool _visible;
        private bool _option1;
        private bool _option2;

        private Color _colorFondo;
        private Color _colorFondo2;

        private bool _nextEnabled;
        private string _codigoEmpleado;
        private string _docNumber;
        private string _numSS;
        private DateTime _birthDate;
        private List<DocumentTypeItem> _tiposDocumento;
        private DocumentTypeItem _selectedTipoDocumento;
        TranslateExtension _translateExtension;

		#endregion

		#region Propiedades
		public ObservableCollection<Country> Paises
        {
            get
            { 
                return _paises; 
            }
            set
            {
                _paises = value;
                OnPropertyChanged();
            }
        }

        public Country Pais
        {
            get
            {
                return _pais;
            }
            set
            {
                _pais = value;
                OnPropertyChanged();
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                OnPropertyChanged();
            }
        }
        public bool Option1
        {
            get
            { 
                return _option1;
            }
            set
            {
                _option1 = value;
                // Both option setters call HandleBackgroundColor before notifying, so changing
                // either flag recomputes and notifies both colors.
                HandleBackgroundColor();
                OnPropertyChanged();
            }
        }
        public bool Option2
        {
            get
            {
                return _option2;
            }
            set
            {
                _option2 = value;
                HandleBackgroundColor();
                OnPropertyChanged();
            }
        }

        public Color ColorFondo
        {
            get
            {
                return _colorFondo;
            }
            set
            {
                _colorFondo = value;
                OnPropertyChanged();
            }
        }
        public Color ColorFondo2
        {
            get
            {
                return _colorFondo2;
            }
            set
            {
                _colorFondo2 = value;
                OnPropertyChanged();
            }
        }

        public bool NextEnabled
        {
            get
            {
                return _nextEnabled;
            }
            set
            {
                _nextEnabled = value;
                OnPropertyChanged();
            }
        }
        public string CodigoEmpleado
        {
            get
            {
                return _codigoEmpleado;
            }
            set
            {
                _codigoEmpleado = value;
                OnPropertyChanged();
            }
        }
        public string DocNumber
        {
            get
            {
                return _docNumber;
            }
            set
            {
                _docNumber = value;
                OnPropertyChanged();
            }
        }
        public string NumSS
        {
            get
            {
                return _numSS;
            }
            set
            {
                _numSS = value;
                OnPropertyChanged();
            }
        }
        public DateTime BirthDate
        {
            get
            {
                return _birthDate;
            }
            set
            {
                _birthDate = value;
                OnPropertyChanged();
            }
        }

        public List<DocumentTypeItem> TiposDocumento
        {
            get
            {
                return _tiposDocumento;
            }
            set
            {
                _tiposDocumento = value;
                OnPropertyChanged();
            }
        }
        public DocumentTypeItem SelectedTipoDocumento
        {
            get
            {
                return _selectedTipoDocumento;
            }
            set
            {
                _selectedTipoDocumento = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Methods
        private void HandleBackgroundColor()
        {
            // Each color follows its own flag: with Option1 true and Option2 false, ColorFondo
            // gets the hex color and ColorFondo2 gets LightGray.
            ColorFondo = Option1 ? Color.FromHex("#FFD102") : Color.LightGray;
            ColorFondo2 = Option2 ? Color.FromHex("#FFD102") : Color.LightGray;
        }
		#endregion

		#region Commands
		private ICommand _nextCommand;
        public ICommand NextCommand =>
            _nextCommand ?? (_nextCommand = new Command(NextCommandAction));
        #endregion

        #region Actions
        private void NextCommandAction()
        {
            // The data is saved before navigating so AppData already holds it when SetPasswordPage
            // is shown.
            SaveEmployeeData();
            // Grabar datos del empleado
            navigationService.NavigateToPage<SetPasswordPage>();
        }
		#endregion

		#region Constructor
		public KeyRecoveryViewModel(INavigationService navigationService,
            IProfileService profileService,
            ICountryService countryService) : base(navigationService)
        {
            // TAG is assigned before the log call so the call receives this screen's tag.
            TAG = "KeyRecovery";
            CrossBase<Logger>.Current.LogIntranet(TAG);
            _profileService = profileService;
            _countryService = countryService;
            _translateExtension = new TranslateExtension();
        }
		#endregion

		#region Lifecycle
		public override async void OnAppearing(object navigationContext)
        {
            IsBusy = true;

            base.OnAppearing(navigationContext);

            // Option2 is derived from Option1, so every appearance ends with Option1 on and
            // Option2 off, whatever was chosen before.
            Option1 = true;
            Option2 = !Option1;

            try
            {
                // The list is built only on the first appearance and kept afterwards, but the
                // selection below is reset on every appearance.
                if (TiposDocumento == null)
                    TiposDocumento = LoadTiposDocumento();
                                
                // An empty list gives a null selection. Otherwise the first item is picked, which
                // is NIF from LoadTiposDocumento.
                SelectedTipoDocumento = TiposDocumento.Any() ? TiposDocumento[0] : null;

                // Llamada a servicio paises
                string idioma = LanguageHelper.CurrentThreadLanguage();
                // Countries are fetched only when Paises is null or empty, so a language change
                // after the first load does not refetch them.
                if (Paises == null || !Paises.Any())
                {
                    var paises = await _countryService.GetCountries(new GetCountryItemApiModel()
                    {
                        Language = idioma
                    });
                    
                    Paises = paises.ToObservableCollection();
                }
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so IsBusy is still cleared below.
                CrossBase<Logger>.Current.WriteException(e);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Visible is set to false before the URL is opened and stays false even if opening fails.
        /// </summary>
        public async void UpdateView(Country country)
        {
            try
            {
                Visible = false;

                string paisString = country.Countryk;
                string idiomaString = country.Language;
                // The URL is BASE_URL followed directly by the language, the fixed password path,
                // URL_SUFFIX, then "&p=" with Countryk and "&empleado=E". For Language "es" and
                // Countryk "ES" the tail reads "es/commonservices/access/sso/password?" + suffix +
                // "&p=ES&empleado=E".
                await UrlHelper.OpenInBrowserWithAzure(CrossBase<AppCfg>.Current.BASE_URL + idiomaString + "/commonservices/access/sso/password?" + CrossBase<AppCfg>.Current.URL_SUFFIX + "&p=" + paisString + "&empleado=E");
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        private void SaveEmployeeData()
        {
            CrossBase<AppData>.Current.CodigoEmpleado = CodigoEmpleado;
            // The type text is appended with no separator: DocNumber "12345678Z" with type NIF is
            // stored as "12345678ZNIF".
            CrossBase<AppData>.Current.DocNumber = DocNumber + SelectedTipoDocumento.Texto;
            CrossBase<AppData>.Current.NumSS = NumSS;
            CrossBase<AppData>.Current.BirthDate = BirthDate;
        }

        private List<DocumentTypeItem> LoadTiposDocumento()
        {
            // NIF comes first, flagged Seleccionado, and uses the same hex color as a highlighted
            // option. NIE follows with a white background.
            return new List<DocumentTypeItem> {
                new DocumentTypeItem
                {
                    Texto = "NIF",
                    ColorFondo = Color.FromHex("FFD102"),
                    Seleccionado = true
                },
                new DocumentTypeItem
                {
                    Texto = "NIE",
                    ColorFondo = Color.White,
                    Seleccionado = false
                }
            };
        }
		#endregion
	}
}
