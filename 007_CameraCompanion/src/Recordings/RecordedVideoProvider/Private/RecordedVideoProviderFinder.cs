/*
 * Finds the recorder that holds a device's recordings by searching each camera's record action
 * rules for one whose serial number belongs to a known NVR. The first camera, in the order the
 * camera service returns them, whose rules name an NVR decides the answer. Null means no match was
 * found.
 */
namespace CameraCompanion.Recordings.RecordedVideoProvider.Private
{
    using System.Linq;
    using System.Threading.Tasks;

    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.Nvr;
    using CameraCompanion.Recordings.ActionRules;

    using global::Common;

    internal class RecordedVideoProviderFinder : IRecordedVideoProviderFinder
    {
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
        private readonly INvrService nvrService;
        private readonly ICameraService cameraService;
        
        public RecordedVideoProviderFinder(
            IRecordActionRuleCacheService recordActionRuleCacheService,
            INvrService nvrService,
            ICameraService cameraService)
        {
            this.recordActionRuleCacheService = recordActionRuleCacheService;
            this.nvrService = nvrService;
            this.cameraService = cameraService;
        }

        public async Task<string> TryFindAsync(SerialNumber serialNumber)
        {
            foreach (var camera in this.cameraService.GetCamerasForDevice(serialNumber))
            {
                // Rules are fetched once per camera before the NVRs are scanned, so a device with
                // several cameras makes several cache lookups.
                var actionRules = await this.recordActionRuleCacheService.GetActionRulesAsync(camera).ConfigureAwait(false);

                foreach (var nvrDevice in this.nvrService.Devices)
                {
                    // Compares each rule's SerialNumber with this NVR's serial number; the first
                    // NVR in the service's order that matches wins.
                    if (actionRules.Any(d => d.SerialNumber == nvrDevice.SerialNumber))
                    {
                        return (string)nvrDevice.SerialNumber;
                    }
                }
            }

            // Also reached when the device has no cameras at all.
            return null;
        }
    }
}
