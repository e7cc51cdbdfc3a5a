/*
 * Gets, sets and deletes a schedule string for a Device and topic; the setter and the deleter
 * return a bool.
 */
namespace CameraCompanion.Wrappers.Connect.Notifications
{
    using CameraCompanion.Devices;
    using System.Threading;
    using System.Threading.Tasks;

    public interface INotifierClientWrapper
    {
        Task<string> GetScheduleAsync(Device device, string topic, CancellationToken ct);
        Task<bool> SetScheduleAsync(Device device, string schedule, string topic, CancellationToken ct);
        Task<bool> DeleteScheduleAsync(Device device, string topic, CancellationToken ct);
    }
}
