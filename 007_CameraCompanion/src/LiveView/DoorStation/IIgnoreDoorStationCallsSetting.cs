using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IIgnoreDoorStationCallsSetting : IReadWriteSetting<bool>
    {
    }
}
