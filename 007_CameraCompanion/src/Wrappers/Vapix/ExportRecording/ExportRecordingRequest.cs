using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Wrappers.Vapix.ExportRecording
{
    /// <summary>
    /// Wrapper for the request for exporting recordings.
    /// </summary>
    public class ExportRecordingRequest
    {
        /// <summary>
        /// Recording and disk IDs must be non-blank; a null stop time and a null file path are both
        /// allowed.
        /// </summary>
        public ExportRecordingRequest(string recordingId, string diskId, DateTime startTime, DateTime? stopTime, string filePath = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(recordingId, nameof(recordingId));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));
            RecordingId = recordingId;
            DiskId = diskId;
            StartTime = startTime;
            StopTime = stopTime;
            FilePath = filePath;
        }

        /// <summary>
        /// Gets the recording ID.
        /// </summary>
        public string RecordingId { get; }

        /// <summary>
        /// Gets the disk ID.
        /// </summary>
        public string DiskId { get; }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        public DateTime StartTime { get; }

        /// <summary>
        /// Gets the stop time.
        /// </summary>
        public DateTime? StopTime { get; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        public string FilePath { get; }
    }
}
