/*
 * Binder that LocationService returns from OnBind. It keeps a reference to the service and
 * forwards location calls to it, so a bound client can reach the service object directly.
 */
using Android.App;
using Android.Content;
using Android.OS;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using System;
using System.Threading.Tasks;

namespace IntranetAlvatec.Droid.Services
{
    public class LocationBinder : Binder, ICrossLocation
    {
        /// <summary>
        /// Set once at construction; a null service turns every forwarded call into a no-op.
        /// </summary>
        public LocationService Service { get; private set; }

        public LocationBinder(LocationService service)
        {
            Service = service;
        }

        public void PrintLocation(object sender, CrossLocationUpdatedEventArgs e)
        {
            Service?.PrintLocation(sender, e);
        }

        public void StartLocationUpdates(ViewModels.Cuadrante.CuadranteOnDemandDetailViewModel.OnDemandItem onDemandItem, TurnoOnDemand turno)
        {
            Service?.StartLocationUpdates(onDemandItem, turno);
        }

        public void EnableTimer()
        {
            Service?.EnableTimer();
        }

        public Task<bool> UpdateLocation()
        {
            throw new NotImplementedException();
        }
    }
}
