using Common.Settings;

namespace CameraCompanion.Recordings.Playback
{
    internal interface IShowVideoInThumbnailsSetting : IReadWriteSetting<bool>
    {
    }
}
