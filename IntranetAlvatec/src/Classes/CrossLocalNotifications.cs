/*
 * Shows a local notification through the platform service on iOS only; on other platforms the call
 * does nothing.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.Classes
{
        public class CrossLocalNotifications : CrossBase<CrossLocalNotifications>, ICrossLocalNotification
        {
        public CrossLocalNotifications() { }
        public void ShowiOSNotification()
        {
            if (Device.RuntimePlatform == Device.iOS)
                DependencyService.Get<ICrossLocalNotification>().ShowiOSNotification();
        }
    }
}
