/*
 * Bundles a device with its schedule info for change notifications; only code inside the assembly
 * can build one, and both values are stored unchecked.
 */
namespace CameraCompanion.Recordings.Schedules.Cache
{
    using CameraCompanion.Devices;

    public class ScheduleInfoChangedNotification
    {
        internal ScheduleInfoChangedNotification(Device device, ScheduleInfo scheduleInfo)
        {
            this.Device = device;
            this.ScheduleInfo = scheduleInfo;
        }

        public Device Device { get; }

        public ScheduleInfo ScheduleInfo { get; }
    }
}
