using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.Schedules
{
    /// <summary>
    /// The <see cref="IRecordScheduleService"/> is responsible for retrieving,
    /// adding and removing record schedules on a device.
    /// </summary>
    public interface IRecordScheduleService
    {
        /// <summary>
        /// Lists record schedules on the device.
        /// </summary>
        /// <param name="device">The device to list schedules on.</param>
        /// <param name="ct">Cancellation Token.</param>
        Task<IList<WeeklySchedule>> ListRecordSchedulesAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Adds a record schedule to the device.
        /// </summary>
        /// <param name="device">The device to add the record schedule to.</param>
        /// <param name="schedule">The schedule to add.</param>
        /// <returns>The id of the added schedule.</returns>
        Task<string> AddRecordScheduleAsync(Device device, WeeklySchedule schedule);

        /// <summary>
        /// Removes a record schedule from a device.
        /// </summary>
        /// <param name="device">The device to remove the schedule from.</param>
        /// <param name="scheduleId">The id of the schedule to remove.</param>
        Task RemoveRecordScheduleAsync(Device device, string scheduleId);

        /// <summary>
        /// Gets the IDs of all schedules currently in use by other video sources on a multichannel device.
        /// </summary>
        /// <param name="device">The device for which to retrieve in-use schedules.</param>
        /// <param name="ct">Cancellation Token.</param>
        Task<IEnumerable<string>> GetOtherVideoSourcesActiveScheduleIdsAsync(Device device, CancellationToken ct);
    }
}
