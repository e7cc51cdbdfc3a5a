using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.ToolBar
{
    /// <summary>
    /// The top toolbar for PlaybackControl.
    /// </summary>
    internal interface IPlaybackToolBarViewModel : IViewModelBase
    {
        /// <summary>
        /// Playback is currently on.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// Speed ratio.
        /// </summary>
        int SpeedRatio { get; set; }

        /// <summary>
        /// Default speed ratio.
        /// </summary>
        int DefaultSpeedRatio { get; }

        /// <summary>
        /// Play/pause command.
        /// </summary>
        ICommand PlayPauseCommand { get; }

        /// <summary>
        /// Command to go to the next recording.
        /// </summary>
        ICommand NextRecordingCommand { get; }

        /// <summary>
        /// Command to go to the previous recording.
        /// </summary>
        ICommand PreviousRecordingCommand { get; }

        /// <summary>
        /// Forwards playback to next frame.
        /// </summary>
        ICommand JumpForwardCommand { get; }

        /// <summary>
        /// Jumps to the previous frame.
        /// </summary>
        ICommand JumpBackwardCommand { get; }

        /// <summary>
        /// The playback toolbar is enabled/disabled.
        /// </summary>
        bool IsEnabled { get; }
    }
}
