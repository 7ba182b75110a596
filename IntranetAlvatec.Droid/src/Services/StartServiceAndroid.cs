/*
 * Starts LocationService with a plain StartService call, using MainActivity.Instance as the
 * context.
 */
using Android.Content;
using Android.OS;
using IntranetAlvatec.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(IntranetAlvatec.Droid.Services.StartServiceAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    public class StartServiceAndroid : IStartService
    {
        public void StartForegroundServiceCompat()
        {
            // Relies on MainActivity.Instance being set; the intent targets LocationService by
            // type.
            Intent service = new Intent(MainActivity.Instance, typeof(LocationService));
            MainActivity.Instance.StartService(service);
        }
    }
}
