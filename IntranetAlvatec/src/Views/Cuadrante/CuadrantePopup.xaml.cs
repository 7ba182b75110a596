/*
 * A popup page that gets its view model from the locator and binds to it, then passes appearance
 * to the view model. Neither a background tap nor the back button closes it.
 */
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.ViewModels.Cuadrante;
using IntranetAlvatec.ViewModels.Base;
using Rg.Plugins.Popup.Pages;
using Autofac;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante {
    [XamlCompilation(XamlCompilationOptions.Compile)]	
    public partial class CuadrantePopup : PopupPage
    {
        public CuadrantePopupViewModel ViewModel {get; set;}

        public CuadrantePopup(bool showDisponibilidad)
        {
            ViewModel = ViewModelLocator.Resolve<CuadrantePopupViewModel>();
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
            // Set before BindingContext so the first binding pass already reads the flag.
            ViewModel.ShowDisponibilidad = showDisponibilidad;
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Callers passing a parameter always get the popup with availability hidden.
        /// </summary>
        public CuadrantePopup(object parameter) : this(false)
        {
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press handled, so the popup stays open.
            return true;
        }
    }
}
