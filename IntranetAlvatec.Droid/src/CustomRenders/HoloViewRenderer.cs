/*
 * Draws an animated holographic effect for a HoloView. A background image slides horizontally and
 * wraps around, a shine image sweeps across, and two sparkle layers cross-fade. An ObjectAnimator
 * started in the constructor calls the exported setProgress with values from 0 to 1 over three
 * seconds, repeating forever. setProgress stores each value and invalidates the view, so Draw
 * repaints from animationProgress. The four source bitmaps are static and shared by every
 * instance; OnSizeChanged and Draw recompute the rectangles used to place them.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid.CustomRenders;
using IntranetAlvatec.Classes;
using Plugin.CurrentActivity;

[assembly: ExportRenderer(typeof(HoloView), typeof(HoloViewRenderer))]

namespace IntranetAlvatec.Droid.CustomRenders
{
    public class HoloViewRenderer : ViewRenderer<HoloView, Android.Views.View>
    {
        //For animation
        readonly Paint diamondsPaint = new Paint(PaintFlags.AntiAlias) { Alpha = 125 };
        readonly Paint colorDiamondsPaint = new Paint(PaintFlags.AntiAlias) { Alpha = 125 };
        readonly Paint holoShinePaint = new Paint(PaintFlags.AntiAlias) { Alpha = 125 };
        readonly Paint holoPaint = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// The static bitmaps are decoded when the type is first used, so a current activity must
        /// exist by then.
        /// </summary>
        private static readonly Bitmap diamondsBitmap = BitmapFactory.DecodeResource(CrossCurrentActivity.Current.Activity.Resources, Resource.Drawable.squaresError);
        private static readonly Bitmap holoBitmap = BitmapFactory.DecodeResource(CrossCurrentActivity.Current.Activity.Resources, Resource.Drawable.background);
        private static readonly Bitmap colorDiamondsBitmap = BitmapFactory.DecodeResource(CrossCurrentActivity.Current.Activity.Resources, Resource.Drawable.squaresError2);
        private static readonly Bitmap shineBitmap = BitmapFactory.DecodeResource(CrossCurrentActivity.Current.Activity.Resources, Resource.Drawable.squares);
        /// <summary>
        /// Each rectangle starts at its bitmap's own size. Draw replaces the holo and sparkle
        /// rectangles with canvas-sized ones on every frame and moves the shine destination.
        /// </summary>
        private Android.Graphics.Rect holoBitmapRect = new Android.Graphics.Rect(0, 0, holoBitmap.Width, holoBitmap.Height);
        private Android.Graphics.Rect holoBitmapDstRect = new Android.Graphics.Rect(0, 0, holoBitmap.Width, holoBitmap.Height);
        private Android.Graphics.Rect diamondsBitmapRect = new Android.Graphics.Rect(0, 0, diamondsBitmap.Width, diamondsBitmap.Height);
        private Android.Graphics.Rect diamondsBitmapDstRect = new Android.Graphics.Rect(0, 0, diamondsBitmap.Width, diamondsBitmap.Height);
        private Android.Graphics.Rect colorDiamondsBitmapRect = new Android.Graphics.Rect(0, 0, colorDiamondsBitmap.Width, colorDiamondsBitmap.Height);
        private Android.Graphics.Rect colorDiamondsBitmapDstRect = new Android.Graphics.Rect(0, 0, colorDiamondsBitmap.Width, colorDiamondsBitmap.Height);
        private Android.Graphics.Rect shineBitmapRect = new Android.Graphics.Rect(0, 0, shineBitmap.Width, shineBitmap.Height);
        private Android.Graphics.Rect shineBitmapDstRect = new Android.Graphics.Rect(0, 0, shineBitmap.Width, shineBitmap.Height);
        private float animationProgress = 0f;


        //animation
        private ObjectAnimator animation;

        public HoloViewRenderer(Context context) : base(context)
        {
            // The animator finds its setter from the property name "progress", which resolves to
            // the Java method setProgress exported below, so the two names must stay matched.
            animation = ObjectAnimator.OfFloat(this, "progress", 0f, 1f);
            animation.RepeatMode = ValueAnimatorRepeatMode.Restart;
            animation.RepeatCount = ValueAnimator.Infinite;
            // Each cycle lasts 3000 ms with a linear interpolator, so progress rises evenly from 0
            // to 1 and then restarts at 0.
            animation.SetDuration(3000);
            animation.SetInterpolator(new LinearInterpolator());
            animation.Start();
        }

        [Obsolete]
        public HoloViewRenderer(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) { }

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            try
            {
                base.Draw(canvas);

                int bmpWidth = canvas.Width;
                // The drawing height is 50 pixels taller than the canvas, so every layer reaches
                // past the bottom of the view.
                int bmpHeight = canvas.Height + 50;
                colorDiamondsBitmapRect = new Android.Graphics.Rect(0, 0, canvas.Width, bmpHeight);
                colorDiamondsBitmapDstRect = new Android.Graphics.Rect(0, 0, canvas.Width, bmpHeight);
                diamondsBitmapRect = new Android.Graphics.Rect(0, 0, canvas.Width, bmpHeight);
                diamondsBitmapDstRect = new Android.Graphics.Rect(0, 0, canvas.Width, bmpHeight);
                holoBitmapRect = new Android.Graphics.Rect(0, 0, bmpWidth, bmpHeight);
                holoBitmapDstRect = new Android.Graphics.Rect(0, 0, bmpWidth, bmpHeight);

                // shift the holo effect horizontally with the animation progress
                int xOffset = (int)(animationProgress * bmpWidth);
                // Example: at progress 0.25 on a 400-pixel-wide view, the offset is 100. A new
                // offscreen bitmap and a scaled copy of the holo image are made on every frame.
                var combinedHoloBitmap = Android.Graphics.Bitmap.CreateBitmap(bmpWidth, bmpHeight, Android.Graphics.Bitmap.Config.Argb8888);
                var holoCanvas = new Android.Graphics.Canvas(combinedHoloBitmap);

                // draw the holo twice to prevent clipping
                holoBitmapDstRect.Set(xOffset, 0, bmpWidth + xOffset, bmpHeight);
                // The holo image is scaled to the full drawing size, so the source rectangle
                // covers it exactly.
                var inScaledHoloBitmap = Android.Graphics.Bitmap.CreateScaledBitmap(holoBitmap, bmpWidth, bmpHeight, false);
                holoCanvas.DrawBitmap(inScaledHoloBitmap, holoBitmapRect, holoBitmapDstRect, holoPaint);
                // The second copy sits one width to the left, so together the two copies fill the
                // width. With offset 100 and width 400, they span 100 to 500 and -300 to 100.
                holoBitmapDstRect.Set(0 - bmpWidth + xOffset, 0, xOffset, bmpHeight);
                holoCanvas.DrawBitmap(inScaledHoloBitmap, holoBitmapRect, holoBitmapDstRect, holoPaint);

                // draw the holo effect
                canvas.DrawBitmap(combinedHoloBitmap, holoBitmapRect, new Android.Graphics.Rect(0, 0, bmpWidth, bmpHeight), holoPaint);

                // The shine and the alpha cross-fade run only strictly between 0 and 1. At exactly
                // 0 or 1 the shine is not drawn and the paints keep their previous alpha.
                if (animationProgress > 0 && animationProgress < 1)
                {
                    // Doubling the progress runs the shine twice per cycle. Progress 0.3 gives
                    // 0.6, and 0.7 gives 1.4, which is reduced to 0.4.
                    float shineProgress = animationProgress * 2;
                    if (shineProgress > 1) shineProgress--;
                    // The shine moves from just off the left edge to the right edge. With a view
                    // width of 400 and a shine width of 100, progress 0 puts it at -100, 0.6 at
                    // 200 and 1 at 400.
                    int shineOffset = (int)(0 - shineBitmap.Width + (bmpWidth + shineBitmap.Width) * shineProgress);

                    // draw the shine effect
                    shineBitmapDstRect.Set(shineOffset, 0, shineOffset + shineBitmap.Width, bmpHeight);
                    canvas.DrawBitmap(shineBitmap, shineBitmapRect, shineBitmapDstRect, holoShinePaint);

                    // for diamonds, we don't change the alpha linearly, but rather change it quickly in the centre 
                    // of the transition and slowly at the rest of the transition time (0.1 weight of phase)
                    if (shineProgress > 0.5f) shineProgress = 1 - shineProgress;
                    // Folding at 0.5 and dividing by 0.5 turns each sweep into a rise from 0 to 1
                    // and back. Example: 0.6 folds to 0.4 and becomes 0.8, so the plain sparkles
                    // get alpha 204 and the colored ones 51.
                    shineProgress /= 0.5f;
                    diamondsPaint.Alpha = (int)(255 * shineProgress);
                    // The two sparkle alphas always add up to 255, so one layer fades in as the
                    // other fades out.
                    colorDiamondsPaint.Alpha = 255 - diamondsPaint.Alpha;
                }

                // draw the sparkles
                canvas.DrawBitmap(diamondsBitmap, diamondsBitmapRect, diamondsBitmapDstRect, diamondsPaint);
                canvas.DrawBitmap(colorDiamondsBitmap, colorDiamondsBitmapRect, colorDiamondsBitmapDstRect, colorDiamondsPaint);

            }
            catch (Exception ex)
            {
                // Any drawing exception is logged, and the frame keeps whatever was drawn before
                // it.
                Logger.Current.WriteException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The repeating animator never ends by itself, so it is cancelled when the renderer is
            // disposed with disposing set to true.
            if (disposing)
                animation?.Cancel();
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            holoBitmapDstRect.Set(0, 0, w, h);

            // scale the bitmaps according to their aspect ratio
            float aspectRatio = (float)diamondsBitmap.Width / diamondsBitmap.Height;
            float colorAspectRatio = (float)colorDiamondsBitmap.Width / colorDiamondsBitmap.Height;
            float viewAspectRatio = (float)w / h;
            // The scale uses the view height when the bitmap is relatively wider than the view,
            // and the width otherwise, so the scaled bitmap covers the view and keeps its shape.
            // Example: a 200x100 bitmap in a 300x300 view has ratio 2, which is above 1, so the
            // scale is 3 and the rectangle becomes 600x300.
            float scale = aspectRatio > viewAspectRatio ? (float)h / diamondsBitmap.Height : (float)w / diamondsBitmap.Width;
            diamondsBitmapDstRect.Set(0, 0, (int)(diamondsBitmap.Width * scale), (int)(diamondsBitmap.Height * scale));
            float colorScale = colorAspectRatio > viewAspectRatio ? (float)h / colorDiamondsBitmap.Height : (float)w / colorDiamondsBitmap.Width;
            colorDiamondsBitmapDstRect.Set(0, 0, (int)(colorDiamondsBitmap.Width * colorScale), (int)(colorDiamondsBitmap.Height * colorScale));
        }

        /// <summary>
        /// Set the progress of the animation bounded to [0, 1]
        /// </summary>
        /// <param name="normalizedValue"></param>
        [Export("setProgress")]
        private void setProgress(float normalizedValue)
        {
            animationProgress = normalizedValue > 1f ? 1f : normalizedValue;
            animationProgress = normalizedValue < 0f ? 0f : normalizedValue;
            // Invalidate schedules a redraw, so each animator step reaches Draw.
            Invalidate();
        }
    }
}
