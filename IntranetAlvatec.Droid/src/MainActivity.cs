/*
 * Hosts the Xamarin.Forms app on Android. On creation it publishes itself as Instance, initialises
 * Forms and the current-activity plugin, and binds the location service, registering its
 * connection as the ICrossLocation singleton before LoadApplication builds the app. StartActivity
 * and OnActivityResult work as a pair: the callback stored by one is called once by the other and
 * then cleared.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Services;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace IntranetAlvatec.Droid
{
    [Activity(Label = "Alvatec", LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : FormsAppCompatActivity
    {
        Action<int, Result, Intent> activityResultCallback;

        public static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;

            Forms.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            var locationConnection = new LocationServiceConnection(this);
            // Binding completes asynchronously, so the connection is registered at once but may
            // not yet be connected when the app first asks for it; AutoCreate starts the service
            // if it is not running.
            BindService(new Intent(this, typeof(LocationService)), locationConnection, Bind.AutoCreate);
            DependencyService.RegisterSingleton<ICrossLocation>(locationConnection);

            LoadApplication(new App());
            AuthService.ParentWindow = this;
        }

        public void StartActivity(Intent intent, int requestCode, Action<int, Result, Intent> resultCallback)
        {
            // Only one callback is held, so starting a second activity before the first returns
            // replaces it, and the first result goes to the second callback.
            activityResultCallback = resultCallback;
            StartActivityForResult(intent, requestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            activityResultCallback?.Invoke(requestCode, resultCode, data);
            // Clearing stops a later result, from an activity started some other way, from
            // reaching an old callback.
            activityResultCallback = null;
        }
    }
}
