// Stand-in for Xamarin.Essentials location: the GPS fix (DEVICE_LOCATION), location permissions (DEVICE_DENY; denied, there
// is no fix) and the maps app.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public enum GeolocationAccuracy
    {
        Low,
        High
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Accuracy and timeout are ignored; the fix comes from DEVICE_LOCATION as
        /// "latitude,longitude", or fixed default coordinates when unset.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => CurrentFix();

        /// <summary>
        /// Never null here, unlike Xamarin.Essentials, which returns null when no location is
        /// cached.
        /// </summary>
        public static Task<Location> GetLastKnownLocationAsync() => CurrentFix();

        /// <summary>Without the location permission there is no fix: the call fails with a PermissionException.</summary>
        static Task<Location> CurrentFix()
        {
            if (Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result != PermissionStatus.Granted)
            {
                return Task.FromException<Location>(new PermissionException("LocationWhenInUse permission was not granted: Denied"));
            }
            var setting = Environment.GetEnvironmentVariable("DEVICE_LOCATION");
            var parts = (string.IsNullOrEmpty(setting) ? "40.4168,-3.7038" : setting).Split(',');
            return Task.FromResult(new Location(double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture), double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        /// <summary>
        /// A permission is Denied when DEVICE_DENY (comma separated) names its group, else Granted.
        /// </summary>
        public abstract class BasePermission
        {
            protected abstract string Group { get; }

            public Task<PermissionStatus> CheckStatusAsync()
            {
                var denied = (Environment.GetEnvironmentVariable("DEVICE_DENY") ?? string.Empty).Split(',').Select(s => s.Trim());
                return Task.FromResult(denied.Contains(Group, StringComparer.OrdinalIgnoreCase) ? PermissionStatus.Denied : PermissionStatus.Granted);
            }

            /// <summary>
            /// No prompt is shown: the status is just checked again, unlike Xamarin.Essentials,
            /// which asks the user.
            /// </summary>
            public Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
        }

        public class LocationWhenInUse : BasePermission
        {
            protected override string Group => "location";
        }

        public class LocationAlways : BasePermission
        {
            protected override string Group => "location";
        }
    }

    public enum NavigationMode
    {
        None,
        Driving
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[device] map: {0},{1}", location.Latitude, location.Longitude));
            return Task.CompletedTask;
        }
    }
}
