/*
 * Contract for reading the read and pending notifications and for marking one read on the server,
 * whose reply comes back as a string.
 */
using IntranetAlvatec.Models.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface INotificationsService
    {
        Task<IEnumerable<NotificationItemApiModel>> GetNotificacionesLeidas();
        Task<List<NotificationItemApiModel>> GetNotificacionesPendientes();
        Task<string> MarcarNotificacionLeida(GetMarkNotificationReadApiModel model);
    }
}
