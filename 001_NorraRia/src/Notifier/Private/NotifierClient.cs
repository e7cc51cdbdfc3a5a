/*
 * Reads, sets and deletes a device's notifier schedule. Each method checks its string arguments
 * and wraps any payload in a schedule DTO. The request builder then produces a Request, which goes
 * to the authorized HTTP client together with the status code the operation is paired with: OK for
 * the read, NoContent for the two writes.
 */
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Notifier.Private
{
    internal class NotifierClient : INotifierClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly INotifierRequestBuilder notifierRequestBuilder;

        public NotifierClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, INotifierRequestBuilder notifierRequestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.notifierRequestBuilder = notifierRequestBuilder;
        }

        /// <summary>
        /// The method is not marked async, so the argument check runs before any Task exists; if a
        /// check throws, the exception reaches the caller directly rather than through the returned
        /// task, as in the other methods here.
        /// </summary>
        public Task<Response<TopicSchedulesDto>> GetDeviceScheduleAsync(string deviceId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            var request = notifierRequestBuilder.BuildGetDeviceScheduleRequest(deviceId);

            return connectAuthorizedHttpClient.SendAsync<TopicSchedulesDto>(request, HttpStatusCode.OK, ct);
        }

        public Task<Response> SetDeviceScheduleAsync(string deviceId, string schedule, string topic, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Parameter.RequiresNotNullOrWhiteSpace(schedule);
            Parameter.RequiresNotNullOrWhiteSpace(topic);

            // The schedule and its topic travel together in one ScheduleDto; deleting needs only
            // the topic, so it uses ScheduleToDeleteDto instead.
            var scheduleToAdd = new ScheduleDto(schedule, topic);
            var request = notifierRequestBuilder.BuildSetDeviceScheduleRequest(deviceId, scheduleToAdd);

            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }

        public Task<Response> DeleteDeviceScheduleAsync(string deviceId, string topic, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Parameter.RequiresNotNullOrWhiteSpace(topic);

            var scheduleToDelete = new ScheduleToDeleteDto(topic);
            var request = notifierRequestBuilder.BuildDeleteDeviceScheduleRequest(deviceId, scheduleToDelete);

            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }
    }
}
