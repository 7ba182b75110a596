using System;
using System.Threading;
using System.Threading.Tasks;

namespace IntranetAlvatec.Classes
{
    public class AuthenticatedHttpImageClientHandler : System.Net.Http.HttpClientHandler
    {
        private readonly string _getToken;
          
        public AuthenticatedHttpImageClientHandler(string getToken)
        {
            if (getToken == null) throw new ArgumentNullException("getToken");
            _getToken = getToken;
        }

        protected override async Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Add("Authorization", "Bearer " + _getToken);

            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }
}
