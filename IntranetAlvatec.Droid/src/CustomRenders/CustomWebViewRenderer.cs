/*
 * Hosts a CustomWebView in a native Android WebView that carries the app's cookies and bearer
 * token. OnElementChanged copies cookies from AppCfg into the CookieManager, configures the
 * control, and installs CustomWebViewClient and CustomWebChromeClient. CustomWebViewClient stops
 * each navigation the WebView would make on its own and passes the URL through
 * UrlHelper.InterceptUrl. It then loads the result through the renderer's control field with an
 * Authorization header and reports page start and finish to the Forms element.
 * CustomWebChromeClient opens popup windows as child WebViews and sends file chooser requests to
 * MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net.Http;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Droid.CustomRenders;
using IntranetAlvatec.Helpers;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(IntranetAlvatec.CustomControls.CustomWebView), typeof(CustomWebViewRenderer))]

//Renderer that allows for custom web views embedded in the app. Has basic functionalty of a standard web view.
namespace IntranetAlvatec.Droid.CustomRenders
{
    //Class that represents a custom web view
    [Activity(ScreenOrientation = ScreenOrientation.Sensor, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CustomWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// Made public so the client can be reached from outside. It is created together with
        /// control, and only when Control exists.
        /// </summary>
        public CustomWebViewClient customWebViewClient;
        /// <summary>
        /// CustomWebViewClient calls LoadUrl on this copy of Control. It stays null if
        /// OnElementChanged ran while Control was null.
        /// </summary>
        public Android.Webkit.WebView control;

        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Cookies are injected on every element change, before the control is configured.
            // InjectCookies first clears every cookie in the shared CookieManager.
            InjectCookies(CookieManager.Instance, CookieHelper.GetAllCookies(AppCfg.Current.GetCookies()));

            if (Control != null)
            {
                control = Control;
                // The client keeps this renderer and reads control only when a navigation happens,
                // so control has to be assigned before any URL is handled.
                customWebViewClient = new CustomWebViewClient(this);

                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                Control.Settings.DomStorageEnabled = true;
                Control.Settings.SetAppCacheEnabled(true);
                Control.Settings.BuiltInZoomControls = false;
                // Pages are always fetched from the network, bypassing the HTTP cache, even though
                // the app cache is enabled above.
                Control.Settings.CacheMode = CacheModes.NoCache;
                // A fixed user-agent string replaces the WebView's own, so servers receive this
                // value with every request from the control.
                Control.Settings.UserAgentString = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_12_1) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/55.0.2883.95 Safari/537.36";
                Control.Settings.AllowFileAccess = true;
                // Multiple-window support, together with JavaScriptCanOpenWindowsAutomatically,
                // makes the WebView call OnCreateWindow on the chrome client when a page opens a
                // new window.
                Control.Settings.SetSupportMultipleWindows(true);
                Control.Settings.BlockNetworkImage = false;
                // MixedContentMode exists only from API 21. With NeverAllow, an HTTPS page cannot
                // load HTTP subresources.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) { Control.Settings.MixedContentMode = MixedContentHandling.NeverAllow; }
                Control.SetWebViewClient(customWebViewClient);
                Control.SetWebChromeClient(new CustomWebChromeClient());


            }
            var activity = (Activity)Context;

        }

        //Injects the cookies into the WebView
        private void InjectCookies(CookieManager cookieManager, IEnumerable<System.Net.Cookie> cookies)
        {
            cookieManager.SetAcceptCookie(true);
            // All existing cookies are removed before the new ones are written, so the WebView
            // holds only the cookies passed in. A null or empty list leaves it with none.
            cookieManager.RemoveAllCookie();

            if (cookies != null && cookies.Any())
            {
                foreach (System.Net.Cookie cookie in cookies)
                {
                    // Each cookie is written as a plain name=value pair for its domain, so path,
                    // expiry, secure and HttpOnly are not carried over. Example: cookie a with
                    // value 1 for domain x becomes SetCookie("x", "a=1").
                    cookieManager.SetCookie(cookie.Domain, cookie.Name + "=" + cookie.Value);
                }
            }
        }

        //Class that represents a chrome client for the WebView
        public class CustomWebChromeClient : WebChromeClient
        {

            /// <summary>
            /// Holds the callback from the latest OnShowFileChooser call. OnActivityResult hands it
            /// the result once and then clears it, so it is never answered twice.
            /// </summary>
            private IValueCallback mUploadMessage;

            /// <summary>
            /// Request code passed to StartActivity and matched in OnActivityResult. Results with
            /// any other code are ignored.
            /// </summary>
            private static int FILECHOOSER_RESULTCODE = 1;

            public override bool OnJsAlert(Android.Webkit.WebView view, string url, string message, JsResult result)
            {
                return base.OnJsAlert(view, url, message, result);
            }

            public override bool OnCreateWindow(Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
            {
                // The popup WebView is added as a child view of the opener and shares its
                // WebViewClient, so links in the popup go through the same interception. It keeps
                // default settings and has no chrome client of its own.
                var newWebView = new Android.Webkit.WebView(view.Context);
                view.AddView(newWebView);
                // The WebViewTransport in resultMsg must receive the new WebView, and the message
                // must be sent, for the popup's content to load into it. Returning true tells the
                // WebView that a window was created.
                var transport = (Android.Webkit.WebView.WebViewTransport)resultMsg.Obj;
                transport.WebView = newWebView;
                resultMsg.SendToTarget();

                newWebView.SetWebViewClient(view.WebViewClient);
                return true;
            }

            void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                if (requestCode == FILECHOOSER_RESULTCODE)
                {
                    if (null == mUploadMessage)
                        return;

                    // ParseResult turns the result code and intent into the file URI array the
                    // stored callback expects.
                    var value = WebChromeClient.FileChooserParams.ParseResult((int)resultCode, data);
                    mUploadMessage.OnReceiveValue(value);
                    mUploadMessage = null;
                }
            }

            [Register("onShowFileChooser", "(Landroid/webkit/WebView;Landroid/webkit/ValueCallback;Landroid/webkit/WebChromeClient$FileChooserParams;)Z", "GetOnShowFileChooser_Landroid_webkit_WebView_Landroid_webkit_ValueCallback_Landroid_webkit_WebChromeClient_FileChooserParams_Handler")]
            public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback filePathCallback, WebChromeClient.FileChooserParams fileChooserParams)
            {
                // The current activity is cast to MainActivity, and OnActivityResult is passed to
                // its StartActivity overload so the chooser's outcome returns here.
                var activity = CrossCurrentActivity.Current.Activity as MainActivity;
                // A new request replaces any stored callback that has not been answered yet.
                mUploadMessage = filePathCallback;

                Intent intent = fileChooserParams.CreateIntent();
                activity.StartActivity(intent, FILECHOOSER_RESULTCODE, OnActivityResult);
                // Returning true tells the WebView that this client owns the callback and will
                // invoke it.
                return true;
            }
        }

        //Class that represents the interactions for the web view
        //Primary controller of web view
        public class CustomWebViewClient : WebViewClient
        {

            /// <summary>
            /// The renderer's control field reloads intercepted URLs, and its Element receives the
            /// navigation events.
            /// </summary>
            private CustomWebViewRenderer _renderer;
            public Android.Webkit.WebView _control;
            /// <summary>
            /// These two flags track whether a URL override arrives while a page is still loading.
            /// OnPageFinished uses redirect to keep loadingfinished false for the page that was
            /// interrupted.
            /// </summary>
            bool loadingfinished = true;
            bool redirect = false;

            public CustomWebViewClient(CustomWebViewRenderer renderer)
            {
                _renderer = renderer ?? throw new ArgumentNullException("renderer");
            }

            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                // An override that arrives before the previous load has finished marks the next
                // OnPageFinished as belonging to a redirect.
                if (!loadingfinished)
                {
                    redirect = true;
                }

                loadingfinished = false;

                // The token is read from AppCfg on every navigation, so a refreshed token is used
                // for the next request.
                var authHeaders = new Dictionary<string, string> { { "Authorization", "Bearer " + AppCfg.Current.AccessToken } };
                string url = request.Url.ToString();

                // If InterceptUrl yields null or empty, nothing is loaded, and the navigation is
                // dropped because the method still returns true.
                url = UrlHelper.InterceptUrl(url, true, false);

                try
                {
                    if (!String.IsNullOrEmpty(url))
                    {
                        // The header is kept only for URLs beginning with BASE_URL, compared
                        // ignoring case; all other URLs are loaded with no headers. Example: with
                        // BASE_URL "A/", "a/page" keeps the header and "b/page" does not.
                        if (!url.StartsWith(AppCfg.Current.BASE_URL, StringComparison.OrdinalIgnoreCase))
                            authHeaders.Clear();
                        // Loading through the renderer's control, not the view argument, means
                        // that popups sharing this client load their links into the main WebView.
                        _renderer.control.LoadUrl(url, authHeaders);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.WriteException(ex);
                }

                // Returning true cancels the WebView's own load in every case, including when the
                // URL is dropped or LoadUrl throws.
                return true;
            }

            [Obsolete]
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
            {

                if (!loadingfinished)
                {
                    redirect = true;
                }

                loadingfinished = false;

                var authHeaders = new Dictionary<string, string> { { "Authorization", "Bearer " + AppCfg.Current.AccessToken } };

                // This older overload is the one WebViews before API 24 call. It passes true as
                // InterceptUrl's third argument and sends the Authorization header whatever the
                // URL.
                url = UrlHelper.InterceptUrl(url, true, true);

                try
                {
                    if (!String.IsNullOrEmpty(url))
                    {
                        _renderer.control.LoadUrl(url, authHeaders);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.WriteException(ex);
                }

                return true;
            }

            public override void OnReceivedHttpError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
            {
                base.OnReceivedHttpError(view, request, errorResponse);
            }

            public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, SslError error)
            {
                // Every SSL error cancels the load, so a page with a certificate problem is never
                // shown.
                handler.Cancel();

            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);

                // The first finish after a redirect only clears the redirect flag and leaves
                // loadingfinished false. The following finish sets it to true.
                if (!redirect)
                {
                    loadingfinished = true;

                }
                else
                {
                    redirect = false;
                }

                // Navigated is always reported as a successful NewPage navigation, carrying the
                // URL that finished.
                var args = new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success);

                // Element is null once the renderer is detached, and then no event is sent.
                if (_renderer.Element != null)
                    _renderer.Element.SendNavigated(args);

            }

            public override void OnPageStarted(Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                try
                {
                    base.OnPageStarted(view, url, favicon);

                    loadingfinished = false;

                    var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);

                    // Navigating is raised for every page start, including loads made by this
                    // client's own LoadUrl calls. Any exception, such as one from a null Element,
                    // is logged rather than passed on.
                    _renderer.Element.SendNavigating(args);
                }
                catch (Exception ex)
                {
                    Logger.Current.WriteException(ex);
                }

            }
        }

    }
}
