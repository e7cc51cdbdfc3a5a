using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user volume for the door station.
    /// </summary>
    internal interface IDoorStationVolumeSetting : IReadWriteSetting<int>
    {
    }
}
