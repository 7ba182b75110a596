// Stand-in for Mono.Android's Javax.Net.Ssl and Xamarin.Android.Net: the Android handler is the .NET handler, which
// checks certificates as usual.
namespace Javax.Net.Ssl
{
    public class SSLSocketFactory : Java.Lang.Object
    {
    }

    public interface ISSLSession
    {
        string PeerHost { get; }
    }

    public interface IHostnameVerifier
    {
        bool Verify(string hostname, ISSLSession session);
    }

    public class HttpsURLConnection : Java.Lang.Object
    {
        public static IHostnameVerifier DefaultHostnameVerifier { get; } = new HostnameVerifier();

        sealed class HostnameVerifier : Java.Lang.Object, IHostnameVerifier
        {
            /// <summary>
            /// This only compares the name with the session's peer host, ignoring case, where
            /// Android's default verifier checks the name against the peer's certificate.
            /// </summary>
            public bool Verify(string hostname, ISSLSession session) =>
                string.Equals(hostname, session?.PeerHost, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace Xamarin.Android.Net
{
    using Javax.Net.Ssl;

    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
        protected virtual SSLSocketFactory ConfigureCustomSSLSocketFactory(HttpsURLConnection connection) => null;

        protected virtual IHostnameVerifier GetSSLHostnameVerifier(HttpsURLConnection connection) => null;
    }
}
