/*
 * Shows one app's details: the constructor resolves a view model from the locator and gives it the
 * app, and each time the page appears the view model's appearing logic runs with IsBusy raised
 * around it.
 */
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.MisApps;
using IntranetAlvatec.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.MisApps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisAppsDetallePage : ContentPage
    {
        private MisAppsDetalleViewModel ViewModel;

        public MisAppsDetallePage(AppApiModel app)
        {
            ViewModel = ViewModelLocator.Resolve<MisAppsDetalleViewModel>();
            // Set before BindingContext is assigned, so bindings first read a view model that
            // already holds the app.
            ViewModel.App = app;
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            ViewModel.IsBusy = true;
            // Passes the page itself to the view model.
            ViewModel.OnAppearing(this);
            ViewModel.IsBusy = false;
        }
    }
}
