/*
 * A read-write setting that holds serializable window properties for the door station window.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationWindowLocationSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
