// Stand-in for Mono.Android's Android.Text and AndroidX.Core.Text: HTML is turned into plain text with its line
// breaks; each image is an object character (U+FFFC) in the text with an image span holding the drawable the image
// getter gave for its source.
using System.Collections.Generic;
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

        public SpannableStringBuilder(string text, IReadOnlyList<Style.ImageSpan> images = null)
        {
            this.text = new StringBuilder(text);
            Images = images ?? new Style.ImageSpan[0];
        }

        /// <summary>The image spans, in the order of the object characters they stand on.</summary>
        public IReadOnlyList<Style.ImageSpan> Images { get; }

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

namespace Android.Text.Style
{
    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(Drawable drawable, string source)
        {
            Drawable = drawable;
            Source = source;
        }

        public Drawable Drawable { get; }

        public string Source { get; }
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

        /// <summary>
        /// No styles or links are kept, and the flags and tag handler are ignored, where Android's
        /// result carries spans for them.
        /// </summary>
        public static ISpanned FromHtml(string source, int flags, Html.IImageGetter imageGetter, Html.ITagHandler tagHandler)
        {
            var images = new List<Android.Text.Style.ImageSpan>();
            var text = Regex.Replace(source ?? "", "<img[^>]*>", image =>
            {
                var src = Regex.Match(image.Value, "\\ssrc\\s*=\\s*['\"]([^'\"]*)['\"]", RegexOptions.IgnoreCase).Groups[1].Value;
                // A missing getter or a null drawable leaves the span's drawable null here, where
                // Android puts in a placeholder image.
                images.Add(new Android.Text.Style.ImageSpan(imageGetter?.GetDrawable(src), src));
                return "\uFFFC";
            }, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "\\s+", " ");
            text = Regex.Replace(text, "<br\\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "</?(p|div|h[1-6])(\\s[^>]*)?>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<li(\\s[^>]*)?>", "\n• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            text = Regex.Replace(WebUtility.HtmlDecode(text), "\n( *\n)+", "\n\n");
            return new SpannableStringBuilder(Regex.Replace(text, " *\n *", "\n").TrimStart('\n', ' '), images);
        }
    }
}
