using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Enums;
using IntranetAlvatec.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(CrossDeviceOrientationAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    /// <summary>
    /// The phone stays in the orientation the app last locked it to (portrait at start).
    /// </summary>
    public class CrossDeviceOrientationAndroid : ICrossDeviceOrientation
    {
        static DeviceOrientations orientation = DeviceOrientations.Portrait;

        public DeviceOrientations DeviceRealOrientation(DeviceOrientations orientation)
        {
            return orientation;
        }

        public DeviceOrientations GetOrientation()
        {
            return orientation;
        }

        public DeviceOrientations GetOrientation(object orientation)
        {
            return (DeviceOrientations)orientation;
        }

        public void SetOrientation(DeviceOrientations orientation)
        {
            CrossDeviceOrientationAndroid.orientation = orientation;
        }

        public void ForcePortrait()
        {
            SetOrientation(DeviceOrientations.Portrait);
        }

        public void ForceLandscape()
        {
            SetOrientation(DeviceOrientations.LandscapeRight);
        }

        public void ForceFullSensor()
        {
        }
    }
}
