using System;
using System.ComponentModel;
using CameraCompanion.Cameras;
using CameraCompanion.Media.Status;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Shared base for playback controls bound to one camera.
    /// </summary>
    internal interface IPlaybackControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        Camera Camera { get; }

        /// <summary>
        /// Gets the position on the NVR, null if no recordings are available.
        /// </summary>
        DateTime? AbsolutePosition { get; }

        /// <summary>
        /// Status overlay that goes with the video control.
        /// </summary>
        IPlaybackStatusControlViewModel StatusControlViewModel { get; }

        IPlaybackVideoControlViewModel PlaybackVideoControlViewModel { get; }

        /// <summary>
        /// Gets a value indicating whether or not the played recording has audio.
        /// </summary>
        bool HasAudio { get; }
    }
}
