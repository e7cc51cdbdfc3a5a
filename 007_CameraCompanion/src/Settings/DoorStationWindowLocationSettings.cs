/*
 * Persists the door station window's placement per user as a WindowPropertiesSerializable. It
 * starts from a newly constructed instance.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.LiveView.DoorStation.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DoorStationWindowLocationSettings : UserSetting<WindowPropertiesSerializable>,
        IDoorStationWindowLocationSettings
    {
        public DoorStationWindowLocationSettings() : base(new WindowPropertiesSerializable())
        {
        }
    }
}
