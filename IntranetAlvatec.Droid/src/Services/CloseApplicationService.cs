/*
 * Closes the app by finishing the current activity and every activity beneath it in the same task
 * with the same affinity.
 */
using Android.App;
using IntranetAlvatec;
using IntranetAlvatec.Droid;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(CloseApplicationService))]
namespace IntranetAlvatec.Droid.Services
{
    public class CloseApplicationService : ICloseApplicationService
    {
        [System.Obsolete]
        public void CloseApplication()
        {
            // Forms.Context is the context given to Forms.Init; the cast throws if that context is
            // not an Activity.
            var currentActivity = (Activity)Forms.Context;

            currentActivity.FinishAffinity();
        }
    }
}
