// Stand-in for Mono.Android's Android.Text and AndroidX.Core.Text: HTML is turned into plain text with its line
// breaks; images are asked of the image getter and left out of the text.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Graphics.Drawables;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public class SpannableStringBuilder : Java.Lang.Object, ISpanned
    {
        readonly StringBuilder text;

        public SpannableStringBuilder(string text)
        {
            this.text = new StringBuilder(text);
        }

        public SpannableStringBuilder Delete(int start, int end)
        {
            text.Remove(start, end - start);
            return this;
        }

        public int Length() => text.Length;

        public override string ToString() => text.ToString();
    }

    public static class Html
    {
        public interface IImageGetter
        {
            Drawable GetDrawable(string source);
        }

        public interface ITagHandler
        {
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }
}

namespace AndroidX.Core.Text
{
    using Android.Text;

    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;

        public static ISpanned FromHtml(string source, int flags, Html.IImageGetter imageGetter, Html.ITagHandler tagHandler)
        {
            foreach (Match image in Regex.Matches(source ?? "", "<img[^>]*\\ssrc\\s*=\\s*['\"]([^'\"]*)['\"]", RegexOptions.IgnoreCase))
            {
                imageGetter?.GetDrawable(image.Groups[1].Value);
            }
            var text = Regex.Replace(source ?? "", "\\s+", " ");
            text = Regex.Replace(text, "<br\\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "</?(p|div|h[1-6])(\\s[^>]*)?>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<li(\\s[^>]*)?>", "\n• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            text = Regex.Replace(WebUtility.HtmlDecode(text), "\n( *\n)+", "\n\n");
            return new SpannableStringBuilder(Regex.Replace(text, " *\n *", "\n").TrimStart('\n', ' '));
        }
    }
}
