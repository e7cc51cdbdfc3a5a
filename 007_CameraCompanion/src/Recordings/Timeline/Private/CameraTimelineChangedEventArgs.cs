/*
 * Carries one camera's timeline update: the camera, the searched time interval and an optional
 * brush to paint on its timeline.
 */
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Timeline.Private
{
    internal class CameraTimelineChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The brush defaults to null, which marks an update that has no rendered image.
        /// </summary>
        public CameraTimelineChangedEventArgs(CameraId cameraId, DateTimeInterval searchInterval, System.Windows.Media.Brush timelineBrush = null)
        {
            CameraId = cameraId;
            SearchInterval = searchInterval;
            TimelineBrush = timelineBrush;
        }

        public System.Windows.Media.Brush TimelineBrush { get; private set; }
        public CameraId CameraId { get; private set; }
        public DateTimeInterval SearchInterval { get; private set; }
    }
}
