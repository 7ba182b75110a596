/*
 * NavigateTo resolves a menu target in a fixed order: logout first, then a mapped page, then the
 * options page of an entry with subitems, then the web view. An entry that matches none of these
 * and has an empty href does nothing. ShouldGoBack consumes the NavigateBackPending flag of the
 * shared config, and App.OnResume calls it each time the app resumes.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views;
using IntranetAlvatec.Views.Cuadrante;
using IntranetAlvatec.Views.Dialogos;
using IntranetAlvatec.Views.MisApps;
using IntranetAlvatec.Views.Nominas;
using IntranetAlvatec.Views.Noticias;
using IntranetAlvatec.Views.Perfil;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IntranetAlvatec.Helpers
{
    /// <summary>
    /// Opens what a menu entry names: its own page (keyed by href, else by the icon of an entry whose
    /// href is no link), the options page of an entry with sections, the logout dialog, or the
    /// intranet page of its href in a web view.
    /// </summary>
    public class NavigationHelper
    {
        /// <summary>
        /// Keys are matched against the href first, then against the icon with "_bicolor" removed.
        /// </summary>
        static readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>
        {
            { "noticias", typeof(NoticiasPage) },
            { "mi_nomina", typeof(NominasPage) },
            { "mis_apps", typeof(MisAppsPage) },
            { "tarjeta_empleado", typeof(TarjetaEmpleadoPage) },
            { "calendario", typeof(CuadranteMonthPage) },
            { "favoritos", typeof(FavoritosPage) },
            { "mi_perfil", typeof(MyProfilePage) },
            { "notificaciones", typeof(NotificacionesPage) }
        };

        public async Task NavigateTo(string icon, string label, string href, INavigationService navigationService, object seccion = null)
        {
            // E.g. "notificaciones_bicolor" becomes "notificaciones", the key App passes as href
            // to open notifications.
            var key = icon?.Replace("_bicolor", "");
            if (key == "salir_sesion" || href == "logout")
            {
                await PopupNavigation.Instance.PushAsync(new LogoutDialog());
            }
            else if (Pages.TryGetValue(href ?? "", out Type page) || (href == null || !href.Contains("/")) && Pages.TryGetValue(key ?? "", out page))
            {
                // A page whose constructor takes a string gets the label as its argument; any
                // other page is built without arguments.
                var view = (Page)(page.GetConstructor(new[] { typeof(string) }) != null ? Activator.CreateInstance(page, label) : Activator.CreateInstance(page));
                // Pushing is skipped when the navigation service reports this page as the current
                // one, so the same page is not stacked twice.
                if (!navigationService.IsCurrentPosition(page, view))
                    navigationService.Push(view);
            }
            else if (seccion is Seccion s && s.Subitem?.Any() == true)
            {
                // The subitems become sections built from their Item's icon, label and href.
                navigationService.NavigateTo<OptionsViewModel>(new Models.MenuItem
                {
                    Titulo = label,
                    Icono = icon,
                    Enlace = href,
                    Secciones = s.Subitem.Select(x => new Seccion { Icon = x.Item.Icon, Label = x.Item.Label, Href = x.Item.Href }).ToList()
                });
            }
            else if (!string.IsNullOrEmpty(href))
            {
                // The resolved view model is given the label, href and icon before the page is
                // opened.
                var webView = ViewModelLocator.Resolve<WebViewNavigationViewModel>();
                webView.Titulo = label;
                webView.Uri = href;
                webView.Icono = icon;
                navigationService.NavigateToPage<WebViewNavigationPage>();
            }
        }

        /// <summary>
        /// Leaves the page shown when a return to the previous one is pending.
        /// </summary>
        public void ShouldGoBack()
        {
            // The flag is cleared before going back, so a pending return happens only once.
            if (CrossBase<AppCfg>.Current.NavigateBackPending)
            {
                CrossBase<AppCfg>.Current.NavigateBackPending = false;
                ViewModelLocator.Resolve<INavigationService>().NavigateBack();
            }
        }
    }
}
