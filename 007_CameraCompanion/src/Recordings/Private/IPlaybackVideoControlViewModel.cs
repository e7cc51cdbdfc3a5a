/*
 * View model behind one playback video element: callers set the requested state, connection URL,
 * speed, volume and quality, and read back the actual state, relative and absolute position and
 * time since the last frame, while events report position changes, playback end and unloading.
 */
using Telvonex.Dewarp;
using TelvonexVideoElementLib;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Playback.Scheduling;
using System;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using TiltOrientation = CameraCompanion.Cameras.TiltOrientations.TiltOrientation;

namespace CameraCompanion.Recordings.Private
{
    internal interface IPlaybackVideoControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        event EventHandler<EventArgs> PositionChanged;
        event EventHandler<EventArgs> PlaybackEnded;
        event EventHandler<EventArgs> Unloaded;

        Cameras.Camera Camera { get; }

        ActualState ActualState { get; set; }

        Uri ConnectionUrl { get; set; }

        bool IsStreamError { get; set; }

        /// <summary>
        /// Position is a TimeSpan offset, while AbsolutePosition is a DateTime point in time.
        /// </summary>
        TimeSpan Position { get; }

        DateTime AbsolutePosition { get; }

        RequestedState RequestedState { get; set; }

        double SpeedRatio { get; set; }

        int Volume { get; set; }

        bool HasAudio { get;  set; }

        H264QualityMode QualityMode { get; set; }

        bool IsDewarpEffectSupported { get; }

        DewarpData DewarpData { get; }

        TiltOrientation TiltOrientation { get; set; }

        bool ReuseControl { get; set; }

        TimeSpan? TimeSinceLastFrame { get; }

        bool IsPlayingRecording(RecordingClip otherRecordingClip);

        /// <summary>
        /// Switches the clip and sets the offset in one call; ChangePosition only moves the
        /// position.
        /// </summary>
        void ChangeRecordingClip(RecordingClip newRecordingClip, TimeSpan newPosition);
        void ChangePosition(TimeSpan newPosition);
    }
}
