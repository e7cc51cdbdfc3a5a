/*
 * Builds the recordings view by combining the date picker, playback, camera selection, timeline,
 * toolbar, position, export and volume child view models. It owns none of their logic. It raises
 * all of its own property notifications again when the playback control's HasAudio changes, or
 * when the toolbar's IsPlaying or SpeedRatio changes, so the derived visibilities stay current.
 * The volume indicator receives UpdateVolume as a callback, which forwards volume changes to the
 * playback video control. The height of the camera selection pane is read from a setting when the
 * view model is built and written back by a command. On logout, the timeline zoom and aggregation
 * are reset.
 */
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Media.Audio.Volume;
using CameraCompanion.Recordings.Export;
using CameraCompanion.Recordings.Investigation;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Thumbnails;
using CameraCompanion.Recordings.Timeline;
using CameraCompanion.Recordings.ToolBar;
using CameraCompanion.Sites.LogIn;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Common.Help;
using Common.Telemetry;
using System;
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Recordings.Private
{
    [SingleInstance]
    internal class RecordingsControlViewModel : ViewModelBase, IRecordingsControlViewModel
    {
        private readonly ICameraSelectionControlHeightRecordingsSetting selectionControlHeightSetting;
        private readonly IViewService viewService;
        private readonly Func<Cameras.Camera, IFrameByFrameDialogViewModel> frameByFrameDialogViewModelProvider;
        /// <summary>
        /// Both observers are held in fields, which keeps them reachable for as long as this view
        /// model exists.
        /// </summary>
        private readonly PropertyObserver<IMainPlaybackControlViewModel> propertyObserver;
        private readonly PropertyObserver<IPlaybackToolBarViewModel> playbackStatePropertiesObserver;

        public RecordingsControlViewModel(
            IDatePickerControlViewModel datePickerControlViewModel,
            IMainPlaybackControlViewModel playbackControlViewModel,
            ICameraSelectionControlViewModel cameraSelectionControlViewModel,
            ITimelineControlViewModel timelineControlViewModel,
            IPlaybackToolBarViewModel playbackToolBarViewModel,
            IPlaybackPositionViewModel playbackPositionViewModel,
            IExportViewModel exportViewModel,
            ICameraSelectionControlHeightRecordingsSetting selectionControlHeightSetting,
            IViewService viewService,
            Func<Cameras.Camera, IFrameByFrameDialogViewModel> frameByFrameDialogViewModelProvider,
            Func<Action<int>, IPlaybackVolumeIndicatorViewModel> volumeIndicatorControlViewModelProvider,
            ILogOutService logOutService)
        {
            DatePickerControlViewModel = datePickerControlViewModel;
            PlaybackControlViewModel = playbackControlViewModel;
            CameraSelectionControlViewModel = cameraSelectionControlViewModel;
            TimelineControlViewModel = timelineControlViewModel;
            PlaybackToolBarViewModel = playbackToolBarViewModel;
            PlaybackPositionViewModel = playbackPositionViewModel;
            ExportViewModel = exportViewModel;
            this.selectionControlHeightSetting = selectionControlHeightSetting;
            this.viewService = viewService;
            this.frameByFrameDialogViewModelProvider = frameByFrameDialogViewModelProvider;
            // Created through a factory that receives UpdateVolume, so every volume change from
            // the indicator reaches the current playback video control.
            VolumeIndicatorControlViewModel = volumeIndicatorControlViewModelProvider(UpdateVolume);

            // The command is enabled only while the playback control can take a snapshot.
            ShowFrameStepCommand = new RelayCommand(OpenFrameByFrameDialog, CanOpenFrameByFrameDialog);
            SaveSelectionControlHeightCommand = new RelayCommand(SaveCameraSelectionControlHeight);
            // Only HasAudio is observed here. Its changes re-raise every property, including
            // AudioControlVisibility.
            propertyObserver = new PropertyObserver<IMainPlaybackControlViewModel>(PlaybackControlViewModel).
                RegisterHandler(viewModel => viewModel.HasAudio, vm => NotifyAllPropertiesChanged());
            LoadCameraSelectionControlHeight();

            logOutService.LoggingOut += OnLoggingOut;
            // Either property changing re-raises all properties, because the play, pause,
            // fast-forward and slow-motion visibilities all depend on both of them.
            playbackStatePropertiesObserver = 
                new PropertyObserver<IPlaybackToolBarViewModel>(PlaybackToolBarViewModel)
                    .RegisterHandler(viewModel => viewModel.IsPlaying, ChangePlaybackState)
                    .RegisterHandler(viewModel => viewModel.SpeedRatio, ChangePlaybackState);
        }

        public IDatePickerControlViewModel DatePickerControlViewModel { get; }

        public IMainPlaybackControlViewModel PlaybackControlViewModel { get; }

        public ICameraSelectionControlViewModel CameraSelectionControlViewModel { get; }

        public ITimelineControlViewModel TimelineControlViewModel { get; }

        public IPlaybackToolBarViewModel PlaybackToolBarViewModel { get; }

        public IPlaybackPositionViewModel PlaybackPositionViewModel { get; }

        public IExportViewModel ExportViewModel { get; }

        public ICommand ShowFrameStepCommand { get; }

        public string SelectedCameraName => CameraSelectionControlViewModel.SelectedCameraName;

        public IPlaybackVolumeIndicatorViewModel VolumeIndicatorControlViewModel { get; }

        public Visibility AudioControlVisibility
        {
            get
            {
                // Reading this property has a side effect: each evaluation with audio present
                // pushes the indicator's current volume to the video control.
                if (PlaybackControlViewModel.HasAudio)
                {
                    UpdateVolume(VolumeIndicatorControlViewModel.Volume);
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility FastForwardVisibility
        {
            get
            {
                // Fast-forward, slow motion and play are shown only while playing, and at most one
                // of them at a time. Example: default 1.0 and speed 2.0 shows fast-forward, 0.5
                // shows slow motion and exactly 1.0 shows play.
                if (PlaybackToolBarViewModel.IsPlaying && PlaybackToolBarViewModel.SpeedRatio > PlaybackToolBarViewModel.DefaultSpeedRatio)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility SlowMotionVisibility
        {
            get
            {
                if (PlaybackToolBarViewModel.IsPlaying && PlaybackToolBarViewModel.SpeedRatio < PlaybackToolBarViewModel.DefaultSpeedRatio)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility PlayVisibility
        {
            get
            {
                if (PlaybackToolBarViewModel.IsPlaying && PlaybackToolBarViewModel.SpeedRatio.Equals(PlaybackToolBarViewModel.DefaultSpeedRatio))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility PauseVisibility
        {
            get
            {
                // Pause is the only indicator shown while playback is stopped, whatever the speed
                // ratio.
                return PlaybackToolBarViewModel.IsPlaying
                   ? Visibility.Collapsed
                   : Visibility.Visible;
            }
        }

        public string TrackName => "Recordings view";

        public GridLength CameraSelectionControlHeight
        {
            get => Get<GridLength>();
            set => Set(value);
        }

        public ICommand SaveSelectionControlHeightCommand { get; }

        private void SaveCameraSelectionControlHeight()
        {
            // Stores only the numeric value of the GridLength. On load it comes back as a
            // pixel-unit GridLength.
            selectionControlHeightSetting.Value = CameraSelectionControlHeight.Value;
        }

        private void LoadCameraSelectionControlHeight()
        {
            CameraSelectionControlHeight = new GridLength(selectionControlHeightSetting.Value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Turns export mode off on each load when it can no longer be entered, so the view
            // does not open in a mode that is unavailable.
            if (!ExportViewModel.CanEnterExportMode)
            {
                ExportViewModel.IsExportModeEnabled = false;
            }
        }

        public HelpId HelpId => HelpId.RecordingsView;

        private void OpenFrameByFrameDialog()
        {
            // The play/pause command is a toggle, so it runs only while playing. This makes sure
            // the frame-by-frame dialog opens with playback paused.
            if (PlaybackToolBarViewModel.IsPlaying)
            {
                PlaybackToolBarViewModel.PlayPauseCommand.Execute(null);
            }

            var dialogViewModel = frameByFrameDialogViewModelProvider(PlaybackControlViewModel.Camera);
            // The dialog's own view model receives the current dewarp data, so its frames appear
            // the same way as in the main playback view.
            dialogViewModel.FrameByFrameControlViewModel.DewarpData = PlaybackControlViewModel.DewarpData;

            viewService.ShowDialog<FrameByFrameDialog>(this, dialogViewModel);
        }

        private bool CanOpenFrameByFrameDialog()
        {
            return PlaybackControlViewModel.CanTakeSnapshot();
        }

        private void UpdateVolume(int volume)
        {
            // With no video control, the volume is dropped. The next read of
            // AudioControlVisibility with audio present sends it again.
            if (PlaybackControlViewModel.PlaybackVideoControlViewModel != null)
            {
                PlaybackControlViewModel.PlaybackVideoControlViewModel.Volume = volume;
            }
        }

        private void ChangePlaybackState(IPlaybackToolBarViewModel viewModel)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnLoggingOut(object sender, EventArgs eventArgs)
        {
            // Resets the zoom to 1 and turns timeline aggregation off.
            TimelineControlViewModel.ZoomLevel = 1d;
            TimelineControlViewModel.IsTimelineAggregated = false;
        }
    }
}
