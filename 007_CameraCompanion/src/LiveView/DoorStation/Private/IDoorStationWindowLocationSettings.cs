using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationWindowLocationSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
