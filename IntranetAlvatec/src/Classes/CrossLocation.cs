/*
 * Tracks the device's position during an on-demand shift by reading the GPS on a timer and posting
 * each fix to the server. StartLocationUpdates stores the offer and shift and passes them on to
 * the platform implementation. EnableTimer then starts a five-minute timer, and each tick calls
 * UpdateLocation, which reads the GPS, checks the shift end and calls UpdatePosition. Polling
 * stops once the shift has ended or the server reply turns geopositioning off. Failures are logged
 * and counted, and they raise at most one notification until the next StartLocationUpdates call
 * that supplies a shift.
 */
using System;
using System.Threading.Tasks;
using IntranetAlvatec.Interfaces;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Essentials;
using Xamarin.Forms;
using Location = Xamarin.Essentials.Location;
using INotificationManager = IntranetAlvatec.Interfaces.INotificationManager;

namespace IntranetAlvatec.Classes
{
    public class CrossLocation : CrossBase<CrossLocation>, ICrossLocation
    {
        #region Constants

        /// <summary>
        /// Created lazily by EnableTimer and stopped during each tick, so a slow GPS or network
        /// call cannot overlap the next tick.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// 5 * 60 * 1000 = 300000 milliseconds between ticks.
        /// </summary>
        private double _interval = 5 * 60 * 1000; //5 minutos
        private int _maxFails = 3;
        private TurnoOnDemand _turno;
        /// <summary>
        /// Keeps the GPS failure notification to one, until StartLocationUpdates resets the flag.
        /// </summary>
        private bool _isNotificationShown;
        /// <summary>
        /// Cleared after each non-null fix, and raised by one on a null fix or an exception.
        /// </summary>
        private int _failCount;
        private CuadranteOnDemandDetailViewModel.OnDemandItem _onDemandItem;

        #endregion

        #region Builders

        public CrossLocation()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// This is async void because it is an event handler. The timer is stopped before awaiting
        /// and restarted only when UpdateLocation returns true, so a false result ends polling
        /// until EnableTimer is called again.
        /// </summary>
        private async void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _timer.Stop();
            if (await UpdateLocation())
            {//Se reestablece para capturar la próxima posición
                _timer.Start();
            }
        }

        public async Task<bool> UpdateLocation()
        {
            var continueTimer = true;
            try
            {
                // High accuracy with a 10-second limit; both a null fix and an exception from the
                // request are counted as failures below.
                var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                var location = await Geolocation.GetLocationAsync(request);

                //Valida que aún se encuentre dentro del turno
                if (DateTime.Now > _turno.GetDateTime(_turno.EndDateTime))
                {
                    // Past the shift end the fix is discarded and false stops the timer. _turno
                    // must already be set by StartLocationUpdates, otherwise the null access lands
                    // in the catch.
                    continueTimer = false;
                }
                else if (location != null)
                {
                    // The server reply decides whether tracking continues, and the fail count is
                    // cleared even when that reply is false.
                    continueTimer = await UpdatePosition(location);

                    //Reinicia el contador de intentos fallidos
                    _failCount = 0;

                    //Verifica si ya detuvo el GPS
                    if (continueTimer)
                    {
                        CrossBase<Logger>.Current.DebugPrint($"longitude: {location.Longitude}, latitude: {location.Latitude}, idOffer: {_onDemandItem?.IdOffer ?? "null"}, turno:{_turno?.CenterName ?? "null"}", "");
                    }
                }
                else
                {
                    _failCount++;
                }
            }
            catch (Exception e)
            {
                // continueTimer keeps its value, which is true unless already changed, so retries
                // go on each interval.
                _failCount++;
                CrossBase<Logger>.Current.WriteException(e);

                if (!_isNotificationShown)
                {
                    SendNotification();
                }
            }

            return continueTimer;
        }

        public void PrintLocation(object sender, CrossLocationUpdatedEventArgs e)
        {
        }

        /// <summary>
        /// Both arguments must be non-null for the stored offer and shift to change and the
        /// notification flag to reset. Otherwise the previous values stay, but the call is still
        /// forwarded to the registered platform implementation.
        /// </summary>
        public void StartLocationUpdates(CuadranteOnDemandDetailViewModel.OnDemandItem onDemandItem, TurnoOnDemand turno)
        {
            if (onDemandItem != null && turno != null)
            {
                _onDemandItem = onDemandItem;
                _turno = turno;
                _isNotificationShown = false;
            }


            DependencyService.Get<ICrossLocation>().StartLocationUpdates(onDemandItem, turno);
        }

        /// <summary>
        /// On the first call this creates and starts the timer. Later calls restart it only if a
        /// tick left it stopped, and do nothing while it runs.
        /// </summary>
        public void EnableTimer()
        {
            if (_timer == null)
            {
                _timer = new System.Timers.Timer();
                _timer.Interval = _interval;
                _timer.Elapsed += _timer_Elapsed;
                _timer.Start();
            }

            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        private void SendNotification()
        {
            var notificationManager = DependencyService.Get<INotificationManager>();
            var title = Resx.AppResources.gps_notification_title;
            var message = Resx.AppResources.gps_notification_message;
            // Scheduled three seconds from now; the flag set next suppresses further
            // notifications.
            notificationManager.SendNotification(title, message, DateTime.Now.AddSeconds(3));
            _isNotificationShown = true;
        }

        /// <summary>
        /// Sends the fix with the stored offer's event and id. A null response or any exception,
        /// including a null offer, yields true, so only an explicit false Geopositioning value from
        /// the server stops tracking.
        /// </summary>
        private async Task<bool> UpdatePosition(Location location)
        {
            var service = new CuadranteOnDemandService();
            var continueUpdateLocation = true;

            try
            {
                GeoPositionResponse res = await service.GeoPositionUpdate(
                    new GeoPositionRequest
                    {
                        Event = _onDemandItem.Event,
                        OfferID = _onDemandItem.IdOffer,
                        Latitude = location.Latitude,
                        Longitude = location.Longitude
                    });

                Console.WriteLine("*** GEO *** " + Newtonsoft.Json.JsonConvert.SerializeObject(res));

                if (res != null)
                {
                    return res.Geopositioning;
                }
            }
            catch (Exception e)
            {
                CrossBase<Logger>.Current.DebugPrint("UpdatePosition Exception:", e.Message);
            }

            return continueUpdateLocation;
        }

        #endregion

    }

    public class CrossLocationUpdatedEventArgs
    {
        #region Builders

        public CrossLocationUpdatedEventArgs()
        {

        }

        #endregion
    }
}
