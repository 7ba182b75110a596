/*
 * Hosts a page in a native Android WebView. On each element change it clears the WebView cookie
 * store, copies the app's stored cookies into it, configures the WebView, and attaches a custom
 * page client and chrome client. For every link, the page client either opens it outside the app,
 * hands it to the URL helper, or reloads it in this WebView with a bearer token header and the
 * configured URL suffix. It also reports page start and finish to the Forms element as Navigating
 * and Navigated events. The chrome client opens popup windows as child WebViews and sends file
 * inputs through MainActivity.
 */
using Android.Content;
using Android.OS;
using Android.Webkit;
using System.Net;
using System.Linq;
using Android.Net.Http;
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid;
using IntranetAlvatec.Droid.CustomRenders;
using IntranetAlvatec.Helpers;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(IntranetAlvatec.CustomControls.CustomNotificationsWebView), typeof(CustomNotificationsWebViewRenderer))]
namespace IntranetAlvatec.Droid.CustomRenders
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor)]
    public class CustomNotificationsWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// Created again on each element change that has a native Control, and holds this renderer
        /// so it can load rewritten URLs.
        /// </summary>
        public CustomNotificationsWebViewClient customWebViewClient;

        /// <summary>
        /// Copy of the native Control, read by the page client when it reloads same-site links with
        /// headers.
        /// </summary>
        public Android.Webkit.WebView control;

        public CustomNotificationsWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // This runs before the Control check, so the cookie store is reset on every element
            // change, including one where the element is being removed.
            InjectCookies(CookieManager.Instance, CookieHelper.GetAllCookies(CrossBase<AppCfg>.Current.GetCookies()));
            if (Control != null)
            {
                control = Control;
                customWebViewClient = new CustomNotificationsWebViewClient(this);
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                Control.Settings.DomStorageEnabled = true;
                Control.Settings.SetAppCacheEnabled(true);
                Control.Settings.BuiltInZoomControls = false;
                Control.Settings.CacheMode= Android.Webkit.CacheModes.NoCache;
                Control.Settings.UserAgentString = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_12_1) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/55.0.2883.95 Safari/537.36";
                Control.Settings.AllowFileAccess = true;
                // Together with JavaScriptCanOpenWindowsAutomatically, this makes the WebView call
                // OnCreateWindow for new-window requests instead of loading them into the same
                // view.
                Control.Settings.SetSupportMultipleWindows(true);
                Control.Settings.BlockNetworkImage = false;
                // MixedContentMode only exists from Lollipop onward, hence the version check.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    Control.Settings.MixedContentMode = MixedContentHandling.NeverAllow;
                }
                Control.SetWebViewClient(customWebViewClient);
                Control.SetWebChromeClient(new CustomNotificationsWebChromeClient());
            }
        }

        /// <summary>
        /// Wipes every existing WebView cookie first, so the store holds only the app's cookies
        /// afterwards; a null or empty list leaves it empty. Each cookie is set as name=value under
        /// its Domain, so path, expiry and flags are not carried over.
        /// </summary>
        private void InjectCookies(CookieManager cookieManager, IEnumerable<Cookie> cookies)
        {
            cookieManager.SetAcceptCookie(true);
            cookieManager.RemoveAllCookie();
            if (cookies != null && cookies.Any())
            {
                foreach (var cookie in cookies)
                {
                    cookieManager.SetCookie(cookie.Domain, $"{cookie.Name}={cookie.Value}");
                }
            }
        }

        public class CustomNotificationsWebChromeClient : WebChromeClient
        {

            /// <summary>
            /// Pending file-chooser callback, stored by OnShowFileChooser and consumed by
            /// OnActivityResult.
            /// </summary>
            IValueCallback mUploadMessage;

            public override bool OnJsAlert(Android.Webkit.WebView view, string url, string message, JsResult result)
            {
                return base.OnJsAlert(view, url, message, result);
            }

            /// <summary>
            /// Builds a child WebView inside the opener, hands it back through the transport
            /// carried by resultMsg, and delivers the message. The child reuses the opener's page
            /// client, so links in the popup follow the same routing rules. Returning true reports
            /// that a window was created.
            /// </summary>
            public override bool OnCreateWindow(Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
            {
                var newWebView = new Android.Webkit.WebView(view.Context);
                view.AddView(newWebView);
                var transport = resultMsg.Obj as Android.Webkit.WebView.WebViewTransport;
                transport.WebView = newWebView;
                resultMsg.SendToTarget();
                newWebView.SetWebViewClient(view.WebViewClient);
                return true;
            }

            /// <summary>
            /// Passed as the request code when the picker is started and checked again when the
            /// result arrives.
            /// </summary>
            readonly static int FILECHOOSER_RESULTCODE = 1;
            void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                // Results for other request codes are ignored.
                if (requestCode == FILECHOOSER_RESULTCODE)
                {
                    if (mUploadMessage == null) return;
                    mUploadMessage.OnReceiveValue(FileChooserParams.ParseResult((int)resultCode, data));
                    // Cleared after delivery so the callback receives at most one value per
                    // chooser request.
                    mUploadMessage = null;
                }
            }

            /// <summary>
            /// Keeps the WebView's callback, builds the picker intent from the page's chooser
            /// parameters, and starts it through MainActivity with OnActivityResult as the result
            /// handler. Returning true tells the WebView the app now owns the callback.
            /// </summary>
            public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                MainActivity activity = CrossCurrentActivity.Current.Activity as MainActivity;


                mUploadMessage = filePathCallback;
                Intent intent = fileChooserParams.CreateIntent();
                activity.StartActivity(intent, FILECHOOSER_RESULTCODE, OnActivityResult);

                // Keeps these wrapper objects reachable until this point in the method.
                GC.KeepAlive(webView);
                GC.KeepAlive(filePathCallback);
                GC.KeepAlive(fileChooserParams);

                return true;
            }
        }

        public class CustomNotificationsWebViewClient : WebViewClient
        {
            private CustomNotificationsWebViewRenderer _renderer;
            /// <summary>
            /// loadingfinished is false while a page is loading. redirect marks a new request that
            /// arrived before the previous page finished.
            /// </summary>
            private bool loadingfinished = true;
            private bool redirect = false;
            public Android.Webkit.WebView _control;

            public CustomNotificationsWebViewClient(CustomNotificationsWebViewRenderer renderer)
            {
                _renderer = renderer ?? throw new ArgumentNullException("renderer");
            }

            /// <summary>
            /// Returns true on every path, including on exceptions, so the WebView never loads a
            /// request by itself; same-site pages load only through the explicit LoadUrl call
            /// below.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                if (!loadingfinished)
                {
                    redirect = true;
                }

                loadingfinished = false;
                // Built on each call, so the current access token is read every time.
                Dictionary<string, string> myHeaders = new Dictionary<string, string>()
                {
                    { "Authorization", "Bearer " + CrossBase<AppCfg>.Current.AccessToken }
                };
                                
                try
                {
                    string url = request.Url.ToString();

                    // The PDF test comes first, so PDF links on the base URL still open outside
                    // the WebView.
                    if (url.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
                    {
                        UrlHelper.OpenInBrowser(url, true);
                        return true;
                    }
                    else if (request.Url.ToString().ToLower().Contains("mailto:") || request.Url.ToString().ToLower().Contains("tel:"))
                    {
                        // mailto: or tel: anywhere in the URL, in any letter case, goes to the URL
                        // helper.
                        UrlHelper.InterceptUrl(url, true, true);
                        return true;
                    }
                    else if (url.StartsWith(CrossBase<AppCfg>.Current.BASE_URL, StringComparison.OrdinalIgnoreCase))
                    {
                        // Reached for URLs that start with BASE_URL, compared ignoring case.
                        var tempUrl = request.Url.ToString();

                        if (!request.Url.ToString().ToLower().Contains (CrossBase<AppCfg>.Current.URL_SUFFIX))
                        {
                            tempUrl += (tempUrl.Contains("?") ? "&" : "?") + CrossBase<AppCfg>.Current.URL_SUFFIX;
                        }

                        url = tempUrl;

                        // Loads through the renderer's control rather than view, so same-site
                        // links clicked in a popup window load into the main WebView.
                        _renderer.control.LoadUrl(url, myHeaders);

                        return true;
                    }
                    else
                    {
                        // Every other URL is opened outside the app.
                        UrlHelper.OpenInBrowser(url, false);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    // The error is logged, and returning true means nothing is loaded.
                    CrossBase<Logger>.Current.WriteException(e);
                    return true;
                }
            }

            /// <summary>
            /// Older overload taking the raw URL. It loads whatever InterceptUrl returns, with the
            /// auth header, when that is non-null, and it always returns true.
            /// </summary>
            [System.Obsolete]
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
            {
                Dictionary<string, string> myHeaders = new Dictionary<string, string>()
                {
                    { "Authorization", "Bearer " + CrossBase<AppCfg>.Current.AccessToken }
                };

                url = UrlHelper.InterceptUrl(url, true, true);
                if (url != null)
                    view.LoadUrl(url, myHeaders);

                return true;
            }

            public override void OnReceivedHttpError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
            {
                base.OnReceivedHttpError(view, request, errorResponse);
            }

            public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, SslError error)
            {
                 base.OnReceivedSslError(view, handler, error); // SSL Errors
            }

            /// <summary>
            /// Example: if A is still loading when B is requested, redirect becomes true, so A's
            /// finish only clears the flag and B's finish sets loadingfinished. Every finish is
            /// reported to the element as a successful Navigated event.
            /// </summary>
            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {

                base.OnPageFinished(view, url);

                if (!redirect)
                {
                    loadingfinished = true;
                }
                else
                {
                    redirect = false;
                }

                var source = new UrlWebViewSource { Url = url };
                var e = new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success);
                _renderer.Element?.SendNavigated(e);

            }

            public override void OnPageStarted(Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
            {

                base.OnPageStarted(view, url, favicon);

                loadingfinished = false;
                var e = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                // Element can be null once the renderer is detached, hence the null-conditional
                // call.
                _renderer.Element?.SendNavigating(e);
            }

        }
    }
}
