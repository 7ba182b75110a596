// Stand-in for Mono.Android's Android.App: activities with their lifecycle on a stack, the application, services and
// notifications (a notification posted on a channel the app created shows as "[device] notification: <title>: <text>").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        static readonly List<Activity> stack = new List<Activity>();
        readonly Dictionary<int, Views.View> views = new Dictionary<int, Views.View>();

        public static Activity Current => stack.LastOrDefault();

        public static event EventHandler AppFinished;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        bool stopped;

        public static Activity Launch(Type activityType, Intent intent)
        {
            var previous = Current;
            previous?.Stop();
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent(activity, activityType);
            // OnCreate always gets a null bundle here, unlike Android, which passes saved state to
            // a recreated activity.
            stack.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
            return activity;
        }

        public override void StartActivity(Intent intent)
        {
            var existing = stack.LastOrDefault(a => a.GetType() == intent.ComponentType);
            if (intent.ComponentType.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTask && existing != null)
            {
                foreach (var above in stack.Skip(stack.IndexOf(existing) + 1).Reverse().ToList())
                {
                    above.Close();
                }
                existing.OnNewIntent(intent);
                existing.Show();
                return;
            }
            Launch(intent.ComponentType, intent);
            if (GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                Close();
            }
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            // This stub only ever reports a Canceled result for an intent without a component; an
            // activity started here never returns a result on finishing, unlike Android.
            if (intent.ComponentType == null)
            {
                OnActivityResult(requestCode, Result.Canceled, null);
                return;
            }
            StartActivity(intent);
        }

        public virtual void Finish()
        {
            Close();
            if (stack.Count == 0)
            {
                AppFinished?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                stack.Last().Show();
            }
        }

        public void FinishAffinity()
        {
            foreach (var activity in Enumerable.Reverse(stack).ToList())
            {
                activity.Close();
            }
            AppFinished?.Invoke(this, EventArgs.Empty);
        }

        void Show()
        {
            if (stopped)
            {
                stopped = false;
                OnStart();
            }
            OnResume();
        }

        void Stop()
        {
            if (!stopped)
            {
                stopped = true;
                OnPause();
                OnStop();
            }
        }

        void Close()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            stack.Remove(this);
            Stop();
            OnDestroy();
        }

        /// <summary>
        /// An unknown id gives a new empty FrameLayout in this stub, unlike Android, which returns
        /// null.
        /// </summary>
        public Views.View FindViewById(int id)
        {
            if (!views.TryGetValue(id, out var view))
            {
                views[id] = view = new Widget.FrameLayout(this);
            }
            return view;
        }

        /// <summary>
        /// The view is added beside any earlier content here, unlike Android's SetContentView,
        /// which replaces it.
        /// </summary>
        public void SetContentView(Views.View view) => ((Views.ViewGroup)FindViewById(Resource.Id.Content)).AddView(view);

        public virtual void OnBackPressed() => Finish();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
            Intent = intent;
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) => false;

        public virtual void OnDestroy()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly HashSet<string> channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                channels.Add(channel.Id);
            }
        }

        public void Notify(int id, Notification notification)
        {
            if (notification.SmallIcon == 0)
            {
                throw new ArgumentException("Invalid notification (no valid small icon)");
            }
            lock (channels)
            {
                if (channels.Contains(notification.ChannelId))
                {
                    Console.WriteLine($"[device] notification: {notification.Title}: {notification.Text}");
                }
            }
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The name and importance are ignored in this stub, unlike Android, which shows and uses
        /// them for the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public int SmallIcon { get; internal set; }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }
}

namespace AndroidX.Core.App
{
    using Android.App;
    using Android.Content;

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Notification Build() => notification;
        }
    }
}
