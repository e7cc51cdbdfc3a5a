using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user mute for the door station.
    /// </summary>
    internal interface IDoorStationMuteSetting : IReadWriteSetting<bool>
    {
    }
}
