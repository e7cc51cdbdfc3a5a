using Common.Settings;

namespace CameraCompanion.Recordings.Private.Audio
{
    internal interface IPlaybackMuteSetting : IReadWriteSetting<bool>
    {
    }
}
