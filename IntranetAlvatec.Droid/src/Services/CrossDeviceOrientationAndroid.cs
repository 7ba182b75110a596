/*
 * Implements the orientation service by reading and writing RequestedOrientation on the activity
 * that the current-activity plugin tracks. The screenOrientations table maps each
 * DeviceOrientations value, by its integer, to a ScreenOrientation, and GetOrientation maps back
 * by position in the table. The Force methods set a fixed orientation, and the other methods pass
 * values through.
 */
using System;
using Android.Content.PM;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Enums;
using IntranetAlvatec.Interfaces;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(CrossDeviceOrientationAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    /// <summary>
    /// The orientation is the one the current activity requests.
    /// </summary>
    public class CrossDeviceOrientationAndroid : ICrossDeviceOrientation
    {
        /// <summary>
        /// The activity's orientation for each of DeviceOrientations, in the enum's order.
        /// </summary>
        static readonly ScreenOrientation[] screenOrientations =
        {
            ScreenOrientation.Unspecified,
            ScreenOrientation.Portrait,
            ScreenOrientation.Landscape,
            ScreenOrientation.ReversePortrait,
            ScreenOrientation.ReverseLandscape
        };

        public DeviceOrientations DeviceRealOrientation(DeviceOrientations orientation)
        {
            return orientation;
        }

        public DeviceOrientations GetOrientation()
        {
            // Array.IndexOf gives -1 for an orientation not in the table, such as FullSensor set
            // by ForceFullSensor, and Math.Max turns that into 0, the first entry. Example:
            // Landscape sits at index 2, so the result is (DeviceOrientations)2.
            return (DeviceOrientations)Math.Max(0, Array.IndexOf(screenOrientations, CrossCurrentActivity.Current.Activity.RequestedOrientation));
        }

        public DeviceOrientations GetOrientation(object orientation)
        {
            // The argument must be a boxed DeviceOrientations or a boxed value of the enum's
            // underlying type; anything else throws InvalidCastException.
            return (DeviceOrientations)orientation;
        }

        public void SetOrientation(DeviceOrientations orientation)
        {
            // The enum's integer indexes the table directly, so a value outside 0 to 4 throws
            // IndexOutOfRangeException.
            CrossCurrentActivity.Current.Activity.RequestedOrientation = screenOrientations[(int)orientation];
        }

        public void ForcePortrait()
        {
            SetOrientation(DeviceOrientations.Portrait);
        }

        public void ForceLandscape()
        {
            // LandscapeRight becomes whichever ScreenOrientation sits at its integer position in
            // the table.
            SetOrientation(DeviceOrientations.LandscapeRight);
        }

        public void ForceFullSensor()
        {
            CrossCurrentActivity.Current.Activity.RequestedOrientation = ScreenOrientation.FullSensor;
        }
    }
}
