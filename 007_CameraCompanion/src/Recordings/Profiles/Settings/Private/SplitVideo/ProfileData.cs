/*
 * Immutable pair of resolution and frame rate for the preview. Construction rejects an unknown
 * resolution and a negative frame rate, while 0 is accepted.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Media.StreamProfiles.Resolutions;


namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal class ProfileData
    {
        public ProfileData(Resolution resolution, int frameRate)
        {
            Parameter.Requires(!resolution.IsUnknown);
            Parameter.Requires(frameRate >= 0);

            Resolution = resolution;
            FrameRate = frameRate;
        }

        public Resolution Resolution { get; }
        public int FrameRate { get; }
    }
}
