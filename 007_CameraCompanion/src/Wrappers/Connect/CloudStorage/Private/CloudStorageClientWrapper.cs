/*
 * Lets callers that know a camera's serial number use a cloud storage client that works on device
 * ids. Each method checks its arguments and looks up the device id in the device id store. If
 * there is none, it logs a warning and fails without calling the client. Otherwise it calls the
 * client and turns the client's error check into a failed ServiceResponse or false. The class
 * keeps no state beyond its two injected dependencies.
 */
namespace CameraCompanion.Wrappers.Connect.CloudStorage.Private;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using global::NorraRia.CloudStorage;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using NorraRia.Devices;
using Common.Service;
using Common = global::Common;
using CameraCompanion.Wrappers.Connect.Private;

internal class CloudStorageClientWrapper : ICloudStorageClientWrapper
{
    private readonly ICloudStorageClient cloudStorageClient;
    private readonly IDeviceIdStore deviceIdStore;

    public CloudStorageClientWrapper(ICloudStorageClient cloudStorageClient, IDeviceIdStore deviceIdStore)
    {
        this.cloudStorageClient = cloudStorageClient;
        this.deviceIdStore = deviceIdStore;
    }

    /// <summary>
    /// The result pairs the storage status string with the trigger of each bucket, in bucket order.
    /// </summary>
    public async Task<ServiceResponse<(string status, string[] trigger)>> GetStatusAsync(Common.SerialNumber serialNumber, CancellationToken ct)
    {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
        if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
        {
            Log.Warn($"Device id does not exists for {serialNumber}.");
            return ServiceResponse<(string, string[])>.FailedResponse;
        }

        var statusResponse = await cloudStorageClient.GetStatusAsync(deviceId, ct);
        if (statusResponse.IsError(nameof(GetStatusAsync)))
        {
            return ServiceResponse<(string, string[])>.FailedResponse;
        }

        // When the client returns no bucket list, the result holds an empty array rather than
        // null. For example, buckets with triggers "a" and "b" give ["a", "b"].
        var triggers = statusResponse.Data.Buckets?.Select(b => b.Trigger) ?? Enumerable.Empty<string>();
        return new ServiceResponse<(string, string[])>((statusResponse.Data.Status, triggers.ToArray()));
    }

    /// <summary>
    /// Returns true only when a device id exists and the client reports no error. Every other
    /// outcome, including a missing mapping, gives false, so callers cannot tell one failure from
    /// another.
    /// </summary>
    public async Task<bool> ActivateCloudStorageAsync(Common.SerialNumber serialNumber, string actionRuleName, CancellationToken ct)
    {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
        Parameter.RequiresNotNullOrWhiteSpace(actionRuleName);
        if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
        {
            Log.Warn($"Device id does not exists for {serialNumber}.");
            return false;
        }

        var statusResponse = await cloudStorageClient.ActivateCloudStorageAsync(deviceId, actionRuleName, ct);
        return !statusResponse.IsError(nameof(ActivateCloudStorageAsync));
    }

    public async Task<bool> DeactivateCloudStorageAsync(Common.SerialNumber serialNumber, string actionRuleName, CancellationToken ct)
    {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
        if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
        {
            Log.Warn($"Device id does not exists for {serialNumber}.");
            return false;
        }

        var statusResponse = await cloudStorageClient.DeactivateCloudStorageAsync(deviceId, actionRuleName, ct);
        return !statusResponse.IsError(nameof(DeactivateCloudStorageAsync));
    }

    /// <summary>
    /// Passes back the count from the client unchanged. A missing device id and a client error both
    /// give FailedResponse, not zero.
    /// </summary>
    public async Task<ServiceResponse<int>> GetNumberOfRecordingsAsync(Common.SerialNumber serialNumber, string actionRuleName, CancellationToken ct)
    {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
        Parameter.RequiresNotNullOrWhiteSpace(actionRuleName);
        if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
        {
            Log.Warn($"Device id does not exists for {serialNumber}.");
            return ServiceResponse<int>.FailedResponse;
        }

        var response = await cloudStorageClient.GetRecordingsCountAsync(deviceId, actionRuleName, ct);

        if (response.IsError(nameof(GetNumberOfRecordingsAsync)))
        {
            return ServiceResponse<int>.FailedResponse;
        }

        return new ServiceResponse<int>(response.Data.Count);
    }

    /// <summary>
    /// Has three outcomes: FailedResponse on lookup or client failure, a successful null when there
    /// is no recording, or the local start time.
    /// </summary>
    public async Task<ServiceResponse<DateTime?>> TryGetEarliestRecordingAsync(Common.SerialNumber serialNumber, string actionRuleName, CancellationToken ct)
    {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(actionRuleName);
            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Device id does not exists for {serialNumber}.");
                return ServiceResponse<DateTime?>.FailedResponse;
            }

            var response = await cloudStorageClient.GetEarliestRecordingAsync(deviceId, actionRuleName, ct);

            if (response.IsError(nameof(TryGetEarliestRecordingAsync)))
            {
                return ServiceResponse<DateTime?>.FailedResponse;
            }

            // A start time of 0 counts as "no recording yet". The method returns success with a
            // null value, which is different from a failure.
            if (response.Data.StartTime == 0)
            {
                return new ServiceResponse<DateTime?>(null);
            }

            // The start time is taken as seconds since the Unix epoch and converted to this
            // machine's local time zone. For example, 3600 means one hour after the epoch, shown
            // in local time.
            var dateTime = DateTimeOffset.FromUnixTimeSeconds(response.Data.StartTime).LocalDateTime;
            return new ServiceResponse<DateTime?>(dateTime);
    }
}
