using IntranetAlvatec.Enums;

namespace IntranetAlvatec.Interfaces
{
    /// <summary>
    /// Platform specific code interface for manipulating device orientation.
    /// </summary>
    public interface ICrossDeviceOrientation
    {
        /// <summary>
        /// Calculate the real device orientation depending on the device type (phone or tablet).
        /// Also take into account the device orientation lock state.
        /// </summary>
        DeviceOrientations DeviceRealOrientation(DeviceOrientations orientation);
        /// <summary>
        /// Gets the display orientation of the device's default display.
        /// </summary>
        /// <returns>Device's orientation.</returns>
        DeviceOrientations GetOrientation();
        /// <summary>
        /// Gets a foreign device orientation (e.g. interface orientation of iPad).
        /// </summary>
        /// <param name="orientation">Orientation.</param>
        /// <returns>Current device orientation.</returns>
        DeviceOrientations GetOrientation(object orientation);
        /// <summary>
        /// Set the current display orientation.
        /// </summary>
        /// <param name="orientation">Device orientation.</param>
        void SetOrientation(DeviceOrientations orientation);
        /// <summary>
        /// Locking the device into portrait mode.
        /// </summary>
        void ForcePortrait();
        /// <summary>
        /// Locking the device into landscape mode (both directions).
        /// </summary>
        void ForceLandscape();
        /// <summary>
        /// Lets orientation follow the sensor in every direction, in contrast to the portrait and
        /// landscape locks above.
        /// </summary>
        void ForceFullSensor();
    }
}
