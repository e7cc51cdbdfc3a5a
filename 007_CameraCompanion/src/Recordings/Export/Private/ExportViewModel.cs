/*
 * Runs the timeline export mode for saving recordings: two markers are kept as fractions of
 * DateTimeInterval, mirrored as pixel offsets, and turned into an absolute start and end time for
 * the cameras whose export items are flagged IsExporting. Turning export mode on clears every
 * flag, places the markers and reselects the remembered item. PopulateAsync, run on load, fills
 * two caches that IsExternalExportSupported later reads. ExportAsync gathers clips, may ask for a
 * signature password, runs the export under a progress dialog and then leaves export mode.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Api;
using CameraCompanion.OfflineMode;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.Export.DigitalSignature;
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Recordings.Timeline;
using CameraCompanion.Settings;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Telemetry;
using Common;
using Common.FileSystem;
using Common.Settings;
using Common.Telemetry;

namespace CameraCompanion.Recordings.Export.Private
{
    [SingleInstance]
    internal class ExportViewModel : ViewModelBase, IExportViewModel
    {
        /// <summary>
        /// Pixel width below which the export area counts as small; ExportAreaWidth is compared
        /// against it in IsSmallExportArea.
        /// </summary>
        private const int SmallWidth = 25;

        private readonly IRecordingExportService recordingExportService;
        private readonly IPlaybackService playbackService;
        private readonly IProgressService progressService;
        private readonly Func<Telvonex.Core.Threading.IProgress<double>> progressProvider;
        private readonly IRecordingsDirectorySetting recordingsDirectorySetting;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IRecordingClipService recordingClipService;
        private readonly IShowDigitalSignatureOptions showDigitalSignatureOptions;
        private readonly IViewService viewService;
        private readonly IErrorMessageService errorMessageService;
        private readonly IOfflineState offlineState;
        private readonly Func<IDigitalSignatureDialogViewModel> digitalSignatureDialogProvider;
        private readonly IScheduleAggregator scheduleAggregator;
        private readonly ISaveRecordingsEnabledSetting saveRecordingsEnabledSetting;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IApiService apiService;
        private readonly IDeviceService deviceService;

        /// <summary>
        /// Every item the view has registered, whether or not it is flagged for export;
        /// AddExportItem keeps it free of duplicates by Equals.
        /// </summary>
        private readonly IList<IExportItem> itemsToExport;
        /// <summary>
        /// Maps a camera serial number to the serial number of the device that provides its
        /// recorded video. It is filled by PopulateAsync from parallel tasks, which is why a
        /// concurrent dictionary is used.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, SerialNumber> recordedVideoProviderCache;
        /// <summary>
        /// Maps a recorded video provider serial number to whether it reports the disk-management
        /// API. PopulateAsync fills it after ConfigureAwait(false), so writes may come from pool
        /// threads; a provider whose check threw has no entry.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, bool> hasDiskManagementApiCache;

        /// <summary>
        /// The item last reported by the view, used when export mode is turned on to restore that
        /// item's IsExporting flag instead of defaulting to the first item.
        /// </summary>
        private IExportItem selectedExportItem;

        public ExportViewModel(IRecordingExportService recordingExportService, IPlaybackService playbackService, IProgressService progressService,
            Func<Telvonex.Core.Threading.IProgress<double>> progressProvider, IRecordingsDirectorySetting recordingsDirectorySetting,
            IFileSystemOperations fileSystemOperations, IRecordingClipService recordingClipService, IShowDigitalSignatureOptions showDigitalSignatureOptions,
            IViewService viewService, Func<IDigitalSignatureDialogViewModel> digitalSignatureDialogProvider,
            IScheduleAggregator scheduleAggregator, ILogOutService logOutService, ISaveRecordingsEnabledSetting saveRecordingsEnabledSetting,
            ICurrentUserAccessLevelService currentUserAccessLevelService, IErrorMessageService errorMessageService,
            IOfflineState offlineState, IRecordedVideoProviderService recordedVideoProviderService, IApiService apiService,
            IDeviceService deviceService)
        {
            this.recordingExportService = recordingExportService;
            this.playbackService = playbackService;
            this.progressService = progressService;
            this.progressProvider = progressProvider;
            this.recordingsDirectorySetting = recordingsDirectorySetting;
            this.fileSystemOperations = fileSystemOperations;
            this.recordingClipService = recordingClipService;
            this.showDigitalSignatureOptions = showDigitalSignatureOptions;
            this.viewService = viewService;
            this.digitalSignatureDialogProvider = digitalSignatureDialogProvider;
            this.scheduleAggregator = scheduleAggregator;
            this.saveRecordingsEnabledSetting = saveRecordingsEnabledSetting;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.errorMessageService = errorMessageService;
            this.offlineState = offlineState;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.apiService = apiService;
            this.deviceService = deviceService;

            // Toggles export mode on and off, and can only run while CanExecuteExport holds.
            SaveCommand = new RelayCommand(() => { IsExportModeEnabled = !IsExportModeEnabled; }, () => { return CanExecuteExport; });
            CloseExportModeCommand = new RelayCommand(() => { IsExportModeEnabled = false; });
            // ExportAsync is guarded by CanExport, so it needs export mode on, a non-empty marker
            // range and at least one selected camera the clip service can export.
            ExportCommand = new RelayCommandAsync(ExportAsync, CanExport);
            FirstLeftCommand = new RelayCommand(MoveFirstMarkerLeft);
            FirstRightCommand = new RelayCommand(MoveFirstMarkerRight);
            SecondLeftCommand = new RelayCommand(MoveSecondMarkerLeft);
            SecondRightCommand = new RelayCommand(MoveSecondMarkerRight);
            itemsToExport = new List<IExportItem>();
            // Logging out forces export mode off through HandleLoggingOut, which resets the
            // selection flags.
            logOutService.LoggingOut += HandleLoggingOut;
            CanExportToExternal = false;
            recordedVideoProviderCache = new ConcurrentDictionary<SerialNumber, SerialNumber>();
            hasDiskManagementApiCache = new ConcurrentDictionary<SerialNumber, bool>();
        }

        public RelayCommandAsync ExportCommand { get; }
        public ICommand CloseExportModeCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand FirstLeftCommand { get; }
        public ICommand FirstRightCommand { get; }
        public ICommand SecondLeftCommand { get; }
        public ICommand SecondRightCommand { get; }

        /// <summary>
        /// Example: markers at 10.2 and 30.5 pixels give a width of ceil(20.3) = 21, which is below
        /// 25, so the area is small.
        /// </summary>
        public bool IsSmallExportArea => ExportAreaWidth < SmallWidth;

        public bool IsExportModeEnabled
        {
            get => Get<bool>();
            // Every set, whether it turns the mode on or off, reruns the selection setup, so all
            // IsExporting flags are cleared first and markers are only placed when the new value
            // is true.
            set
            {
                Set(value);
                SetupInitialSelectionArea();
                // Many derived visibility and text properties depend on this flag, so all of them
                // are refreshed rather than a chosen few.
                NotifyAllPropertiesChanged();
            }
        }

        public bool CanExportToExternal
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsExportToExternalChosen
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Visibility ExportControlVisibility => IsExportModeEnabled ? Visibility.Visible : Visibility.Collapsed;
        public Visibility ExportModeVisibility => CanExecuteExport ? Visibility.Visible : Visibility.Collapsed;

        public string SaveRecordingsButtonToolTipText => $"{StringHelper.AddSpaceSuffix(SaveRecordingsText)}{StringHelper.EncloseInParentheses(ExportInputGestureText)}";

        public string SaveRecordingsContextMenuButtonText => StringHelper.AddEllipsisSuffix(SaveRecordingsText);

        /// <summary>
        /// The gesture hint flips with the mode, so the tooltip always describes the action the
        /// shortcut would take next.
        /// </summary>
        public string ExportInputGestureText => IsExportModeEnabled ? Properties.Resources.ExportViewModel_DisableExportInputGesture : Properties.Resources.ExportViewModel_EnableExportInputGesture;

        public DateTime ZoomStart
        {
            get => Get<DateTime>();
            // Zoom bounds feed the outside indicators and the marker nudge step, so every change
            // refreshes all properties.
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public DateTime ZoomEnd
        {
            get => Get<DateTime>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Shown when either marker lies before the visible zoom window, and only while export mode
        /// is on.
        /// </summary>
        public Visibility LeftOutsideIndicatorVisibility =>
            (FirstMarkerTime < ZoomStart || SecondMarkerTime < ZoomStart) && IsExportModeEnabled ?
                Visibility.Visible : Visibility.Collapsed;

        public Visibility RightOutsideIndicatorVisibility =>
            (FirstMarkerTime > ZoomEnd || SecondMarkerTime > ZoomEnd) && IsExportModeEnabled ?
            Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Unlike the single-side indicators this one does not check export mode. The pairs of
        /// comparisons are not symmetric: on the right the second marker may sit exactly on
        /// ZoomEnd, on the left the first marker may sit exactly on ZoomStart.
        /// </summary>
        public Visibility BothMarkersOutsideVisibility =>
            (FirstMarkerTime > ZoomEnd && SecondMarkerTime >= ZoomEnd) ||
            (FirstMarkerTime <= ZoomStart && SecondMarkerTime < ZoomStart) ? Visibility.Visible : Visibility.Collapsed;

        public string SelectedCameraName
        {
            get
            {
                // Takes the first flagged item, so with several cameras selected only one name is
                // returned; SaveInformationMessage uses a separate text in that case.
                IExportItem selectedItem = itemsToExport.FirstOrDefault(i => i.IsExporting);
                return selectedItem != null ? selectedItem.CameraName : string.Empty;
            }
        }

        public string SaveInformationMessage
        {
            get
            {
                // Counts flagged items: more than one gives the several-cameras text, exactly one
                // names that camera, zero gives the no-camera text.
                if (itemsToExport.Count(item => item.IsExporting) > 1)
                {
                    return Properties.Resources.ExportViewModel_SaveRecordingsFromSeveralCameras;
                }
                else if (itemsToExport.Count(item => item.IsExporting) == 1)
                {
                    return Properties.Resources.ExportViewModel_SaveInformation.FormatUI(SelectedCameraName);
                }
                return Properties.Resources.ExportViewModel_NoCameraSelectedForExport;
            }
        }

        public double FirstMarkerPixelPosition
        {
            get => Get<double>();
            set
            {
                // Negative pixel offsets are raised to zero; there is no upper clamp against
                // TimelineWidthInPixels.
                if (value < 0)
                {
                    value = 0;
                }
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public double SecondMarkerPixelPosition
        {
            get => Get<double>();
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public double TimelineWidthInPixels
        {
            get => Get<double>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public double RightMarkerPixelPosition => Math.Max(FirstMarkerPixelPosition, SecondMarkerPixelPosition);

        public double LeftMarkerPixelPosition => Math.Min(FirstMarkerPixelPosition, SecondMarkerPixelPosition);

        /// <summary>
        /// The markers may be in either order, so the absolute difference is taken and rounded up
        /// to whole pixels.
        /// </summary>
        public double ExportAreaWidth =>
            Math.Ceiling(Math.Abs(SecondMarkerPixelPosition - FirstMarkerPixelPosition));

        public double FirstMarkerPosition
        {
            get => Get<double>();
            set
            {
                // Marker positions are fractions of DateTimeInterval and are clamped to [0, 1], so
                // nudges and out-of-range times from ToRelativePosition cannot push a marker past
                // either end.
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 1)
                {
                    value = 1;
                }

                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public double SecondMarkerPosition
        {
            get => Get<double>();
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 1)
                {
                    value = 1;
                }

                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Uses the ordered start and end, so swapped markers still show the earlier time first,
        /// converted to local time.
        /// </summary>
        public string ExportTimeText => Properties.Resources.ExportViewModel_ExportTimeText.FormatUI(
            ExportStartTime.ToLocalTime().ToLongTimeString(), ExportEndTime.ToLocalTime().ToLongTimeString());

        /// <summary>
        /// True when the user has dragged the first marker past the second; export times are still
        /// taken from the minimum and maximum.
        /// </summary>
        public bool IsPositionSwitched => FirstMarkerPosition > SecondMarkerPosition;

        public bool CanEnterExportMode => itemsToExport.Any();

        public DateTimeInterval DateTimeInterval
        {
            get => Get<DateTimeInterval>();
            set
            {
                // The interval is the basis for every position-to-time conversion, so changing it
                // shifts all marker times and refreshes all properties.
                Set<DateTimeInterval>(value);
                NotifyAllPropertiesChanged();
            }
        }

        public TimeSpan MarkerWidth
        {
            get => Get<TimeSpan>();
            set => Set(value);
        }

        private DateTime FirstMarkerTime => ToAbsoluteTime(FirstMarkerPosition);

        private DateTime SecondMarkerTime => ToAbsoluteTime(SecondMarkerPosition);

        /// <summary>
        /// Export bounds use the smaller and larger marker position, so either marker can be the
        /// start.
        /// </summary>
        private DateTime ExportStartTime => ToAbsoluteTime(Math.Min(FirstMarkerPosition, SecondMarkerPosition));

        private DateTime ExportEndTime => ToAbsoluteTime(Math.Max(FirstMarkerPosition, SecondMarkerPosition));

        private string SaveRecordingsText => IsExportModeEnabled ?
                                                Properties.Resources.ViewRecordingsButtonToolTipText :
                                                Properties.Resources.SaveRecordingsButtonToolTipText;

        /// <summary>
        /// Export mode is allowed for administrators, when saving recordings is enabled in
        /// settings, or whenever the app is offline; any one of the three suffices.
        /// </summary>
        private bool CanExecuteExport => currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator ||
                                         saveRecordingsEnabledSetting.Value || offlineState.IsOfflineMode;

        public void SelectedExportItemChanged(IExportItem newExportItem)
        {
            selectedExportItem = newExportItem;
        }

        /// <summary>
        /// Duplicates by Equals are ignored so the state-change handler is never attached twice to
        /// an equal item.
        /// </summary>
        public void AddExportItem(IExportItem exportItemToAdd)
        {
            if (itemsToExport.Any(i => i.Equals(exportItemToAdd)))
            {
                return;
            }
            itemsToExport.Add(exportItemToAdd);
            exportItemToAdd.ExportStateChanged += ExportStateChanged;
        }

        public void RemoveExportItem(IExportItem exportItemToRemove)
        {
            // The handler is detached even if the item was never in the list.
            exportItemToRemove.ExportStateChanged -= ExportStateChanged;
            itemsToExport.Remove(exportItemToRemove);
        }

        public async Task ExportAsync()
        {
            Log.Info("ControlEvent - Export clicked.");
            string password = String.Empty;
            // Playback is paused before anything else so the timeline does not move while the
            // export is prepared.
            playbackService.Pause();

            string exportPath;
            // Falls back to the user's personal folder when the configured recordings directory
            // cannot be created, so the export still has a target path.
            if (fileSystemOperations.CreateDirectoryIfMissing(recordingsDirectorySetting.Value))
            {
                exportPath = recordingsDirectorySetting.Value;
            }
            else
            {
                Log.Error("Could not create directory {0}", recordingsDirectorySetting.Value);
                exportPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // Clips are collected before the signature dialog, so the preparation telemetry in
            // GetClipsToExport is sent even if the dialog is then cancelled.
            Dictionary<Camera, IList<RecordingClip>> clipsToExport = GetClipsToExport();

            // The password dialog only appears for the Asf format and when the signature option is
            // on; otherwise the password stays empty.
            if (showDigitalSignatureOptions.Value && recordingExportService.SelectedExportFormat == ExportFormat.Asf)
            {
                IDigitalSignatureDialogViewModel signatureDialogViewModel = digitalSignatureDialogProvider();
                bool? dialogResult = viewService.ShowDialog<DigitalSignatureDialog>(this, signatureDialogViewModel);
                // Only an explicit false aborts; a null dialog result continues with whatever
                // password the dialog model holds.
                if (dialogResult.HasValue && !dialogResult.Value)
                {
                    // The dialog was cancelled
                    return;
                }

                password = signatureDialogViewModel.Password;
            }

            using (CancellationTokenSource exportCancellationTokenSource = new CancellationTokenSource())
            {
                SendTelemetry();
                // The same progress object is handed to the export and to the progress dialog, so
                // the dialog shows what the export reports.
                var progress = progressProvider();
                Task<ExportResult> exportTask = recordingExportService.ExportRecordingsAsync(
                    clipsToExport,
                    exportPath,
                    password,
                    progress,
                    exportCancellationTokenSource.Token,
                    IsExportToExternalChosen);

                string exportToPath = IsExportToExternalChosen ? Properties.Resources.ExportViewModel_ExternalExport : Properties.Resources.ExportViewModel_Export.FormatUI(exportPath);
                // The dialog gets the token source's Cancel method, so cancelling in the dialog
                // cancels the running export; the using block keeps the source alive until the
                // dialog has finished awaiting.
                ExportResult exportResult = await progressService.ShowProgressDialogAsync(this,
                    exportTask,
                    Properties.Resources.ExportViewModel_Export_Title,
                    exportToPath,
                    null,
                    null,
                    progress,
                    exportCancellationTokenSource.Cancel, false);
                ShowErrorMessage(exportResult);
            }
            // Leaving export mode here runs the selection setup again, which clears every
            // IsExporting flag.
            CloseExportModeCommand.Execute(null);
        }

        public override async Task OnLoadedAsync()
        {
            // Fills the provider and API caches that IsExternalExportSupported needs; until this
            // finishes, external export reports as unsupported.
            await PopulateAsync();
        }

        private void ShowErrorMessage(ExportResult exportResult)
        {
            // Results not listed here, such as success, show no message.
            switch (exportResult)
            {
                case ExportResult.AllExportsFailed:
                    ShowErrorMessage(Properties.Resources.ExportViewModel_Export_Failed);
                    break;
                case ExportResult.OneOrMoreFailed:
                    ShowErrorMessage(Properties.Resources.ExportViewModel_Export_SomeFailed);
                    break;
                case ExportResult.MediaRuntimeException:
                    ShowErrorMessage(Properties.Resources.ExportViewModel_Export_MediaRuntimeException);
                    break;
                case ExportResult.UnusableExternalDisk:
                    ShowErrorMessage(Properties.Resources.ExportViewModel_Export_UnusableExternalDisk);
                    break;
            }
        }

        private void ShowErrorMessage(string message)
        {
            errorMessageService.ShowErrorMessage(this, Properties.Resources.ExportViewModel_Export_Title, message);
        }

        private void SetupInitialSelectionArea()
        {
            // Every flag is cleared on both enable and disable, so a fresh export mode starts with
            // at most one selected item.
            foreach (IExportItem itemToExport in itemsToExport)
            {
                itemToExport.IsExporting = false;
            }

            if (IsExportModeEnabled)
            {
                // Marker times come from the selected camera's current recording clip when it
                // falls inside the zoom window; otherwise they sit one MarkerWidth inside the zoom
                // edges.
                RecordingClip currentClip = GetCurrentClip();

                DateTime exportStartTime = GetExportStartTime(currentClip);

                DateTime exportStopTime = GetExportStopTime(currentClip);

                Log.Info("Export mode enabled start: {0} - stop: {1}", exportStartTime, exportStopTime);

                // Pixel offsets are derived from the relative position, e.g. position 0.25 on a
                // 800-pixel timeline gives 200 pixels.
                FirstMarkerPosition = ToRelativePosition(exportStartTime);
                FirstMarkerPixelPosition = FirstMarkerPosition * TimelineWidthInPixels;

                SecondMarkerPosition = ToRelativePosition(exportStopTime);
                SecondMarkerPixelPosition = SecondMarkerPosition * TimelineWidthInPixels;

                // Restores the previously reported item if it is still registered; otherwise the
                // first registered item is selected and remembered.
                IExportItem lastSelectedExportItem = itemsToExport.FirstOrDefault(it => it == selectedExportItem);
                if (itemsToExport.Any())
                {
                    if (lastSelectedExportItem == null)
                    {
                        selectedExportItem = itemsToExport.First();
                        selectedExportItem.IsExporting = true;
                    }
                    else
                    {
                        lastSelectedExportItem.IsExporting = true;
                    }
                }
            }

            // Computed after the flags are settled, since both checks depend on which items are
            // exporting and on the mode flag.
            CanExportToExternal = IsExternalExportSupported() && CanExport();

            NotifyAllPropertiesChanged();
        }

        private DateTime GetExportStartTime(RecordingClip currentClip)
        {
            // The clip start is used only when it lies in [ZoomStart, ZoomEnd); a null clip or a
            // start outside the window moves the marker one MarkerWidth in from ZoomStart.
            return currentClip != null && currentClip.ClipStartTime >= ZoomStart && currentClip.ClipStartTime < ZoomEnd ?
                                     currentClip.ClipStartTime :
                                     ZoomStart + MarkerWidth;
        }

        private DateTime GetExportStopTime(RecordingClip currentClip)
        {
            // The clip stop is used only when it lies in (ZoomStart, ZoomEnd]; otherwise the
            // marker sits one MarkerWidth in from ZoomEnd.
            return currentClip != null && currentClip.ClipStopTime > ZoomStart && currentClip.ClipStopTime <= ZoomEnd ?
                             currentClip.ClipStopTime :
                             ZoomEnd - MarkerWidth;
        }

        private RecordingClip GetCurrentClip()
        {
            Camera currentCamera = playbackService.SelectedCamera;
            // Returns null when no camera is selected or the aggregator has no schedule for it.
            return currentCamera == null ? null : scheduleAggregator.TryGetSchedule(currentCamera.Id)?.CurrentRecordingClip;
        }

        /// <summary>
        /// Raised by any registered item; external export is reevaluated and a previous choice of
        /// it is dropped once it is no longer possible.
        /// </summary>
        private void ExportStateChanged(object sender, EventArgs e)
        {
            CanExportToExternal = IsExternalExportSupported() && CanExport();
            if (!CanExportToExternal)
            {
                IsExportToExternalChosen = false;
            }
            NotifyAllPropertiesChanged();
        }

        private bool CanExport()
        {
            if (!IsExportModeEnabled)
            {
                return false;
            }

            // Equal or swapped bounds cannot happen after Min and Max except when both markers
            // share a position, which gives an empty interval.
            if (ExportStartTime >= ExportEndTime)
            {
                return false;
            }

            DateTimeInterval exportInterval = new DateTimeInterval(ExportStartTime, ExportEndTime);
            // One selected camera with exportable recordings in the interval is enough; items
            // without a camera are skipped.
            return itemsToExport.Where(item => item.IsExporting).Select(item => item.Camera).Any(
                (camera) => camera != null &&
                recordingClipService.CanExport(camera.Id, exportInterval));
        }

        /// <summary>
        /// Example: interval starting 08:00 lasting 4 hours, position 0.25 gives 1 hour of ticks,
        /// so 09:00.
        /// </summary>
        private DateTime ToAbsoluteTime(double markerPosition)
        {
            long ticksPosition = (long)(markerPosition * DateTimeInterval.Duration.Ticks);
            return DateTimeInterval.Start + TimeSpan.FromTicks(ticksPosition);
        }

        /// <summary>
        /// Example: with the same interval, 10:00 gives 2 / 4 = 0.5; times outside the interval
        /// give values below 0 or above 1, which the marker setters clamp.
        /// </summary>
        private double ToRelativePosition(DateTime position)
        {
            TimeSpan relativeTimeSpan = position - DateTimeInterval.Start;
            return (double)relativeTimeSpan.Ticks / DateTimeInterval.Duration.Ticks;
        }

        private Dictionary<Camera, IList<RecordingClip>> GetClipsToExport()
        {
            // The bounds are read once so the interval and the clip queries all use the same
            // marker state.
            DateTime exportStartTime = ExportStartTime;
            DateTime exportEndTime = ExportEndTime;
            Dictionary<Camera, IList<RecordingClip>> clipsToExport = new Dictionary<Camera, IList<RecordingClip>>();
            if (exportStartTime < exportEndTime)
            {
                DateTimeInterval exportInterval = new DateTimeInterval(exportStartTime, exportEndTime);
                IList<Camera> camerasToExport = GetCamerasExporting();
                int numberOfClips = 0;
                foreach (Camera cameraToExport in camerasToExport)
                {
                    IList<RecordingClip> cameraClips = recordingClipService.GetExportClipsWithinInterval(cameraToExport.Id, exportInterval).ToList();

                    // Cameras with no clips in the interval are left out of the result, but the
                    // telemetry camera count still includes them.
                    if (cameraClips.Any())
                    {
                        numberOfClips += cameraClips.Count;
                        clipsToExport.Add(cameraToExport, cameraClips);
                    }
                }

                var data = TrackData
                    .Create()
                    .AddExportedVideoDuration(exportInterval.Duration.TotalSeconds)
                    .AddNumberOfCamerasExporting(camerasToExport.Count)
                    .AddNumberOfClips(numberOfClips);

                Track.Event(TelemetryCategory.ExportEvent, TelemetryLabel.ExportPreparation, data);
            }

            return clipsToExport;
        }

        private IList<Camera> GetCamerasExporting()
        {
            return itemsToExport.Where(item => item.Camera != null && item.IsExporting).Select(item => item.Camera).ToList();
        }

        private void MoveFirstMarkerLeft()
        {
            // The step scales with the zoom span: a 12-hour zoom gives 43200 / 86400 * 0.005 =
            // 0.0025 of the interval, about 216 seconds when the interval is one day.
            FirstMarkerPosition -= (ZoomEnd - ZoomStart).TotalSeconds / TimeSpan.FromDays(1).TotalSeconds * 0.005;
        }

        private void MoveFirstMarkerRight()
        {
            FirstMarkerPosition += (ZoomEnd - ZoomStart).TotalSeconds / TimeSpan.FromDays(1).TotalSeconds * 0.005;
        }

        private void MoveSecondMarkerLeft()
        {
            SecondMarkerPosition -= (ZoomEnd - ZoomStart).TotalSeconds / TimeSpan.FromDays(1).TotalSeconds * 0.005;
        }

        private void MoveSecondMarkerRight()
        {
            SecondMarkerPosition += (ZoomEnd - ZoomStart).TotalSeconds / TimeSpan.FromDays(1).TotalSeconds * 0.005;
        }

        private void HandleLoggingOut(object sender, EventArgs e)
        {
            // Turning the mode off through the property also clears every item's IsExporting flag.
            IsExportModeEnabled = false;
        }

        private bool IsExternalExportSupported()
        {
            // Each flagged camera is mapped to its cached provider; cameras with no cache entry
            // drop out, and duplicates are merged.
            ImmutableList<SerialNumber> recordedVideoProvidersToCameraSelection = itemsToExport.ToImmutableList().Where(i => i.IsExporting).Select(item =>
                {
                    SerialNumber rvpSerial;
                    return recordedVideoProviderCache.TryGetValue(item.Camera.SerialNumber, out rvpSerial) ? rvpSerial : null;
                })
                .Where(rvp => rvp != null).Distinct().ToImmutableList();

            // Exactly one provider is required: two cameras on the same recorder give 1 and pass,
            // cameras on two recorders give 2, and an empty cache gives 0.
            if (recordedVideoProvidersToCameraSelection.Count != 1)
            {
                Log.Debug($"Cameras do not share one and only one recorded video provider.");
                return false;
            }

            // The single provider must be a known device of product type PritaRo.
            if (!deviceService.TryGetDevice(recordedVideoProvidersToCameraSelection.First(), out CompanionDevice recorder) ||
                recorder.ProductType != Devices.ProductInfo.ProductType.PritaRo)
            {
                Log.Debug($"Could not get recorder from device service.");
                return false;
            }

            // A recorder whose API check failed or has not run has no entry and is treated as
            // unsupported.
            if (!hasDiskManagementApiCache.TryGetValue(recorder.SerialNumber, out bool hasDiskManagementApi))
            {
                Log.Debug($"Couldn't find device in {nameof(hasDiskManagementApiCache)}");
                return false;
            }

            return hasDiskManagementApi;
        }

        private async Task PopulateAsync()
        {
            // Resolves every item's provider in parallel and records the camera-to-provider
            // mapping; the snapshot keeps the loop stable if the list changes meanwhile.
            var itemsToCheckHasDiskApi = await Task.WhenAll(itemsToExport.ToImmutableList().Select(async (item) =>
            {
                Camera camera = item.Camera;
                Device rvp = await recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, CancellationToken.None);
                recordedVideoProviderCache.AddOrUpdate(camera.SerialNumber, rvp.SerialNumber);
                return rvp;
            }));

            // Each distinct provider is asked once about the disk-management API; a VapixException
            // only logs a warning and leaves that provider out of the cache.
            await Task.WhenAll(itemsToCheckHasDiskApi.Distinct().Select(async (Device device) =>
            {
                try
                {
                    bool hasDiskManagementApi = await apiService.IsApiAvailableAsync(device, "disk-management", CancellationToken.None).ConfigureAwait(false);
                    hasDiskManagementApiCache.AddOrUpdate(device.SerialNumber, hasDiskManagementApi);
                }
                catch (Telvonex.Vapix.VapixException ve)
                {
                    Log.Warn($"Couldn't populate disk cache value for {device}. Error: {ve}");
                }
            }));
        }

        private void SendTelemetry()
        {
            // Records whether external export was offered and whether it was chosen at the moment
            // the export starts.
            var data = TrackData
                .Create()
                .AddRecordingExport(CanExportToExternal, IsExportToExternalChosen);

            Track.Event(TelemetryCategory.ExportEvent, TelemetryLabel.TriggerRecordingExport, data);
        }
    }
}
