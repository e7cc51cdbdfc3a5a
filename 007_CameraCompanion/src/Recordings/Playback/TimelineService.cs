/*
 * Provides the timeline position, which follows the clock's ticks except during preview. During
 * preview, setting Position only updates the stored value and raises Tick, and the clock is left
 * alone. Leaving preview moves the clock to the last previewed position. The service also keeps
 * the latest high and low quality clips from schedule triggers for the camera the playback service
 * has selected.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Playback
{
    [SingleInstance]
    public class TimelineService : ITimelineService
    {        
        private readonly IClockService clockService;
        private readonly IPlaybackService playbackService;

        /// <summary>
        /// Holds the last clock tick or the last previewed value. It starts at the default
        /// DateTime.
        /// </summary>
        private DateTime position;
        private bool isPreviewing;

        public TimelineService(IClockService clockService, IPlaybackService playbackService)
        {
            Parameter.RequiresNotNull(clockService, "clockService");
            Parameter.RequiresNotNull(playbackService, "playbackService");

            this.clockService = clockService;
            this.playbackService = playbackService;

            clockService.Tick += ClockServiceTick;
            playbackService.ScheduleTriggered += ScheduleTriggered;
        }

        public event EventHandler<TickEventArgs> Tick;

        public DateTime Position
        {
            get { return position; }
            set
            {
                if (position == value) 
                    return;

                // Outside preview, the field is not written here; it changes only when the clock's
                // Tick reaches ClockServiceTick, so a read right after a set can still return the
                // old value.
                if (IsPreviewing)
                {
                    position = value;
                    // A preview tick always has IsContinuation false.
                    OnTick(new TickEventArgs(value, false));
                }
                else
                {
                    clockService.MoveToPosition(value);
                }
            }
        }

        public bool IsPreviewing
        {
            get { return isPreviewing; }
            
            set
            {
                if (isPreviewing == value) 
                    return;

                isPreviewing = value;

                // Move position if not previewing
                if (!value)
                {
                    Log.Info("Move position to {0:yyyy-MM-dd HH:mm:ss.fffffff}", position);

                    clockService.MoveToPosition(position);
                }
            }
        }

        public RecordingClip RecordingClip { get; private set; }

        public RecordingClip LowQualityRecordingClip { get; private set; }

        protected virtual void OnTick(TickEventArgs e)
        {
            RaiseEvent(Tick, e);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
                handler(this, e);
        }

        private void ClockServiceTick(object sender, TickEventArgs e)
        {
            // Clock ticks during preview are dropped, not stored, so the previewed position is not
            // overwritten.
            if (!isPreviewing)
            {
                position = e.Position;
                OnTick(e);
            }
        }

        private void ScheduleTriggered(object sender, ScheduleTriggeredEventArgs e)
        {
            var camera = playbackService.SelectedCamera;

            // Triggers for other cameras leave the stored clips unchanged.
            if (camera != null && e.CameraId == camera.Id)
            {
                RecordingClip = e.RecordingClip;
                LowQualityRecordingClip = e.LowQualityClip;
            }
        }
    }
}
