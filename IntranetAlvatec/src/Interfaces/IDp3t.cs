/*
 * Contract for contact tracing: starting and stopping it, reading its status, checking infected or
 * exposed state and reporting an infection.
 */
using System.Threading.Tasks;

namespace IntranetAlvatec.Interfaces
{
    public interface IDp3t
    {
        string GetStatus();
        bool IsInfected();
        bool IsExposed();
        void SendIAmInfected();
        Task<bool> StartContactTracing();
        void StopContactTracing();
    }
}
