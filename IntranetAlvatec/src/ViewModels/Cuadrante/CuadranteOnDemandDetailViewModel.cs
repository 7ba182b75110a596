/*
 * Backs the detail page of an on-demand shift offer. CurrentItem names the offer by event and
 * offer id, and OnAppearing fetches its details into Turno. Commands then let the user accept,
 * accept and start location tracking, reject, open the shift location in a map app, or start
 * location updates directly. The accept paths check location permissions, take a position (a fresh
 * fix, else the last known one) and send it with the acceptance through
 * ICuadranteOnDemandService.UserAccept. IsBusy guards these flows against re-entry, and the accept
 * and reject flows go back one page when they run to completion.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels.Cuadrante
{
    public class CuadranteOnDemandDetailViewModel : ViewModelBase
    {       

        private bool _showAddDisponibilidadButton;
        private TurnoOnDemand turno;
        private bool _showDisponibilidad;
        private OnDemandItem currentItem;
        /// <summary>
        /// Set to true only by the back override at the end of this class.
        /// </summary>
        public bool DialogResult { get; set; }
        /// <summary>
        /// Returns the same configuration flag as IsAvailabilityEnabled further down.
        /// </summary>
        public bool IsAvalabilityEnabled => CrossBase<AppCfg>.Current.ENABLE_DISPONIBILIDAD;

        /// <summary>
        /// Each command property builds a new Command on every read. The generic ones receive the
        /// bound command parameter as a TurnoOnDemand.
        /// </summary>
        public ICommand LocationTappedCommand { get => new Command<TurnoOnDemand>(item => LocationTappedCommandExecuted(item)); }
        public ICommand StartLocationCommand { get =>  new Command(() => StartLocationCommandExecuted()); }
        public ICommand AcceptOnDemandCommand { get => new Command<TurnoOnDemand>(item => AcceptOnDemandCommandExecuted(item)); }
        public ICommand ContinueOnDemandCommand { get => new Command<TurnoOnDemand>(item => ContinueOnDemandCommandExecuted(item)); }

        /// <summary>
        /// This accept path also starts location tracking. It needs when-in-use and then always
        /// location permission, explaining before each request, then asks for confirmation, takes a
        /// position and sends the acceptance.
        /// </summary>
        private async void ContinueOnDemandCommandExecuted(TurnoOnDemand item)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var locationWhenInUseStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (locationWhenInUseStatus != PermissionStatus.Granted)
                {
                    if (await DialogService.ShowDialog(AppResources.on_demand_accept_offer, AppResources.on_demand_position_request_first, AppResources.accept, AppResources.cancel) == DialogService.Response.Cancel)
                    {
                        IsBusy = false;
                        return;
                    }

                    if (await Permissions.RequestAsync<Permissions.LocationWhenInUse>() != PermissionStatus.Granted)
                    {
                        await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.accept, null);
                        IsBusy = false;
                        return;
                    }
                }
                // Always permission is checked separately, so a user who granted only when-in-use
                // sees a second explanation dialog before this request.
                var locationAlwaysStatus = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

                if (locationAlwaysStatus != PermissionStatus.Granted)
                {
                    if (await DialogService.ShowDialog(AppResources.on_demand_accept_offer, AppResources.on_demand_position_request_bucle, AppResources.accept, AppResources.cancel) == DialogService.Response.Cancel)
                    {
                        IsBusy = false;
                        return;
                    }
                    // The always-permission request has its own catch. An exception from it ends
                    // the flow with IsBusy cleared but skips the navigation back at the end.
                    try
                    {
                        if (await Permissions.RequestAsync<Permissions.LocationAlways>() != PermissionStatus.Granted)
                        {
                            await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.accept, null);
                            IsBusy = false;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        IsBusy = false;
                        return;
                    }
                }



                if (await DialogService.ShowDialog(null, AppResources.on_demand_accept_pressed, AppResources.accept, AppResources.cancel) != DialogService.Response.Confirm)
                {
                    IsBusy = false;
                    return;
                }

                // Low accuracy with a five-second timeout. If no fix arrives the last known
                // position is used, and only if both are null does the flow stop with a GPS error.
                var locationSettings = new GeolocationRequest(GeolocationAccuracy.Low, TimeSpan.FromSeconds(5));
                var userLocation = await Geolocation.GetLocationAsync(locationSettings);
                if (userLocation == null) userLocation = await Geolocation.GetLastKnownLocationAsync();

                if (userLocation == null)
                {
                    await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.ok);
                    IsBusy = false;
                    return;
                }

                var service = ViewModelLocator.Resolve<ICuadranteOnDemandService>();
                // CurrentItem must be set beforehand. If it is null this line throws, and the
                // outer catch logs the exception before the flow goes back.
                var response = await service.UserAccept(new UserAcceptRequest() { Accepted = true, Event = CurrentItem.Event, OfferID = CurrentItem.IdOffer, Longitude = userLocation.Longitude, Latitude = userLocation.Latitude });

                // A null response counts as a send failure, and the flow stays on the page with
                // IsBusy cleared.
                if (response == null)
                {
                    await DialogService.ShowDialog(AppResources.connection_error_sorry, AppResources.on_demand_imposible_send, AppResources.ok);
                    IsBusy = false;
                    return;
                }

                // Updates start only when the server gives the offer to the user; a refusal is
                // shown instead.
                if (response.Success)
                    CrossBase<CrossLocation>.Current.StartLocationUpdates(currentItem, turno);
                else
                    await DialogService.ShowDialog(AppResources.connection_error_sorry, AppResources.on_demand_offer_rejected, AppResources.ok);
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the flow still clears IsBusy and goes back.
                CrossBase<Logger>.Current.WriteException(ex);
            }
            IsBusy = false;
            navigationService.NavigateBack();
        }

        /// <summary>
        /// This accept path does not start tracking. Confirmation comes first, then permissions,
        /// and success only shows a confirmation dialog.
        /// </summary>
        private async void AcceptOnDemandCommandExecuted(TurnoOnDemand turno)
        {
            if (IsBusy)
                return;

            // IsBusy is set before the confirmation, so a second tap while this dialog is open
            // cannot start a parallel run.
            IsBusy = true;
            // Any response other than Confirm cancels the flow and clears IsBusy.
            if (await DialogService.ShowDialog(null, AppResources.on_demand_accept_pressed, AppResources.accept, AppResources.cancel) != DialogService.Response.Confirm)
            {
                IsBusy = false;
                return;
            }
            try
            {
                // It checks LocationAlways but requests only LocationWhenInUse, so a when-in-use
                // grant is enough to continue. The status is first written through the debug
                // logger.
                var locationAlwaysStatus = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
                if (locationAlwaysStatus != PermissionStatus.Granted)
                {
                    CrossBase<Logger>.Current.DebugPrint($"status: {locationAlwaysStatus}", "");

                    if (await DialogService.ShowDialog(AppResources.on_demand_accept_offer, AppResources.on_demand_position_request_first, AppResources.accept, AppResources.cancel) == DialogService.Response.Cancel)
                    {
                        IsBusy = false;
                        return;
                    }

                    if (await Permissions.RequestAsync<Permissions.LocationWhenInUse>() != PermissionStatus.Granted)
                    {
                        await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.accept, null);
                        IsBusy = false;
                        return;
                    }
                }

                var locationSettings = new GeolocationRequest(GeolocationAccuracy.Low, TimeSpan.FromSeconds(5));
                var userLocation = await Geolocation.GetLocationAsync(locationSettings);
                if (userLocation == null) userLocation = await Geolocation.GetLastKnownLocationAsync();

                if (userLocation == null)
                {
                    await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.ok);
                    IsBusy = false;
                    return;
                }

                var service = ViewModelLocator.Resolve<ICuadranteOnDemandService>();
                // This is the same acceptance request as in the continue path, carrying the
                // coordinates just obtained.
                var response = await service.UserAccept(new UserAcceptRequest() { Accepted = true, Event = CurrentItem.Event, OfferID = CurrentItem.IdOffer, Longitude = userLocation.Longitude, Latitude = userLocation.Latitude });

                if (response == null)
                {
                    await DialogService.ShowDialog(AppResources.connection_error_sorry, AppResources.on_demand_imposible_send, AppResources.ok);
                    IsBusy = false;
                    return;
                }
                // Both outcomes show a dialog and then fall through to clearing IsBusy and going
                // back.
                if (response.Success)
                {
                    await DialogService.ShowDialog(AppResources.on_demand, AppResources.on_demand_send_ok, AppResources.ok);
                }
                else
                {
                    await DialogService.ShowDialog(AppResources.connection_error_sorry, AppResources.on_demand_offer_rejected, AppResources.ok);
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
            IsBusy = false;
            navigationService.NavigateBack();
        }

        public ICommand RejectOnDemandCommand { get => new Command(() => RejectOnDemandCommandExecuted()); }
        /// <summary>
        /// The confirmation is shown before IsBusy is set, so two taps while the dialog is open can
        /// each show their own dialog.
        /// </summary>
        private async void RejectOnDemandCommandExecuted()
        {
            if (IsBusy)
                return;
            if (await DialogService.ShowDialog(null, AppResources.on_demand_reject_pressed, AppResources.accept, AppResources.cancel) != DialogService.Response.Confirm)
            {
                return;
            }
            IsBusy = true;
            var service = ViewModelLocator.Resolve<ICuadranteOnDemandService>();
            // A refusal sends Accepted false with no coordinates.
            var response = await service.UserAccept(new UserAcceptRequest() { Accepted = false, Event = CurrentItem.Event, OfferID = CurrentItem.IdOffer });
            IsBusy = false; // no comprobamos respuesta servidor
            navigationService.NavigateBack();
        }

        private async Task<bool> PermissionGranted()
        {
            // Requests LocationAlways straight away, without checking the status first. Only
            // Granted counts as true.
            if (await Permissions.RequestAsync<Permissions.LocationAlways>() == PermissionStatus.Granted) return true;

            return false;
        }

        private async void StartLocationCommandExecuted()
        {
            try
            {
                // Updates use the currentItem and turno fields. If permission is refused nothing
                // starts, failures are only logged, and the page stays open.
                if (await PermissionGranted())
                    CrossBase<CrossLocation>.Current.StartLocationUpdates(currentItem, turno);
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }
        private async void LocationTappedCommandExecuted(TurnoOnDemand turno)
        {
            try
            {
                // A failure here, including missing center coordinates, is logged and the map does
                // not open.
                var location = new Location(turno.LatitudeCenter.Value, turno.LongitudeCenter.Value);
                var mapLaunchOptions = new MapLaunchOptions { NavigationMode = NavigationMode.Driving };
                await Map.OpenAsync(location, mapLaunchOptions);
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        public bool ShowAddDisponibilidadButton
        {
            get { return _showAddDisponibilidadButton; }
            set
            {
                SetProperty(ref _showAddDisponibilidadButton, value);
            }
        }

        public TurnoOnDemand Turno
        {
            get { return turno; }
            set
            {
                SetProperty(ref turno, value);
            }
        }
        public bool ShowDisponibilidad
        {
            get { return _showDisponibilidad; }
            set
            {
                SetProperty(ref _showDisponibilidad, value);
            }
        }
        public OnDemandItem CurrentItem
        {
            get { return currentItem; }
            set { SetProperty(ref currentItem, value); }
        }
        public bool IsAvailabilityEnabled { get => CrossBase<AppCfg>.Current.ENABLE_DISPONIBILIDAD; }

        public DateTime Today { get; set; }
        public DateTime CurrentSelectedDay { get; set; }
        public string IdCompany { get; set; }

        /// <summary>
        /// TAG makes the base OnAppearing log this page under that name.
        /// </summary>
        public CuadranteOnDemandDetailViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "CuadranteDetail";
            Initialize();
        }

        public override async void OnAppearing(object navigationContext)
        {
            // Logs TAG through the base, then reloads the offer each time the page appears.
            base.OnAppearing(navigationContext);

            // Reset on every appearance because this single-instance view model would otherwise
            // keep the previous value.
            ShowDisponibilidad = false;
            var service = ViewModelLocator.Resolve<ICuadranteOnDemandService>();
            // Reads CurrentItem's Event and IdOffer, so CurrentItem must be set before the page
            // appears.
            Turno = await service.GetOfferDetail(new OfferDetailRequest() { Event = CurrentItem.Event, OfferID = CurrentItem.IdOffer });
            // A missing offer detail shows an error and leaves the page.
            if (Turno == null)
            {
                await DialogService.ShowDialog(AppResources.error, AppResources.offer_not_found, AppResources.ok);
                navigationService.NavigateBack();
            }
        }

        public void Initialize()
        {
            
        }

        /// <summary>
        /// Unlike the base, it does not pop a page. It marks DialogResult, sets IsBusy and raises
        /// BackPressed so a subscriber handles leaving. A second press while IsBusy is set is
        /// ignored.
        /// </summary>
        public override void GoBackCommandExecute()
        {
            if (IsBusy)
                return;
            
            DialogResult = true;
            IsBusy = true;
            OnBackPressed();
        }
        /// <summary>
        /// Identifies one offer. IdOffer and Event are sent as OfferID and Event in the detail and
        /// accept requests.
        /// </summary>
        public class OnDemandItem
        {
            public string Id { get; set; }
            public string IdOffer { get; set; }
            public string Event { get; set; }
            public string Text { get; set; }
        }
    }
}
