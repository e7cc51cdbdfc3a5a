using System.Collections.Generic;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// The device a schedule is added to or edited on, the schedules it has, and the schedule to
    /// edit (null to add one).
    /// </summary>
    internal class AddEditScheduleDialogParameters
    {
        public AddEditScheduleDialogParameters(Device device, IEnumerable<SelectableScheduleViewModel> schedules, WeeklySchedule scheduleToUpdate)
        {
            this.Device = device;
            this.Schedules = schedules;
            this.ScheduleToUpdate = scheduleToUpdate;
        }

        public Device Device { get; }

        public IEnumerable<SelectableScheduleViewModel> Schedules { get; }

        public WeeklySchedule ScheduleToUpdate { get; }
    }
}
