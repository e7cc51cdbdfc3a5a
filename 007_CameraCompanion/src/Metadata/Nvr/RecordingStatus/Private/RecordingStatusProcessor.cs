/*
 * Turns device metadata events on the recorder-status topic into recording status notifications
 * and publishes them. The rule name is read from the event's source values. A Deleted property
 * operation is published as Deleted without reading any status. Otherwise the status text from the
 * data values is converted to the enum. Events missing a name, or missing a status when not
 * deleted, are logged and dropped.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Metadata.Private;
using Common;

namespace CameraCompanion.Metadata.Nvr.RecordingStatus.Private
{
    internal class RecordingStatusProcessor : IMetaDataEventProcessor
    {
        private const string RecordingEventTopic = "tnsaxis:Storage/RecorderStatus";
        private const string NiceNameKey = "name";
        private const string StatusKey = "status";
        private const string PropertyOperationDeleted = "Deleted";

        private readonly IRecordingStatusPublisher streamStatePublisher;

        public RecordingStatusProcessor(IRecordingStatusPublisher streamStatePublisher)
        {
            this.streamStatePublisher = streamStatePublisher;
        }

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            Parameter.RequiresNotNull(metadataEvent, nameof(metadataEvent));

            var topic = metadataEvent.Topic;
            // The topic is matched as a substring, so longer topics that contain this text are
            // handled too.
            if (!topic.Contains(RecordingEventTopic))
                return;
            
            var serialNumber = metadataEvent.SerialNumber;

            if (!metadataEvent.TryParseSourceValue(NiceNameKey, out var actionRuleName))
            {
                Log.Warn($"Failed to parse action rule name from device: {serialNumber}.");
                return;
            }

            // Deleted is checked before the status, because a deleted event is published without
            // one; the comparison is ordinal and case-sensitive.
            if (metadataEvent.PropertyOperation.Equals(PropertyOperationDeleted, StringComparison.Ordinal))
            {
                Log.Debug($"RecorderStatus for {serialNumber}: {actionRuleName} is deleted.");
                streamStatePublisher.Publish(new RecordingStatusNotification(serialNumber, actionRuleName, StorageRecordingStatus.Deleted));
                return;
            }

            // Only events that are not deleted reach this point, and each of them must carry a
            // status value.
            if (!metadataEvent.TryParseDataValue(StatusKey, out var status))
            {
                Log.Warn($"Failed to parse status from device: {serialNumber}.");
                return;
            }

            Log.Debug($"RecorderStatus for {serialNumber}: {actionRuleName}:{status}.");
            // Enum.TryParse here is case-sensitive. Any unrecognised text, or a numeric string
            // that is not a defined value, becomes Unparsable; Unparsable is still published rather than
            // dropped.
            var storageRecordingStatus = Enum.TryParse(status, out StorageRecordingStatus result) ? result : StorageRecordingStatus.Unparsable;
            if(storageRecordingStatus == StorageRecordingStatus.Unparsable) Log.Warn($"Unable to parse storage status '{status}' sent from {serialNumber}.");
            
            streamStatePublisher.Publish(new RecordingStatusNotification(serialNumber, actionRuleName, storageRecordingStatus));
        }
    }
}
