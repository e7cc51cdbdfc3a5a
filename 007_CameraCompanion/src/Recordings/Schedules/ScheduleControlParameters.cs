/*
 * Groups the inputs a schedule view needs: the device, its weekly schedules, the ids of schedules
 * active for this recording, and further ids reported as active elsewhere. The constructor rejects
 * a null for any of the four, though empty sequences are accepted. The properties are read-only
 * after construction.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.Schedules
{
    internal class ScheduleControlParameters
    {
        public ScheduleControlParameters(
            IEnumerable<WeeklySchedule> schedules,
            IEnumerable<string> activeScheduleIds,
            Device device,
            IEnumerable<string> additionalActiveScheduleIds)
        {
            Parameter.RequiresNotNull(schedules, nameof(schedules));
            Parameter.RequiresNotNull(activeScheduleIds, nameof(activeScheduleIds));
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(additionalActiveScheduleIds, nameof(additionalActiveScheduleIds));

            // The sequences are kept exactly as passed, so a lazily evaluated sequence runs again
            // each time a property is enumerated.
            Schedules = schedules;
            ActiveScheduleIds = activeScheduleIds;
            Device = device;
            AdditionalActiveScheduleIds = additionalActiveScheduleIds;
        }

        public IEnumerable<WeeklySchedule> Schedules { get; }
        public IEnumerable<string> ActiveScheduleIds { get; }
        public Device Device { get; }
        public IEnumerable<string> AdditionalActiveScheduleIds { get; }
    }
}
