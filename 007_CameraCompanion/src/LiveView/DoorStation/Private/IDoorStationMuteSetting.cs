/*
 * A read-write setting whose value is a boolean.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationMuteSetting : IReadWriteSetting<bool>
    {
    }
}
