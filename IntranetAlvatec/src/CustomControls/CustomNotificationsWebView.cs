/*
 * A WebView subtype whose empty constructor adds nothing to the base WebView.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomNotificationsWebView : WebView
    {
        public CustomNotificationsWebView()
        {
        }
    }
}
