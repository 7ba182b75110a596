using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;

namespace IntranetAlvatec.Droid.Classes
{
    /// <summary>
    /// Gives the images of an HTML text a placeholder as wide as the text view.
    /// </summary>
    public class IntranetImageGetter : Java.Lang.Object, Html.IImageGetter
    {
        readonly TextView textView;

        public IntranetImageGetter(TextView textView)
        {
            this.textView = textView;
        }

        public Drawable GetDrawable(string source)
        {
            var drawable = new GradientDrawable();
            drawable.SetBounds(0, 0, textView.Width, 0);
            return drawable;
        }
    }
}
