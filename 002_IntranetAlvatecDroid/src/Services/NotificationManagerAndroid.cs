using System;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(NotificationManagerAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    public class NotificationManagerAndroid : INotificationManager
    {
        public event EventHandler NotificationReceived;

        public void Initialize()
        {
        }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            Console.WriteLine($"[device] notification: {title}: {message}");
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }
    }
}
