/*
 * Shows an employee card page: it resolves its view model from the locator, gives it the page
 * title, binds to it, and hands the page's appearing and disappearing events to it.
 */
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TarjetaEmpleadoPage : ContentPage
    {
        private TarjetaEmpleadoViewModel ViewModel;

        public TarjetaEmpleadoPage(string pageTitle)
        {
            ViewModel = ViewModelLocator.Resolve<TarjetaEmpleadoViewModel>();
            // The title is set before BindingContext is assigned, so the first binding pass
            // already sees it.
            ViewModel.PageTitle = pageTitle;
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            // Passes the page itself to the view model.
            ViewModel.OnAppearing(this);
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }
    }
}
