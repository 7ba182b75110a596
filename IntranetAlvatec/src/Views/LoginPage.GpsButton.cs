/*
 * Handles the login page's location button by securing location permission and then acting
 * according to the app's first-run setting. On first init it explains the request, asks for
 * when-in-use permission, tries a quick fix, falls back to the last known position and logs the
 * coordinates. Otherwise it requires both when-in-use and always permission before starting
 * location updates through the shared location service. A refused permission or a missing position
 * ends the handler after an error dialog.
 */
using System;
using System.Threading.Tasks;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    public partial class LoginPage : ContentPage
    {
        private async void btnGps_Clicked(object sender, EventArgs e)
        {
            // The first-run branch needs only when-in-use permission and a single position; the
            // other branch also needs always permission.
            if ( CrossBase<CrossSettings>.Current.IsFirstInit)
            {
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                if (status != PermissionStatus.Granted)
                {
                    CrossBase<Logger>.Current.DebugPrint($"status: {status}");
                    // The explanatory dialog is awaited first, so the system permission prompt
                    // appears only after the user dismisses it.
                    await DialogService.ShowDialog(AppResources.on_demand_accept_offer, AppResources.on_demand_position_request_first, AppResources.accept);

                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                    // A second refusal ends the handler before any location is requested.
                    if (status != PermissionStatus.Granted)
                    {
                        await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.accept);
                        IsBusy = false;
                        return;
                    }
                }

                
                // Low accuracy with a five-second timeout keeps the first fix quick; a timeout, no
                // fix or location services switched off fall back to the last known position.
                Location location = null;
                try
                {
                    location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Low, TimeSpan.FromSeconds(5)));
                }
                catch (FeatureNotEnabledException)
                {
                }
                if (location == null)
                {
                    location = await Geolocation.GetLastKnownLocationAsync();

                }

                // Both sources can come back null, for example on a device that has never recorded
                // a position.
                if (location == null)
                {
                    await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.ok);
                    return;
                }

                CrossBase<Logger>.Current.DebugPrint($"LOCATION FIRST: {location.Latitude}, {location.Longitude}");


            }
            else
            {
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                    if (status != PermissionStatus.Granted)
                    {
                        await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.accept);
                        return;
                    }
                }

                // Always permission is checked on its own, after when-in-use is granted, because
                // the update service starts only when both are held.
                status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.LocationAlways>();
                    // The result of RequestAsync is overwritten: the status tested below is a
                    // fresh CheckStatusAsync read taken one second later.
                    await Task.Delay(1000);
                    status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

                    if (status != PermissionStatus.Granted)
                    {
                        await DialogService.ShowDialog(AppResources.gps_error, AppResources.gps_error_desciption, AppResources.accept);
                        IsBusy = false;
                        return;
                    }
                }

                // Reached only when both location permissions are granted.
                CrossBase<CrossLocation>.Current.StartLocationUpdates(null, null);
            }
        }
    }

}
