/*
 * Contract for a service that starts and stops listening asynchronously and takes coordinate
 * updates.
 */
using System.Threading.Tasks;

namespace IntranetAlvatec.Classes
{
    public interface IService
    {
        Task StartListening();
        Task StopListening();
        void UpdateLocation(double latitude, double longitude);
    }
}
