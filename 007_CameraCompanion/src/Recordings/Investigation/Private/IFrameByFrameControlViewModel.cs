/*
 * View model for stepping through recorded frames one at a time. It holds a current Position up to
 * LastFramePosition and the selected FrameItem, with upper and lower thumbnail strips. It offers
 * next, previous, save, retry and close commands, and it exposes dewarp and tilt settings for the
 * shown frame.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.Dewarp;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Media.Snapshot.Result;
using TiltOrientation = CameraCompanion.Cameras.TiltOrientations.TiltOrientation;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal interface IFrameByFrameControlViewModel : ISnapshotVisualizerViewModel
    {
        ICommand NextFrameCommand { get; }
        ICommand PreviousFrameCommand { get; }
        RelayCommandAsync SaveSnapshotCommand { get; }
        ICommand RetryCommand { get; }
        ICommand CloseCommand { get; }
        ObservableCollection<IFrameItemViewModel> UpperThumbnails { get; }
        ObservableCollection<IFrameItemViewModel> LowerThumbnails { get; }
        int Position { get; set; }
        int LastFramePosition { get; }
        IFrameItemViewModel FrameItem { get; set; }
        /// <summary>
        /// IsTranscodingFrames, HasTranscodingError and ProgressValue are settable, so the
        /// transcoding step can report its state into this view model.
        /// </summary>
        bool IsTranscodingFrames { get; set; }
        bool HasTranscodingError { get; set; }
        double ProgressValue { get; set; }
        bool IsDewarpEffectSupported { get; }
        DewarpData DewarpData { get; set; }
        bool IsUsingDigitalPtz { get; }
        TiltOrientation TiltOrientation { get; set; }

        /// <summary>
        /// Indicates whether dewarp-related keyboard capturing needs to be disabled in the App due to the VideoPlayer
        /// capturing the keyboard interactions first.
        /// </summary>
        bool DisableDewarpKeyboardCapturing { get; }
    }
}
