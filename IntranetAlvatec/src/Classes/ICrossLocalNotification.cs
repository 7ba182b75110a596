/*
 * Contract with a single method for showing a local notification on iOS.
 */
namespace IntranetAlvatec.Classes
{
    public interface ICrossLocalNotification
    {
        void ShowiOSNotification();
    }
}
