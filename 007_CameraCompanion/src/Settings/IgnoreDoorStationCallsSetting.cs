/*
 * Per-user flag for ignoring door station calls, starting as false.
 */
using CameraCompanion.LiveView.DoorStation;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class IgnoreDoorStationCallsSetting : UserSetting<bool>, IIgnoreDoorStationCallsSetting
    {
        public IgnoreDoorStationCallsSetting() : base(false)
        {
        }
    }
}
