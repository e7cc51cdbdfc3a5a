/*
 * Turns incoming metadata events on the storage recording topic into recording state notifications
 * for the receiver. Events on any other topic are ignored, and a missing or unparsable recording
 * value is logged as a warning and dropped.
 */
using CameraCompanion.Metadata.Private;

using System;

using static Telvonex.Core.Contracts.Parameter;
using Telvonex.Core.Logging;

namespace CameraCompanion.Metadata.RecordingEvent.Private
{
    internal class RecordingEventProcessor(IRecordingEventReciever recordingEventReciever) : IMetaDataEventProcessor
    {
        private const string RecordingEventTopic = "tnsaxis:Storage/Recording";
        private const string RecordingKey = "recording";
        private const string Active = "1";
        private readonly IRecordingEventReciever recordingEventReciever = recordingEventReciever;

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            RequiresNotNull(metadataEvent);
            // This is a substring match, so any topic that contains the recording topic string is
            // also handled.
            if (!metadataEvent.Topic.Contains(RecordingEventTopic))
            {
                return;
            }

            if (!metadataEvent.TryParseDataValue(RecordingKey, out var recordingState))
            {
                Log.Warn($"Failed to parse recording state from device: {metadataEvent.SerialNumber}.");
                return;
            }

            // Only the exact value "1" maps to Active; any other parsed value, such as "0" or
            // "true", maps to Inactive.
            recordingEventReciever.NotifyContinuousRecordingStateChanged(metadataEvent.SerialNumber, recordingState.Equals(Active, StringComparison.Ordinal) ? RecordingState.Active : RecordingState.Inactive);
        }
    }
}
