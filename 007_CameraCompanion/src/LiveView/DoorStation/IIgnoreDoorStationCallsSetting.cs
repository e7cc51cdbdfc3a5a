/*
 * A read-write setting whose value is a boolean.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IIgnoreDoorStationCallsSetting : IReadWriteSetting<bool>
    {
    }
}
