/*
 * Playback controller for one selected camera: SetSelectedCamera picks the camera and an optional
 * start position, the transport methods drive play, pause, stop and navigation between recordings,
 * and events report changes to the camera, state and speed, plus schedule triggers and search
 * status.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Playback.Scheduling;
using System;

namespace CameraCompanion.Recordings.Playback
{
    public interface IPlaybackService
    {
        event EventHandler<EventArgs> SelectedCameraChanged;
        event EventHandler<EventArgs> CurrentStateChanged;
        event EventHandler<EventArgs> SpeedRatioChanged;
        event EventHandler<ScheduleTriggeredEventArgs> ScheduleTriggered;
        event EventHandler<SearchStatusEventArgs> SearchStatusUpdated;

        Camera SelectedCamera { get; }

        PlaybackState CurrentState { get; }

        double SpeedRatio { get; set; }

        int GetMainVideoClipHeight();
        int GetMainVideoClipWidth();

        /// <summary>
        /// The position parameter is optional and defaults to null, so a camera can be selected
        /// without giving a start time.
        /// </summary>
        void SetSelectedCamera(Camera camera, DateTime? position = null);
        void Play();
        void Pause();
        void Stop();
        void NextRecording();
        void PreviousRecording();
        void JumpForward();
        void JumpBackward();

        /// <summary>
        /// Notify that the playback for the current recording ended. Use when taking an action for a recording ended event.
        /// </summary>
        void NotifyPlaybackEnded();
    }
}
