// Stand-in for Mono.Android's Android.Webkit, Android.Net and Android.Net.Http: the web view remembers what it was
// asked to load and the headers it requested it with (the cookies held for its host among them) and tells its client
// the page started and finished; cookies are kept per host.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Webkit
{
    public class WebView : Widget.AbsoluteLayout
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; } = new WebViewClient();

        public WebChromeClient WebChromeClient { get; private set; }

        public string Url { get; private set; }

        public IDictionary<string, string> LoadedHeaders { get; private set; }

        public string LoadedData { get; private set; }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public void LoadUrl(string url) => LoadUrl(url, new Dictionary<string, string>());

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            Url = url;
            LoadedHeaders = new Dictionary<string, string>(additionalHttpHeaders);
            LoadedData = null;
            Loaded(url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            LoadedHeaders = null;
            LoadedData = data;
            Loaded(baseUrl ?? "about:blank");
        }

        /// <summary>
        /// Nothing is fetched: once the main looper runs its queue, the client hears only that the
        /// page started and then finished, with no favicon, where Android loads the page and
        /// reports on it as it goes.
        /// </summary>
        void Loaded(string url) => Looper.MainLooper.Post(() =>
        {
            if (LoadedHeaders != null && CookieManager.Instance.GetCookie(url) is string cookie)
            {
                LoadedHeaders["Cookie"] = cookie;
            }
            WebViewClient.OnPageStarted(this, url, null);
            WebViewClient.OnPageFinished(this, url);
        });

        public class WebViewTransport : Java.Lang.Object
        {
            public WebView WebView { get; set; }
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool BlockNetworkImage { get; set; }
        public CacheModes CacheMode { get; set; }
        public string UserAgentString { get; set; }
        public MixedContentHandling MixedContentMode { get; set; }

        public void SetAppCacheEnabled(bool flag)
        {
        }

        public void SetSupportMultipleWindows(bool support)
        {
        }
    }

    public enum CacheModes
    {
        Default = -1,
        NoCache = 2
    }

    public enum MixedContentHandling
    {
        AlwaysAllow = 0,
        NeverAllow = 1
    }

    public class CookieManager : Java.Lang.Object
    {
        readonly Dictionary<string, List<string>> cookies = new Dictionary<string, List<string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        public bool AcceptCookie { get; private set; }

        /// <summary>
        /// This is only recorded here: SetCookie stores cookies and the web view sends them
        /// whatever its value, where Android's web views neither send nor accept cookies while it
        /// is off.
        /// </summary>
        public void SetAcceptCookie(bool accept) => AcceptCookie = accept;

        public void RemoveAllCookie()
        {
            lock (cookies)
            {
                cookies.Clear();
            }
        }

        static string Host(string url) => System.Uri.TryCreate(url.Contains("://") ? url : "http://" + url, System.UriKind.Absolute, out var uri) ? uri.Host : url;

        public void SetCookie(string url, string value)
        {
            lock (cookies)
            {
                if (!cookies.TryGetValue(Host(url), out var list))
                {
                    cookies[Host(url)] = list = new List<string>();
                }
                // A cookie replaces the one whose text before the first '=' matches, and the whole
                // value is kept, attributes such as Path included; Android parses those
                // attributes, matches cookies by domain and path, and GetCookie gives only
                // name=value pairs.
                list.RemoveAll(c => c.Split('=')[0] == value.Split('=')[0]);
                list.Add(value);
            }
        }

        public string GetCookie(string url)
        {
            lock (cookies)
            {
                return cookies.TryGetValue(Host(url), out var list) ? string.Join("; ", list) : null;
            }
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;

        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;

        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public abstract class FileChooserParams : Java.Lang.Object
        {
            /// <summary>
            /// This always returns null here, where Android gives the chosen files' URIs from a
            /// successful result.
            /// </summary>
            public static Net.Uri[] ParseResult(int resultCode, Intent data) => null;

            public abstract Intent CreateIntent();
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
#pragma warning disable CS0612
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
#pragma warning restore CS0612

        [System.Obsolete]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }

        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Net.Http.SslError error) => handler.Cancel();

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Net.Uri Url { get; }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public void Cancel()
        {
        }
    }

    public class JsResult : Java.Lang.Object
    {
    }

    public class WebResourceResponse : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        sealed class StringUri : Uri
        {
            readonly string value;

            public StringUri(string value)
            {
                this.value = value;
            }

            public override string ToString() => value;
        }
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
    }
}
