/*
 * Resolves a FavoritosViewModel through ViewModelLocator, makes it the page's binding context and
 * forwards appearing and disappearing events to it.
 */
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritosPage : ContentPage
    {
        public FavoritosViewModel ViewModel { get; set; }
        private object Parameter { get; set; }

        public FavoritosPage()
        {
           ViewModel = ViewModelLocator.Resolve<FavoritosViewModel>();
           InitializeComponent();
           BindingContext = ViewModel;
        }
        
        public FavoritosPage(string pageTitle)
        {
            ViewModel = ViewModelLocator.Resolve<FavoritosViewModel>();
            // The title is set before InitializeComponent and before BindingContext is assigned,
            // so the first binding pass already reads it.
            ViewModel.PageTitle = pageTitle;
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            // Passes this page so the view model can act on it.
            ViewModel.OnAppearing(this);
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }

    }
}
