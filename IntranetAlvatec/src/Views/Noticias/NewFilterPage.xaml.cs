/*
 * Shows the news filter popup, bound to a view model resolved from the locator. Appearing is
 * handed to that view model along with the page, and a background tap closes the popup through the
 * view model's navigation service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;

namespace IntranetAlvatec.Views.Noticias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewFilterPage : PopupPage
    {
        public NewFilterViewModel ViewModel { get; set; }

        public NewFilterPage()
        {
            ViewModel = ViewModelLocator.Resolve<NewFilterViewModel>();

            InitializeComponent();

            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            // Returning false stops the popup plugin from closing the page itself, so only
            // NavigateBack dismisses it.
            return false;
        }

        private void CloseAllPopup()
        {
            ViewModel.navigationService.NavigateBack();
        }
    }
}
