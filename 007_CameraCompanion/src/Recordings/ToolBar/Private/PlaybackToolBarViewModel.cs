/*
 * Exposes playback commands and a speed slider to the toolbar and forwards each action to the
 * playback service, which owns the real playback state. The slider works in step indices 0 to 6
 * that index speedRatioSteps, and a speed change reaches the service only after a settle delay.
 * IsEnabled is true only when the selected camera's last reported search status is Completed.
 * Those statuses are tracked per camera in a dictionary that the search-status and camera-change
 * handlers share under a lock. Service events are hooked in OnLoaded and unhooked in OnUnloaded,
 * so each load must be paired with an unload.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using CameraCompanion.Cameras;
    using CameraCompanion.Recordings.Playback;
    using Telvonex.UI.Mvvm;

    using PlaybackState = CameraCompanion.Recordings.Playback.PlaybackState;

    internal class PlaybackToolBarViewModel : ViewModelBase, IPlaybackToolBarViewModel
    {
        /// <summary>
        /// Index 3 in speedRatioSteps is normal speed, 1.0.
        /// </summary>
        private const int SpeedRatioMiddleSliderValue = 3; // Represents the middle tick.
        /// <summary>
        /// Milliseconds a slider value must remain the latest before it is sent to the service.
        /// </summary>
        private const int SpeedRatioUpdateDelay = 250;
        private readonly IPlaybackService playbackService;
        private readonly ICommandManagerService commandManagerService;
        private readonly Dictionary<CameraId, SearchStatus> searchStatuses;
        /// <summary>
        /// Each step doubles the one before it, so slider indices 0 to 6 give 1/8x to 8x.
        /// </summary>
        private readonly double[] speedRatioSteps = { 0.125, 0.25, 0.5, 1.0D, 2.0D, 4.0D, 8.0D, };
        /// <summary>
        /// The latest requested ratio, which may not have been sent to the service yet.
        /// </summary>
        private double currentSpeedRatio = 1;

        public PlaybackToolBarViewModel(IPlaybackService playbackService, ICommandManagerService commandManagerService)
        {
            this.playbackService = playbackService;
            this.commandManagerService = commandManagerService;
            searchStatuses = new Dictionary<CameraId, SearchStatus>();

            PlayPauseCommand = new RelayCommand(PlayPause);
            NextRecordingCommand = new RelayCommand(NextRecording);
            PreviousRecordingCommand = new RelayCommand(PreviousRecording);
            JumpForwardCommand = new RelayCommand(JumpForward);
            JumpBackwardCommand = new RelayCommand(JumpBackward);
        }

        public bool IsEnabled { get { return Get<bool>("IsEnabled"); } private set { Set(value, "IsEnabled"); } }
        public bool IsPlaying { get { return playbackService.CurrentState == Playback.PlaybackState.Playing; } }

        public ICommand PlayPauseCommand { get; }
        public ICommand NextRecordingCommand { get; }
        public ICommand PreviousRecordingCommand { get; }
        public ICommand JumpForwardCommand { get; }
        public ICommand JumpBackwardCommand { get; }

        public int SpeedRatio
        {
            // A ratio that is not in the step table reads back as the middle tick.
            get => ConvertSpeedRatioToSlider(currentSpeedRatio);

            set
            {
                // Notify the UI change to prevent any small rounding issues from affecting the appearance
                // of the control (e.g., the needle might not represent the exact value). This notification 
                // should only affect the UI control.
                var speedRatioValue = ConvertSliderToSpeedRatio(value);
                // Stored first, so the delayed check below can tell whether a newer value has
                // arrived since.
                currentSpeedRatio = speedRatioValue;

                if (playbackService.SpeedRatio != speedRatioValue)
                {
                    OnPropertiesChanged(() => SpeedRatio);
                    // This works as a debounce. Moving the slider quickly from 3 through 4 and 5
                    // to 6 schedules three updates, but when they run only the one for 8.0 still
                    // matches currentSpeedRatio, so only that ratio reaches the service.
                    TaskBuilder.Delay(SpeedRatioUpdateDelay)
                        .Then(
                            () =>
                            {
                                if (speedRatioValue == currentSpeedRatio)
                                {
                                    playbackService.SpeedRatio = speedRatioValue;
                                }
                            });
                }
            }
        }

        public int DefaultSpeedRatio => SpeedRatioMiddleSliderValue;

        public override void OnLoaded()
        {
            base.OnLoaded();
            playbackService.CurrentStateChanged += HandleCurrentStateChanged;
            playbackService.SearchStatusUpdated += HandleSearchStatusUpdated;
            playbackService.SelectedCameraChanged += PlaybackServiceOnSelectedCameraChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            playbackService.CurrentStateChanged -= HandleCurrentStateChanged;
            playbackService.SearchStatusUpdated -= HandleSearchStatusUpdated;
            playbackService.SelectedCameraChanged -= PlaybackServiceOnSelectedCameraChanged;
        }

        private void PlayPause()
        {
            // The pause path leaves IsPlaying to HandleCurrentStateChanged, while the play path
            // also notifies at once.
            if (playbackService.CurrentState == Playback.PlaybackState.Playing)
            {
                Log.Info("ControlEvent - Pause");
                playbackService.Pause();
            }
            else
            {
                Log.Info("ControlEvent - Play");
                playbackService.Play();
                OnPropertiesChanged(() => IsPlaying);
            }
        }

        private void NextRecording()
        {
            Log.Info("ControlEvent - NextRecording");
            playbackService.NextRecording();
        }

        private void PreviousRecording()
        {
            Log.Info("ControlEvent - PreviousRecording");
            playbackService.PreviousRecording();
        }

        private void JumpForward()
        {
            Log.Info("ControlEvent - JumpForward");
            playbackService.JumpForward();
        }

        private void JumpBackward()
        {
            Log.Info("ControlEvent - BackForward");
            playbackService.JumpBackward();
        }

        private void HandleSearchStatusUpdated(object sender, SearchStatusEventArgs e)
        {
            // Statuses are kept for every camera, so switching cameras can restore IsEnabled
            // without waiting for a new update.
            lock (searchStatuses)
            {
                searchStatuses[e.CameraId] = e.SearchStatus;
            }

            var selectedCamera = playbackService.SelectedCamera;
            if (selectedCamera == null)
            {
                IsEnabled = false;
            }
            else
            {
                // Updates for cameras other than the selected one are stored but leave IsEnabled
                // unchanged.
                if (selectedCamera.Id == e.CameraId)
                {
                    IsEnabled = e.SearchStatus == SearchStatus.Completed;
                }
            }

            // Asks for command CanExecute states to be re-evaluated now that IsEnabled may have
            // changed.
            commandManagerService.InvalidateRequerySuggested();
        }

        private void HandleCurrentStateChanged(object sender, System.EventArgs e)
        {
            OnPropertiesChanged(() => IsPlaying);
        }

        private double ConvertSliderToSpeedRatio(int value)
        {
            // The slider value is used directly as the index, so anything outside 0 to 6 throws
            // IndexOutOfRangeException.
            return speedRatioSteps[value];
        }

        private int ConvertSpeedRatioToSlider(double value)
        {
            // Uses an exact match; for example, 0.5 gives 2. The table values are exact binary
            // fractions, so a ratio taken from the table always matches.
            for (var stepNr = 0; stepNr < speedRatioSteps.Length; stepNr++)
            {
                if (value == speedRatioSteps[stepNr])
                {
                    return stepNr;
                }
            }

            return SpeedRatioMiddleSliderValue;
        }

        private void PlaybackServiceOnSelectedCameraChanged(object sender, System.EventArgs e)
        {
            var camera = playbackService.SelectedCamera;
            if (camera == null)
            {
                IsEnabled = false;
            }
            else
            {
                lock (searchStatuses)
                {
                    SearchStatus searchStatus;
                    // A camera with no status yet, or with a status other than Completed, leaves
                    // the toolbar disabled.
                    IsEnabled = searchStatuses.TryGetValue(camera.Id, out searchStatus) && searchStatus == SearchStatus.Completed;
                }
            }
        }
    }
}
