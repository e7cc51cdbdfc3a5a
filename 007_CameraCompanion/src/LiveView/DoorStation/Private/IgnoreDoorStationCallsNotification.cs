/*
 * Immutable payload that carries the ignore-calls flag inside each published notification.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal class IgnoreDoorStationCallsNotification
    {
        public IgnoreDoorStationCallsNotification(bool ignoreCalls)
        {
            this.IgnoreCallsSetting = ignoreCalls;
        }

        public bool IgnoreCallsSetting { get; }
    }
}
