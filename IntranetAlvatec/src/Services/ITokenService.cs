/*
 * Contract for getting a single sign-on token from the server.
 */
using IntranetAlvatec.Models.Api;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface ITokenService
    {
        Task<SSOTokenResponse> GetSSOToken();
    }
}
