/*
 * Finds a camera's recording clips that fall within an export interval, and answers whether that
 * interval can be exported for the camera, without async calls.
 */
using System.Collections.Generic;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal interface IRecordingClipService
    {
        IEnumerable<RecordingClip> GetExportClipsWithinInterval(CameraId cameraId, DateTimeInterval exportInterval);
        bool CanExport(CameraId cameraId, DateTimeInterval exportInterval);
    }
}
