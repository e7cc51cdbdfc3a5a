using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    /// <summary>
    /// Collects search tasks for several cameras and builds a schedule for each one as its task
    /// completes.
    /// </summary>
    public interface IScheduleAggregator
    {
        /// <summary>
        /// Event used to indicate a change in the search status.
        /// </summary>
        event EventHandler<SearchStatusEventArgs> SearchStatusUpdated;

        /// <summary>
        /// All cameras that the <see cref="IScheduleAggregator"/> can provide <see cref="ISchedule"/>s for.
        /// </summary>
        IList<CameraId> AllCameraIds { get; }

        /// <summary>
        /// Only cameras whose schedule has been built.
        /// </summary>
        IList<ISchedule> AvailableSchedules { get; }

        /// <summary>
        /// Each task is keyed by camera; every task in a call shares the same search interval.
        /// </summary>
        void AddSearchTasks(IDictionary<CameraId, Task<RecordingSearchResult>> searchTasks, DateTimeInterval searchInterval);

        /// <summary>
        /// Get <see cref="ISchedule"/> for a <see cref="Camera"/>.
        /// </summary>
        /// <param name="cameraId">The camera to look for.</param>
        /// <returns>An <see cref="ISchedule"/> instance, or null.</returns>
        ISchedule TryGetSchedule(CameraId cameraId);
    }
}
