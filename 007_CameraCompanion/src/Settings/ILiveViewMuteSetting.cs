using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user mute for live view.
    /// </summary>
    internal interface ILiveViewMuteSetting : IReadWriteSetting<bool>
    {
    }
}
