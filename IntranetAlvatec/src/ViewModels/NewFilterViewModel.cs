/*
 * Runs the news filter popup. It loads the country list once, lets the user pick countries in a
 * separate popup and type a search text, then queries the news service and puts the result into
 * the NoticiasViewModel resolved from the locator. The search text and the selected countries
 * become a GetNewsApiModel request, with the text trimmed as Q, each country key quoted and joined
 * with "|", and newest items first. FilterEnabled records whether any criterion was set.
 * DialogResult records whether the popup closed by filtering (true) or through the close command
 * (false).
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.Noticias.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static IntranetAlvatec.Models.Api.GetFuncsApiModel;
using static IntranetAlvatec.Models.Api.GetNewsApiModel;

namespace IntranetAlvatec.ViewModels
{
    public class NewFilterViewModel : ViewModelBase
    {
        #region Attributes

        private ObservableCollection<Country> _paises;
        private ObservableCollection<Country> _selectedPaises;
        private string _textoBuscar;
        private bool _filterEnabled;

        private ICountryService _countryService;
        private INewsService _newsService;
        #endregion

        #region -- Public properties --

        public ObservableCollection<Country> Paises
        {
            get => _paises;
            set
            {
                _paises = value;
                OnPropertyChanged("Paises");
            }
        }

        public ObservableCollection<Country> SelectedPaises
        {
            get => _selectedPaises;
            set
            {
                _selectedPaises = value;
                OnPropertyChanged("SelectedPaises");
            }
        }

        public string TextoBuscar
        {
            get => _textoBuscar;
            set
            {
                _textoBuscar = value;
                OnPropertyChanged("TextoBuscar");
            }
        }

        public bool FilterEnabled
        {
            get => _filterEnabled;
            set
            {
                _filterEnabled = value;
                OnPropertyChanged("FilterEnabled");
            }
        }
        /// <summary>
        /// Both closing paths set this before the popup is popped.
        /// </summary>
        public bool DialogResult { get; set; }
        #endregion

        #region Commands

        /// <summary>
        /// Each read of these properties builds a new Command.
        /// </summary>
        public ICommand PaisTapCommand => new Command(() => PaisTapAction());
        public ICommand FiltrarNoticiasCommand => new Command(() => FiltrarNoticiasAction());
        public ICommand CerrarFiltroCommand => new Command(CerrarFiltroCommandExecute);

        #endregion

        #region Metodos

        /// <summary>
        /// The country popup receives this Paises collection itself, not a copy.
        /// </summary>
        private async void PaisTapAction() => await PopupNavigation.Instance.PushAsync(new CountryFilterPage(Paises),false);

        private async void FiltrarNoticiasAction()
        {
            IsBusy = true;
            // Asks for the first page only: offset 0, limit 10, newest first.
            var itemNews = await _newsService.GetNews(FormatRequestData(), false);
            if (itemNews != null)
            {
                ViewModelLocator.Resolve<NoticiasViewModel>().News = itemNews.ToObservableCollection();
            }
            else
            {
                // A null result empties the existing News collection in place instead of replacing
                // it.
                ViewModelLocator.Resolve<NoticiasViewModel>().News.Clear();
            }

            // This overrides the true set by FormatRequestData. The flag is false only when the
            // text is null or empty and no country is selected. Whitespace-only text leaves it
            // true but sends an empty Q after Trim.
            if (string.IsNullOrEmpty(TextoBuscar) && (SelectedPaises == null || !SelectedPaises.Any()))
            {
                FilterEnabled = false;
            }
            else
            {
                FilterEnabled = true;
            }

            DialogResult = true;
            await PopupNavigation.Instance.PopAsync(true);
            IsBusy = false;
        }
        private async void CerrarFiltroCommandExecute()
        {
            DialogResult = false;

            await PopupNavigation.Instance.PopAsync(true);
        }
        #endregion

        #region Constructor

        public NewFilterViewModel(
            INavigationService navigationService,
            ICountryService countryService,
            INewsService newsService) : base(navigationService)
        {
            TAG = "NewFilter";
            CrossBase<Logger>.Current.LogIntranet(TAG);

            _countryService = countryService;
            _newsService = newsService;
        }

        #endregion

        #region Overrides

        public async override void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(this);
            var paises = await _countryService.GetCountries(GetCountryItemApiModel.Default());
            // Countries are fetched on every appearance, but Paises is only assigned the first
            // time, so the same Country objects, with their Checked state, stay in use.
            if (paises != null && Paises == null)
            {
                Paises = paises.ToObservableCollection();
            }
            IsBusy = false;
        }

        public GetNewsApiModel FormatRequestData()
        {
            // Both overloads set FilterEnabled to true whatever the criteria are.
            FilterEnabled = true;
            return new GetNewsApiModel
            {
                Offset = 0,
                Limit = 10,
                Q = !string.IsNullOrEmpty(TextoBuscar) ? TextoBuscar.Trim() : null,
                JcrCountry = FiltroPais(SelectedPaises),
                OrderBy = "jcrDate desc"
            };
        }

        /// <summary>
        /// The paging variant: for example, offset 10 with limit 10 asks for the second page of ten
        /// items.
        /// </summary>
        public GetNewsApiModel FormatRequestData(int offset, int limit)
        {
            FilterEnabled = true;
            return new GetNewsApiModel
            {
                Offset = offset,
                Limit = limit,
                Q = !string.IsNullOrEmpty(TextoBuscar) ? TextoBuscar.Trim() : null,
                JcrCountry = FiltroPais(SelectedPaises),
                OrderBy = "jcrDate desc"
            };
        }
        private string FiltroPais(ObservableCollection<Country> selectedPaises)
        {
            if (selectedPaises != null && selectedPaises.Any())
            {
                // For example, keys a and b give "a"|"b", with each key wrapped in double quotes.
                return string.Join("|", selectedPaises.Select(x => "\"" + x.Countryk + "\"").ToList());
            }

            // Null leaves the country criterion unset in the request.
            return null;
        }

        private void ClearData()
        {
            if (SelectedPaises != null)
            {
                SelectedPaises.Clear();
                // Countries are only unchecked when SelectedPaises exists. The text is cleared in
                // every case.
                Paises.Where(x => x.Checked).ForEach(c => { c.Checked = false; });
            }

            // An empty string counts as no search text, both for Q and for FilterEnabled.
            TextoBuscar = string.Empty;
        }



        #endregion
    }
}
