/*
 * Renders the shared HTML label on Android by passing its text to the native view's SetHtml
 * extension, both when the element is attached and whenever its Text property changes. A null text
 * becomes an empty string, so SetHtml always gets a string.
 */
using System.ComponentModel;
using Android.Content;
using Android.Text.Method;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid.CustomRenders;
using IntranetAlvatec.Droid.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomAndroidWebViewLabel), typeof(CustomAndroidWebViewLabelRenderer))]
namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CustomAndroidWebViewLabelRenderer : LabelRenderer
    {
        public CustomAndroidWebViewLabelRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Both checks are needed: the base call may leave no native view, and NewElement is
            // null when the element is being detached.
            if (Control != null && e.NewElement != null)
                Control.SetHtml(e.NewElement.Text ?? string.Empty);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only Text changes re-render the HTML; other properties are left to the base
            // renderer.
            if (e.PropertyName == Label.TextProperty.PropertyName)
                Control.SetHtml(Element.Text ?? string.Empty);
        }

        public class MyMovement : LinkMovementMethod
        {
        }
    }
}
