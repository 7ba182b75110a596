/*
 * Posts on-demand shift requests to their endpoints: the offer detail, a user's acceptance and a
 * geo-position update. Each public method hands its URL and request to the shared Post helper,
 * which sends the request as JSON and maps the reply to the expected type.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using static IntranetAlvatec.Classes.Api;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// On-demand shift offers. Each call returns null when it fails.
    /// </summary>
    public class CuadranteOnDemandService : BaseHttpDataService, ICuadranteOnDemandService
    {
        public Task<TurnoOnDemand> GetOfferDetail(OfferDetailRequest request)
        {
            return Post<TurnoOnDemand>(OnDemand.OfferDetail, request);
        }

        public Task<UserAcceptResponse> UserAccept(UserAcceptRequest request)
        {
            return Post<UserAcceptResponse>(OnDemand.UserAccept, request);
        }

        public Task<GeoPositionResponse> GeoPositionUpdate(GeoPositionRequest request)
        {
            return Post<GeoPositionResponse>(OnDemand.GeoPosition, request);
        }

        /// <summary>
        /// The class constraint lets the catch return null for any response type after the
        /// exception is logged.
        /// </summary>
        async Task<T> Post<T>(string url, object request) where T : class
        {
            try
            {
                return await SendRequestAsync<T>(new Uri(url), HttpMethod.Post, null, request, APPLICATION_JSON);
            }
            catch (Exception error)
            {
                CrossBase<Logger>.Current.WriteException(error);
                return null;
            }
        }
    }
}
