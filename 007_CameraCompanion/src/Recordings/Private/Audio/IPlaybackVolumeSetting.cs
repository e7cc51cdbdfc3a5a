using Common.Settings;

namespace CameraCompanion.Recordings.Private.Audio
{
    internal interface IPlaybackVolumeSetting : IReadWriteSetting<int>
    {
    }
}
