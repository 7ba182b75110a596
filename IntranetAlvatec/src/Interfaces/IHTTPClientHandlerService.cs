/*
 * Contract that supplies an HttpClientHandler from platform code.
 */
using System.Net.Http;

namespace IntranetAlvatec.Interfaces
{
    public interface IHTTPClientHandlerService
    {
        HttpClientHandler GetInsecureHandler();
    }
}
