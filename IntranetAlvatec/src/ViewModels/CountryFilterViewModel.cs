/*
 * Exposes a country list for binding as Paises. The list is not loaded here: it arrives in
 * OnAppearing as the navigation context handed over by whichever page opened this one.
 */
using System.Collections.ObjectModel;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;

namespace IntranetAlvatec.ViewModels
{
    public class CountryFilterViewModel : ViewModelBase
    {
        private ObservableCollection<Country> _paises;

        public ObservableCollection<Country> Paises
        {
            get => _paises;

            set
            {
                _paises = value;
                OnPropertyChanged();
            }
        }

        public CountryFilterViewModel(INavigationService navigationService) : base(navigationService)
        {
            TAG = "CountryFilter";
            CrossBase<Logger>.Current.LogIntranet(TAG);
        }

        public override void OnAppearing(object navigationContext)
        {
            // The as cast leaves Paises null when the context is not an
            // ObservableCollection<Country>, and the setter still raises OnPropertyChanged for
            // that null.
            Paises = navigationContext as ObservableCollection<Country>;

            base.OnAppearing(navigationContext);
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
