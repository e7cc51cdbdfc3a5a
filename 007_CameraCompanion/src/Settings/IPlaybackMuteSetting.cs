using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user mute for playback.
    /// </summary>
    internal interface IPlaybackMuteSetting : IReadWriteSetting<bool>
    {
    }
}
