using Autofac;
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Notificaciones
{
    /// <summary>
    /// Pagina que muestra el contenido HTML de una notificacion.
    /// </summary>
    public partial class NewHTMLNotificationPage : ContentPage
    {
        /// <summary>
        /// Propiedad interna ViewModel
        /// </summary>
        private NewHTMLNotificationViewModel ViewModel;

        /// <summary>
        /// HTML a visualizar
        /// </summary>
        string HTMLText { get; set; }

        /// <summary>
        /// Inicializador del constructor de NewHTMLNotificationPage
        /// </summary>
        public NewHTMLNotificationPage()
        {


            ViewModel = ViewModelLocator.Resolve<NewHTMLNotificationViewModel>();
            InitializeComponent();
            this.BindingContext = ViewModel;
        }

        /// <summary>
        /// Inicializador del constructor de NewHTMLNotificationPage con parametro HTML
        /// </summary>
        /// <param name="parameter">Parametros</param>
        public NewHTMLNotificationPage(object parameter)
        {
            // A parameter that is not a string leaves HTMLText null, and the page then shows an
            // empty web view.
            this.HTMLText = parameter as string;
            ViewModel = ViewModelLocator.Resolve<NewHTMLNotificationViewModel>();
            InitializeComponent();
            this.BindingContext = ViewModel;

        }

        /// <summary>
        /// Evento generado cuando la pagina es mostrada
        /// </summary>
        protected override void OnAppearing()
        {
            CrossBase<NavigationHelper>.Current.ShouldGoBack();
            // Free rotation is enabled only while this page is visible. OnDisappearing forces
            // portrait again and disables rotation.
            CrossBase<CrossDeviceOrientation>.Current.ForceFullSensor();

            // The loader is shown while the source is built. The Navigating and Navigated handlers
            // toggle it again while the web view loads.
            ViewModel.IsBusy = true;

            //Habilitamos orientacion
            CrossBase<AppCfg>.Current.DisableAllOrientation = false;

            if (!String.IsNullOrEmpty(HTMLText))
            {
                HtmlWebViewSource source = new HtmlWebViewSource();
                // Lets relative references that LinkBuilder did not rewrite resolve against the
                // server address.
                source.BaseUrl = CrossBase<AppCfg>.Current.BASE_URL;

                // Styles for the body, so the font seems native
                string HTMLBody = "<html><head><meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/><style>body {color: black;margin:0px;padding:0px;width:100%;}" +
                                  "a {color: rgb(255, 209, 2)}a:link {color: rgb(255, 209, 2)}" +
                                  "a:visited {color: rgb(255, 209, 2)}img{max-width: 100% !important;height: auto !important;}";
                HTMLBody += "</style></head><body style='width:100%'>";
                // The links are rewritten on the notification body alone, before it is wrapped, so
                // the styles in the wrapper are never touched.
                string html = LinkBuilder(HTMLText);
                HTMLBody += html;
                HTMLBody += "</body></html>";
                // HTMLText keeps the notification body alone, so a later OnAppearing wraps it just
                // once as well.
                source.Html = HTMLBody;
                wvProfile.Source = source;
                ViewModel.IsBusy = false;
            }
            else
            {
                // Without a body nothing is loaded, so the loader is cleared here.
                ViewModel.IsBusy = false;
            }

        }
        /// <summary>
        /// Construye un link valido a partir del detalle de la notificacion
        /// </summary>
        private string LinkBuilder(string detalleNotificacion)
        {
            try
            {
                string pattern = "href\\s*=\\s*(?:\"(?<1>[^\"]*)\"|'(?<1>[^']*)'|(?<1>\\S+))";
                foreach (Match match in Regex.Matches(detalleNotificacion, pattern))
                {
                    // A link with a scheme (http, mailto, tel...) or an anchor is left unchanged;
                    // the base URL goes in front of any other link, with a slash between them.
                    var link = match.Groups[1];
                    if (!Regex.IsMatch(link.Value, "^(#|\\w+:)"))
                    {
                        var newString = match.ToString().Substring(0, link.Index - match.Index) + CrossBase<AppCfg>.Current.BASE_URL.TrimEnd('/') + (link.Value.StartsWith("/") ? "" : "/") + (match.ToString().Substring(link.Index - match.Index));
                        // Replace rewrites every occurrence of the same link text at once, so
                        // repeated identical links are all rewritten together.
                        detalleNotificacion = detalleNotificacion.Replace(match.ToString(), newString);
                    }
                }


                // Only root-relative image sources (src="/...) are made absolute here. Other
                // relative sources depend on the web view's BaseUrl.
                detalleNotificacion = detalleNotificacion.Replace("src=\"/", "src=\"" + CrossBase<AppCfg>.Current.BASE_URL);
                detalleNotificacion = detalleNotificacion.Replace("href=\"/", "href=\"" + CrossBase<AppCfg>.Current.BASE_URL);

            }
            catch (Exception ex)
            {
                // If rewriting fails, the error is logged and the text is returned as far as it
                // was rewritten, so the page still renders.
                CrossBase<Logger>.Current.WriteException(ex);

            }
            return detalleNotificacion;
        }

        /// <summary>
        /// Evento generado cuando la pagina deja de estar visible
        /// </summary>
        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
            CrossBase<CrossDeviceOrientation>.Current.ForcePortrait();
            //Deshabilitamos orientacion
            CrossBase<AppCfg>.Current.DisableAllOrientation = true;
        }

        /// <summary>
        /// Oculta el loader al terminar la navegacion del WebView
        /// </summary>
        /// <param name="sender">Objeto que emite el evento</param>
        /// <param name="e">Parametros requeridos por el evento</param>
        private void wvProfile_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ViewModel.IsBusy = false;
        }

        /// <summary>
        /// Muestra el loader al empezar la navegacion del WebView
        /// </summary>
        /// <param name="sender">Objeto que emite el evento</param>
        /// <param name="e">Parametros requeridos por el evento</param>
        private void wvProfile_Navigating(object sender, WebNavigatingEventArgs e)
        {
            ViewModel.IsBusy = true;

        }

        /// <summary>
        /// Finalizan los eventos de carga del WebView
        /// </summary>
        /// <param name="sender">Objeto que emite el evento</param>
        /// <param name="e">Parametros requeridos por el evento</param>
        private void wvProfile_LoadingFinished(object sender, EventArgs e)
        {
            ViewModel.IsBusy = false;
        }

        /// <summary>
        /// Empiezan los eventos de carga del WebView
        /// </summary>
        /// <param name="sender">Objeto que emite el evento</param>
        /// <param name="e">Parametros requeridos por el evento</param>
        private void wvProfile_LoadingStarted(object sender, EventArgs e)
        {
            ViewModel.IsBusy = true;
        }
    }
}
