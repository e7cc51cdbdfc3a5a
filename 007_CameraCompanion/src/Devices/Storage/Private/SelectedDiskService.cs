/*
 * Finds which disk a camera currently records to. It reads the storage id out of the camera's
 * cached record action rules and matches it against the disks cached for the camera's serial
 * number. It returns null when the camera has no rule entry, or when no listed disk has that id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Disks;

using CameraCompanion.Cameras;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Recordings.ActionRules;

namespace CameraCompanion.Devices.Storage.Private
{
    internal class SelectedDiskService : ISelectedDiskService
    {
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
        private readonly IDiskCache diskCache;
        private readonly IActionRuleParser recordActionRuleParser;

        public SelectedDiskService(IRecordActionRuleCacheService recordActionRuleCacheService, IDiskCache diskCache, IActionRuleParser recordActionRuleParser)
        {
            this.recordActionRuleCacheService = recordActionRuleCacheService;
            this.diskCache = diskCache;
            this.recordActionRuleParser = recordActionRuleParser;
        }

        public async Task<Disk> TryGetSelectedDiskAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            var diskCapabilitiesInfo = await diskCache.GetDiskInfoAsync(camera.SerialNumber);
            // A failed disk retrieval is only logged. The lookup goes on with whatever Disks
            // holds, and that alone decides whether a matching disk is found.
            if (!diskCapabilitiesInfo.SuccessfullyRetrievedDisks)
            {
                Log.Warn($"Not possible to get selected disk. No disks could be retrieved for {camera}.");
            }

            var availableDisks = diskCapabilitiesInfo.Disks;

            // SingleOrDefault yields null when the cache has no entry for this serial number, and
            // throws if it has more than one.
            var recordActionRuleInfo =
                (await recordActionRuleCacheService.GetActionRulesAsync(camera)).SingleOrDefault(d =>
                    d.SerialNumber == camera.SerialNumber);

            if (recordActionRuleInfo != null)
            {
                var selectedDiskId = recordActionRuleParser.ParseActionRuleStorageId(recordActionRuleInfo.ActionRules);
                return availableDisks.FirstOrDefault(d => d.Id == selectedDiskId);
            }

            return null;
        }
    }
}
