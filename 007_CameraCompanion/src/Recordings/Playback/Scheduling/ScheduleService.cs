/*
 * Keeps each camera's recording schedule aligned with a shared playback clock and tells listeners,
 * per camera, when to start playback or that nothing is available. The constructor subscribes to
 * search starts, clock ticks and aggregator search-status updates, and those handlers do most of
 * the work. The public navigation methods act only on the selected camera's schedule and move the
 * clock. The tick and search-completion handlers change a schedule's cursor and playing flag while
 * holding syncSchedules, and they raise their events only after releasing it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    [SingleInstance]
    public class ScheduleService : IScheduleService
    {
        /// <summary>
        /// Supplies the per-camera schedules, the list of known camera ids and the search-status
        /// events this service forwards.
        /// </summary>
        private readonly IScheduleAggregator scheduleAggregator;
        private readonly IClockService clockService;
        /// <summary>
        /// Invoked on every use so the current selection is read fresh; it may return null, which
        /// TryGetSchedule and the completion handler tolerate.
        /// </summary>
        private readonly Func<Camera> selectedCamera;
        /// <summary>
        /// Guards schedule cursors and IsPlayingCurrentRecording during tick handling and
        /// search-completion handling.
        /// </summary>
        private readonly object syncSchedules = new object();

        /// <summary>
        /// Set at each search start when the clock lay outside the new interval and was moved to
        /// its start; the completion handler reads it to choose how to place the clock.
        /// </summary>
        private bool isSearchIntervalChanged;

        public ScheduleService(IScheduleAggregator scheduleAggregator, IRecordingSearchService recordingSearchService,
            IClockService clockService, Func<Camera> selectedCamera)
        {
            Parameter.RequiresNotNull(scheduleAggregator, nameof(scheduleAggregator));
            Parameter.RequiresNotNull(clockService, nameof(clockService));
            Parameter.RequiresNotNull(selectedCamera, nameof(selectedCamera));

            this.scheduleAggregator = scheduleAggregator;
            this.clockService = clockService;
            this.selectedCamera = selectedCamera;
            // From here on, behaviour is driven by these three handlers together with the public
            // methods.
            recordingSearchService.SearchStarted += RecordingSearchStarted;
            clockService.Tick += ClockServiceTick;
            scheduleAggregator.SearchStatusUpdated += ScheduleSearchStatusUpdated;
        }

        public event EventHandler<ScheduleTriggeredEventArgs> ScheduleTriggered;

        public event EventHandler<SearchStatusEventArgs> SearchStatusUpdated;

        /// <summary>
        /// Position defaults to the clock. After realigning the cursor there are three cases:
        /// inside the current clip plays from the position; before the current clip's start jumps
        /// to that start (e.g. position 10:07 with the current clip starting 10:10 plays from
        /// 10:10); otherwise the schedule is reset and playback restarts at the start it reports.
        /// Returns false only when there is no schedule.
        /// </summary>
        public bool PlayRecording(DateTime? position = default(DateTime?))
        {
            DateTime searchPosition = position ?? clockService.Position;
            ISchedule schedule = TryGetSchedule(selectedCamera());
            if (schedule == null)
            {
                Log.Info("There are no recordings for the selected camera.");
                return false;
            }

            schedule.MoveToPosition(searchPosition);

            if (schedule.IsPositionWithinCurrentRecording(searchPosition))
            {
                Log.Debug("Setting clock to start at requested position.");
                clockService.MoveToPosition(searchPosition);
            }
            else if (searchPosition < schedule.CurrentScheduledStartTime)
            {
                Log.Debug("Setting clock to start at next available recording.");
                clockService.MoveToPosition(schedule.CurrentScheduledStartTime);
            }
            else
            {
                Log.Debug("No recording found to play. Restarting from first recording.");
                schedule.Reset();
                clockService.MoveToPosition(schedule.CurrentScheduledStartTime);
            }

            return true;
        }

        public void PlayNextRecording()
        {
            ISchedule schedule = TryGetSchedule(selectedCamera());
            if (schedule == null)
            {
                Log.Info("There are no recordings for the selected camera.");
                return;
            }

            // Realigning first makes "next" relative to the clock, not to where the cursor was
            // left.
            schedule.MoveToPosition(clockService.Position);
            // A clip that has not started yet counts as the next one, so the cursor is not
            // advanced past it.
            if (clockService.Position < schedule.CurrentScheduledStartTime)
            {
                Log.Debug("Moving to recording that hasn't started");
                clockService.MoveToPosition(schedule.CurrentScheduledStartTime);
            }
            else if (schedule.IsAtEnd)
            {
                Log.Debug("There is no next recording to play.");
                // With no later clip, the clock parks at the last clip's stop time.
                clockService.MoveToPosition(schedule.CurrentScheduledStopTime);
            }
            else
            {
                Log.Debug("Moving to next recording.");
                schedule.MoveNext();
                clockService.MoveToPosition(schedule.CurrentScheduledStartTime);
            }
        }

        public void PlayPreviousRecording()
        {
            ISchedule schedule = TryGetSchedule(selectedCamera());
            if (schedule == null)
            {
                Log.Info("There are no recordings for the selected camera.");
                return;
            }

            // Within one second of a clip's start this steps back a clip; later than that, it
            // stays put, so the clock restarts the current clip.
            MoveToPreviousRecording(schedule);
            clockService.MoveToPosition(schedule.CurrentScheduledStartTime);
        }

        public void MoveToPreviousRecordingEnd(TimeSpan endOffset)
        {
            ISchedule schedule = TryGetSchedule(selectedCamera());
            if (schedule == null)
            {
                Log.Info("There are no recordings for the selected camera.");
                return;
            }

            // This reads the cursor as left by earlier calls, before any realignment.
            if (schedule.IsAtBeginning)
            {
                // Example with the first clip starting at 10:00 and a 5 s offset: clock 10:00:30
                // gives 10:00 < 10:00:25, so jump to stop minus 5 s; clock 10:00:03 gives 10:00 <
                // 09:59:58, which is false, so go to the first clip's start.
                if (schedule.CurrentScheduledStartTime < clockService.Position - endOffset)
                {
                    Log.Info("Move to the end of the first clip");
                    clockService.MoveToPosition(schedule.CurrentScheduledStopTime - endOffset);
                }
                else
                {
                    Log.Info("Move to the beginning of the first clip");
                    PlayPreviousRecording();
                }
            }
            else
            {
                Log.Info("Move to the end of the previous clip");
                // If the clock is more than a second into the current clip, the cursor does not
                // step back, and this lands at the current clip's stop minus the offset.
                MoveToPreviousRecording(schedule);
                clockService.MoveToPosition(schedule.CurrentScheduledStopTime - endOffset);
            }
        }

        public bool HasRecording(DateTime position)
        {
            ISchedule schedule = TryGetSchedule(selectedCamera());
            if (schedule == null)
            {
                Log.Info("There is no recording schedule for the selected camera.");
                return false;
            }

            // Checks all recordings, not only the current one, and does not realign the cursor
            // first.
            if (!schedule.IsPositionWithinAnyRecording(position))
            {
                Log.Info("There is no recording schedule for the selected camera at the current position.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no camera is selected or it has no schedule; otherwise the schedule
        /// chooses the clip.
        /// </summary>
        public RecordingClip GetLowRecordingClipForPosition(DateTime position)
        {
            ISchedule schedule = TryGetSchedule(selectedCamera());
            if (schedule == null)
            {
                Log.Info($"There is no recordings schedule at {position} for the selected camera.");
                return null;
            }

            return schedule.GetLowRecordingClipForPosition(position);
        }

        protected virtual void OnScheduleTriggered(ScheduleTriggeredEventArgs e)
        {
            // Only the playback constructor sets PlaybackStart, so it is logged only for
            // StartPlayback.
            if (e.Trigger == ScheduleTrigger.StartPlayback)
            {
                Log.Debug(
                    nameof(ScheduleTriggered) + " - Camera: {0}, Trigger: {1}, PlaybackStart: {2}, IsContinuation: {3}",
                    e.CameraId, e.Trigger, e.PlaybackStart.ToString(DateTimeFormat, CultureInfo.InvariantCulture), e.IsContinuation);
            }
            else
            {
                Log.Debug(nameof(ScheduleTriggered) + " - Camera: {0}, Trigger: {1}", e.CameraId, e.Trigger);
            }

            RaiseEvent(ScheduleTriggered, e);
        }

        protected virtual void OnSearchStatusUpdated(SearchStatusEventArgs e)
        {
            RaiseEvent(SearchStatusUpdated, e);
        }

        /// <summary>
        /// False once the clock is past the current stop. Otherwise true when the clock is at most
        /// one second after the current start: start 10:10:00 with clock 10:10:00.8 gives 0.8 s ≤ 1
        /// s. A clock before the start gives a negative difference, which also passes.
        /// </summary>
        private bool IsWithinThreshold(ISchedule schedule)
        {
            if (schedule.CurrentScheduledStopTime < clockService.Position)
            {
                return false;
            }

            DateTime startPosition = schedule.CurrentScheduledStartTime;
            TimeSpan difference = clockService.Position - startPosition;
            return difference <= SkipPreviousThreshold;
        }

        private void MoveToPreviousRecording(ISchedule schedule)
        {
            // Aligns the cursor with the clock and moves it back at most one clip; callers then
            // read its start or stop.
            schedule.MoveToPosition(clockService.Position);
            if (!schedule.IsAtBeginning && IsWithinThreshold(schedule))
            {
                Log.Debug("Moving to previous recording.");
                schedule.MovePrevious();
            }
            else
            {
                Log.Debug("Moving to start of current recording.");
            }
        }

        private ISchedule TryGetSchedule(Camera camera)
        {
            // Guards against dereferencing Id when no camera is selected.
            return camera == null ? 
                null : 
                scheduleAggregator.TryGetSchedule(camera.Id);
        }

        void RecordingSearchStarted(object sender, SearchStartedEventArgs e)
        {
            Log.Info("Clearing schedules for new recording search.");

            // Every known camera is told there is nothing to play before the new results arrive.
            NotifyNoRecordingsAvailable();
            // Example: interval 09:00–10:00 with the clock at 11:00 sets the flag and moves the
            // clock to 09:00.
            isSearchIntervalChanged = !e.SearchInterval.Contains(clockService.Position);
            if (isSearchIntervalChanged)
            {
                clockService.MoveToPosition(e.SearchInterval.Start);
            }

            // The handler returns without waiting for the aggregator to take in the result tasks.
            System.Threading.Tasks.Task.Run(() =>
            {
                scheduleAggregator.AddSearchTasks(e.SearchResultTasks, e.SearchInterval);
            });
        }

        void ScheduleSearchStatusUpdated(object sender, SearchStatusEventArgs e)
        {
            // Every status is forwarded; only Completed goes on to place the clock.
            OnSearchStatusUpdated(e);

            if (e.SearchStatus != SearchStatus.Completed)
            {
                return;
            }

            // Set clock to the start of a recording, if the clock didn't point to a recording.
            Log.Info("Handling timeline playback position after recording search for camera {0}", e.CameraId);
            ScheduleTriggeredEventArgs triggeredEvent = null;
            DateTime? newClockPosition = null;

            // The decision is made under the lock; the clock move or the event happens after it is
            // released. At most one of them happens, because the branches never set both.
            lock (syncSchedules)
            {
                ISchedule schedule = scheduleAggregator.TryGetSchedule(e.CameraId);
                if (schedule != null)
                {
                    Camera selectedListenerCamera = selectedCamera();

                    // Applies only to the selected camera after the clock was moved to the
                    // interval start. This branch relies on the cursor as the aggregator left it
                    // and does not realign it.
                    if (isSearchIntervalChanged && selectedListenerCamera != null && selectedListenerCamera.Id == e.CameraId)
                    {
                        DateTime clockPosition = clockService.Position;
                        if (clockPosition != schedule.CurrentScheduledStartTime)
                        {
                            // The clock is moved to the clip start here, and no event is raised
                            // from this branch.
                            newClockPosition = schedule.CurrentScheduledStartTime;
                        }
                        else
                        {
                            if (schedule.IsPositionWithinCurrentRecording(clockPosition))
                            {
                                schedule.IsPlayingCurrentRecording = true;
                                triggeredEvent = new ScheduleTriggeredEventArgs(
                                    schedule.CameraId, false, schedule.CurrentRecordingClip, schedule.CurrentLowQualityClip, clockPosition);
                            }
                            else
                            {
                                Log.Warn(
                                    $"The position is not within the recording clip. " +
                                    $"{schedule.CurrentRecordingClip.ClipStartTime:yyyy-MM-dd HH:mm:ss.fffffff} - " + 
                                    $"{schedule.CurrentRecordingClip.ClipStopTime:yyyy-MM-dd HH:mm:ss.fffffff}. " +
                                    $"Position: {clockPosition:yyyy-MM-dd HH:mm:ss.fffffff}");
                                triggeredEvent = new ScheduleTriggeredEventArgs(e.CameraId, false, ScheduleTrigger.NoRecordingAvailable);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the schedule is realigned to the unchanged clock, and playback
                        // either starts or is reported unavailable.
                        DateTime clockPosition = clockService.Position;
                        schedule.MoveToPosition(clockPosition);

                        if (schedule.IsPositionWithinCurrentRecording(clockPosition))
                        {
                            schedule.IsPlayingCurrentRecording = true;
                            triggeredEvent = new ScheduleTriggeredEventArgs(
                                                 schedule.CameraId, false, schedule.CurrentRecordingClip, schedule.CurrentLowQualityClip, clockPosition);
                        }
                        else
                        {
                            triggeredEvent = new ScheduleTriggeredEventArgs(e.CameraId, false, ScheduleTrigger.NoRecordingAvailable);
                        }
                    }
                }
            }

            if (newClockPosition != null)
            {
                clockService.MoveToPosition(newClockPosition.Value);
            }
            else if (triggeredEvent != null)
            {
                OnScheduleTriggered(triggeredEvent);
            }
        }

        /// <summary>
        /// The delegate is read once when passed in, so the null check and the call see the same
        /// subscriber list; no subscribers means nothing happens.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void ClockServiceTick(object sender, TickEventArgs e)
        {
            // Continuation ticks advance schedules step by step; other ticks seek every schedule
            // afresh.
            if (e.IsContinuation)
            {
                StartPendingRecordings(e.Position);
            }
            else
            {
                UpdateRecordings(e.Position);
            }
        }

        /// <summary>
        /// Example with clips 10:00–10:05 and 10:10–10:15, playing the first: the tick at 10:05
        /// stops it and advances to the second clip, and since 10:05 &lt; 10:10 it reports
        /// BeforePlayback. A later tick that lands inside the second clip starts it with
        /// IsContinuation true.
        /// </summary>
        private void StartPendingRecordings(DateTime position)
        {
            List<ScheduleTriggeredEventArgs> triggeredEvents = new List<ScheduleTriggeredEventArgs>();
            lock (syncSchedules)
            {
                foreach (ISchedule schedule in scheduleAggregator.AvailableSchedules)
                {
                    bool stoppedPlaying = false;
                    DateTime scheduledStopTime = schedule.CurrentScheduledStopTime;

                    if (scheduledStopTime <= position && schedule.IsPlayingCurrentRecording)
                    {
                        Log.Debug($"Playback reached stop time. Position: {position.ToString(DateTimeFormat, CultureInfo.InvariantCulture)}," +
                            $" Stop time: {scheduledStopTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture)}");
                        schedule.IsPlayingCurrentRecording = false;
                        stoppedPlaying = true;
                    }

                    // The ≤ skips a clip whose stop equals the position, so a clip starting at
                    // that same instant can start on this tick; IsAtEnd stops the loop on the last
                    // clip.
                    while (schedule.CurrentScheduledStopTime <= position && !schedule.IsAtEnd)
                    {
                        schedule.MoveNext();
                    }

                    // The playing flag keeps a clip that is already running from being triggered
                    // again on every tick.
                    if (schedule.IsPositionWithinCurrentRecording(position) && !schedule.IsPlayingCurrentRecording)
                    {
                        schedule.IsPlayingCurrentRecording = true;
                        triggeredEvents.Add(new ScheduleTriggeredEventArgs(
                            schedule.CameraId, true, schedule.CurrentRecordingClip, schedule.CurrentLowQualityClip, position));
                    }
                    else if (stoppedPlaying)
                    {
                        ScheduleTrigger trigger = position < schedule.CurrentScheduledStartTime
                                                      ? ScheduleTrigger.BeforePlayback
                                                      : ScheduleTrigger.NoRecordingAvailable;
                        triggeredEvents.Add(new ScheduleTriggeredEventArgs(schedule.CameraId, true, trigger));
                    }
                }
            }

            // Events are raised outside the lock, in schedule order.
            foreach (ScheduleTriggeredEventArgs triggered in triggeredEvents)
            {
                OnScheduleTriggered(triggered);
            }
        }

        private void UpdateRecordings(DateTime position)
        {
            Camera camera = selectedCamera();

            // Notify about no recordings
            if (camera != null && TryGetSchedule(camera) == null)
            {
                Log.Info("There are no recordings for the selected camera at the new position.");
                OnScheduleTriggered(new ScheduleTriggeredEventArgs(camera.Id, false, ScheduleTrigger.NoRecordingAvailable));
            }

            StartAllRecordings(position);
        }

        /// <summary>
        /// Each available schedule is realigned and yields exactly one event: StartPlayback inside
        /// a clip, otherwise BeforePlayback or NoRecordingAvailable depending on whether the
        /// position precedes the current start.
        /// </summary>
        private void StartAllRecordings(DateTime position)
        {
            List<ScheduleTriggeredEventArgs> triggeredEvents = new List<ScheduleTriggeredEventArgs>();
            lock (syncSchedules)
            {
                foreach (ISchedule schedule in scheduleAggregator.AvailableSchedules)
                {
                    schedule.MoveToPosition(position);
                    if (schedule.IsPositionWithinCurrentRecording(position))
                    {
                        schedule.IsPlayingCurrentRecording = true;
                        triggeredEvents.Add(new ScheduleTriggeredEventArgs(
                            schedule.CameraId, false, schedule.CurrentRecordingClip, schedule.CurrentLowQualityClip, position));
                    }
                    else
                    {
                        ScheduleTrigger trigger = position < schedule.CurrentScheduledStartTime
                                                      ? ScheduleTrigger.BeforePlayback
                                                      : ScheduleTrigger.NoRecordingAvailable;
                        triggeredEvents.Add(new ScheduleTriggeredEventArgs(schedule.CameraId, false, trigger));
                    }
                }
            }

            foreach (ScheduleTriggeredEventArgs triggered in triggeredEvents)
            {
                OnScheduleTriggered(triggered);
            }
        }

        private void NotifyNoRecordingsAvailable()
        {
            Log.Debug("No recording available for any camera.");

            // Runs synchronously on the thread that raised the search-start event, without the
            // lock.
            foreach (CameraId cameraId in scheduleAggregator.AllCameraIds)
            {
                OnScheduleTriggered(new ScheduleTriggeredEventArgs(cameraId, false, ScheduleTrigger.NoRecordingAvailable));
            }
        }

        /// <summary>
        /// The window within which "previous" steps back a clip instead of restarting the current
        /// one.
        /// </summary>
        private static readonly TimeSpan SkipPreviousThreshold = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Seven fractional digits, with invariant culture, so logged times show full tick
        /// precision.
        /// </summary>
        const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
    }
}
