/*
 * While a pinch is running, rescales its content and shifts it so the content stays inside the
 * container's bounds.
 */
using System;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// Zooms its content (1x to 4x), keeping the point under the pinch in place.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null || e.Status != GestureStatus.Running)
                return;
            // Anchoring at the top-left keeps the translation arithmetic below in plain content
            // coordinates.
            Content.AnchorX = 0;
            Content.AnchorY = 0;
            // The cumulative scale is clamped to 1..4, e.g. 3.5 times a 1.5 pinch gives 4.
            double scale = Math.Max(1, Math.Min(4, Content.Scale * e.Scale));
            double originX = e.ScaleOrigin.X * Content.Width;
            double originY = e.ScaleOrigin.Y * Content.Height;
            // Shifts the content so the pinch origin stays put as the scale changes from the old
            // value to the new one.
            double x = originX - (originX - Content.TranslationX) * scale / Content.Scale;
            double y = originY - (originY - Content.TranslationY) * scale / Content.Scale;
            // Clamps the translation to between -(size*(scale-1)) and 0, so no gap opens at any
            // edge.
            Content.TranslationX = Math.Min(0, Math.Max(x, -Content.Width * (scale - 1)));
            Content.TranslationY = Math.Min(0, Math.Max(y, -Content.Height * (scale - 1)));
            Content.Scale = scale;
        }
    }
}
