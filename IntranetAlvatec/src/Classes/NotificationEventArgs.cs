/*
 * Event data carrying a notification's title and message text, both settable after construction.
 */
using System;

namespace IntranetAlvatec.Classes
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }

        public NotificationEventArgs() : base()
        {
        }
    }
}
