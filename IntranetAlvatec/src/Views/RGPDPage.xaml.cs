/*
 * Builds a page whose view model receives the page's container and confirm button, then loads the
 * legal content. Each time the page appears, it notifies the view model and disables the button.
 */
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class RGPDPage : ContentPage
	{
        object Parameter { get; set; }
        public RGPDViewModel ViewModel { get; set; }

		public RGPDPage()
		{
            Initialize();
		}

        public RGPDPage(object parameter)
        {
            Parameter = parameter;

            Initialize();
        }

        void Initialize()
        {
            ViewModel = ViewModelLocator.Resolve<RGPDViewModel>();
            // Must run before the next two lines, because it creates stackContainer and
            // btnConfirmar; otherwise the view model would receive nulls.
            InitializeComponent();
            ViewModel.StackContainer = stackContainer;
            ViewModel.BotonConfirmar = btnConfirmar;
            BindingContext = App.Locator.RGPDViewModel;
            ViewModel.GetLegal();
        }

        override protected void OnAppearing()
        {
            ViewModel.OnAppearing(this);
            // Runs after the view model's OnAppearing, so confirmation starts disabled on every
            // appearance.
            ViewModel.BotonConfirmar.IsEnabled = false;
        }

        override protected void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }
    }
}
