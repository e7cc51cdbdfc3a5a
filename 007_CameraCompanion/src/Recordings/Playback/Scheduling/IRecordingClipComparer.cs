using System.Collections.Generic;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    /// <summary>
    /// Implemented by RecordingClipComparer.
    /// </summary>
    public interface IRecordingClipComparer : IComparer<RecordingClip>
    {
    }
}
