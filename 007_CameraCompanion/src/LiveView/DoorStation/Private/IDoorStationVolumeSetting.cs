/*
 * A read-write setting whose value is an integer.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationVolumeSetting : IReadWriteSetting<int>
    {
    }
}
