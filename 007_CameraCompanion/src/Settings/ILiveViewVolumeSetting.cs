using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user volume for live view.
    /// </summary>
    internal interface ILiveViewVolumeSetting : IReadWriteSetting<int>
    {
    }
}
