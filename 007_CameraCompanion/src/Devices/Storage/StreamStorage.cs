/*
 * Describes storage on a recorder stream, tagged with a fixed StreamStorage status and keeping the
 * recorder serial number.
 */
namespace CameraCompanion.Devices.Storage
{
    using Telvonex.Core.Contracts;
    using CameraCompanion.Configuration.ConfigurationTasks;
    using global::Common;

    internal class StreamStorage : StorageBase
    {
        /// <summary>
        /// Sizes are in kilobytes. storageId goes both to the base constructor and to StorageId,
        /// and it must not be null.
        /// </summary>
        public StreamStorage(SerialNumber nvrSerial, string storageId, long freeSizeInKb, long totalSizeInKb, int maxAge, bool isConnected)
            : base(freeSizeInKb, totalSizeInKb, maxAge, storageId, isConnected, StorageStatus.StreamStorage)
        {
            Parameter.RequiresNotNull(storageId);

            this.NvrSerial = nvrSerial;
            this.StorageId = storageId;
        }

        public SerialNumber NvrSerial { get; }

        public string StorageId { get; }

        /// <summary>
        /// Shows only the storage id, not the recorder serial number.
        /// </summary>
        public override string ToString() => $"StreamStorage: {this.StorageId}";
    }
}
