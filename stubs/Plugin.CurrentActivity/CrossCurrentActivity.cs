// Stand-in for Plugin.CurrentActivity: keeps the activity the app last initialised or set.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;

        public Activity Activity
        {
            get => activity ?? Activity.Current;
            set => activity = value;
        }

        public void Init(Activity activity, Bundle bundle) => this.activity = activity;

        /// <summary>
        /// Empty here: nothing is registered, unlike the plugin, which then tracks each resumed
        /// activity.
        /// </summary>
        public void Init(Application application)
        {
        }
    }
}
