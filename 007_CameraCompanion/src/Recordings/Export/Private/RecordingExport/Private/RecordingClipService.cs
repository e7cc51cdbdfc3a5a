/*
 * Keeps, per camera, the schedule from the latest completed recording search that found
 * recordings, and answers export queries from that cache. A new search clears the cache and
 * records its interval, then completion updates for that same interval store the aggregator's
 * schedule for their camera. Export queries read the cached schedule's high recordings under the
 * same lock.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

// ReSharper disable once CheckNamespace

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Cameras;
  using Playback;
  using Playback.Scheduling;
  using Timeline;

  [SingleInstance]
  internal class RecordingClipService : IRecordingClipService
  {
    /// <summary>
    /// Guards the schedules dictionary, and is also taken when the current search interval is
    /// replaced.
    /// </summary>
    private readonly object syncRoot = new object();

    private readonly IScheduleAggregator scheduleAggregator;

    /// <summary>
    /// The schedules that have been created in a finished recordings search are cached
    /// here to enable filtering of recordings by the export service.
    /// </summary>
    private readonly Dictionary<CameraId, ISchedule> schedules;

    /// <summary>
    /// Contains the interval currently being searched.
    /// </summary>
    private DateTimeInterval currentSearchInterval;

    public RecordingClipService(
      IRecordingSearchService recordingSearchService,
      IScheduleAggregator scheduleAggregator
      )
    {
      this.scheduleAggregator = scheduleAggregator;

      this.schedules = new Dictionary<CameraId, ISchedule>();
      // Both handlers are wired here, so the cache follows the searches for the lifetime of this
      // single instance.
      recordingSearchService.SearchStarted += this.SearchStarted;
      scheduleAggregator.SearchStatusUpdated += this.HandleSearchStatusUpdated;
    }

    public bool CanExport(CameraId cameraId, DateTimeInterval exportInterval)
    {
      Parameter.RequiresNotNull(exportInterval);
      // A camera with no cached schedule yields no clips, so export is refused.
      return this.GetClipsWithinInterval(cameraId, exportInterval).Any();
    }

    public IEnumerable<RecordingClip> GetExportClipsWithinInterval(CameraId cameraId, DateTimeInterval exportInterval)
    {
      Parameter.RequiresNotNull(exportInterval);
      var clipsInInterval = this.GetClipsWithinInterval(cameraId, exportInterval).ToList();
      // The splitter is only called when at least one clip overlaps the interval; otherwise an
      // empty list is returned.
      return clipsInInterval.Any()
        ? RecordingSplitter.JoinRecordingClipsForTimeline(clipsInInterval.ToList())
        : new List<RecordingClip>();
    }

    private IEnumerable<RecordingClip> GetClipsWithinInterval(CameraId cameraId, DateTimeInterval exportInterval)
    {
      lock (this.syncRoot)
      {
        if (this.schedules.TryGetValue(cameraId, out var schedule))
        {
          return schedule.GetHighRecordingsWithinInterval(exportInterval);
        }
      }

      return new List<RecordingClip>();
    }

    private void SearchStarted(object sender, SearchStartedEventArgs e)
    {
      Log.Info("Clearing export data for new recording search.");
      lock (this.syncRoot)
      {
        this.currentSearchInterval = e.SearchInterval;
        this.schedules.Clear();
      }
    }

    private void HandleSearchStatusUpdated(object sender, SearchStatusEventArgs e)
    {
      // Failed searches, searches with no recordings, and updates from an older interval are
      // ignored, so stale results cannot refill the cache after a new search cleared it.
      if (e.SearchStatus != SearchStatus.Completed
          || e.SchedulerResult != SchedulerResult.RecordingsFound
          || e.SearchInterval != this.currentSearchInterval)
      {
        return;
      }

      var schedule = this.scheduleAggregator.TryGetSchedule(e.CameraId);
      // If the aggregator has no schedule for the camera, the cache stays unchanged.
      if (schedule == null)
      {
        return;
      }

      Log.Info("Storing export data after recording search for camera {0}", e.CameraId);
      lock (this.syncRoot)
      {
        // The indexer replaces any schedule already stored for this camera.
        this.schedules[e.CameraId] = schedule;
      }
    }
  }
}
