/*
 * A read-write setting whose value is a string.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationIncomingCallRingToneSetting : IReadWriteSetting<string>
    {
    }
}
