/*
 * Binds the page to the loading view model taken from the app locator, and forwards appearance and
 * disappearance events to it.
 */
using IntranetAlvatec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;

namespace IntranetAlvatec.Views
{
    public partial class LoadingPage : ContentPage
    {
        public LoadingViewModel ViewModel { get; set; }

        public LoadingPage()
        {
            InitializeComponent();
            ViewModel = App.Locator.LoadingViewModel;
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
            // Runs on every appearance, after the view model has been notified, handing this page
            // to the navigation service each time.
            ViewModelLocator.Resolve<INavigationService>().Initialize(this);
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }
    }
}
