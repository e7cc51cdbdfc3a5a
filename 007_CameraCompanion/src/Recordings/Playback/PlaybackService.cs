/*
 * Keeps the play, pause and stop state for one selected camera. Finding and playing recordings is
 * left to a schedule service, and moving the playhead is left to a clock service. The schedule
 * service is built from a factory that receives a delegate reading SelectedCamera, so it always
 * sees the current camera. Schedule triggers for the selected camera replace currentClip and drive
 * state changes, and triggers for other cameras are passed straight on to subscribers. A resume
 * flag decides whether Play can leave Paused at once or must ask the schedule service to start a
 * recording.
 */
using System;
using System.Diagnostics;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Playback
{
    [SingleInstance]
    public class PlaybackService : IPlaybackService
    {
        private readonly IScheduleService scheduleService;
        private readonly IClockService clockService;
        /// <summary>
        /// Step for JumpForward and JumpBackward, also passed to MoveToPreviousRecordingEnd.
        /// </summary>
        private readonly TimeSpan secondsToJump = TimeSpan.FromSeconds(5);

        private PlaybackState currentState;
        private double speedRatio = 1.0;
        /// <summary>
        /// True when Play may switch Paused back to Playing without calling the schedule service.
        /// Pause keeps it, StartPlayback triggers outside Playing set it, and a camera change
        /// without a recording or a NoRecordingAvailable trigger clears it.
        /// </summary>
        private bool canResumePlayback;
        /// <summary>
        /// Set only in HandleScheduleTriggered for the selected camera and null until then. The
        /// jumps and the size getters read it.
        /// </summary>
        private RecordingClip currentClip;

        public PlaybackService(
            Func<Func<Camera>, IScheduleService> scheduleServiceProvider,
            IClockService clockService,
            IDoorStationCallNotifier doorStationCallNotifier)
        {
            // The delegate reads SelectedCamera on each call, not once here when it is still null.
            scheduleService = scheduleServiceProvider(() => SelectedCamera);
            
            this.clockService = clockService;

            scheduleService.ScheduleTriggered += HandleScheduleTriggered;

            // The first door station call pauses playback, which also stores whether it can be
            // resumed.
            doorStationCallNotifier.FirstCall += (s, e) => Pause();
        }

        public event EventHandler<EventArgs> SelectedCameraChanged;

        public event EventHandler<EventArgs> CurrentStateChanged;

        public event EventHandler<EventArgs> SpeedRatioChanged;

        public event EventHandler<ScheduleTriggeredEventArgs> ScheduleTriggered;

        /// <summary>
        /// Handlers are added to the schedule service itself, so they receive whatever sender it
        /// passes, not this service.
        /// </summary>
        public event EventHandler<SearchStatusEventArgs> SearchStatusUpdated
        {
            add { scheduleService.SearchStatusUpdated += value; }
            remove { scheduleService.SearchStatusUpdated -= value; }
        }

        public Camera SelectedCamera { get; private set; }

        public PlaybackState CurrentState
        {
            get { return currentState; }            
            private set
            {
                // CurrentStateChanged fires only on a real change, unlike SpeedRatio, which raises
                // on every set.
                if (currentState == value)
                    return;

                Log.Debug("CurrentState: {0}", value);

                currentState = value;

                OnCurrentStateChanged(EventArgs.Empty);
            }
        }

        public double SpeedRatio
        {
            get { return speedRatio; }
            set
            {
                Log.Info("SpeedRatio: {0}", value);
                speedRatio = value;
                OnSpeedRatioChanged(EventArgs.Empty);
            }
        }

        public int GetMainVideoClipHeight()
        {
            // Returns 0 until a clip has been scheduled.
            return currentClip?.Recording.Height ?? 0;
        }

        public int GetMainVideoClipWidth()
        {
            return currentClip?.Recording.Width ?? 0;
        }

        public void SetSelectedCamera(Camera camera, DateTime? position = null)
        {
            // The cameras are compared by Id, so another instance with the same Id returns here
            // and its position is ignored.
            if (AreNullOrEqual(SelectedCamera, camera))
                return;

            Log.Info("SelectedCamera: {0}", camera);

            SelectedCamera = camera;

            OnSelectedCameraChanged(EventArgs.Empty);

            // With no position given, the new camera opens at the clock's current time.
            var goToPosition = position ?? clockService.Position;

            // If a recording exists, state changes arrive later through schedule triggers.
            // Otherwise the service pauses and clears the resume flag, so the next Play asks the
            // schedule service again.
            if (scheduleService.HasRecording(goToPosition))
            {
                scheduleService.PlayRecording(goToPosition);
            }
            else
            {
                CurrentState = PlaybackState.Paused;
                canResumePlayback = false;
                clockService.MoveToPosition(goToPosition);
            }
        }

        public void Play()
        {
            if (SelectedCamera == null)
                return;

            // From Stopped, or from a Paused state that cannot be resumed, Playing is set only if
            // PlayRecording reports success.
            if (CurrentState == PlaybackState.Paused && canResumePlayback)
            {
                Log.Debug("Resume playback");
                CurrentState = PlaybackState.Playing;
            }
            else if (scheduleService.PlayRecording())
            {
                Log.Debug("Start playback. Camera: {0}", SelectedCamera);
                CurrentState = PlaybackState.Playing;
            }
        }

        public void Pause()
        {
            Log.Debug("Pause");
            // Example: Pause while Playing gives true, a second Pause keeps it, and a Pause after
            // Stop gives false.
            canResumePlayback = CurrentState == PlaybackState.Playing ||
                (CurrentState == PlaybackState.Paused && canResumePlayback);
            CurrentState = PlaybackState.Paused;
        }

        public void Stop()
        {
            Log.Debug("Stop");
            CurrentState = PlaybackState.Stopped;
        }

        public void NextRecording()
        {
            Log.Debug("Next recording");
            scheduleService.PlayNextRecording();
        }

        public void PreviousRecording()
        {
            Log.Debug("Previous recording");
            scheduleService.PlayPreviousRecording();
        }

        public void JumpForward()
        {
            Log.Info("Jump Forward");

            // Reads currentClip once so that every check below uses the same clip.
            var clip = currentClip;

            // With the position outside a recording or no known clip, the jump goes to the next
            // recording.
            if (!scheduleService.HasRecording(clockService.Position) || clip == null)
            {
                NextRecording();
                return;
            }

            DateTime targetTime = clockService.Position + secondsToJump;

            // Example: the clip ends at 10:00:03, the position is 10:00:00 and the target is
            // 10:00:05. The playhead stops at 10:00:03, and only a jump made from exactly the clip
            // end crosses to the target.
            if (scheduleService.HasRecording(targetTime))
            {
                if (clip.ClipStopTime.Equals(clockService.Position))
                {
                    clockService.MoveToPosition(targetTime);
                }
                else
                {
                    if (clip.ClipStopTime < targetTime)
                    {
                        clockService.MoveToPosition(clip.ClipStopTime);
                    }
                    else
                    {
                        clockService.MoveToPosition(targetTime);
                    }
                }
            }
            else
            {
                // When nothing is recorded at the target, the jump goes to the clip end first.
                // From the end it moves to the next recording.
                if (clip.ClipStopTime.Equals(clockService.Position))
                    NextRecording();
                else
                {
                    clockService.MoveToPosition(clip.ClipStopTime);
                }
            }
        }

        public void JumpBackward()
        {
            Log.Info("Jump Backward");

            var clip = currentClip;

            // At the clip start, or outside any recording, the schedule service moves back to the
            // end of the previous recording.
            if (!scheduleService.HasRecording(clockService.Position) || clip == null ||
                clip.ClipStartTime.Equals(clockService.Position))
            {
                scheduleService.MoveToPreviousRecordingEnd(secondsToJump);
                return;
            }

            DateTime targetTime = clockService.Position - secondsToJump;
            // Clamps to the clip start. Example: position 10:00:02 and clip start 10:00:00 give a
            // target of 09:59:57, so the playhead moves to 10:00:00.
            var destTime = clip.ClipStartTime > targetTime ? clip.ClipStartTime : targetTime;
            clockService.MoveToPosition(destTime);
        }

        public void NotifyPlaybackEnded()
        {
            Log.Debug("Playback ended");

            // No more clips to play. Try moving to next recording
            scheduleService.PlayNextRecording();
        }

        private static bool AreNullOrEqual(Camera first, Camera second)
        {
            var firstId = first?.Id;
            var secondId = second?.Id;

            // XOR is true when exactly one Id is null, and then the cameras are unequal. Two null
            // Ids count as equal, and a null camera counts the same as one with a null Id.
            if (firstId != null ^ secondId != null)
                return false;

            return firstId == null || firstId == secondId;
        }

        private void HandleScheduleTriggered(object sender, ScheduleTriggeredEventArgs e)
        {
            // Only triggers for the selected camera update currentClip. All other triggers are
            // forwarded unchanged.
            if (SelectedCamera != null && e.CameraId == SelectedCamera.Id)
            {
                currentClip = e.RecordingClip;
                ScheduleTriggeredForSelectedCamera(e);
            }
            else
            {
                Log.Debug("Changing recording for camera: {0}. Trigger: {1}. IsContinuation: {2}", e.CameraId, e.Trigger, e.IsContinuation);
                OnScheduleTriggered(e);
            }
        }

        private void ScheduleTriggeredForSelectedCamera(ScheduleTriggeredEventArgs e)
        {
            // While Playing, BeforePlayback advances without forwarding the trigger, and trigger
            // values not listed are ignored.
            if (currentState == PlaybackState.Playing)
            {
                switch (e.Trigger)
                {
                    case ScheduleTrigger.BeforePlayback:
                        Log.Info("Nothing to play at this position. Moving to next recording.");
                        scheduleService.PlayNextRecording();
                        break;

                    case ScheduleTrigger.NoRecordingAvailable:
                        Log.Info("Nothing to play. Changing state to Paused.");
                        CurrentState = PlaybackState.Paused;
                        OnScheduleTriggered(e);
                        // The flag is cleared after the events, so handlers of CurrentStateChanged
                        // and ScheduleTriggered still see its earlier value.
                        canResumePlayback = false;
                        break;

                    case ScheduleTrigger.StartPlayback:
                        Log.Info("Starting playback for selected camera: {0}, Recording start time: {1}, IsContinuation: {2}",
                            e.CameraId, e.RecordingClip?.ClipStartTime, e.IsContinuation);
                        
                        OnScheduleTriggered(e);
                        break;
                }
            }
            else
            {
                // Outside Playing, only StartPlayback makes the state resumable and moves it to
                // Paused, for example from Stopped. Every trigger here is forwarded.
                canResumePlayback = e.Trigger == ScheduleTrigger.StartPlayback;

                if (canResumePlayback)
                    CurrentState = PlaybackState.Paused;
                Log.Info("Changing recording for selected camera: {0}. Trigger: {1}. IsContinuation: {2}", e.CameraId, e.Trigger, e.IsContinuation);
                OnScheduleTriggered(e);
            }
        }

        private void OnSpeedRatioChanged(EventArgs eventArgs)
        {
            // Copies the handler so an unsubscribe between the null check and the call cannot
            // leave it null.
            var handler = SpeedRatioChanged;
            handler?.Invoke(this, eventArgs);
        }

        private void OnSelectedCameraChanged(EventArgs e)
        {
            var handler = SelectedCameraChanged;
            handler?.Invoke(this, e);
        }

        private void OnCurrentStateChanged(EventArgs e)
        {
            var handler = CurrentStateChanged;
            handler?.Invoke(this, e);
        }

        private void OnScheduleTriggered(ScheduleTriggeredEventArgs e)
        {
            var handler = ScheduleTriggered;
            handler?.Invoke(this, e);
        }       
    }
}
