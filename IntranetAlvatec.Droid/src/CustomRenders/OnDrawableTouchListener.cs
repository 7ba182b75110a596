using Android.Views;

namespace IntranetAlvatec.Droid.CustomRenders
{
    /// <summary>
    /// Leaves every touch to the entry; the eye icon is only drawn.
    /// </summary>
    public class OnDrawableTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            return false;
        }
    }
}
