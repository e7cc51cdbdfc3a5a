/*
 * Tracks which disk each camera is assigned to in an in-memory dictionary, so a camera has at most
 * one disk id while one disk can hold several cameras. Associate, Disassociate and Switch change
 * the map and raise AssociationsChanged so listeners can read it again through the query methods.
 * Clear empties the map without raising the event.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Cameras;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    [SingleInstance]
    internal class CameraToDiskAssociationsManager : ICameraToDiskAssociationsManager
    {
        public event EventHandler<EventArgs> AssociationsChanged;

        private readonly IDictionary<CameraId, string> associations;

        public CameraToDiskAssociationsManager()
        {
            this.associations = new Dictionary<CameraId, string>();
        }

        /// <summary>
        /// Requires a non-blank disk id; if the camera already has a disk, that disk is replaced.
        /// </summary>
        public void Associate(CameraId cameraId, string diskId)
        {
            diskId.RequiresNotNullOrWhiteSpace();

            // Overriding old association is intentional. User can press "Connect" button several times in order to change cameras to disks.
            // So always last player/camera-disk association wins
            associations[cameraId] = diskId;
            OnAssociationsChanged();
        }

        public void Disassociate(CameraId cameraId)
        {            
            // Removing a camera that has no disk does nothing, but the event below is still
            // raised.
            associations.Remove(cameraId);           
            OnAssociationsChanged();
        }

        public void Switch(CameraId cameraId1, CameraId cameraId2)
        {
            // Both cameras must already have a disk, or the dictionary indexer throws
            // KeyNotFoundException. Example: A→d1 and B→d2 become A→d2 and B→d1.
            var disk1 = associations[cameraId1];
            var disk2 = associations[cameraId2];

            // Switching Cameras with the same disk should have no effect
            if (disk1 == disk2)
                return;

            associations[cameraId1] = disk2;
            associations[cameraId2] = disk1;

            OnAssociationsChanged();
        }

        public IReadOnlyCollection<CameraId> GetAssociatedCameraIds(string diskId)
        {
            diskId.RequiresNotNullOrWhiteSpace();
            
            return associations.Where(kv => kv.Value == diskId).Select(kv => kv.Key).ToList();
        }

        public string GetAssociatedDisk(CameraId cameraId)
        {
            // Throws KeyNotFoundException for a camera with no disk, so callers check
            // IsCameraAssociated first.
            return associations[cameraId];
        }

        public IReadOnlyCollection<CameraId> GetCamerasAssociatedWithOtherDisk(CameraId cameraId)
        {
            if (!IsCameraAssociated(cameraId))
            {
                return new List<CameraId>();
            }
            // Example: with A→d1, B→d2 and C→d1, asking for A returns only B, because C shares A's
            // disk.
            return associations.Where(kv => kv.Value != associations[cameraId]).Select(kv => kv.Key).ToList();
        }

        public bool IsCameraAssociated(CameraId id)
        {
            return associations.ContainsKey(id);
        }

        public void Clear()
        {
            associations.Clear();
        }

        protected virtual void OnAssociationsChanged()
        {
            AssociationsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
