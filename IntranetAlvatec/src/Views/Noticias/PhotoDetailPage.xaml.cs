/*
 * Shows one image handed in when the page is built. The page resolves its view model and binds to
 * it, stores the parameter, then logs a visit and applies the image each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.Classes;
using Xamarin.Essentials;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Services;

namespace IntranetAlvatec.Views.Noticias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoDetailPage : ContentPage
    {
        public PhotoDetailViewModel ViewModel { get; set; }
        private object Parameter { get; set; }

        public PhotoDetailPage(object parameter)
        {
            ViewModel = ViewModelLocator.Resolve<PhotoDetailViewModel>();
            InitializeComponent();
            // Kept until OnAppearing so the image source is set again on every appearance.
            Parameter = parameter;
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossBase<Logger>.Current.LogIntranet("PhotoDetail");

            // The parameter must be an ImageSource or null; any other type throws
            // InvalidCastException here.
            imagen.Source = (ImageSource)Parameter;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
