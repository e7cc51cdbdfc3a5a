/*
 * Application setting for the door station pulse time limit. It is seeded with a new
 * PulseTimeLimitSerializable, whose own initializers give its values.
 */
using CameraCompanion.Configuration.Private.Cameras.Private.DoorStation;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DoorStationPulseTimeLimitSetting : ApplicationSetting<PulseTimeLimitSerializable>, 
        IDoorStationPulseTimeLimitSetting
    {
        public DoorStationPulseTimeLimitSetting() : base(new PulseTimeLimitSerializable())
        {
        }
    }
}
