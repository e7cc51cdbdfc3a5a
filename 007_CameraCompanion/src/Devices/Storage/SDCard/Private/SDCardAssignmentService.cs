/*
 * Plans SD card storage for cameras. TryCreateStorageProvider turns a disk list into a storage
 * provider: one provider for a lone card, or slot-indexed storage spread across the assignable
 * cards. AssignSDCards places cameras that are not yet in any configuration into configurations
 * with free capacity.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Storage.Private;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard;

namespace CameraCompanion.Devices.Storage.SDCard.Private
{
    /// <summary>
    /// Assigns SD Cards of a <see cref="Device"/> to <see cref="Camera"/>s based on availability.
    /// </summary>
    internal class SDCardAssignmentService : ISDCardAssignmentService
    {
        /// <inheritdoc />
        public bool TryCreateStorageProvider(IEnumerable<Disk> disks, int numberVideoSources, out IProvideStorageInformation provider)
        {
            // The count covers every SD card, including ones that cannot be assigned. The branch
            // below depends on this total and not on the number of valid cards.
            int numSdCards = disks.Count(d => d.IsSDCard);
            var validSdCards = disks.Where(d => d.IsAssignableSDCard()).ToList();
            // With no assignable card, the out provider is null and the result is false.
            if (!validSdCards.Any())
            {
                provider = null;
                return false;
            }

            if (numSdCards == 1)
            {
                provider = new SimpleStorageProvider(new SdCardStorageInformation(validSdCards.First()));
            }
            else
            {
                //VOY-1772 Each camera needs a slot for both image and video storage
                var slots = 2 * validSdCards.Count;
                var storageConfiguration = new Dictionary<int, SdCardStorageInformation>();
                for (var i = 0; i < slots; i++)
                {
                    storageConfiguration.Add(i, new SdCardStorageInformation(validSdCards[i % validSdCards.Count]));
                }
                provider = new SdCardStorageProvider(storageConfiguration);
            }
            return true;
        }

        /// <inheritdoc />
        public void AssignSDCards(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations,
            IEnumerable<Camera> camerasSameSerial, int maximumCamerasOnCard)
        {
            var assignedCameraList = storageConfigurations.Values.SelectMany(cameraList => cameraList);
            // Cameras already present in any configuration list are excluded. The rest are ordered
            // by VideoSourceIndex, so lower indices are placed first.
            var unAssignedCameras = camerasSameSerial.Except(assignedCameraList).OrderBy(cam => cam.VideoSourceIndex).ToList();

            // The query is deferred and runs again on each loop pass, so every Add is seen: a full
            // list drops out, and the emptiest repairable list comes first. For example, with a
            // maximum of 2, where repairable A has 1 camera and non-repairable B has 0, the first
            // camera goes to A and the second to B.
            var storageConfigurationsWithCameraCountBelowMaximum = storageConfigurations
                .Where(kv => kv.Value.Count < maximumCamerasOnCard)
                .OrderByDescending(kv => kv.Key.CanBeRepairedAutomatically()) //always prefer to assign cameras to configurations that can be repaired
                .ThenBy(kv => kv.Value.Count)
                .Select(kv => kv.Value);

            foreach (var camera in unAssignedCameras)
            {
                // Once every configuration has reached the maximum, the remaining cameras stay
                // unassigned.
                if (!storageConfigurationsWithCameraCountBelowMaximum.Any()) return;
                storageConfigurationsWithCameraCountBelowMaximum.First().Add(camera);
            }
        }
    }
}
