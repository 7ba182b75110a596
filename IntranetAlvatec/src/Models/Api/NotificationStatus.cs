/*
 * Two states by declaration order: Pendiente is 0 and Leida is 1.
 */
namespace IntranetAlvatec.Models.Api
{
    public enum NotificationStatus
    {
        Pendiente,
        Leida
    }
}
