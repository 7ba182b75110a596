/*
 * Android service that holds the shared CrossLocation instance and forwards location calls to it.
 * Each start command turns on that instance's timer. StartLocationUpdates starts this same service
 * through the IStartService dependency, which leads back to OnStartCommand. Bound clients reach
 * the service through a LocationBinder.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.Icu.Util;
using Android.OS;
using Android.Runtime;
using Android.Util;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.ViewModels.Cuadrante;
using System;
using System.Threading.Tasks;

namespace IntranetAlvatec.Droid.Services
{
    /// <summary>
    /// Fixes the Java class name Android uses to register and start this service.
    /// </summary>
    [Service(Name = "com.alvatec.rrhh.intranet.pre.V2.LocationService")]
    public class LocationService : Service, ICrossLocation
    {
        static readonly string TAG = typeof(LocationService).FullName;

        ICrossLocation _location = null;
        public IBinder Binder { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();

            Log.Debug(TAG, "OnCreate");

            // Taken in OnCreate, which runs before OnBind and OnStartCommand.
            _location = CrossBase<CrossLocation>.Current;

        }

        public override IBinder OnBind(Intent intent)
        {
            Log.Debug(TAG, "OnBind");

            // A new binder is created on each bind call and replaces the previous one.
            Binder = new LocationBinder(this);
            return Binder;
        }

        public override bool OnUnbind(Intent intent)
        {
            Log.Debug(TAG, "OnUnbind");
            return base.OnUnbind(intent);
        }

        /// <summary>
        /// Cleanup resources
        /// </summary>
        public override void OnDestroy()
        {
            Log.Debug(TAG, "OnDestroy");
            // Dropping both references turns later forwarded calls into no-ops.
            Binder = null;
            _location = null;
            base.OnDestroy();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            _location?.EnableTimer();
            return base.OnStartCommand(intent, flags, startId);
        }

        public void PrintLocation(object sender, CrossLocationUpdatedEventArgs e)
        {
            _location?.PrintLocation(sender, e);
        }

        public void StartLocationUpdates(CuadranteOnDemandDetailViewModel.OnDemandItem onDemandItem, TurnoOnDemand turno)
        {
            // Ignores both arguments; it only starts this service, whose OnStartCommand then
            // enables the timer.
            Xamarin.Forms.DependencyService.Get<Interfaces.IStartService>().StartForegroundServiceCompat();
        }

        public void EnableTimer()
        {
            _location?.EnableTimer();
        }

        public Task<bool> UpdateLocation()
        {
            throw new NotImplementedException();
        }
    }
}
