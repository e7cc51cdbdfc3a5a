/*
 * Per-user flag for stretching video, starting as true.
 */
using CameraCompanion.LiveView.FullScreen;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class VideoStretchSetting : UserSetting<bool>, IVideoStretchSetting
    {
        public VideoStretchSetting() : base(true)
        {
        }
    }
}
