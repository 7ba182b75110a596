/*
 * Replaces the renderer for every Xamarin.Forms Button so that button text keeps the casing it was
 * given, instead of being shown in all capitals as Android buttons show it by default.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Hardware.Fingerprints;
using Android.Views;
using Android.Widget;
using IntranetAlvatec.Droid.CustomRenders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(CustomButtonRenderer))]
namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            if (Control == null || e.NewElement == null) return;

            Control.SetAllCaps(false);
        }
    }
}
