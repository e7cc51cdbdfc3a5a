using CameraCompanion.Devices.Storage;
using Common;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.StorageDisruptionEvent
{
    /// <summary>
    /// Represents a storage disruption event for notification purposes.
    /// </summary>
    public class StorageDisruptionNotification
    {
        /// <param name="serialNumber">The camera serial number where the disruption took place.</param>
        /// <param name="storageState">The state of the storage device. Used to indicate if a disruption transpired or healed.</param>
        /// <param name="diskId">The name of the disk used in the metadata event.</param>
        public StorageDisruptionNotification(SerialNumber serialNumber, StorageState storageState, string diskId)
        {
            // The serial number is cast to string so the blank check covers its text; diskId is
            // not checked here.
            RequiresNotNullOrWhiteSpace((string)serialNumber);
            StorageState = storageState;
            DiskId = diskId;
            SerialNumber = serialNumber;
        }

        /// <summary>
        /// The serial number of the camera.
        /// </summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>
        /// The disruption state of the camera.
        /// </summary>
        public StorageState StorageState { get; }

        /// <summary>
        /// The name of the disk used in the metadata event.
        /// </summary>
        public string DiskId { get; }
    }
}
