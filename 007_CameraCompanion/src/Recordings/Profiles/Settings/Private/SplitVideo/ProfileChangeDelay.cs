/*
 * Supplies the fixed 400 ms quiet period used to throttle profile changes.
 */
using System;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal class ProfileChangeDelay : IProfileChangeDelay
    {
        public TimeSpan Delay { get; } = TimeSpan.FromMilliseconds(400);
    }
}
