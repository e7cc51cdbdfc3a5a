/*
 * Read-write bool setting that adds nothing to IReadWriteSetting.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Playback
{
    internal interface IShowVideoInThumbnailsSetting : IReadWriteSetting<bool>
    {
    }
}
