// Stand-in for Plugin.FirebasePushNotification: topics kept in memory; an opened notification's intent raises OnNotificationOpened.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        string[] SubscribedTopics { get; }
        void Subscribe(string topic);
        void Subscribe(string[] topics);
        void UnsubscribeAll();
        event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationManager();
    }

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationManager : IFirebasePushNotification
    {
        /// <summary>
        /// Topics live only in this list; nothing reaches Firebase, unlike the plugin, which
        /// subscribes the device to each topic.
        /// </summary>
        readonly List<string> topics = new List<string>();
        EventHandler<FirebasePushNotificationResponseEventArgs> opened;
        FirebasePushNotificationResponseEventArgs delayed;

        public string[] SubscribedTopics
        {
            get
            {
                lock (topics)
                {
                    return topics.ToArray();
                }
            }
        }

        /// <summary>
        /// Never raised in this stub, so token and received-notification handlers are not called;
        /// the plugin raises them from its messaging service.
        /// </summary>
        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened
        {
            add
            {
                opened += value;
                var pending = delayed;
                delayed = null;
                if (pending != null)
                {
                    value(this, pending);
                }
            }
            remove => opened -= value;
        }

        public void Subscribe(string topic) => Subscribe(new[] { topic });

        public void Subscribe(string[] topics)
        {
            lock (this.topics)
            {
                foreach (var topic in topics)
                {
                    if (!string.IsNullOrEmpty(topic) && !this.topics.Contains(topic))
                    {
                        this.topics.Add(topic);
                    }
                }
            }
        }

        public void UnsubscribeAll()
        {
            lock (topics)
            {
                topics.Clear();
            }
        }

        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            var extras = intent?.Extras;
            if (extras == null || (extras.GetString("google.message_id") == null && extras.GetString("gcm.message_id") == null))
            {
                return;
            }
            var data = new Dictionary<string, object>();
            foreach (var key in extras.KeySet())
            {
                data[key] = extras.GetString(key);
            }
            var manager = (FirebasePushNotificationManager)CrossFirebasePushNotification.Current;
            var args = new FirebasePushNotificationResponseEventArgs(data);
            if (manager.opened == null && enableDelayedResponse)
            {
                manager.delayed = args;
            }
            else
            {
                manager.opened?.Invoke(manager, args);
            }
        }
    }
}
