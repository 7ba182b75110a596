/*
 * Registers a renderer for every plain Entry that tints the native edit text's background with the
 * hex color f7d000, once both the control and the new element exist.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Plugin.CurrentActivity;
using IntranetAlvatec.Droid.CustomRenders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]
namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null)
            {
                // BackgroundTintList exists only from API 21. Earlier versions instead get a
                // SrcAtop color filter with the same color on the existing background drawable.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) { Control.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.FromHex("f7d000").ToAndroid()); }
                else { Control.Background.SetColorFilter(Color.FromHex("f7d000").ToAndroid(), PorterDuff.Mode.SrcAtop); }
            }

        }

    }
}
