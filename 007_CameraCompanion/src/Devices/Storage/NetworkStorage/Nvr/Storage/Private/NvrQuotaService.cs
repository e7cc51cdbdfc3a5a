/*
 * Gives every network share and storage volume on a recorder the same recording quota. The service
 * reads the recorder's capabilities and stops early if it reports disk CGI support. Otherwise it
 * lists shares and volumes, and it fetches the volume limits only when volumes exist.
 * NvrQuotaCalculator turns the total segment count into one quota. The filterer then picks the
 * segments that need a change: first those whose non-zero quota is wrong, then those with no quota
 * yet. Each group is written through the share API or the recording storage API, and the result is
 * true only when every write succeeded.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Recordings.Storage;
using ByteSizeLib;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private
{
    internal class NvrQuotaService : INvrQuotaService
    {
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly INvrSystemService nvrSystemService;
        private readonly INvrStorageVolumeClientWrapper storageVolumeClientWrapper;
        private readonly INvrRecordingStorageClientWrapper nvrRecordingStorageClientWrapper;
        private readonly IStorageSegmentFilterer storageSegmentFilterer;

        public NvrQuotaService(INvrStorageApiService nvrStorageApiService, INvrSystemService nvrSystemService, INvrStorageVolumeClientWrapper storageVolumeClientWrapper,
            INvrRecordingStorageClientWrapper nvrRecordingStorageClientWrapper, IStorageSegmentFilterer storageSegmentFilterer)
        {
            this.nvrStorageApiService = nvrStorageApiService;
            this.nvrSystemService = nvrSystemService;
            this.storageVolumeClientWrapper = storageVolumeClientWrapper;
            this.nvrRecordingStorageClientWrapper = nvrRecordingStorageClientWrapper;
            this.storageSegmentFilterer = storageSegmentFilterer;
        }

        /// <summary>
        /// Returns false when the capacity is too small or any write fails. Returns true when
        /// nothing needs changing.
        /// </summary>
        public async Task<bool> UpdateQuotaAsync(Device nvr, CancellationToken ct)
        {
            Parameter.RequiresNotNull(nvr, nameof(nvr));
            NvrCapabilitiesInfo nvrCapabilities = await nvrSystemService.GetCapabilitiesAsync(nvr, ct);

            // Recorders with disk CGI support are left untouched and count as success.
            if (nvrCapabilities.SupportsDiskCgi)
            {
                return true;
            }
            var networkShares = await nvrStorageApiService.ListSharesAsync(nvr, ct);
            var storageVolumes = await storageVolumeClientWrapper.ListStorageVolumesAsync(nvr, ct);

            // With no volumes, the limit request is skipped and an empty sequence is used instead,
            // which the filterer then never matches.
            var hasStorageVolumes = storageVolumes.Any();
            IEnumerable<StorageLimit> storageLimits = hasStorageVolumes
                ? (await nvrRecordingStorageClientWrapper.GetRecordingStorageLimitsAsync(nvr, ct)).Data
                : Enumerable.Empty<StorageLimit>();

            // Every listed share and volume counts as a segment, including those already at the
            // right quota, so each one gets an equal share of capacity.
            var storageSegmentCount = networkShares.Count + storageVolumes.Count();
            // When the calculator fails, no segment is updated.
            if (!NvrQuotaCalculator.GetQuotaInMB(storageSegmentCount,
                nvrCapabilities.StorageCapacityInMB, out var quotaInMB))
            {
                return false;
            }
            // Existing segments are written before new ones, and the second step still runs when
            // the first reports a failure.
            var resultExistingQuota = await
                SetQuotaOnExistingStorageSegmentsAsync(nvr, networkShares, storageVolumes, storageLimits, quotaInMB, ct);
            var resultNewQuota = await SetQuotaOnNewStorageSegmentsAsync(nvr, networkShares, storageVolumes, storageLimits, quotaInMB, ct);
            return resultExistingQuota & resultNewQuota;
        }

        /// <summary>
        /// Existing segments are those whose current quota is non-zero but differs from quotaInMB.
        /// </summary>
        private async Task<bool> SetQuotaOnExistingStorageSegmentsAsync(Device nvr, IEnumerable<NvrListedNetworkShareInfo> networkShares, 
            IEnumerable<NvrStorageVolumeInfo> storageVolumes, IEnumerable<StorageLimit> storageLimits, int quotaInMB, CancellationToken ct) =>
            await SetQuotaAsync(nvr, storageSegmentFilterer.GetExistingNetworkShares(networkShares, quotaInMB),
                storageSegmentFilterer.GetExistingStorageVolumes(storageVolumes, storageLimits, quotaInMB), quotaInMB, ct).ConfigureAwait(false);

        /// <summary>
        /// New segments are those whose current quota is zero.
        /// </summary>
        private async Task<bool> SetQuotaOnNewStorageSegmentsAsync(Device nvr, IEnumerable<NvrListedNetworkShareInfo> networkShares, 
            IEnumerable<NvrStorageVolumeInfo> storageVolumes, IEnumerable<StorageLimit> storageLimits, int quotaInMB, CancellationToken ct) =>
            await SetQuotaAsync(nvr, storageSegmentFilterer.GetNewNetworkShares(networkShares, quotaInMB),
                storageSegmentFilterer.GetNewStorageVolumes(storageVolumes, storageLimits, quotaInMB), quotaInMB, ct).ConfigureAwait(false);

        private async Task<bool> SetQuotaAsync(Device nvr, IEnumerable<NvrListedNetworkShareInfo> networkShares, 
            IEnumerable<NvrStorageVolumeInfo> storageVolumes, int quotaInMB, CancellationToken ct)
        {
            // Volumes are still attempted when a share update fails, and both results are
            // combined.
            var shareResult = await SetQuotaOnNetworkSharesAsync(nvr, networkShares, quotaInMB, ct);
            var volumeResult = await SetQuotaOnStorageVolumesAsync(nvr, storageVolumes, quotaInMB, ct);
            return shareResult & volumeResult;
        }

        private async Task<bool> SetQuotaOnNetworkSharesAsync(Device nvr, IEnumerable<NvrListedNetworkShareInfo> networkShares, int quotaInMB, CancellationToken ct)
        {
            // An empty selection counts as success and logs nothing.
            if (!networkShares.Any())
            {
                return true;
            }
            var macAddresses = string.Join(", ", networkShares.Select(s => s.MacAddress));
            Log.Info($"Setting quota on network shares {macAddresses} to {quotaInMB} MB on {nvr}.");
            var allSuccessful = true;
            foreach (var networkShare in networkShares)
            {
                // The share is addressed by MacAddress and only the quota is given. A failure
                // marks the result false, but the loop goes on with the remaining shares.
                if (!await nvrStorageApiService.UpdateShareAsync(nvr, new NvrNetworkShareParameters(networkShare.MacAddress, quotaInMB, null, null, null), ct))
                {
                    allSuccessful = false;
                }
            }
            if (!allSuccessful)
            {
                Log.Warn($"Network share quotas could not be set on {nvr}.");
            }
            return allSuccessful;
        }

        private async Task<bool> SetQuotaOnStorageVolumesAsync(Device nvr, IEnumerable<NvrStorageVolumeInfo> storageVolumes, int quotaInMB, CancellationToken ct)
        {
            if (!storageVolumes.Any())
            {
                return true;
            }

            // Volume limits are written in kilobytes, and StorageSegmentFilterer converts them
            // back to whole MB when it compares them.
            var quotaInKB = (long)ByteSize.FromMegaBytes(quotaInMB).KiloBytes;
            var macAddresses = string.Join(", ", storageVolumes.Select(v => v.MacAddress));
            Log.Info($"Setting quota on storage volumes {macAddresses} to {quotaInMB} MB on {nvr}.");
            var allSuccessful = true;
            foreach (var volume in storageVolumes)
            {
                // The volume is addressed by StorageId, the same key the filterer matches against
                // StorageLimit.DiskId.
                if (!await nvrRecordingStorageClientWrapper.SetRecordingStorageLimitAsync(nvr, volume.StorageId, quotaInKB, ct))
                {
                    allSuccessful = false;
                }
            }
            if (!allSuccessful)
            {
                Log.Warn($"Storage volume quotas could not be set on {nvr}.");
            }
            return allSuccessful;
        }
    }
}
