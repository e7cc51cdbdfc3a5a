/*
 * Holds an immutable snapshot of one camera's recordings on one disk: the disk id, the earliest
 * recording time if one is known, and whether the disk is in a storage error state. The disk id is
 * checked by Parameter.RequiresNotNullOrWhiteSpace before any value is stored.
 */
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Cache
{
    public class CameraRecordingStatus
    {
        internal CameraRecordingStatus(CameraId cameraId, string diskId, DateTime? oldestRecording, bool hasStorageError)
        {
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            CameraId = cameraId;
            DiskId = diskId;
            OldestRecording = oldestRecording;
            HasStorageError = hasStorageError;
        }

        public CameraId CameraId { get; }
        public string DiskId { get; }
        public DateTime? OldestRecording { get; }
        public bool HasStorageError { get; }
    }
}
