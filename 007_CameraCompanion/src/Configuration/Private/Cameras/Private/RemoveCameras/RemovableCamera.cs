/*
 * Immutable holder for the camera picked for removal, with its display name, share path and
 * capability flags, all fixed at construction.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class RemovableCamera
    {
        public RemovableCamera(
            Camera camera,
            string name,
            string networkSharePath,
            bool canRemoveRecordings,
            bool hasStreamStorage)
        {
            Camera = camera;
            Name = name;
            NetworkSharePath = networkSharePath;
            CanRemoveRecordings = canRemoveRecordings;
            HasStreamStorage = hasStreamStorage;
        }

        public Camera Camera { get; }

        public string Name { get; }

        public string NetworkSharePath { get; }

        /// <summary>
        /// The dialog view model exposes this as IsRemoveRecordingsOptionAvailable.
        /// </summary>
        public bool CanRemoveRecordings { get; }

        public bool HasStreamStorage { get; }
    }
}
