/*
 * Forwards device operations to a remote service over HTTP. Each public method checks its required
 * arguments and packs any body fields into a transfer object. It then asks the injected request
 * builder for a request and passes it to the authorized HTTP client with a status code: OK for
 * reads, Accepted for adds, updates and removals. Calls that return data name the type the
 * response is read as; the rest use the untyped overload. The class holds only its two injected
 * collaborators, so the methods share no state and can be called in any order.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using NorraRia.Common;
using NorraRia.Common.Net;

using static Telvonex.Core.Contracts.Parameter;

namespace NorraRia.Devices.Private
{
    /// <summary>
    /// No method here is declared async, so a failed argument check throws to the caller at once
    /// instead of faulting a task. Each method returns the client's task unchanged.
    /// </summary>
    internal class DevicesClient : IDevicesClient
    {
        /// <summary>
        /// Carries out every request built in this class; the methods add no handling of their own
        /// around it.
        /// </summary>
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        /// <summary>
        /// Turns ids and transfer objects into requests, so this class never builds paths or bodies
        /// itself.
        /// </summary>
        private readonly IDeviceRequestBuilder requestBuilder;

        public DevicesClient(
            IConnectAuthorizedHttpClient connectAuthorizedHttpClient,
            IDeviceRequestBuilder requestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.requestBuilder = requestBuilder;
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.AddDeviceAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<DeviceDto>> AddDeviceAsync(
            string serialNumber,
            string name,
            string address,
            NetworkCredential credentials,
            string agentId,
            CancellationToken ct)
        {
            // Address is the only string argument left unchecked, so a null or blank address goes
            // into the transfer object as given.
            RequiresNotNullOrWhiteSpace(serialNumber);
            RequiresNotNullOrWhiteSpace(name);
            // Credentials must be non-null before UserName and Password are read from it below;
            // the user name and password themselves are not checked.
            RequiresNotNull(credentials);
            RequiresNotNullOrWhiteSpace(agentId);

            // The agent id is wrapped in a ReferenceDto, while the other fields are copied as
            // plain strings.
            var deviceToAdd = new DeviceToAddDto(
                serialNumber: serialNumber,
                name: name,
                address: address,
                username: credentials.UserName,
                password: credentials.Password,
                agentId: new ReferenceDto(agentId));

            var request = requestBuilder.BuildAddDeviceRequest(deviceToAdd);
            // A successful add yields the device read from the response body, typed as DeviceDto.
            return connectAuthorizedHttpClient.SendAsync<DeviceDto>(request, HttpStatusCode.Accepted, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.GetDeviceAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<DeviceDto>> GetDeviceAsync(string deviceId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(deviceId);
            var request = requestBuilder.BuildGetDeviceRequest(deviceId);
            return connectAuthorizedHttpClient.SendAsync<DeviceDto>(request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.UpdateDeviceAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> UpdateDeviceAsync(
            string deviceId,
            string folderId,
            CancellationToken ct,
            string name = null,
            string videoSourceProvider = null,
            string recordedVideoProvider = null,
            int? videoSourceCount = null,
            string certificateThumbprint = null,
            TiltOrientation? tiltOrientation = null)
        {
            // Only the device and folder ids are required. Every optional argument defaults to
            // null and is copied into the transfer object unchanged, so a call may supply any
            // subset of them.
            RequiresNotNullOrWhiteSpace(deviceId);
            RequiresNotNullOrWhiteSpace(folderId);
            var deviceToUpdate = new DeviceToUpdateDto(
                folderId: new ReferenceDto(folderId),
                deviceName: name,
                videoSourceProvider: videoSourceProvider,
                recordedVideoProvider: recordedVideoProvider,
                videoSourceCount: videoSourceCount,
                certificateThumbprint: certificateThumbprint,
                tiltOrientation: tiltOrientation);
            var request = requestBuilder.BuildUpdateDeviceRequest(deviceId, deviceToUpdate);
            // The untyped overload is used, so no body type is named for the response.
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.RemoveDeviceAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> RemoveDeviceAsync(string deviceId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(deviceId);
            var request = requestBuilder.BuildRemoveDeviceRequest(deviceId);
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.GetDevicesFromFolderAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<IReadOnlyList<DeviceDto>>> GetDevicesFromFolderAsync(string folderId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(folderId);
            var request = requestBuilder.BuildGetDevicesFromFolderRequest(folderId);
            // The folder's devices come back as a read-only list of DeviceDto.
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<DeviceDto>>(request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.GetDeviceEventTopicsAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<IReadOnlyList<DeviceTopicsResponseDto>>> GetDeviceEventTopicsAsync(
            string deviceId,
            CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(deviceId);
            var request = requestBuilder.BuildGetDeviceEventTopicsRequest(deviceId);
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<DeviceTopicsResponseDto>>(
                request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.AddDeviceEventTopicAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> AddDeviceEventTopicAsync(string deviceId, string eventTopic, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(deviceId);
            RequiresNotNullOrWhiteSpace(eventTopic);
            // Adding takes the topic text and sends it inside a body object, while removal below
            // names the topic by id in the request instead.
            var topicToAdd = new DeviceTopicToAddRequestDto(topic: eventTopic);
            var request = requestBuilder.BuildAddTopicRequest(deviceId, topicToAdd);
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IDevicesClient.RemoveDeviceEventTopicAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> RemoveDeviceEventTopicAsync(string deviceId, string topicId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(deviceId);
            RequiresNotNullOrWhiteSpace(topicId);
            var request = requestBuilder.BuildRemoveTopicRequest(deviceId, topicId);
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct: ct);
        }
    }
}
