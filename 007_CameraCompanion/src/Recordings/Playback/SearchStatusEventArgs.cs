/*
 * Carries one camera's search status and the interval searched. The scheduler result defaults to
 * None when the caller does not give one.
 */
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Playback
{
    public class SearchStatusEventArgs : EventArgs
    {
        /// <summary>
        /// The searchResultType argument is stored in SchedulerResult.
        /// </summary>
        public SearchStatusEventArgs(CameraId cameraId, SearchStatus searchStatus, DateTimeInterval searchInterval, SchedulerResult searchResultType = SchedulerResult.None)
        {
            CameraId = cameraId;
            SearchStatus = searchStatus;
            SearchInterval = searchInterval;
            SchedulerResult = searchResultType;
        }

        public CameraId CameraId { get; private set; }
        public SearchStatus SearchStatus { get; private set; }

        public DateTimeInterval SearchInterval { get; private set; }

        public SchedulerResult SchedulerResult { get; private set; }
    }
}
