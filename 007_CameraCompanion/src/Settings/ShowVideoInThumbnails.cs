/*
 * Per-user flag for showing video in thumbnails, starting as true.
 */
using CameraCompanion.Recordings.Playback;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ShowVideoInThumbnails : UserSetting<bool>, IShowVideoInThumbnailsSetting
    {
        public ShowVideoInThumbnails() : base(true)
        {
        }
    }
}
