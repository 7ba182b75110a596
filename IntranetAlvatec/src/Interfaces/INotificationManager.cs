/*
 * Contract for local notifications: initialising, sending with an optional time, receiving, and
 * raising NotificationReceived.
 */
using System;

namespace IntranetAlvatec.Interfaces
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        void SendNotification(string title, string message, DateTime? notifyTime = null);
        void ReceiveNotification(string title, string message);
    }
}
