/*
 * Cloud storage operations for a device, keyed by device id and, except for the status query, by
 * an action rule name: activating and deactivating storage, and reading the recordings count and
 * the earliest recording for that rule.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.CloudStorage
{
    public interface ICloudStorageClient
    {
        /// <summary>
        /// Status is queried per device only, with no action rule.
        /// </summary>
        Task<Response<CloudStorageStatusDto>> GetStatusAsync(string deviceId, CancellationToken ct);

        Task<Response> ActivateCloudStorageAsync(string deviceId, string actionRuleName, CancellationToken ct);

        Task<Response> DeactivateCloudStorageAsync(string deviceId, string actionRuleName, CancellationToken ct);

        Task<Response<CloudStorageRecordingsCountDto>> GetRecordingsCountAsync(string deviceId, string actionRuleName, 
                                                                               CancellationToken ct);

        Task<Response<CloudStorageEarliestRecordingDto>> GetEarliestRecordingAsync(string deviceId, 
                                                                                   string actionRuleName, CancellationToken ct);
    }
}
