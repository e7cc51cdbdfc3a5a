/*
 * Checks whether the event service can be reached. It sends a get-events request through the ping
 * HTTP client and looks only at whether the request failed at the network level.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using NorraRia.Common.Net;

namespace NorraRia.Event.Private
{
    internal class EventServiceConnectivityChecker : IEventServiceConnectivityChecker
    {
        private readonly IEventRequestBuilder eventRequestBuilder;

        private readonly IOfflineConnectivityPingHttpClient offlineConnectivityPingHttpClient;

        public EventServiceConnectivityChecker(
            IEventRequestBuilder eventRequestBuilder,
            IOfflineConnectivityPingHttpClient offlineConnectivityPingHttpClient)
        {
            this.eventRequestBuilder = eventRequestBuilder;
            this.offlineConnectivityPingHttpClient = offlineConnectivityPingHttpClient;
        }

        public async Task<bool> HasConnectionAsync(CancellationToken ct)
        {
            // The ping is an ordinary get-events request from the request builder, built with the
            // argument 1u.
            var getEventPingRequest = eventRequestBuilder.BuildGetEventRequest(1u);
            var pingResult = await offlineConnectivityPingHttpClient.GetAsync(getEventPingRequest, HttpStatusCode.OK, ct);

            // Only ResponseStatus.NetworkError means no connection; every other status counts as
            // connected.
            return pingResult.Status != ResponseStatus.NetworkError;
        }
    }
}
