/*
 * Posts local notifications on Android. Initialize fetches the system notification manager once
 * and, on API 26 and later, creates the "default" channel that the builder targets.
 * SendNotification calls Initialize itself, so callers need no set-up step. Each notification
 * takes the next id from a counter and is posted after a delay on the main looper.
 * ReceiveNotification only raises NotificationReceived for subscribers.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(NotificationManagerAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    /// <summary>
    /// Local notifications are posted on the app's channel through Android's notification manager, at the time asked.
    /// </summary>
    public class NotificationManagerAndroid : INotificationManager
    {
        const string channelId = "default";
        /// <summary>
        /// Starts at 0 and rises by one per notification, so ids differ and a later notification
        /// does not replace an earlier one.
        /// </summary>
        int messageId;
        NotificationManager manager;

        public event EventHandler NotificationReceived;

        public void Initialize()
        {
            // The guard makes repeated calls cheap and keeps the channel from being created again.
            if (manager != null)
                return;
            manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                manager.CreateNotificationChannel(new NotificationChannel(channelId, "Alvatec", NotificationImportance.Default));
        }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            Initialize();
            var notification = new NotificationCompat.Builder(Android.App.Application.Context, channelId)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Android.Resource.Drawable.IcDialogInfo)
                .Build();
            var id = messageId++;
            // Example: a time 5 seconds ahead gives about 5000 ms; a past time gives a negative
            // span that Math.Max clamps to 0, so it posts at once; null also gives 0. The delay
            // lives only in this process, so it is lost if the app process ends first.
            var delay = notifyTime.HasValue ? (long)Math.Max(0, (notifyTime.Value - DateTime.Now).TotalMilliseconds) : 0;
            new Handler(Looper.MainLooper).PostDelayed(() => manager.Notify(id, notification), delay);
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }
    }
}
