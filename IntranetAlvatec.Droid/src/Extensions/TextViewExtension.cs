/*
 * Shows HTML in a TextView after turning each embedded iframe into a link that wraps a placeholder
 * image. It then parses the HTML into spans, with an image getter supplying drawables for img
 * tags, and installs a custom movement method for link handling.
 */
using Android.Text;
using Android.Widget;
using System.Text.RegularExpressions;
using IntranetAlvatec.Droid.Classes;
using IntranetAlvatec.Droid.CustomRenders;
using IntranetAlvatec.Droid.Extensions;
using AndroidX.Core.Text;


namespace IntranetAlvatec.Droid.Extensions
{
    public static class TextViewExtension
    {
        public static void SetHtml(this TextView textView, string htmlString)
        {
            var htmlFixedString = htmlString;

            // Example: <iframe width="5" src="v"></iframe> becomes </p><a href="v"><img
            // src='playDummyImage' alt='Click to watch video' /></a><p>. The opening tag's src
            // turns into the link's href, and the closing tag ends the link.
            string pattern = "(?:<iframe[^>]* src)";
            MatchCollection matches = Regex.Matches(htmlFixedString, pattern);

            foreach (var match in matches)
            {
                // string.Replace changes every copy of the matched text at once, so repeated
                // identical matches become no-ops on later iterations.
                htmlFixedString = htmlFixedString.Replace(match.ToString(), "</p><a href");
            }

            pattern = "</iframe>";
            matches = Regex.Matches(htmlFixedString, pattern);
            foreach (var match in matches)
            {
                htmlFixedString = htmlFixedString.Replace(match.ToString(), "<img src='playDummyImage' alt='Click to watch video' /></a><p>");
            }

            var _processedStringBuilder = HtmlCompat.FromHtml(htmlFixedString, HtmlCompat.FromHtmlModeLegacy, new IntranetImageGetter(textView), null) as SpannableStringBuilder;
            textView.SetText(_processedStringBuilder, TextView.BufferType.Spannable);

            // add the custom handling of links
            textView.MovementMethod = new CustomAndroidWebViewLabelRenderer.MyMovement();
        }
    }
}
