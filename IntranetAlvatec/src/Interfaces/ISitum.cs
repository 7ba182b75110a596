/*
 * Contract for starting and stopping geolocation and social distancing; only geolocation starts
 * asynchronously.
 */
using System.Threading.Tasks;

namespace IntranetAlvatec.Interfaces
{
    public interface ISitum
    {
        Task<bool> StartGeolocation();
        void StopGeolocation();
        bool StartSocialDistancing();
        void StopSocialDistancing();
    }
}
