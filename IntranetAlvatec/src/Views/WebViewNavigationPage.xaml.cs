/*
 * Shows web content in a WebView page whose view model comes from a locator and is used as the
 * binding context. On appearing, it fills the header and loads, in order of preference, inline
 * HTML, the view model's Uri, or the configured base URL plus suffix. All orientations are allowed
 * while the page is visible, and on leaving it forces portrait and disables orientation again. The
 * WebView's navigation and loading events turn the view model's IsBusy flag on and off.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebViewNavigationPage : ContentPage
    {
        private WebViewNavigationViewModel ViewModel { get; set; }

        public WebViewNavigationPage()
		{
            ViewModel = ViewModelLocator.Resolve<WebViewNavigationViewModel>();

            InitializeComponent();

            BindingContext = ViewModel;

            CrossBase<AppCfg>.Current.DisableAllOrientation = false;
            // Titulo is read here, before OnAppearing, and a null title becomes an empty TAG.
            ViewModel.TAG = ViewModel.Titulo != null ? ViewModel.Titulo : "";
        }

        /// <summary>
        /// The parameter is ignored; all setup happens in the parameterless constructor.
        /// </summary>
        public WebViewNavigationPage(object parameter) : this()
        {
        }

        protected async override void OnAppearing()
        {
            CrossBase<Helpers.NavigationHelper>.Current.ShouldGoBack();
            ViewModel.OnAppearing(this);

            CrossBase<CrossDeviceOrientation>.Current.ForceFullSensor();

            // Busy stays on until a Navigated or LoadingFinished event clears it, except in the
            // HTML branch, which clears it at once.
            ViewModel.IsBusy = true;

            cabecera.ShowFavButton = ViewModel.ShowFavButton;

            cabecera.IconoVisible = ViewModel.IconVisible;
            
            CrossBase<AppCfg>.Current.DisableAllOrientation = false;

            if (!string.IsNullOrEmpty(ViewModel.Html))
            {
                ViewModel.IsBusy = false;
                cabecera.MenuTitle = ViewModel.Titulo;
                HtmlWebViewSource source = new HtmlWebViewSource();

                string html = "<html><body style='width:100%'>";

                // The leading slash is replaced by BASE_URL, so a root-relative path resolves
                // correctly only if BASE_URL ends with a slash.
                string bodyContent = ViewModel.Html.Replace("src=\"/", "src=\"" + CrossBase<AppCfg>.Current.BASE_URL);

                bodyContent = bodyContent.Replace("href=\"/", "href=\"" + CrossBase<AppCfg>.Current.BASE_URL);

                html += bodyContent;
                html += "</body></html>";

                source.Html = html;
                wvProfile.Source = source;
                wvProfile.Reload();
            }
            else if (!string.IsNullOrEmpty(ViewModel.Uri))
            {
                cabecera.MenuTitle = ViewModel.Titulo;
                cabecera.ImagenIcono = ViewModel.Icono;
                // On iOS this branch sets no source, so the WebView keeps whatever it already
                // shows.
                if (Device.RuntimePlatform != Device.iOS)
                {
                    wvProfile.Source = Helpers.UrlHelper.InterceptUrl(ViewModel.Uri, true, false);
                    wvProfile.Reload();
                }
            }
            else wvProfile.Source = CrossBase<AppCfg>.Current.BASE_URL + "?" + CrossBase<AppCfg>.Current.URL_SUFFIX;
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();

            CrossBase<CrossDeviceOrientation>.Current.ForcePortrait();

            // This undoes the orientation settings made in the constructor and in OnAppearing.
            CrossBase<AppCfg>.Current.DisableAllOrientation = true;
        }

        void wvProfile_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ViewModel.IsBusy = false;
        }

        void wvProfile_Navigating(object sender, WebNavigatingEventArgs e)
        {
            ViewModel.IsBusy = true;
        }

        void wvProfile_LoadingFinished(object sender, EventArgs e)
        {
            ViewModel.IsBusy = false;
        }

        void wvProfile_LoadingStarted(object sender, EventArgs e)
        {
            ViewModel.IsBusy = true;
        }

        void wvProfile_Focused(object sender, FocusEventArgs e)
        {
            // Each focus event lowers the requested height by another 300 units, and nothing in
            // this class adds it back.
            wvProfile.HeightRequest -= 300;
        }
    }
}
