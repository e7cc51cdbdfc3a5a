/*
 * Turns completed recording searches into timeline brushes for each camera and announces each
 * result through CameraTimelineChanged. A new search clears the cached schedules and image
 * processors. When a camera's search completes with recordings, its schedule is fetched from the
 * aggregator, a fresh processor is created for it, and a brush is rendered at the last reported
 * width. Cameras whose search failed or that cannot deliver recordings get an event with no brush.
 * Width reports re-render every cached schedule with its cached processor, so both dictionaries
 * are filled together under syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.Timeline.Private.Rendering;

namespace CameraCompanion.Recordings.Timeline.Private
{
    [SingleInstance]
    internal class TimelineImageService : ITimelineImageService
    {
        private readonly IScheduleAggregator scheduleAggregator;
        private readonly Func<IImageJobProcessor> imageJobProcessorProvider;
        /// <summary>
        /// This can hold a null entry when the aggregator had no schedule for a camera, and such
        /// entries have no processor in cameraImageProcessors.
        /// </summary>
        private readonly Dictionary<CameraId, ISchedule> recordingSearchSchedules = new Dictionary<CameraId, ISchedule>();
        private readonly Dictionary<CameraId, IImageJobProcessor> cameraImageProcessors = new Dictionary<CameraId, IImageJobProcessor>();
        private readonly object syncRoot = new object();
        /// <summary>
        /// Shared by every instance and sized to Environment.ProcessorCount, it is used only for
        /// re-rendering driven by width changes.
        /// </summary>
        private static readonly StaTaskScheduler StaTaskScheduler = new StaTaskScheduler(Environment.ProcessorCount);

        /// <summary>
        /// This stays 0 until the first non-zero report, so a search that completes earlier renders
        /// nothing. The next width report then renders it from the cache.
        /// </summary>
        private double reportedTimelineWidth;

        public event EventHandler<CameraTimelineChangedEventArgs> CameraTimelineChanged;

        public TimelineImageService(IRecordingSearchService recordingSearchService, IScheduleAggregator scheduleAggregator, Func<IImageJobProcessor> imageJobProcessorProvider)
        {
            Parameter.RequiresNotNull(imageJobProcessorProvider, nameof(imageJobProcessorProvider));
            this.scheduleAggregator = scheduleAggregator;
            this.imageJobProcessorProvider = imageJobProcessorProvider;

            recordingSearchService.SearchStarted += HandleSearchStarted;
            scheduleAggregator.SearchStatusUpdated += HandleSearchStatusUpdated;
        }

        public void ReportNewTimelineWidth(double timelineWidth)
        {
            // A zero width is ignored entirely and does not overwrite the last known width.
            if (timelineWidth == 0) return;
            reportedTimelineWidth = timelineWidth;

            IList<ISchedule> localResults;
            Dictionary<CameraId, IImageJobProcessor> localImageProcessors;
            // Copies are taken under the lock so the loop below can run unlocked while
            // HandleSearchStarted clears the originals without disturbing the enumeration.
            lock (syncRoot)
            {
                localResults = recordingSearchSchedules.Values.ToList();
                localImageProcessors = new Dictionary<CameraId, IImageJobProcessor>(cameraImageProcessors);
            }

            Task.Factory.StartNew(() =>
            {
                foreach (var schedule in localResults)
                {
                    // This skips the null schedules that RenderImage leaves behind; they never get
                    // a processor, so the dictionary lookup would fail for them.
                    if (schedule != null)
                    {
                        RenderImage(localImageProcessors[schedule.CameraId], schedule, timelineWidth);
                    }
                }
            }, CancellationToken.None, TaskCreationOptions.None, StaTaskScheduler)
                .FailOnFaulted();
        }

        protected void OnCameraTimelineChanged(CameraTimelineChangedEventArgs e)
        {
            CameraTimelineChanged?.Invoke(this, e);
        }

        private void HandleSearchStarted(object sender, SearchStartedEventArgs e)
        {
            Log.Info("Clearing timeline images for new recording search.");
            lock (syncRoot)
            {
                recordingSearchSchedules.Clear();
                cameraImageProcessors.Clear();
            }
        }

        private void HandleSearchStatusUpdated(object sender, SearchStatusEventArgs e)
        {
            // Intermediate statuses are ignored, and only a completed search reaches the result
            // handling.
            if (e.SearchStatus != SearchStatus.Completed) return;
            HandleSearchResult(e);
        }

        private void HandleSearchResult(SearchStatusEventArgs e)
        {
            switch (e.SchedulerResult)
            {
                case SchedulerResult.RecordingsFound:
                    Log.Info("Rendering timeline images after recording search for camera {0}", e.CameraId);
                    RenderImage(e.CameraId, reportedTimelineWidth);
                    break;

                // This case only logs, as Canceled does. No event is raised, and any cached
                // schedule for the camera is left as it is.
                case SchedulerResult.NoRecordingsFound:
                    Log.Info("No recordings found for camera {0}. Search interval: {1}", e.CameraId, e.SearchInterval);
                    break;

                // These failures raise an event without a brush, so listeners learn that the
                // camera has no image for the interval.
                case SchedulerResult.NoContact:
                case SchedulerResult.InvalidCredentials:
                case SchedulerResult.VapixError:
                    Log.Warn("Not able to render timeline image for camera {0}. Result was {1}.", e.CameraId, e.SchedulerResult);
                    OnCameraTimelineChanged(new CameraTimelineChangedEventArgs(e.CameraId, e.SearchInterval));
                    break;

                case SchedulerResult.Canceled:
                    Log.Info("Search canceled for camera {0}.", e.CameraId);
                    break;

                case SchedulerResult.Incapable:
                    Log.Info("Camera {0} is not capable of delivering recordings.", e.CameraId);
                    OnCameraTimelineChanged(new CameraTimelineChangedEventArgs(e.CameraId, e.SearchInterval));
                    break;

                // No event is raised here or for an unknown value.
                case SchedulerResult.None:
                    Log.Debug("Search result should never be None when search is completed.");
                    Asserter.Fail("Search result should never be None when search is completed.");
                    break;

                default:
                    Log.Debug("Unknown state: {0}", e.SchedulerResult);
                    Asserter.Fail("Unknown state");
                    break;
            }
        }

        private void RenderImage(CameraId cameraId, double timelineWidth)
        {
            IImageJobProcessor imageProcessor;
            ISchedule schedule;
            lock (syncRoot)
            {
                // The schedule is cached even when it is null, replacing any earlier one, before
                // the null check returns.
                schedule = recordingSearchSchedules[cameraId] = scheduleAggregator.TryGetSchedule(cameraId);
                if (recordingSearchSchedules[cameraId] == null) return;

                // Each successful lookup gets a new processor from the provider, which replaces
                // the camera's previous one.
                imageProcessor = imageJobProcessorProvider();
                cameraImageProcessors[cameraId] = imageProcessor;
            }
            RenderImage(imageProcessor, schedule, timelineWidth);
        }

        private void RenderImage(IImageJobProcessor imageProcessor, ISchedule schedule, double timelineWidth)
        {
            // Widths below one pixel, such as 0.6, are skipped with a log entry. The (int) cast
            // below truncates, so a width of 812.7 renders 812 pixels wide.
            if (timelineWidth < 1)
            {
                Log.Info("Timeline width to render is too small: {0}, no rendering", timelineWidth);
                return;
            }

            // When the brush task delivers an image, the event carries it along with the
            // schedule's own camera and interval.
            imageProcessor.RenderBrushAsync(schedule.TimelineClips, schedule.SearchInterval, (int)timelineWidth)
                .Then(image => OnCameraTimelineChanged(new CameraTimelineChangedEventArgs(schedule.CameraId, schedule.SearchInterval, image)))
                .FailOnFaulted();
        }
    }
}
