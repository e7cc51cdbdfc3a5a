/*
 * Builds a storage provider from disks and a video source count, reporting success Try-style. It
 * also assigns SD cards to cameras sharing one serial under a per-card camera limit.
 */
using System.Collections.Generic;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using Common.Logging;

namespace CameraCompanion.Devices.Storage.SDCard
{
    public interface ISDCardAssignmentService
    {
        bool TryCreateStorageProvider(IEnumerable<Disk> disks, int numberVideoSources, out IProvideStorageInformation provider);
        void AssignSDCards(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations, IEnumerable<Camera> camerasSameSerial, int maximumCamerasOnCard);
    }
}
