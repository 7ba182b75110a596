/*
 * A country-selection popup whose view model comes from the locator and receives the constructor
 * parameter when the page appears. OK copies the checked countries into the locator's
 * NewFilterViewModel, then closes the popup. Cancel and background taps only close it.
 */
using System.Linq;
using Autofac;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace IntranetAlvatec.Views.Noticias.Popups
{
    public partial class CountryFilterPage : PopupPage
    {
        public CountryFilterViewModel ViewModel { get; set; }
        private object Parameter { get; set; }

        public CountryFilterPage(object parameter)
        {
            ViewModel = ViewModelLocator.Resolve<CountryFilterViewModel>();
            // BindingContext is set before InitializeComponent, so XAML bindings resolve against
            // this view model as they are created.
            BindingContext = ViewModel;
            Parameter = parameter;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(Parameter);
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            // Returning false leaves closing to CloseAllPopup, which pops the popup itself.
            return false;
        }

        /// <summary>
        /// Pops only the topmost popup; callers do not await it, so handlers return before the pop
        /// finishes.
        /// </summary>
        private async void CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private void ButtonOK_Clicked(object sender, System.EventArgs e)
        {
            var paises = ViewModel.Paises.Where(x => x.Checked).ToList();
            var newFilterViewModel = ViewModelLocator.Resolve<NewFilterViewModel>();
            // Assigned even when nothing is checked, replacing any earlier selection with an empty
            // collection.
            newFilterViewModel.SelectedPaises = paises.ToObservableCollection();
            CloseAllPopup();
        }

        private void ButtonCancel_Clicked(object sender, System.EventArgs e)
        {
            CloseAllPopup();
        }
    }
}
