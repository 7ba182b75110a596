/*
 * Resizes the activity's root content view when the soft keyboard changes the visible part of the
 * window. Either constructor finds the first child of the activity's content frame, measures the
 * system bar height with getSoftbuttonsbarHeight, and subscribes to that child's global layout
 * event. Each layout pass calls possiblyResizeChildOfContent, which compares the visible height
 * with the last one handled and sets the child's layout height. The static assistActivity creates
 * an instance only for this subscription, and the handler's capture keeps that instance alive.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid.CustomRenders;
using IntranetAlvatec.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AWindow = Android.Views.Window;

[assembly: ExportRenderer(typeof(KeyboardArea), typeof(KeyboardAreaRenderer))]

namespace IntranetAlvatec.Droid.CustomRenders
{
    public class KeyboardAreaRenderer : ViewRenderer
    {
        /// <summary>
        /// First child of the activity's content frame. Its layout height is the value this class
        /// changes.
        /// </summary>
        Android.Views.View mChildOfContent;
        /// <summary>
        /// Last visible height that was acted on. It starts at 0, so the first layout pass with a
        /// nonzero height resizes the child.
        /// </summary>
        int usableHeightPrevious;
        FrameLayout.LayoutParams frameLayoutParams;
        
        public static void assistActivity(Activity activity, IWindowManager windowManager)
        {
            new KeyboardAreaRenderer(activity, windowManager);
        }

        private KeyboardAreaRenderer(Activity activity, IWindowManager windowManager)
        {
            // The bar height is measured once here and captured by the handler, so later
            // orientation changes still use the value from creation.
            int softButtonsHeight = getSoftbuttonsbarHeight(windowManager);
            FrameLayout content = (FrameLayout)activity.FindViewById(Android.Resource.Id.Content);
            mChildOfContent = content.GetChildAt(0);

            mChildOfContent.ViewTreeObserver.GlobalLayout +=
                (sender, e) => possiblyResizeChildOfContent(softButtonsHeight);

            frameLayoutParams = (FrameLayout.LayoutParams)mChildOfContent.LayoutParameters;
        }

        public KeyboardAreaRenderer(Context activity) : base(activity)
        {
            // This constructor gets the window manager from DependencyService and needs the
            // context to be an Activity.
            IWindowManager windowManager = DependencyService.Get<IWindowManager>();
            int softButtonsHeight = getSoftbuttonsbarHeight(windowManager);
            FrameLayout content = (FrameLayout)(activity as Activity).FindViewById(Android.Resource.Id.Content);
            mChildOfContent = content.GetChildAt(0);

            mChildOfContent.ViewTreeObserver.GlobalLayout +=
                (sender, e) => possiblyResizeChildOfContent(softButtonsHeight);

            frameLayoutParams = (FrameLayout.LayoutParams)mChildOfContent.LayoutParameters;
        }

        void possiblyResizeChildOfContent(int softButtonsHeight)
        {
            try
            {
                int usableHeightNow = computeUsableHeight();

                // Work is done only when the visible height has changed. This also keeps the
                // RequestLayout below from repeating on each global layout pass it causes.
                if (usableHeightNow != usableHeightPrevious)
                {
                    int heightWithoutSoftButtons = mChildOfContent.RootView.Height - softButtonsHeight;
                    int heightDifference = heightWithoutSoftButtons - usableHeightNow;

                    // A drop of more than a quarter of the height is treated as the keyboard being
                    // open. Example: a 2000-pixel root with 100 pixels of bars gives 1900. A
                    // visible height of 1000 is a difference of 900, which is above 475, so the
                    // height becomes 1900 - 900 + 33 = 1033.
                    if (heightDifference > heightWithoutSoftButtons / 4)
                    {

                        frameLayoutParams.Height =
                            (heightWithoutSoftButtons - (heightDifference)) + (softButtonsHeight / 3);

                    }
                    else
                    {
                        // Smaller differences, such as the bars alone, set the height straight to
                        // the visible height.
                        frameLayoutParams.Height = usableHeightNow;
                    }

                    mChildOfContent.RequestLayout();

                    usableHeightPrevious = usableHeightNow;
                }
            }
            catch (Exception ex)
            {

            }

        }

        int computeUsableHeight()
        {
            Android.Graphics.Rect r = new Android.Graphics.Rect();

            mChildOfContent.GetWindowVisibleDisplayFrame(r);

            // The visible frame leaves out the status bar and the area the keyboard covers, so its
            // height shrinks while the keyboard is shown.
            return (r.Bottom - r.Top);
        }

        int getSoftbuttonsbarHeight(IWindowManager windowManager)
        {
            try
            {
                // Before API 21, the method skips this block and returns 0.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) //Sdk Check
                {
                    DisplayMetrics metrics = new DisplayMetrics();
                    windowManager.DefaultDisplay.GetMetrics(metrics);
                    int usableHeight = metrics.HeightPixels;
                    windowManager.DefaultDisplay.GetRealMetrics(metrics);
                    int realHeight = metrics.HeightPixels;

                    Resources resources = Android.App.Application.Context.Resources;
                    int softbuttonsbarHeight = 0;

                    int navigationBarHeightResource =
                        resources.GetIdentifier("navigation_bar_height", "dimen", "android");

                    // The navigation bar height is added only in landscape, while the status bar
                    // height is added in every orientation.
                    if (CrossDeviceOrientation.Current.GetSimpleOrientation() == SimpleDeviceOrientations.Landscape)
                    {
                        if (navigationBarHeightResource > 0)
                            softbuttonsbarHeight =
                                resources.GetDimensionPixelSize(navigationBarHeightResource);
                    }

                    int statusBarResource = resources.GetIdentifier("status_bar_height", "dimen", "android");

                    if (statusBarResource > 0)
                        softbuttonsbarHeight += resources.GetDimensionPixelSize(statusBarResource);

                    // The summed height is used only when the real display is taller than the
                    // usable area, meaning a system bar takes screen space. Otherwise the result
                    // is 0, and any exception also gives 0.
                    if (realHeight > usableHeight)
                        return softbuttonsbarHeight;
                    else
                        return 0;
                }
            }
            catch (Exception) { }

            return 0;
        }
    }
}
