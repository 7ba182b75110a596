/*
 * Service connection that records whether the LocationService binding succeeded and forwards
 * location calls through the LocationBinder it received. Calls made while disconnected do nothing.
 */
using Android.Content;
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
    public class LocationServiceConnection : Java.Lang.Object, IServiceConnection, ICrossLocation
    {
        private static readonly string TAG = typeof(LocationServiceConnection).FullName;

        MainActivity mainActivity;

        public LocationServiceConnection(MainActivity activity)
        {
            IsConnected = false;
            Binder = null;
            mainActivity = activity;
        }

        public bool IsConnected { get; private set; }
        public LocationBinder Binder { get; private set; }

        public void EnableTimer()
        {
            Binder?.EnableTimer();
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // The cast succeeds only when the binder is the in-process LocationBinder; any other
            // binder leaves IsConnected false.
            Binder = service as LocationBinder;
            IsConnected = Binder != null;

            string message = "onServiceConnected - ";

            Log.Debug(TAG, "OnServiceConnected " + name.ClassName);

            if (IsConnected)
            {
                message += " bound to service " + name.ClassName;
            }
            else
            {
                message += " not bound to service " + name.ClassName;
            }

            Log.Info(TAG, message);
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            Log.Debug(TAG, "OnServiceDisconnected " + name.ClassName);
            IsConnected = false;
            // Clearing the binder makes forwarded calls no-ops until the next connection.
            Binder = null;
        }

        public void PrintLocation(object sender, CrossLocationUpdatedEventArgs e)
        {
            // Checks both IsConnected and Binder, so a call made before or after the connection
            // does nothing.
            if (IsConnected) Binder?.PrintLocation(sender, e);
        }

        public void StartLocationUpdates(CuadranteOnDemandDetailViewModel.OnDemandItem onDemandItem, TurnoOnDemand turno)
        {
            if (IsConnected) Binder?.StartLocationUpdates(onDemandItem, turno);

        }

        public Task<bool> UpdateLocation()
        {
            throw new NotImplementedException();
        }
    }
}
