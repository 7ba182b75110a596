/*
 * Clips a CircleView's box to a rounded rectangle whose corner radius comes from the element's
 * CornerRadius, given in device-independent pixels. OnElementChanged converts that radius to
 * pixels, OnSizeChanged rebuilds the clip path from the current bounds and radius, and Draw clips
 * the canvas to the path before the base renderer paints. Until the first size change builds a
 * path, Draw paints without clipping.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid.CustomRenders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(CircleView), typeof(CircleViewRenderer))]

namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CircleViewRenderer : BoxRenderer
    {
        private float _cornerRadius;
        private RectF _bounds;
        private Path _path;

        public CircleViewRenderer(Context context) : base(context)
        {
            // Placeholder bounds, used only until OnSizeChanged supplies the real view size.
            _bounds = new RectF(0, 0, 16, 16);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            if (Element == null)
            {
                return;
            }

            var boxView = (CircleView)Element;
            // The radius is converted to pixels with the display density. Example: a CornerRadius
            // of 8 on a density-2 screen gives 16 pixels.
            _cornerRadius = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)boxView.CornerRadius, Context.Resources.DisplayMetrics);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            if (w != oldw || h != oldh)
            {
                _bounds = new RectF(0, 0, w, h);
            }

            // The path is rebuilt on every size change from the stored radius. That radius is
            // updated only in OnElementChanged, so a later radius change takes effect only on the
            // next resize.
            _path = new Path();
            _path.Reset();
            _path.AddRoundRect(_bounds, _cornerRadius, _cornerRadius, Path.Direction.Cw);
            _path.Close();
        }

        public override void Draw(Canvas canvas)
        {
            canvas.Save();

            if (_path != null)
            {
                canvas.ClipPath(_path);
            }

            base.Draw(canvas);
            canvas.Restore();
        }
    }
}
