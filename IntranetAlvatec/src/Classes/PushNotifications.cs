/*
 * Declares no members of its own; everything it offers comes from CrossBase<PushNotifications>.
 */
using IntranetAlvatec.Interfaces;

namespace IntranetAlvatec.Classes
{
    public class PushNotifications : CrossBase<PushNotifications>
    {
        public PushNotifications() : base()
        {
        }
    }
}
