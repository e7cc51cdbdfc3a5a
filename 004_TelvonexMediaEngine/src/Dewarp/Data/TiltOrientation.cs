namespace Telvonex.MediaEngine.Dewarp.Data
{
    /// <summary>
    /// An enumeration of possible tilt orientations of a camera - operating mode.
    /// </summary>
    public enum TiltOrientation
    {
        /// <summary>
        /// Default. No tilt information available for this camera or not using PTZ.
        /// </summary>
        NotApplicable = 0,

        /// <summary>
        /// Camera mounted on a ceiling.
        /// </summary>
        Ceiling = 1,

        /// <summary>
        /// Camera mounted on a desk.
        /// </summary>
        Desk = 2,

        /// <summary>
        /// Camera mounted on a wall.
        /// </summary>
        Wall = 3,
    }
}
