/*
 * A popup page takes its filter view model from the locator, binds to it, forwards the appearing
 * event to it, and turns the checked radio button into a two-digit code stored in TipoNomina.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Nominas;
using Rg.Plugins.Popup.Pages;

namespace IntranetAlvatec.Views.Nominas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NominaFilterPage : PopupPage
    {
        private NominaFilterViewModel ViewModel;
        public NominaFilterPage()
        {
            // The view model is resolved before InitializeComponent, so it already exists if a
            // radio handler fires while the XAML loads.
            ViewModel = ViewModelLocator.Resolve<NominaFilterViewModel>();
            InitializeComponent();
            BindingContext = ViewModel;

        }

        /// <summary>
        /// The argument is ignored and only the default setup runs.
        /// </summary>
        public NominaFilterPage(object parameter) : this()
        {
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
        }
        private void radio_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            // Only the newly checked button acts, so each change in the group writes TipoNomina
            // once.
            if (e.Value)
            {
                // A sender matching none of the three buttons falls back to "01".
                string type = "01";
                if (this.rdNormal.Id == radioButton.Id)
                {
                    type = "01";
                }
                else if (this.rdExtras.Id == radioButton.Id)
                {
                    type = "02";
                }
                else if (this.rdOtras.Id == radioButton.Id)
                {
                    type = "03";
                }

                ViewModel.TipoNomina = type;
            }
        }
    }
}
