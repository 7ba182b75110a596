namespace IntranetAlvatec.Enums
{
    /// <summary>
    /// Device orientations.
    /// </summary>
    public enum DeviceOrientations
    {
        /// <summary>
        /// Undefined orientation.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Portrait mode.
        /// </summary>
        Portrait = 1,
        /// <summary>
        /// Device landscaped to the right.
        /// </summary>     
        LandscapeRight = 2,
        /// <summary>
        /// Device landscaped to the portrait down mode.
        /// </summary>
        PortraitDown = 3,
        /// <summary>
        /// Device landscaped to the left.
        /// </summary>
        LandscapeLeft = 4,
    }

    /// <summary>
    /// Device orientations.
    /// </summary>
    public enum SimpleDeviceOrientations
    {
        /// <summary>
        /// Undefined orientation.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Landscape mode.
        /// </summary>
        Landscape = 1,
        /// <summary>
        /// Portrait mode.
        /// </summary>     
        Portrait = 2,
    }
}
