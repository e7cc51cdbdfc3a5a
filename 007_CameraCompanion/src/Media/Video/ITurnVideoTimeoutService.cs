/*
 * Declares a per-camera countdown: started with a Camera, stopped or queried by CameraId, and
 * raising HighQualityTimeout.
 */
using System;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Video
{
    internal interface ITurnVideoTimeoutService
    {
        event EventHandler<HighQualityTimeoutEventArgs> HighQualityTimeout;

        void StartCountdown(Camera camera);
        void StopCountdown(CameraId cameraId);
        bool IsHighQualityAllowed(CameraId cameraId);
    }
}
