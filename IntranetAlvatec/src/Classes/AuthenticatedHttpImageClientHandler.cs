/*
 * Adds a fixed bearer token to every request sent through an HttpClient built on this handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IntranetAlvatec.Classes
{
    public class AuthenticatedHttpImageClientHandler : System.Net.Http.HttpClientHandler
    {
        private readonly string _token;
          
        /// <summary>
        /// A null token fails at construction. The token cannot change afterwards, so a new token
        /// needs a new handler.
        /// </summary>
        public AuthenticatedHttpImageClientHandler(string token)
        {
            if (token == null) throw new ArgumentNullException(nameof(token));
            _token = token;
        }

        protected override async Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Add("Authorization", "Bearer " + _token);

            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }
}
