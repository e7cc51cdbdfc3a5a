/*
 * Sends telemetry events for a recording export under the RecordingExport label. A start event
 * records clip and stream details, while an end event and an exception event record the time
 * spent. All three carry the same export ID and camera serial number, so events from one export
 * can be correlated. Exceptions go under the Exception category, and the other two go under
 * Application.
 */
using System;
using NorraRia.CloudBridge.Configuration;
using Common;
using Common.Telemetry;
using CameraCompanion.Telemetry;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal static class RecordingExportTelemetryHelper
    {
        /// <summary>
        /// Key whose value, Started or Ended, tells the start event from the end event. The
        /// exception event does not set it.
        /// </summary>
        private const string ExportActionKey = "ExportAction";
        private const string Started = "Started";
        private const string Ended = "Ended";
        private const string ExceptionType = "ExceptionType";
        private const string ClipLength = "ClipLength";
        private const string UseDigitalSignature = "UseDigitalSignature";
        private const string ExportFormat = "ExportFormat";
        private const string UniqueExportId = "UniqueExportId";
        private const string CommunicationModeStatus = "CommunicationModeStatus";
        private const string FrameRate = "FrameRate";
        private const string Width = "Width";
        private const string Height = "Height";
        private const string RecordingCategory = "RecordingCategory";

        /// <summary>
        /// The communication mode is optional. When it has no value, the string "Unknown" is sent.
        /// </summary>
        public static void SendStartedTelemetry(Guid uniqueExportId, SerialNumber serialNumber, TimeSpan clipLength, bool useDigitalSignature, 
            ExportFormat exportFormat, Recordings.RecordingCategory recordingCategory, float frameRate, int width, int height, CommunicationModeStatus? communicationModeStatus)
        {
            // ToString on the nullable with a value gives the enum member name, such as the name
            // of the current mode.
            var communicationModeStatusAsString = communicationModeStatus.HasValue ? communicationModeStatus.ToString() : "Unknown";
            
            // Export format and recording category are sent as enum names, and the clip length as
            // the TimeSpan string.
            TrackData trackData = new TrackData()
                .Add(ExportActionKey, Started)
                .Add(UniqueExportId, uniqueExportId.ToString())
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add(ClipLength, clipLength.ToString())
                .Add(UseDigitalSignature, useDigitalSignature)
                .Add(RecordingExportTelemetryHelper.ExportFormat, exportFormat.ToString())
                .Add(RecordingExportTelemetryHelper.RecordingCategory, recordingCategory.ToString())
                .Add(FrameRate, frameRate)
                .Add(Width, width)
                .Add(Height, height)
                .Add(CommunicationModeStatus, communicationModeStatusAsString);
            // Application category, the same as the end event, so start and end differ only by the
            // ExportAction value.
            Track.Event(TelemetryCategory.Application, TelemetryLabel.RecordingExport, trackData);
        }

        /// <summary>
        /// duration is added through AddTimeSpent. No format, size or category data is included.
        /// </summary>
        public static void SendEndedTelemetry(Guid uniqueExportId, SerialNumber serialNumber, TimeSpan duration)
        {
            TrackData trackData = new TrackData()
                .Add(UniqueExportId, uniqueExportId.ToString())
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add(ExportActionKey, Ended)
                .AddTimeSpent(duration);
            Track.Event(TelemetryCategory.Application, TelemetryLabel.RecordingExport, trackData);
        }

        /// <summary>
        /// Adds the exception's runtime type name and its full ToString text, including the stack
        /// trace, as the message.
        /// </summary>
        public static void SendTelemetryException(Guid uniqueExportId, SerialNumber serialNumber, TimeSpan duration, Exception exception)
        {
            TrackData trackData = new TrackData()
                .Add(UniqueExportId, uniqueExportId.ToString())
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add(ExceptionType, exception.GetType().ToString())
                .AddTimeSpent(duration)
                .AddExceptionMessage(exception.ToString());
            // Sent under the Exception category instead of Application.
            Track.Event(TelemetryCategory.Exception, TelemetryLabel.RecordingExport, trackData);
        }
    }
}
