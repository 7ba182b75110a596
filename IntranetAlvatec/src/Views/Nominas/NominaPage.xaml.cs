/*
 * Builds a page for the record it is given: a view model comes from the locator, receives the
 * record, and becomes the binding context after the XAML loads.
 */
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Nominas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NominaPage : ContentPage
    {
        private NominaViewModel ViewModel;

        public NominaPage(NominaApiModel nomina)
        {
            ViewModel = ViewModelLocator.Resolve<NominaViewModel>();
            ViewModel.SelectedNomina = nomina;
            InitializeComponent();

            this.BindingContext = ViewModel;

            
        }

        protected override void OnAppearing()
        {
            // Busy is raised only for the duration of the view model's appearing call.
            ViewModel.IsBusy = true;
            ViewModel.OnAppearing(this);
            ViewModel.IsBusy = false;
        }
    }
}
