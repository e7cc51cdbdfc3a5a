/*
 * Binds a customization settings tab to stored settings: snapshot folder, snapshot and recording
 * toggles, the open-folder toggle and the door station incoming-call ring tone. Folder and file
 * browser view models are watched through property observers. A snapshot path change is written
 * straight to its setting. A ring tone change starts an asynchronous copy through the file
 * repository, which disables the door station controls and shows a wait animation only if the copy
 * takes longer than a second. The ring tone setting changes only through
 * UpdateSoundFilenameSetting, which also notifies the mediator, and play/stop commands share one
 * playing flag that unloading resets.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using NorraRia.Common.Delay;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Browse;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.LiveView.DoorStation.Private;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Properties;
using CameraCompanion.Settings;
using Common.Help;
using Common.Mediating;
using Common.Telemetering;

namespace CameraCompanion.Configuration.Private.Customize
{
    internal class CustomizeControlViewModel : ViewModelBase, ICustomizeControlViewModel
    {
        /// <summary>
        /// Delay before the wait animation appears, so a copy that finishes within one second never
        /// shows it.
        /// </summary>
        private readonly TimeSpan timeBeforeWaitAnimation = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Held as fields so the observers and their registered handlers stay referenced for the
        /// life of the view model.
        /// </summary>
        private readonly PropertyObserver<IFolderBrowserControlViewModel> snapshotPathPropertyObserver;
        private readonly PropertyObserver<IFileBrowserControlViewModel> ringToneFileBrowserPropertyObserver;
        private readonly ISnapshotDirectorySetting snapshotDirectorySetting;
        private readonly IOpenSnapshotFolderSetting openSnapshotFolderSetting;
        private readonly ISnapshotEnabledSetting snapshotEnabledSetting;
        private readonly ISaveRecordingsEnabledSetting saveRecordingsEnabled;
        private readonly IDoorStationIncomingCallRingToneSetting doorStationIncomingCallRingToneSetting;
        private readonly IMediator mediator;
        private readonly IDoorStationClientFileRepository doorStationClientFileRepository;
        private readonly IErrorMessageService errorMessageService;
        private readonly IDelayService delayService;
        private readonly IDispatcherService dispatcherService;
        private readonly ISoundService soundService;

        public CustomizeControlViewModel(
            ISnapshotDirectorySetting snapshotDirectorySetting,
            Func<IFolderBrowserControlViewModel> folderBrowserControlViewModelProvider,
            Func<IFileBrowserControlViewModel> fileBrowserControlViewModelProvider,
            IOpenSnapshotFolderSetting openSnapshotFolderSetting,
            ISnapshotEnabledSetting snapshotEnabledSetting,
            ISaveRecordingsEnabledSetting saveRecordingsEnabled,
            IDoorStationIncomingCallRingToneSetting doorStationIncomingCallRingToneSetting,
            IMediator mediator,
            IDoorStationClientFileRepository doorStationClientFileRepository,
            IErrorMessageService errorMessageService,
            IDelayService delayService,
            IDispatcherService dispatcherService,
            ISoundService soundService)
        {
            this.snapshotDirectorySetting = snapshotDirectorySetting;
            this.openSnapshotFolderSetting = openSnapshotFolderSetting;
            this.snapshotEnabledSetting = snapshotEnabledSetting;
            this.saveRecordingsEnabled = saveRecordingsEnabled;
            this.doorStationIncomingCallRingToneSetting = doorStationIncomingCallRingToneSetting;
            this.mediator = mediator;
            this.doorStationClientFileRepository = doorStationClientFileRepository;
            this.errorMessageService = errorMessageService;
            this.delayService = delayService;
            this.dispatcherService = dispatcherService;
            this.soundService = soundService;

            // The path is seeded from the stored setting before the observer is attached, so
            // SnapshotDirectoryChanged handles later edits.
            SnapshotDirectoryViewModel = folderBrowserControlViewModelProvider();
            SnapshotDirectoryViewModel.Path = snapshotDirectorySetting.Value;
            SnapshotDirectoryViewModel.BrowserDescription = Resources.CustomizeControlViewModel_SnapshotFolderDescription;
            snapshotPathPropertyObserver = new PropertyObserver<IFolderBrowserControlViewModel>(SnapshotDirectoryViewModel);
            snapshotPathPropertyObserver.RegisterHandler(source => source.Path, SnapshotDirectoryChanged);

            RingToneFileBrowserViewModel = fileBrowserControlViewModelProvider();
            RingToneFileBrowserViewModel.FilePath = doorStationIncomingCallRingToneSetting.Value;
            // Standard file dialog filter format, with display text and pattern separated by a
            // pipe, limiting the choice to .wav files.
            RingToneFileBrowserViewModel.Filter = Resources.FileBrowser_Wave_Files + "|*.wav";
            ringToneFileBrowserPropertyObserver = new PropertyObserver<IFileBrowserControlViewModel>(RingToneFileBrowserViewModel);
            // The handler is registered on FileName, but RingToneFileChanged reads FilePath.
            ringToneFileBrowserPropertyObserver.RegisterHandler(source => source.FileName, RingToneFileChanged);

            // Goes through the property setter, but writes nothing at construction: if the stored
            // value is the default, false passes DefaultValue, which equals the stored value; if
            // it differs, true passes FilePath, which was just seeded from that same value. Either
            // way UpdateSoundFilenameSetting returns early.
            IsCustomizedDoorStationRingToneEnabled = doorStationIncomingCallRingToneSetting.Value != doorStationIncomingCallRingToneSetting.DefaultValue;

            // The two CanExecute predicates are exact opposites over IsDoorStationRingTonePlaying,
            // so at most one of Play and Stop is enabled.
            PlayDoorStationSoundCommand = new RelayCommand(ExecutePlayDoorStationSoundFile, () => {
                return !IsDoorStationRingTonePlaying;
            });
            StopDoorStationSoundCommand = new RelayCommand(ExecuteStopPlayingDoorStationSoundFile, () => {
                return IsDoorStationRingTonePlaying;
            });
        }

        public ICommand PlayDoorStationSoundCommand { get; }

        public ICommand StopDoorStationSoundCommand { get; }

        public bool IsSnapshotFunctionEnabled
        {
            get
            {
                return snapshotEnabledSetting.Value;
            }
            set
            {
                // Writes only on a real change, then raises change notification for every property
                // rather than just this one.
                if (snapshotEnabledSetting.Value != value)
                {
                    snapshotEnabledSetting.Value = value;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsSaveRecordingsEnabled
        {
            get
            {
                return saveRecordingsEnabled.Value;
            }
            set
            {
                if (saveRecordingsEnabled.Value != value)
                {
                    saveRecordingsEnabled.Value = value;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public string Title => Resources.CustomizeControl_Title;

        public string TelemetryName => TelemetryResources.CustomizeControl;

        /// <summary>
        /// This tab never reports validation errors.
        /// </summary>
        public int ErrorCount => 0;

        public IFolderBrowserControlViewModel SnapshotDirectoryViewModel { get; }

        public bool IsOpeningSnapshotFolder
        {
            get
            {
                return openSnapshotFolderSetting.Value;
            }
            set
            {
                if (openSnapshotFolderSetting.Value != value)
                {
                    openSnapshotFolderSetting.Value = value;
                }
            }
        }

        public HelpId HelpId => HelpId.TabCustomize;

        /// <summary>
        /// Returns a new empty collection on every read, so this tab never has sub-items.
        /// </summary>
        public ObservableCollection<IConfigurationSubItem> ConfigurationSubItems => new ObservableCollection<IConfigurationSubItem>();

        /// <summary>
        /// The getter always returns null, whatever the setter stored.
        /// </summary>
        public IConfigurationSubItem SelectedConfigurationSubItem { get => null; set => Set(value); }

        public string TrackName => "Customize";

        public bool IsCustomizedDoorStationRingToneEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Turning the option off stores the default ring tone; turning it on restores
                // whatever file the browser currently holds. Both go through
                // UpdateSoundFilenameSetting, so the mediator hears only actual changes.
                UpdateSoundFilenameSetting(!value ? doorStationIncomingCallRingToneSetting.DefaultValue : RingToneFileBrowserViewModel.FilePath);
            }
        }
        public bool IsDoorStationConfigurationDisabled { get => Get<bool>(); set => Set(value); }
        public bool IsDoorStationConfigurationTimeConsuming { get => Get<bool>(); set => Set(value); }
        public bool IsDoorStationRingToneFileError { get => Get<bool>(); set => Set(value); }
        public bool IsDoorStationRingTonePlaying { get => Get<bool>(); set => Set(value); }

        public IFileBrowserControlViewModel RingToneFileBrowserViewModel { get; }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ResetDoorStationCard();
        }

        private void SnapshotDirectoryChanged(IFolderBrowserControlViewModel browserControlViewModel)
        {
            Log.Info("ControlEvent - Snapshot directory changed to {0}", browserControlViewModel.Path);
            snapshotDirectorySetting.Value = browserControlViewModel.Path;
        }

        /// <summary>
        /// The error flag is cleared on every change. An empty path, such as the one written after
        /// a failed save, returns without starting a copy.
        /// </summary>
        private void RingToneFileChanged(IFileBrowserControlViewModel viewModel)
        {
            IsDoorStationRingToneFileError = false;

            if (string.IsNullOrEmpty(viewModel.FilePath))
            {
                return;
            }

            // Not awaited: the copy runs in the background while the handler returns at once.
            DoTimeConsumingConfigurationAsync(
                preparation: () => IsDoorStationConfigurationDisabled = true,
                workAsync: () => CopySoundFileAsync(viewModel.FilePath),
                showWaitAnimation: () => IsDoorStationConfigurationTimeConsuming = true,
                finalization: () =>
                {
                    IsDoorStationConfigurationDisabled = false;
                    IsDoorStationConfigurationTimeConsuming = false;
                }).FailOnFaulted();
        }

        /// <summary>
        /// The animation task starts before preparation, waits timeBeforeWaitAnimation, then calls
        /// showWaitAnimation on a thread-pool thread unless it was cancelled first. Once the work
        /// ends, successfully or not, the timer is cancelled and awaited so the animation cannot
        /// switch on after finalization. Finalization sits in an inner finally, so it still runs if
        /// awaiting the animation task throws.
        /// </summary>
        private async Task DoTimeConsumingConfigurationAsync(Action preparation, Func<Task> workAsync, Action showWaitAnimation, Action finalization)
        {
            using (var animationCancelSource = new CancellationTokenSource())
            {
                CancellationToken cancelToken = animationCancelSource.Token;
                var animationTask = Task.Run(async () =>
                {
                    await delayService.WaitAsync(timeBeforeWaitAnimation, cancelToken);
                    showWaitAnimation();
                }, animationCancelSource.Token);

                try
                {
                    preparation.Invoke();
                    await workAsync.Invoke();
                }
                finally
                {
                    try
                    {
                        animationCancelSource.Cancel();
                        await animationTask;
                    }
                    finally
                    {
                        finalization.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// The default is stored first, so during the copy and after any failure the setting never
        /// points at the chosen file. It switches to the new path only on Success.
        /// </summary>
        private async Task CopySoundFileAsync(string filePath)
        {
            UpdateSoundFilenameSetting(doorStationIncomingCallRingToneSetting.DefaultValue);

            SaveSoundResult result = await doorStationClientFileRepository.SaveSoundAsync(filePath);
            if (result == SaveSoundResult.Success)
            {
                UpdateSoundFilenameSetting(filePath);
            }
            else
            {
                HandleSoundFileSaveResultError(result);
            }
        }

        /// <summary>
        /// Maps each known failure to its own message. Any other result, including values added
        /// later, falls through to the unknown-error text.
        /// </summary>
        private void HandleSoundFileSaveResultError(SaveSoundResult result)
        {
            IsDoorStationRingToneFileError = true;
            string caption = Resources.SomethingWentWrong_Caption;
            string message;
            switch (result)
            {
                case SaveSoundResult.DiskIsFullError:
                    message = Resources.FileCopyErrorMessage_DiskFull;
                    break;
                case SaveSoundResult.FileSharingViolationError:
                    message = Resources.FileCopyErrorMessage_SharingViolation;
                    break;
                case SaveSoundResult.UnauthorizedAccessError:
                    message = Resources.FileCopyErrorMessage_UnauthorizedAccess;
                    break;
                case SaveSoundResult.NotSupportedFormatError:
                    message = Resources.FileCopyErrorMessage_NotValidFile;
                    break;
                default:
                    message = Resources.FileCopyErrorMessage_Unknown;
                    break;

            }
            // The dialog and the cleared browser path are queued on the UI thread, because this
            // method can run after an await.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                errorMessageService.ShowErrorMessage(this, caption, message, true);
                RingToneFileBrowserViewModel.FilePath = string.Empty;
            });

            // A ring tone that is still playing is stopped, since the setting has already been
            // reverted to the default.
            if (IsDoorStationRingTonePlaying)
            {
                ExecuteStopPlayingDoorStationSoundFile();
            }
        }

        /// <summary>
        /// The equality check means repeated writes of the same name send no mediator notification.
        /// For example, resetting to the default when the default is already stored does nothing.
        /// </summary>
        private void UpdateSoundFilenameSetting(string filename)
        {
            if (doorStationIncomingCallRingToneSetting.Value == filename)
            {
                return;
            }

            doorStationIncomingCallRingToneSetting.Value = filename;
            mediator.NotifyNewData(new SoundServiceMediatorData());
        }

        /// <summary>
        /// Re-derives the toggle from the stored setting, dropping any unsaved on/off state.
        /// Through the property setter this can rewrite the setting, which notifies the mediator.
        /// Playback is always stopped, even if nothing is playing.
        /// </summary>
        private void ResetDoorStationCard()
        {
            IsCustomizedDoorStationRingToneEnabled = doorStationIncomingCallRingToneSetting.Value != doorStationIncomingCallRingToneSetting.DefaultValue;
            ExecuteStopPlayingDoorStationSoundFile();
        }

        /// <summary>
        /// Sets the flag that both commands' CanExecute predicates read, disabling Play and
        /// enabling Stop.
        /// </summary>
        private void ExecutePlayDoorStationSoundFile()
        {
            soundService.PlayIncomingCallSound(this);
            IsDoorStationRingTonePlaying = true;
        }

        private void ExecuteStopPlayingDoorStationSoundFile()
        {
            // Also called from error handling and on unload, so it always clears the flag whether
            // or not a sound is playing.
            soundService.StopCallSound(this);
            IsDoorStationRingTonePlaying = false;
        }
    }
}
