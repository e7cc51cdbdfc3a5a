using System;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    /// <summary>
    /// Represent a delay after a profile change has occured.
    /// </summary>
    internal interface IProfileChangeDelay
    {
        /// <summary>
        /// Gets the delay.
        /// </summary>
        TimeSpan Delay { get; }
    }
}
