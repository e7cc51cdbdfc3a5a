/*
 * Holds only a camera id and a recording mode behind IRecordingInfo, with no stream profile,
 * rules, schedules, type or group, and the constructor stores both values without any checks.
 */
namespace CameraCompanion.Recordings.Info
{
    using CameraCompanion.Cameras;
    using CameraCompanion.Media.StreamProfiles;
    using CameraCompanion.Recordings.ActionRules;
    using System.Collections.Immutable;
    using CameraCompanion.Recordings.Schedules;
    using Telvonex.Core.Contracts;
    using CameraCompanion.Recordings.ActionRules.RecordingGroups;

    public sealed class InvalidRecordingInfo : IRecordingInfo
    {
        public InvalidRecordingInfo(CameraId cameraId, RecordingMode recordingMode)
        {
            this.CameraId = cameraId;
            this.RecordingMode = recordingMode;
        }

        public CameraId CameraId { get; }

        public RecordingMode RecordingMode { get; }        
    }
}
