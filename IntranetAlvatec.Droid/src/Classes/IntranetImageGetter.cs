using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;
using FFImageLoading;
using IntranetAlvatec.Classes;

namespace IntranetAlvatec.Droid.Classes
{
    /// <summary>
    /// Gives each image of an HTML text a drawable that shows the picture at its source, at the picture's size, once it is
    /// fetched as the app's other intranet images are (the image service's client, which sends the token).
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
            var drawable = new LevelListDrawable();
            Load(source, drawable);
            return drawable;
        }

        async void Load(string source, LevelListDrawable drawable)
        {
            try
            {
                var bytes = await ImageService.Instance.Config.HttpClient.GetByteArrayAsync(source);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                if (bitmap == null)
                    return;
                drawable.AddLevel(1, 1, new BitmapDrawable(textView.Resources, bitmap));
                drawable.SetBounds(0, 0, bitmap.Width, bitmap.Height);
                drawable.SetLevel(1);
                // Sets the text again so the view lays it out with the picture's size.
                textView.SetText(textView.TextFormatted, TextView.BufferType.Spannable);
            }
            catch (Exception e)
            {
                CrossBase<Logger>.Current.WriteException(e);
            }
        }
    }
}
