using System;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.Bitrate
{
    /// <summary>
    /// Provide the amount of time in seconds of how long storage size predictions are based at.
    /// </summary>
    internal interface IStorageSampleTimeProvider
    {
        /// <summary>
        /// The sample time (TimeSpan) used for storage calculations.
        /// </summary>
        TimeSpan SampleTime { get; }
    }
}
