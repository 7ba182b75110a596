/*
 * Async request/response contract for on-demand offers: fetch an offer's detail, send the user's
 * acceptance, and push geo-position updates.
 */
using IntranetAlvatec.Models.Api;

using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface ICuadranteOnDemandService
    {
        Task<TurnoOnDemand> GetOfferDetail(OfferDetailRequest request);

        Task<UserAcceptResponse> UserAccept(UserAcceptRequest request);

        Task<GeoPositionResponse> GeoPositionUpdate(GeoPositionRequest request);
    }
}
