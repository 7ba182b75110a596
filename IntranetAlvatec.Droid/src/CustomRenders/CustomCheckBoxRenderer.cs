/*
 * Registers a renderer for every Xamarin.Forms CheckBox that only passes element changes to the
 * base CheckBoxRenderer. It returns early when there is no control or new element, so check boxes
 * keep the base look and behaviour.
 */
using Android.Content;
using IntranetAlvatec.Droid.CustomRenders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CheckBox), typeof(CustomCheckBoxRenderer))]

namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CustomCheckBoxRenderer : CheckBoxRenderer
    {
        public CustomCheckBoxRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<CheckBox> e)
        {
            base.OnElementChanged(e);

            if (Control == null || e.NewElement == null)
            {
                return;
            }
        }
    }
}
