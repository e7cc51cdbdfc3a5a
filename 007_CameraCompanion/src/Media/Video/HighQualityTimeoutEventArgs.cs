using System;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// High quality video of a camera timed out.
    /// </summary>
    public class HighQualityTimeoutEventArgs : EventArgs
    {
        public HighQualityTimeoutEventArgs(CameraId cameraId)
        {
            this.CameraId = cameraId;
        }

        public CameraId CameraId { get; }
    }
}
