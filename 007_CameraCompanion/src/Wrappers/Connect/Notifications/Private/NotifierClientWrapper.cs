/*
 * Reads, sets and deletes a device's notification schedule for one topic through the notifier
 * client. Every public method first validates its arguments, then looks up the device's id in the
 * device id store by serial number. A missing id is logged as an error and yields null or false
 * without any remote call. Otherwise the client's response is reduced to a simple result: the
 * schedule text, or success as a bool.
 */
namespace CameraCompanion.Wrappers.Connect.Notifications.Private
{
    using CameraCompanion.Devices;
    using global::NorraRia.Notifier;

    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using global::NorraRia.Common.Net;

    using CameraCompanion.Wrappers.Connect.Private;
    using static Telvonex.Core.Contracts.Parameter;
    using static Telvonex.Core.Logging.Log;
    using CameraCompanion.NorraRia.Devices;

    internal class NotifierClientWrapper : INotifierClientWrapper
    {
        private readonly INotifierClient notifierClient;
        private readonly IDeviceIdStore deviceIdStore;

        public NotifierClientWrapper(INotifierClient notifierClient, IDeviceIdStore deviceIdStore)
        {
            this.notifierClient = notifierClient;
            this.deviceIdStore = deviceIdStore;
        }

        public async Task<string?> GetScheduleAsync(Device device, string topic, CancellationToken ct)
        {
            RequiresNotNull(device);
            RequiresNotNullOrWhiteSpace(topic);

            // The store maps serial numbers to the ids passed to the notifier client, so without
            // an entry the request cannot be addressed.
            if (!this.deviceIdStore.TryGet(device.SerialNumber, out string? id))
            {
                Error($"Device id does not exists for {device.SerialNumber}.");
                return null;
            }

            var response = await this.notifierClient.GetDeviceScheduleAsync(id, ct);
            // An error response gives null, which is distinct from an empty string, the result
            // when the device has no schedule for this topic.
            return response.IsError(nameof(this.GetScheduleAsync)) ? null : ConvertDtoToSchedule(response.Data, topic);
        }

        public async Task<bool> SetScheduleAsync(Device device, string schedule, string topic, CancellationToken ct)
        {
            RequiresNotNull(device);
            RequiresNotNullOrWhiteSpace(schedule);
            RequiresNotNullOrWhiteSpace(topic);

            if (!this.deviceIdStore.TryGet(device.SerialNumber, out string? id))
            {
                Error($"Device id does not exists for {device.SerialNumber}.");
                return false;
            }

            var response = await this.notifierClient.SetDeviceScheduleAsync(id, schedule, topic, ct);
            return !response.IsError(nameof(this.SetScheduleAsync));
        }

        public async Task<bool> DeleteScheduleAsync(Device device, string topic, CancellationToken ct)
        {
            RequiresNotNull(device);
            RequiresNotNullOrWhiteSpace(topic);

            if (!this.deviceIdStore.TryGet(device.SerialNumber, out string? id))
            {
                Error($"Device id does not exists for {device.SerialNumber}.");
                return false;
            }

            var response = await this.notifierClient.DeleteDeviceScheduleAsync(id, topic, ct);
            // Unlike the other two calls, which pass only the caller name, this one also hands
            // IsError the DeviceScheduleNotFound status.
            return !response.IsError(ResponseStatus.DeviceScheduleNotFound, nameof(this.DeleteScheduleAsync));
        }

        /// <summary>
        /// Takes the first entry whose topic is exactly equal (ordinal, case-sensitive) to the
        /// requested one, and returns an empty string when none matches or its schedule is null.
        /// For example, with entries for motion and sound, asking for sound returns the sound
        /// entry's schedule.
        /// </summary>
        private static string ConvertDtoToSchedule(TopicSchedulesDto responseData, string topic) =>
            responseData.TopicSchedules
                .FirstOrDefault(ts => ts.Topic == topic)?
                .Schedule
                ?? string.Empty;
    }
}
