/*
 * Drives the notifications page with two tabs, pending and read. The selected tab decides which
 * service call CargarNotificaciones makes. Appearing or switching tabs reloads the list, and
 * marking a notification read, by an answer button or by dismissing it, updates the server and
 * then reloads. Opening a notification first fills view models resolved from ViewModelLocator and
 * then navigates, so those pages read what was set here.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Cuadrante;
using IntranetAlvatec.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// Notifications page: pending or read notifications by tab; an answer button or the close icon
    /// marks a notification read on the server, and the access button opens its link, its HTML
    /// or its on-demand offer.
    /// </summary>
    public class NotificacionesPageViewModel : ViewModelBase
    {
        private readonly INotificationsService _notificationsService;
        private List<OptionItem> _opciones;
        private ObservableCollection<NotificationItemApiModel> _notificaciones;

        /// <summary>
        /// Starts as the pending tab. Its Tag, not its Nombre, picks the service call.
        /// </summary>
        public OptionItem OpcionSeleccionada { get; set; }

        public List<OptionItem> Opciones
        {
            get => _opciones;
            set => SetProperty(ref _opciones, value);
        }

        public ObservableCollection<NotificationItemApiModel> Notificaciones
        {
            get => _notificaciones;
            set => SetProperty(ref _notificaciones, value);
        }

        /// <summary>
        /// An answer button sends the notification id with the chosen option, and AddNotification
        /// goes as the string "true".
        /// </summary>
        public ICommand TakeDecisionCommand => new Command<ButtonInfo>(async boton =>
            await MarcarLeida(new GetMarkNotificationReadApiModel { AddNotification = "true", Notifyuuid = boton.NotificationId, Buttons = boton.Option }));

        /// <summary>
        /// Dismissing marks the notification read with Descartada set instead of a button option.
        /// </summary>
        public ICommand CloseNotificacionCommand => new Command<string>(async id =>
            await MarcarLeida(new GetMarkNotificationReadApiModel { AddNotification = "true", Notifyuuid = id, Descartada = "true" }));

        public ICommand OpenURLCommand => new Command<NotificationItemApiModel>(OpenURLAction);

        public NotificacionesPageViewModel(INavigationService navigationService, INotificationsService notificationsService) : base(navigationService)
        {
            TAG = "Notificaciones";
            _notificationsService = notificationsService;
            Opciones = new List<OptionItem>
            {
                new OptionItem { Nombre = nameof(NotificationStatus.Pendiente), Tag = nameof(NotificationStatus.Pendiente), IsActive = true },
                new OptionItem { Nombre = nameof(NotificationStatus.Leida), Tag = nameof(NotificationStatus.Leida) }
            };
            // Pending is the starting tab, matching its IsActive flag.
            OpcionSeleccionada = Opciones[0];
        }

        public async Task OnAppearing()
        {
            base.OnAppearing(null);
            await CargarNotificaciones();
        }

        public async Task OpcionesSelectionChanged(OptionItem opcion)
        {
            OpcionSeleccionada = opcion;
            await CargarNotificaciones();
        }

        private async Task CargarNotificaciones()
        {
            IsBusy = true;
            // Any tag other than Leida loads the pending list.
            var lista = OpcionSeleccionada.Tag == nameof(NotificationStatus.Leida)
                ? await _notificationsService.GetNotificacionesLeidas()
                : await _notificationsService.GetNotificacionesPendientes();
            // A null list from either call shows as an empty page rather than failing.
            Notificaciones = new ObservableCollection<NotificationItemApiModel>(lista ?? new List<NotificationItemApiModel>());
            IsBusy = false;
        }

        private async Task MarcarLeida(GetMarkNotificationReadApiModel model)
        {
            // Ignored while a load is running, so a tap during a reload sends no second update.
            if (IsBusy)
            {
                return;
            }
            await _notificationsService.MarcarNotificacionLeida(model);
            // Reloads the current tab so the list reflects the server's state after the update.
            await CargarNotificaciones();
        }

        /// <summary>
        /// An offer opens its on-demand page, HTML its own page, an intranet link the in-app web
        /// view and any other link the browser. A pending notification is marked read first.
        /// </summary>
        private async void OpenURLAction(NotificationItemApiModel notificacion)
        {
            if (notificacion.Status == NotificationStatus.Pendiente)
            {
                // Marked read without a button option or Descartada. The reply is ignored, and
                // opening goes ahead either way.
                await _notificationsService.MarcarNotificacionLeida(new GetMarkNotificationReadApiModel { AddNotification = "true", Notifyuuid = notificacion.Id });
            }
            if (!string.IsNullOrEmpty(notificacion.IdOffer))
            {
                // The detail view model is resolved and filled before navigating, since NavigateTo
                // gets no context here.
                ViewModelLocator.Resolve<CuadranteOnDemandDetailViewModel>().CurrentItem = new CuadranteOnDemandDetailViewModel.OnDemandItem
                {
                    Id = notificacion.Id,
                    IdOffer = notificacion.IdOffer,
                    Event = notificacion.Event,
                    Text = notificacion.Text
                };
                navigationService.NavigateTo<CuadranteOnDemandDetailViewModel>();
            }
            else if (!string.IsNullOrEmpty(notificacion.Html))
            {
                navigationService.NavigateTo<NewHTMLNotificationViewModel>(notificacion.Html);
            }
            else if (notificacion.Url.StartsWith("http") && !notificacion.Url.StartsWith(CrossBase<AppCfg>.Current.BASE_URL))
            {
                // Reached for a link that starts with http but not with BASE_URL. A link without
                // http, or one beginning with BASE_URL, falls to the web view below.
                await Browser.OpenAsync(notificacion.Url, BrowserLaunchMode.External);
            }
            else
            {
                // The web view page reads its title, address and icon from this shared view model,
                // so they are set before the page is pushed.
                var webView = ViewModelLocator.Resolve<WebViewNavigationViewModel>();
                webView.Titulo = AppResources.notification_title;
                webView.Uri = notificacion.Url;
                webView.Icono = "notificaciones";
                navigationService.NavigateToPage<WebViewNavigationPage>();
            }
        }
    }
}
