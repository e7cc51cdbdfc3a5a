/*
 * Contract for a device's notification schedules: one read returns the schedules per topic, while
 * set and delete each address a single topic, and the schedule is passed as a string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Notifier
{
    /// <summary>
    /// Notification schedules of a device's event topics.
    /// </summary>
    public interface INotifierClient
    {
        Task<Response<TopicSchedulesDto>> GetDeviceScheduleAsync(string deviceId, CancellationToken ct);

        Task<Response> SetDeviceScheduleAsync(string deviceId, string schedule, string topic, CancellationToken ct);

        Task<Response> DeleteDeviceScheduleAsync(string deviceId, string topic, CancellationToken ct);
    }
}
