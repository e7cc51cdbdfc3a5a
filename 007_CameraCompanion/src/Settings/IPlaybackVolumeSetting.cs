using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user volume for playback.
    /// </summary>
    internal interface IPlaybackVolumeSetting : IReadWriteSetting<int>
    {
    }
}
