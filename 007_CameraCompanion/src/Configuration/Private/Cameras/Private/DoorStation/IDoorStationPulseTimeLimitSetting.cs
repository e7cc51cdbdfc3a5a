/*
 * A read-write setting holding the door station's PulseTimeLimitSerializable value.
 */
using Common.Settings;

namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation
{
    internal interface IDoorStationPulseTimeLimitSetting : IReadWriteSetting<PulseTimeLimitSerializable>
    {
    }
}
