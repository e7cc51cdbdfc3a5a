/*
 * Collects the recording schedules of every camera in a search. AddSearchTasks resets the shared
 * state, records the camera ids and starts an asynchronous handler for each camera's search task.
 * Each handler awaits its result, schedules and trims the clips, builds an ISchedule through the
 * injected factory and stores it. SearchStatusUpdated reports Searching, then Scheduling where
 * recordings were found, then Completed for each camera. The camera list and schedule map are only
 * touched under syncRoot, and events are raised outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;
using Log = Telvonex.Core.Logging.Log;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    [SingleInstance]
    public class ScheduleAggregator : IScheduleAggregator
    {
        /// <summary>
        /// Guards cameraIds and cameraSchedules, which the search handlers update as their results
        /// arrive.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly IRecordingScheduler recordingScheduler;
        private readonly List<CameraId> cameraIds;
        private readonly Dictionary<CameraId, ISchedule> cameraSchedules;
        /// <summary>
        /// Factory that wraps trimmed clip lists in an ISchedule.
        /// </summary>
        private readonly Func<ScheduledRecordingClips, ISchedule> scheduledRecordingsProvider;
        
        public ScheduleAggregator(IRecordingScheduler recordingScheduler, Func<ScheduledRecordingClips, ISchedule> scheduledRecordingsProvider)
        {
            this.recordingScheduler = recordingScheduler;
            this.scheduledRecordingsProvider = scheduledRecordingsProvider;

            cameraIds = new List<CameraId>();
            cameraSchedules = new Dictionary<CameraId, ISchedule>();
        }

        public event EventHandler<SearchStatusEventArgs> SearchStatusUpdated;
        
        public IList<CameraId> AllCameraIds
        {
            get
            {
                lock (syncRoot)
                {
                    // Returns a copy, so callers can enumerate it while handlers change the list.
                    return cameraIds.ToList();
                }
            }
        }
        
        public IList<ISchedule> AvailableSchedules 
        {
            get
            {
                lock (syncRoot)
                {
                    // Only cameras whose scheduling finished with clips have an entry.
                    return cameraSchedules.Values.Where(schedule => schedule != null).ToList();
                }
            }
        }
        
        /// <summary>
        /// Old schedules and camera ids are cleared, so AllCameraIds lists only the cameras of the
        /// latest search.
        /// </summary>
        public void AddSearchTasks(IDictionary<CameraId, Task<RecordingSearchResult>> searchTasks, DateTimeInterval searchInterval)
        {
            lock (syncRoot)
            {
                Log.Debug("Clear schedules");
                // Both collections are reset in one lock, so readers never see ids of one search
                // mixed with schedules of another.
                cameraSchedules.Clear();
                
                Log.Debug("Add search tasks to schedule");
                cameraIds.Clear();
                cameraIds.AddRange(searchTasks.Keys);
            }

            Log.Info("Recording search tasks added for scheduling.");
            foreach (var searchTask in searchTasks)
            {
                // Searching is reported for every camera before its result is handled.
                OnSearchStatusUpdated(new SearchStatusEventArgs(
                    searchTask.Key,
                    SearchStatus.Searching,
                    searchInterval,
                    SchedulerResult.None));
                // The handler is started and not awaited, so this method returns before any camera
                // finishes.
                HandleSearchResultAsync(searchTask.Value).FailOnFaulted();
            }
        }
        
        public ISchedule TryGetSchedule(CameraId cameraId)
        {
            lock (syncRoot)
            {
                return cameraSchedules.TryGetValue(cameraId, out ISchedule schedule) && schedule != null ? schedule : null;
            }
        }

        protected virtual void OnSearchStatusUpdated(SearchStatusEventArgs e)
        {
            Log.Info("Search status updated - SearchStatus: {0}, SearchResultType: {1}", e.SearchStatus, e.SchedulerResult);
            SearchStatusUpdated?.Invoke(this, e);
        }
        
        private async Task HandleSearchResultAsync(Task<RecordingSearchResult> searchResult)
        {
                var result = await searchResult;

                // The conversion also receives whether any recordings were found, not just the
                // result type.
                var schedulerResult = SchedulerResultConverter.ToSchedulerResult(result.ResultType, result.FoundRecordings.Any());
                if (schedulerResult == SchedulerResult.RecordingsFound)
                {
                    var scheduledRecordings = ScheduleRecordings(result);

                    // Clips exist only where recordings overlap the search interval; if none do,
                    // the camera is reported with NoRecordingsFound.
                    if (scheduledRecordings.RecordingClips.Any())
                    {
                        // TrimRecordingClips requires non-empty lists, which the check above
                        // ensures for the high-quality list.
                        var trimmedScheduledRecordings = RecordingSplitter.TrimRecordingClips(scheduledRecordings);
                        var schedule = scheduledRecordingsProvider(trimmedScheduledRecordings);
                    
                        UpdateSchedule(schedule, schedulerResult);
                        return;
                    }

                    schedulerResult = SchedulerResult.NoRecordingsFound;
                }

                Log.Debug("No recordings scheduled for camera: {0}", result.CameraId);
                OnSearchStatusUpdated(new SearchStatusEventArgs(result.CameraId, SearchStatus.Completed, result.SearchInterval, schedulerResult));
        }

        private ScheduledRecordingClips ScheduleRecordings(RecordingSearchResult result)
        {
            Log.Debug("Start scheduling for camera: {0}", result.CameraId);
            // Scheduling is reported before the scheduler runs, so listeners can show progress.
            OnSearchStatusUpdated(new SearchStatusEventArgs(result.CameraId, SearchStatus.Scheduling,
                result.SearchInterval, SchedulerResult.None));

            return recordingScheduler.ScheduleRecordings(result.CameraId, result.FoundRecordings, result.SearchInterval);
        }
        
        private void UpdateSchedule(ISchedule schedule, SchedulerResult schedulerResult)
        {
            Log.Debug("Scheduling complete for camera: {0}", schedule.CameraId);
            // A later result for the same camera replaces its earlier schedule.
            lock (syncRoot)
            {
                cameraSchedules[schedule.CameraId] = schedule;
            }

            OnSearchStatusUpdated(new SearchStatusEventArgs(schedule.CameraId, SearchStatus.Completed, schedule.SearchInterval, schedulerResult));
        }
    }
}
