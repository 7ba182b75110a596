/*
 * Registers a Forms dependency that hands out an AndroidClientHandler subclass. That subclass's
 * SSL socket factory and hostname verifier overrides return the base class results, and the
 * separate verifier class defers to the platform's default hostname verifier.
 */
using System;
using System.Net.Http;
using IntranetAlvatec.Droid;
using Android.Net;
using Android.Views;
using Javax.Net.Ssl;
using Java.Security;
using Java.Security.Cert;
using Xamarin.Android.Net;
using Java.Interop;
using System.Security.Cryptography.X509Certificates;
using IntranetAlvatec.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(HTTPClientHandlerAndroid))]
namespace IntranetAlvatec.Droid
{
    public class HTTPClientHandlerAndroid : IHTTPClientHandlerService
    {
        /// <summary>
        /// Returns a new handler instance on every call.
        /// </summary>
        public HttpClientHandler GetInsecureHandler()
        {
            return new IgnoreSSLClientHandler();
        }
    }

    class IgnoreSSLClientHandler : AndroidClientHandler
    {
        protected override SSLSocketFactory ConfigureCustomSSLSocketFactory(HttpsURLConnection connection)
        {
            return base.ConfigureCustomSSLSocketFactory(connection);
        }

        protected override IHostnameVerifier GetSSLHostnameVerifier(HttpsURLConnection connection)
        {
            return base.GetSSLHostnameVerifier(connection);
        }
    }

    class IgnoreSSLHostnameVerifier : Java.Lang.Object, IHostnameVerifier
    {
        public bool Verify(string hostname, ISSLSession session)
        {
            return HttpsURLConnection.DefaultHostnameVerifier.Verify(hostname, session);
        }
    }
}
