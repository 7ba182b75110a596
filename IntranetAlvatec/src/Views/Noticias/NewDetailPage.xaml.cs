/*
 * Shows the detail of a news item. Each constructor resolves a view model from the locator, builds
 * the XAML and binds the page to it. The optional parameter is handed to the view model each time
 * the page appears. The web view's navigation events switch the view model's busy flag, and a
 * helper turns root-relative links in HTML into absolute ones using the configured base URL.
 */
namespace IntranetAlvatec.Views.Noticias {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class NewDetailPage : ContentPage {
        private ViewModels.NewDetailViewModel ViewModel;
        
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private object Parameter { get; set; }

        public NewDetailPage()
        {
            ViewModel = ViewModels.Base.ViewModelLocator.Resolve<ViewModels.NewDetailViewModel>();
            InitializeComponent();
            BindingContext = ViewModel;
        }

        public NewDetailPage(object parameter)
        {
            Parameter = parameter;
            ViewModel = ViewModels.Base.ViewModelLocator.Resolve<ViewModels.NewDetailViewModel>();
            InitializeComponent();
            BindingContext = ViewModel;
        }
        
        private string LinkBuilder(string detalleNotificacion)
        {
            try
            {
                // Each match includes the "href=" prefix, and the value may be quoted or unquoted.
                var regex = "href\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))";
                var listUrl = System.Text.RegularExpressions.Regex.Matches(detalleNotificacion, regex);
                foreach (var match in listUrl)
                {
                    if(!match.ToString().ToLower().Contains("http"))
                    {
                        // For the match href="/news/1", the first six characters href=" are kept,
                        // then the base URL without its trailing slash, then /news/1".
                        var hrefCompleto = (match.ToString().Substring(0, 6) + Classes.AppCfg.Current.BASE_URL.TrimEnd('/') + match.ToString().Substring(6));
                        detalleNotificacion = detalleNotificacion.Replace(match.ToString(), hrefCompleto);
                    }
                }

                // The base URL is not trimmed here, so a trailing slash on it sits before the
                // path's own slash.
                detalleNotificacion = detalleNotificacion.Replace("src=\"/", "src=\"" + Classes.AppCfg.Current.BASE_URL);
                detalleNotificacion = detalleNotificacion.Replace("href=\"/", "href=\"" + Classes.AppCfg.Current.BASE_URL);
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the string as rewritten so far is returned.
                Classes.Logger.Current.WriteException(ex);
            }
            return detalleNotificacion;
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(Parameter);
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }

        void wvProfile_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ViewModel.IsBusy = false;
        }

        void wvProfile_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Marks the page busy while the web view loads, until Navigated clears it.
            ViewModel.IsBusy = true;
        }
    }
}
