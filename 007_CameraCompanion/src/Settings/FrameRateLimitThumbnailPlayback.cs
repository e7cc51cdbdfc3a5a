/*
 * Read-only application cap on the frame rate for thumbnail playback, set to 30.
 */
using CameraCompanion.Media.Streaming;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class FrameRateLimitThumbnailPlayback : ApplicationReadOnlySetting<double>, IFrameRateLimitThumbnailPlayback
    {
        public FrameRateLimitThumbnailPlayback() : base(30)
        {
        }
    }
}
