using CameraCompanion.Configuration.Private.Cameras.Private.DoorStation;
using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting for the door station pulse time limit.
    /// </summary>
    internal interface IDoorStationPulseTimeLimitSetting : IReadWriteSetting<PulseTimeLimitSerializable>
    {
    }
}
