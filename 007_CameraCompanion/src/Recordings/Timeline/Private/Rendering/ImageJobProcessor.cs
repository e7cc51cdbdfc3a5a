/*
 * Runs timeline brush renders one at a time and keeps only the newest pending request.
 * RenderBrushAsync either starts a render at once or replaces the queued job, all under syncRoot.
 * When a render ends, SetResultAndStartQueuedJob completes that caller's task and then, under the
 * same lock, starts the queued job or clears isRunning. For example, if calls A, B and C arrive
 * while A is still rendering, B is queued, C cancels B and takes its place, and C starts when A
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    internal class ImageJobProcessor : IImageJobProcessor
    {
        private readonly ITimelineRenderer timelineRenderer;
        private readonly object syncRoot = new object();
        /// <summary>
        /// True from the first accepted request until a completion finds nothing queued. Read and
        /// written only inside syncRoot.
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Holds at most one pending render. A newer request replaces it.
        /// </summary>
        private TimelineBrushJob queuedJob;

        public ImageJobProcessor(ITimelineRenderer timelineRenderer)
        {
            this.timelineRenderer = timelineRenderer;
        }

        public Task<Brush> RenderBrushAsync(IList<RecordingClip> recordings, DateTimeInterval interval, int timelineWidth)
        {
            var tcs = new TaskCompletionSource<Brush>();
            lock (syncRoot)
            {
                if (!isRunning)
                {
                    isRunning = true;
                    StartAsync(recordings, interval, timelineWidth, tcs).FailOnFaulted();
                }
                else
                {
                    // The superseded caller's task ends as canceled rather than staying pending
                    // forever.
                    queuedJob?.TaskCompletionSource.TrySetCanceled();
                    queuedJob = new TimelineBrushJob(() => StartAsync(recordings, interval, timelineWidth, tcs).FailOnFaulted(), tcs);
                }
            }

            return tcs.Task;
        }

        private class TimelineBrushJob
        {
            public TimelineBrushJob(Action action, TaskCompletionSource<Brush> tcs)
            {
                Action = action;
                TaskCompletionSource = tcs;
            }

            public Action Action { get; private set; }
            public TaskCompletionSource<Brush> TaskCompletionSource { get; private set; }
        }

        private async Task StartAsync(IList<RecordingClip> recordings, DateTimeInterval interval, int timelineWidth, TaskCompletionSource<Brush> tcs)
        {
            Brush timelineBrush;
            try
            {
                timelineBrush = await timelineRenderer.RenderTimelineAsync(recordings, interval, timelineWidth);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
                // The task is already faulted, so the TrySetResult inside has no effect. The call
                // is still needed so that a queued job starts or isRunning is cleared.
                SetResultAndStartQueuedJob(null, tcs);
                return;
            }

            SetResultAndStartQueuedJob(timelineBrush, tcs);
        }

        private void SetResultAndStartQueuedJob(Brush timelineBrush, TaskCompletionSource<Brush> tcs)
        {
            tcs.TrySetResult(timelineBrush);
            lock (syncRoot)
            {
                if (queuedJob != null)
                {
                    var job = queuedJob.Action;
                    queuedJob = null;
                    // Runs while syncRoot is held, and isRunning stays true because the queued job
                    // takes over as the running render.
                    job();
                }
                else
                {
                    isRunning = false;
                }
            }
        }
    }
}
