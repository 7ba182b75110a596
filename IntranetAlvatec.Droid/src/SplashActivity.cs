/*
 * Launcher activity that passes its launch intent to the Firebase push notification manager and
 * then opens MainActivity. NoHistory removes it from the back stack.
 */
using Android.App;
using Plugin.FirebasePushNotification;
using Xamarin.Forms.Platform.Android;

namespace IntranetAlvatec.Droid
{
    [Activity(Label = "Alvatec", MainLauncher = true, Theme = "@style/IntranetAlvatec.Splash", NoHistory = true)]
    public class SplashActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Lets a notification that launched the app be handled before MainActivity opens.
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on each resume, opening MainActivity from the application context.
            StartActivity(new Android.Content.Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
