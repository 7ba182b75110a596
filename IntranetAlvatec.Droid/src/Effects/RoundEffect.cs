/*
 * Clips an Android view to a rounded rectangle whose corner radius is half its shorter side, as a
 * Forms effect resolved by the name "Alvatec.RoundEffect". Attaching saves the view's outline
 * provider, installs a CornerRadiusOutlineProvider and turns on outline clipping. Detaching puts
 * the saved provider back.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using IntranetAlvatec.Droid.Effects;
using IntranetAlvatec.Classes;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ResolutionGroupName("Alvatec")]
[assembly: ExportEffect(typeof(RoundEffect), "RoundEffect")]
namespace IntranetAlvatec.Droid.Effects
{
    public class RoundEffect : PlatformEffect
    {
        private ViewOutlineProvider originalProvider;
        private Android.Views.View effectTarget;

        public RoundEffect() : base() { }

        protected override void OnAttached()
        {
            try
            {
                // Control is null for layout elements, so the container view is used instead.
                effectTarget = Control ?? Container; // fallback
                // Saved so that OnDetached can restore it.
                originalProvider = effectTarget.OutlineProvider;
                effectTarget.OutlineProvider = new CornerRadiusOutlineProvider(Element);
                effectTarget.ClipToOutline = true;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the element stays visible without rounding.
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        protected override void OnDetached()
        {
            if (effectTarget != null)
            {
                effectTarget.OutlineProvider = originalProvider;
                effectTarget.ClipToOutline = false;
            }
        }
    }

    public class CornerRadiusOutlineProvider : ViewOutlineProvider
    {
        private Xamarin.Forms.Element element;

        public CornerRadiusOutlineProvider(Xamarin.Forms.Element formsElement) : base()
        {
            element = formsElement;
        }

        /// <summary>
        /// Uses the Forms element's size in device-independent units, converted to pixels. Example:
        /// 100×40 at density 2 gives a 200×80 px rectangle with radius 40, a capsule; a square
        /// element becomes a circle.
        /// </summary>
        public override void GetOutline(Android.Views.View view, Android.Graphics.Outline outline)
        {

            // These are the badass native lines that perform the rounding
            float density = view.Resources.DisplayMetrics.Density;

            double elementWidth = ((double)element.GetValue(VisualElement.WidthProperty) * density);
            double elementHeight = ((double)element.GetValue(VisualElement.HeightProperty) * density);

            float smallestDimen = (float)Math.Min(elementHeight, elementWidth);
            float halfSmallestDimen = smallestDimen / 2.0f;

            Android.Graphics.Rect rect = new Android.Graphics.Rect(0, 0, (int)(elementWidth), (int)(elementHeight));

            outline.SetRoundRect(rect, halfSmallestDimen);
        }
    }
}
