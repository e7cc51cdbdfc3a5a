/*
 * Resolves stream storage while offline from cached record action rules, not from NVR queries: the
 * first NVR in nvrService.Devices that has a rule for the camera becomes the storage, with fixed
 * values for the other fields.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Recordings.ActionRules;
using Common.DependencyInjection;
using System.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    [Offline]
    internal class OfflineStreamStorageResolver : IStreamStorageResolver
    {
        private readonly INvrService nvrService;
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;

        public OfflineStreamStorageResolver(INvrService nvrService, IRecordActionRuleCacheService recordActionRuleCacheService)
        {
            this.nvrService = nvrService;
            this.recordActionRuleCacheService = recordActionRuleCacheService;
        }

        public async Task<IStorage> TryGetAsync(Camera camera)
        {
            // Checked first because the log message and the rule lookup both use the camera.
            camera.RequiresNotNull();

            Log.Debug("Resolving stream storage in offline mode for {0}", camera);

            foreach (var nvrDevice in nvrService.Devices)
            {
                var actionRules = await recordActionRuleCacheService.GetActionRulesAsync(camera);

                // An NVR counts as having recording rights when any rule for this camera carries
                // the NVR's serial number.
                bool hasRecordingRight = actionRules.Where(d => d.SerialNumber == nvrDevice.SerialNumber).Any();

                if (hasRecordingRight)
                {
                    // Offline there is no size data: empty storage id, zero free and total size,
                    // 30 days retention, marked available.
                    return new StreamStorage(nvrDevice.SerialNumber, string.Empty, 0L, 0L, 30, true);
                }
            }

            // Reached when there are no NVRs or none of them has a matching rule.
            return null;
        }
    }
}
