/*
 * Exposes device orientation control as a singleton. Each call is forwarded to the platform
 * implementation of ICrossDeviceOrientation, resolved through DependencyService at call time. On
 * top of the reported orientation, it derives a degree value and a two-way portrait or landscape
 * value. GetSimpleOrientation logs failures instead of throwing them.
 */
using IntranetAlvatec.Enums;
using IntranetAlvatec.Interfaces;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Classes
{
    public class CrossDeviceOrientation : CrossBase<CrossDeviceOrientation>, ICrossDeviceOrientation
    {
        /// <summary>
        /// The implementation is looked up again on every call, so one must be registered before
        /// any method here runs.
        /// </summary>
        public void ForceLandscape()
        {
            DependencyService.Get<ICrossDeviceOrientation>().ForceLandscape();
        }

        public void ForcePortrait()
        {
            DependencyService.Get<ICrossDeviceOrientation>().ForcePortrait();
        }
        public void ForceFullSensor()
        {
            DependencyService.Get<ICrossDeviceOrientation>().ForceFullSensor();
        }
        public DeviceOrientations GetOrientation()
        {
            return DependencyService.Get<ICrossDeviceOrientation>().GetOrientation();
        }

        public DeviceOrientations GetOrientation(object orientation)
        {
            return DependencyService.Get<ICrossDeviceOrientation>().GetOrientation(orientation);
        }

        public void SetOrientation(DeviceOrientations orientation)
        {
            DependencyService.Get<ICrossDeviceOrientation>().SetOrientation(orientation);
        }

        /// <summary>
        /// Gets a value indicating the current device orientation from 0 to 360 degrees.
        /// </summary>
        /// <returns>The orientation in degrees.</returns>
        public int GetOrientationInDegrees()
        {
            // For example, LandscapeLeft maps to 270.
            return ToDegrees(GetOrientation());
        }

        /// <summary>
        /// PortraitDown and any other non-landscape value collapse to Portrait. If the platform
        /// call throws, the exception is logged through the Logger singleton and Portrait is
        /// returned.
        /// </summary>
        public SimpleDeviceOrientations GetSimpleOrientation()
        {
            try
            {
                var orientation = GetOrientation();
                var isLandscape = false;

                if (orientation == DeviceOrientations.LandscapeLeft || orientation == DeviceOrientations.LandscapeRight)
                    isLandscape = true;

                if (isLandscape)
                    return SimpleDeviceOrientations.Landscape;

                return SimpleDeviceOrientations.Portrait;
            }
            catch (Exception e)
            {
                CrossBase<Logger>.Current.WriteException(e);
            }

            return SimpleDeviceOrientations.Portrait;
        }

        /// <summary>
        /// Translates this orientation to 0 to 360 degrees.
        /// </summary>
        /// <param name="orientation">DeviceOrientation to translate.</param>
        /// <returns>The orientation in degrees.</returns>
        public static int ToDegrees(DeviceOrientations orientation)
        {
            // Mapping: Portrait 0, LandscapeRight 90, PortraitDown 180, LandscapeLeft 270. Any
            // other enum value keeps the initial 0.
            int degrees = 0;
            switch (orientation)
            {
                case DeviceOrientations.Portrait:
                    degrees = 0;
                    break;

                case DeviceOrientations.LandscapeRight:
                    degrees = 90;
                    break;

                case DeviceOrientations.PortraitDown:
                    degrees = 180;
                    break;

                case DeviceOrientations.LandscapeLeft:
                    degrees = 270;
                    break;
            }

            return degrees;
        }

        public DeviceOrientations DeviceRealOrientation(DeviceOrientations orientation)
        {
            return DependencyService.Get<ICrossDeviceOrientation>().DeviceRealOrientation(orientation);
        }
    }
}
