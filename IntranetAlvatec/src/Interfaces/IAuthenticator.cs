/*
 * Contract for Microsoft Identity sign-in that returns an MSAL AuthenticationResult for a given
 * tenant, resource, application and return URI.
 */
using Microsoft.Identity.Client;
using System.Threading.Tasks;

namespace IntranetAlvatec.Interfaces
{
    public interface IAuthenticator
    {
        Task<AuthenticationResult> Authenticate(string tenantUrl, string graphResourceUri, string ApplicationID, string returnUri);
    }
}
