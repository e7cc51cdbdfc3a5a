/*
 * Read-only application cap on the frame rate for main playback, set to 125.
 */
using CameraCompanion.Media.Streaming;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class FrameRateLimitMainPlayback : ApplicationReadOnlySetting<double>, IFrameRateLimitMainPlayback
    {
        public FrameRateLimitMainPlayback() : base(125)
        {
        }
    }
}
