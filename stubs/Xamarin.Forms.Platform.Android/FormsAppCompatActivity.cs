// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: hosts a Forms application and passes the
// activity's lifecycle on to it (start, sleep, resume) and the back button to its top page; a new main page starts
// with an empty modal stack.
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started;

        public void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            SetContentView(new FormsViewGroup(this));
            // As the platform does for a new main page: the modal pages shown over the old one go with it.
            application.PropertyChanged += (s, e) =>
            {
                while (e.PropertyName == nameof(Application.MainPage) && application.NavigationProxy.ModalStack.Count > 0)
                {
                    application.NavigationProxy.PopModalAsync(false);
                }
            };
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
            {
                return;
            }
            if (started)
            {
                application.SendResume();
            }
            else
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override void OnBackPressed()
        {
            var page = application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application?.MainPage;
            if (page?.SendBackButtonPressed() != true)
            {
                base.OnBackPressed();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }
    }
}
