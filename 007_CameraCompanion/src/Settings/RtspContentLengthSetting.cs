/*
 * Read-only application integer for the RTSP content length, passed to the base as 47184480.
 */
using CameraCompanion.Media.Streaming;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class RtspContentLengthSetting : ApplicationReadOnlySetting<int>, IRtspContentLengthSetting
    {
        public RtspContentLengthSetting() : base(47184480)
        {
        }
    }
}
