/*
 * Converts metadata events whose topic contains the storage disruption topic into storage state
 * notifications that carry the camera serial number and the disk id. The disruption data value is
 * read first and the disk id source value second. If either lookup fails, the event is logged as a
 * warning and dropped, so the receiver only sees events that have both values.
 */
using CameraCompanion.Devices.Storage;
using CameraCompanion.Metadata.Private;

using Telvonex.Core.Logging;

using System;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.StorageDisruptionEvent.Private
{
    internal class StorageDisruptionEventProcessor(IStorageDisruptionReciever storageDisruptionReciever) : IMetaDataEventProcessor
    {
        private const string StorageDisruptionEventTopic = "tnsaxis:Storage/Disruption";
        private const string DiskIdKey = "disk_id";
        private const string DisruptionKey = "disruption";
        private const string Active = "1";

        private readonly IStorageDisruptionReciever storageDisruptionReciever = storageDisruptionReciever;

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            RequiresNotNull(metadataEvent);
            // This uses Contains, not equality, so longer topics that include the disruption topic
            // also match; everything else falls through and is ignored.
            if (metadataEvent.Topic.Contains(StorageDisruptionEventTopic))
            {
                // Because this is checked first, an event missing both values produces only the
                // disruption warning.
                if (!metadataEvent.TryParseDataValue(DisruptionKey, out var disruptionState))
                {
                    Log.Warn($"Failed to parse disk disruption value from device: {metadataEvent.SerialNumber}");
                    return;
                }

                if (!metadataEvent.TryParseSourceValue(DiskIdKey, out var diskId))
                {
                    Log.Warn($"Failed to parse disk id from device: {metadataEvent.SerialNumber}");
                    return;
                }

                // Only the exact value "1" means the storage is offline; every other parsed value
                // maps to Ok.
                storageDisruptionReciever.NotifyStorageDisruptionStateChanged(metadataEvent.SerialNumber,
                    disruptionState.Equals(Active, StringComparison.Ordinal) ? StorageState.Disruption : StorageState.Ok,
                    diskId);
            }
        }
    }
}
