/*
 * Contract with one platform method for starting a foreground service.
 */
namespace IntranetAlvatec.Interfaces
{
    public interface IStartService
    {
        void StartForegroundServiceCompat();
    }
}
