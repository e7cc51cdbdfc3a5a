/*
 * Wraps the NorraRia devices client so that callers name devices by serial number, and turns its
 * responses into this app's device and event-topic types. A shared id store maps serial numbers to
 * service device ids. Listing a folder and adding a device fill the store, removing a device
 * empties its entry, and every other per-device call needs the entry to exist first. Mutating
 * calls send a request, read the correlation id from the response, then wait on the job awaiter
 * for at most 200 seconds, and they succeed only on a Completed status. Failures come back as
 * null, false or FailedResponse, not as exceptions.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using NorraRia.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Service;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.NorraRia.Standalone;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Connect.Private;
using Common;
using Common.Telemetry;
using CameraCompanion.Wrappers.Connect.Private;

namespace CameraCompanion.Wrappers.Connect.Devices.Private
{
    [SingleInstance]
    internal class DevicesClientWrapper : IDevicesClientWrapper
    {
        private readonly global::NorraRia.Devices.IDevicesClient deviceClient;
        private readonly IDeviceIdStore deviceIdStore;
        private readonly IJobAwaiter jobAwaiter;
        private readonly IStandaloneDeviceService standaloneDeviceService;
        /// <summary>
        /// Every job wait in this class uses this limit. A job that has not reported completion
        /// within 200 seconds makes the calling method return its failure value.
        /// </summary>
        private readonly TimeSpan waitForDeviceTimeout = TimeSpan.FromSeconds(200);

        public DevicesClientWrapper(global::NorraRia.Devices.IDevicesClient deviceClient,
            IDeviceIdStore deviceIdStore,
            IJobAwaiter jobAwaiter,
            IStandaloneDeviceService standaloneDeviceService)
        {
            this.deviceClient = deviceClient;
            this.deviceIdStore = deviceIdStore;
            this.jobAwaiter = jobAwaiter;
            this.standaloneDeviceService = standaloneDeviceService;
        }

        /// <summary>
        /// When the service is used, this returns every device in the folder and records each
        /// serial-to-id pair. A service error yields null instead of an empty list, so callers can
        /// tell a failed fetch from an empty folder.
        /// </summary>
        public async Task<IImmutableList<NorraRiaDeviceInfo>?> TryGetDevicesAsync(string folderId,
            CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);

            // In standalone mode the folder id is only validated. The devices come from the
            // standalone service, and the id store is not touched.
            if (standaloneDeviceService.RunsInStandaloneMode)
            {
                return standaloneDeviceService
                    .GetStandaloneDevices()
                    .ToImmutableArray();
            }

            var response = await deviceClient.GetDevicesFromFolderAsync(folderId, ct);
            if (response.IsError())
                return null!;

            // Filling the store here is what lets GetDeviceAsync, RemoveDeviceAsync,
            // UpdateDeviceAsync and the topic methods resolve a serial number later. A device
            // never seen by a list or add call makes those methods fail with a warning.
            foreach (var device in response.Data)
                deviceIdStore.Add(device.SerialNumber, device.Id);

            return Convert(response.Data);
        }

        /// <summary>
        /// Makes no service call when the serial number has no stored id. It returns FailedResponse
        /// both for that case and for a service error.
        /// </summary>
        public async Task<ServiceResponse<NorraRiaDeviceInfo>> GetDeviceAsync(SerialNumber serialNumber,
            CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;
            }

            var response = await deviceClient.GetDeviceAsync(deviceId, ct);
            if (response.IsError())
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;

            return new(Convert(response.Data));
        }
        
        /// <summary>
        /// Success needs three things in order: a non-error response, a correlation id on that
        /// response, and completion of the matching job.
        /// </summary>
        public async Task<ServiceResponse<NorraRiaDeviceInfo>> AddDeviceAsync(SerialNumber serialNumber,
            string name, string address, NetworkCredential credentials,
            string communicationAgentId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNullOrWhiteSpace(communicationAgentId);

            var response = await deviceClient.AddDeviceAsync(
                serialNumber,
                name,
                address,
                credentials,
                communicationAgentId,
                ct);
            
            if (response.IsError())
            {
                Log.Error($"Failed response with parameters: " +
                          $"{serialNumber}, {name}, {address}, {credentials} and {communicationAgentId}");
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;
            }

            // The service finishes the add as a background job. The correlation id on the response
            // is the key the job awaiter uses to match its completion.
            if (!response.TryGetCorrelationId(out var correlationID))
            {
                Log.Error($"Failed to get correlation id for add device request for {serialNumber}.");
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;
            }

            // Any status other than Completed ends in failure, including the case where the wait
            // runs out at 200 seconds, and the device id is then not stored.
            var result = await jobAwaiter.WaitAsync(correlationID, waitForDeviceTimeout);
            if (result != JobCompletionStatus.Completed)
            {
                Log.Error($"Timeout when waiting for completion event with correlation id " +
                    $"{correlationID}, device {serialNumber}.");
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;
            }

            // The stored id comes from the initial response data, but it is recorded only once the
            // job has completed. A failed add therefore leaves no entry for the serial number.
            deviceIdStore.Add(serialNumber, response.Data.Id);
            return new(Convert(response.Data));
        }

        /// <summary>
        /// Returns true only after the removal job completes.
        /// </summary>
        public async Task<bool> RemoveDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return false;
            }

            var response = await deviceClient.RemoveDeviceAsync(deviceId, ct);
            if (response.IsError())
                return false;

            if (!response.TryGetCorrelationId(out var correlationID))
            {
                Log.Error($"Failed to get correlation id for removed device request for {serialNumber}.");
                return false;
            }

            var result = await jobAwaiter.WaitAsync(correlationID, waitForDeviceTimeout);
            if (result != JobCompletionStatus.Completed)
                return false;

            // The entry is dropped last. A refused, unconfirmed or timed-out removal leaves the
            // serial number resolvable, so the call can be retried.
            deviceIdStore.Remove(serialNumber);
            return true;
        }

        /// <summary>
        /// Optional arguments left null are passed through as null. The id store is not changed,
        /// and the result is true only when the update job reports Completed.
        /// </summary>
        public async Task<bool> UpdateDeviceAsync(SerialNumber serialNumber,
            string folderId, CancellationToken ct,
            string? name = null,
            string? videoSourceProvider = null, string? recordedVideoProvider = null,
            int? videoSourceCount = null, string? certificateThumbprint = null, 
            TiltOrientation? tiltOrientation = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return false;
            }

            // The tilt orientation is converted by an enum cast, which maps by numeric value. The
            // two TiltOrientation enums must therefore keep matching underlying values, or the
            // device gets a different orientation.
            var response = await deviceClient.UpdateDeviceAsync(deviceId, folderId, ct, name,
                videoSourceProvider, recordedVideoProvider, videoSourceCount, certificateThumbprint, 
                tiltOrientation is null ? null : (global::NorraRia.Common.TiltOrientation)tiltOrientation);
            if (response.IsError())
                return false;

            if (!response.TryGetCorrelationId(out var correlationID))
            {
                Log.Error($"Failed to get correlation id for update device request for {serialNumber}.");
                return false;
            }

            var result = await jobAwaiter.WaitAsync(correlationID, waitForDeviceTimeout);

            return JobCompletionStatus.Completed == result;
        }

        /// <summary>
        /// Returns null both for an unknown serial number and for a service error. Otherwise it
        /// returns one id/topic pair per topic the service reports.
        /// </summary>
        public async Task<IImmutableList<DeviceEventTopicInfo>?> GetDeviceEventTopicsAsync(SerialNumber serialNumber,
            CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return null;
            }

            var response = await deviceClient.GetDeviceEventTopicsAsync(deviceId, ct);
            if (response.IsError())
                return null;

            return ConvertEventDtoToDeviceEventInfo(response.Data);
        }

        /// <summary>
        /// The outcome rests on whether the response carries a correlation id and on the job
        /// status. With no correlation id, it logs and returns false.
        /// </summary>
        public async Task<bool> AddDeviceEventTopicAsync(SerialNumber serialNumber, string eventTopic, 
            CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(eventTopic);

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return false;
            }

            var response = await deviceClient.AddDeviceEventTopicAsync(deviceId, eventTopic, ct);

            // Waiting on the job means true is returned only once the service confirms the topic
            // was added, not merely when the request is accepted.
            if (response.TryGetCorrelationId(out var correlationID))
            {
                var result = await jobAwaiter.WaitAsync(correlationID, waitForDeviceTimeout);
                return result == JobCompletionStatus.Completed;
            }

            Log.Error($"Failed to get correlation id for add device event topic request for {serialNumber}.");
            return false;
        }

        /// <summary>
        /// Follows the same pattern as AddDeviceEventTopicAsync: resolve the id, send the request,
        /// and wait on the correlation id for a Completed status.
        /// </summary>
        public async Task<bool> RemoveDeviceEventTopicAsync(SerialNumber serialNumber, string topicId,
            CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(topicId);

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return false;
            }

            var response = await deviceClient.RemoveDeviceEventTopicAsync(deviceId, topicId, ct);

            if (response.TryGetCorrelationId(out var correlationID))
            {
                var result = await jobAwaiter.WaitAsync(correlationID, waitForDeviceTimeout);
                return result == JobCompletionStatus.Completed;
            }

            Log.Error($"Failed to get correlation id for remove device event topic request for {serialNumber}.");
            return false;
        }

        /// <summary>
        /// ToImmutableArray runs the conversion eagerly. Each device's warnings and telemetry are
        /// therefore raised once, during this call, and not each time the result is enumerated.
        /// </summary>
        private static IImmutableList<NorraRiaDeviceInfo> Convert(IEnumerable<DeviceDto> devices)
        {
            return devices
                .Select(Convert)
                .ToImmutableArray();
        }

        /// <summary>
        /// Flattens the agent and folder references to their ids, casts the tilt orientation by
        /// numeric value, and parses the device type and maintenance fields into this app's types.
        /// </summary>
        private static NorraRiaDeviceInfo Convert(DeviceDto device)
        {
            var deviceName = device.Name;
            // A blank name falls back to the serial number. For example, Name "  " with serial
            // number "ABC" gives deviceName "ABC", and the event is logged and sent as a follow-up
            // telemetry event.
            if (string.IsNullOrWhiteSpace(deviceName))
            {
                deviceName = device.SerialNumber;
                var logMsg = $"Device name has no content! IsNull({deviceName == null}) " +
                             $"IsEmpty({deviceName?.Length == 0})";
                Log.Warn(logMsg);
                Track.FollowUpEvent(logMsg);
            }

            // A null TiltOrientation stays null, and only a present value is cast.
            return new(device.Id, device.SerialNumber, device.AgentId.Id, deviceName, device.Address,
                device.Model, device.FirmwareVersion, device.FolderId.Id, device.VideoSourceProvider,
                device.RecordedVideoProvider, device.VideoSourceCount, device.CertificateThumbprint,
                device.TiltOrientation is not null ? (TiltOrientation)device.TiltOrientation : null,
                device.NetworkStatus, ProductTypeParser.Parse(device.DeviceType), MaintenanceStatusParser.Parse(device.Maintenance));
        }

        /// <summary>
        /// Keeps the service's order, producing one DeviceEventTopicInfo per DTO from its topic id
        /// and topic text.
        /// </summary>
        private static IImmutableList<DeviceEventTopicInfo> ConvertEventDtoToDeviceEventInfo(
            IEnumerable<DeviceTopicsResponseDto> dtos)
        {
            return dtos.Select(d => new DeviceEventTopicInfo(d.TopicId, d.Topic))
                .ToImmutableArray();
        }
    }
}
