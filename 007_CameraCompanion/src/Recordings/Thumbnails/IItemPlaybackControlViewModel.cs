using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Private;

namespace CameraCompanion.Recordings.Thumbnails
{
    /// <summary>
    /// ViewModel for each camera view in <see cref="IThumbnailsControlViewModel"/> thumbnails control.
    /// </summary>
    internal interface IItemPlaybackControlViewModel : IPlaybackControlViewModel, ISortableCamera, IDisposable
    {
        /// <summary> Gets name of the camera. </summary>
        string CameraName { get; }

        /// <summary>
        /// Playback handled through video is shown.
        /// </summary>
        bool IsShowingVideo { get; }

        /// <summary> Command for <see cref="PlayPauseButton"/> to use. </summary>
        ICommand PlayPauseCommand { get; }
    }
}
