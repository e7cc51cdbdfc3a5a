/*
 * Turns firmware operations into calls on two collaborators: the request builder shapes each
 * request, and the authorized HTTP client sends it along with the one status code that counts as
 * success. Both collaborators come in through the constructor and are kept for the client's
 * lifetime, and the client holds no other state between calls.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using NorraRia.Common.Net;

using static Telvonex.Core.Contracts.Parameter;

namespace NorraRia.Firmware.Private
{
    /// <summary>
    /// Thin client over the firmware requests: each method validates its arguments, asks the
    /// request builder for a request and sends it through the authorized client, which compares
    /// the reply with the one expected status code.
    /// </summary>
    internal class FirmwareClient : IFirmwareClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly IFirmwareRequestBuilder requestBuilder;

        public FirmwareClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IFirmwareRequestBuilder requestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.requestBuilder = requestBuilder;
        }

        /// <summary>
        /// Succeeds only on 204 No Content and yields a Response without data.
        /// </summary>
        public Task<Response> SetFolderPolicyAsync(string folderId, FirmwareTrack track, ScheduleType scheduleType, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(folderId);
            var request = requestBuilder.BuildSetFolderPolicy(folderId, track, scheduleType);
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct: ct);
        }

        /// <summary>
        /// Expects 200 OK, and the body is read as the list of firmware status entries for the
        /// folder.
        /// </summary>
        public Task<Response<IReadOnlyList<FirmwareStatusDto>>> GetFirmwareStatusAsync(string folderId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(folderId);
            var request = requestBuilder.BuildGetFirmwareStatus(folderId);
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<FirmwareStatusDto>>(request, HttpStatusCode.OK, ct: ct);
        }

        /// <summary>
        /// The upgrade runs on the service side after 202 Accepted.
        /// </summary>
        public Task<Response> TriggerAvailableUpgradeAsync(string deviceId, CancellationToken ct)
        {
            // The device id is checked before the request is built, which is the order every
            // method here follows.
            RequiresNotNullOrWhiteSpace(deviceId);
            var request = requestBuilder.BuildTriggerAvailableUpgrade(deviceId);
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct: ct);
        }

        public Task<Response<FirmwareDeploymentsDto>> GetFirmwareDeploymentsAsync(string firmwareVersion, string hardwareId, FirmwareTrack track, CancellationToken ct)
        {
            // These two arguments are checked only against null, so an empty version or hardware
            // id still goes into the query.
            RequiresNotNull(firmwareVersion);
            RequiresNotNull(hardwareId);
            var request = requestBuilder.BuildGetFirmwareDeployments(firmwareVersion, hardwareId, track);
            return connectAuthorizedHttpClient.SendAsync<FirmwareDeploymentsDto>(request, HttpStatusCode.OK, ct: ct);
        }
    }
}
