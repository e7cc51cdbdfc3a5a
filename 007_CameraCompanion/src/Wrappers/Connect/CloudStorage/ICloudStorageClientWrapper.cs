/*
 * Declares per-device cloud storage operations keyed by SerialNumber, all but the status read
 * scoped to a named action rule. Activation and deactivation return bare bools. The status, the
 * recording count and the earliest recording come wrapped in ServiceResponse.
 */
namespace CameraCompanion.Wrappers.Connect.CloudStorage
{
    using CameraCompanion.Common.Service;
    using global::Common;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ICloudStorageClientWrapper
    {
        /// <summary>
        /// Returns the cloud storage status and its triggers, wrapped in a ServiceResponse.
        /// </summary>
        Task<ServiceResponse<(string status, string[] trigger)>> GetStatusAsync(SerialNumber serialNumber, CancellationToken ct);
        Task<bool> ActivateCloudStorageAsync(SerialNumber serialNumber, string actionRuleName, CancellationToken ct);
        Task<bool> DeactivateCloudStorageAsync(SerialNumber serialNumber, string actionRuleName, CancellationToken ct);
        Task<ServiceResponse<int>> GetNumberOfRecordingsAsync(SerialNumber serialNumber, string actionRuleName, CancellationToken ct);
        /// <summary>
        /// The DateTime inside the response is nullable, so the wrapped value itself may be null.
        /// </summary>
        Task<ServiceResponse<DateTime?>> TryGetEarliestRecordingAsync(SerialNumber serialNumber, string actionRuleName, CancellationToken ct);
    }
}
