/*
 * Formats the SD card selected as storage for one camera, after the user confirms. A status
 * subscription reloads the selected storage whenever this camera becomes configurable or starts
 * loading, and that cached storage drives CanExecute. On execute, the user confirms, then a
 * progress dialog finds every camera recording to the same disk. The command then runs one shared
 * format task through the configuration service for each of those cameras, and queues a refresh
 * for each. Dispose ends the status subscription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using Common.Commands;
using CameraCompanion.Common.Service.Dialog.ContinueWarner;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Properties;
using Common.Telemetering;
using Common.Extensions;
using JetBrains.Annotations;

namespace CameraCompanion.Devices.Storage.SDCard
{
    internal class FormatSDCardCommand : AsyncCommandBase, IFormatSDCardCommand, IDisposable
    {
        private readonly IConfigurationService configurationService;
        private readonly ICameraService cameraService;
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly ISDCardFormatter sdCardFormatter;
        private readonly IDoYouWantToContinueWarner doYouWantToContinueWarner;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IProgressService progressService;
        private readonly ICommandManagerService commandManagerService;
        private readonly IConfigurationErrorHandler configurationErrorHandler;
        private readonly IRefreshCameraOperation refreshCameraOperation;
        /// <summary>
        /// The camera that owns the SD card; both the status filter and the formatter use it.
        /// </summary>
        private readonly CameraId cameraId;
        private readonly IDisposable statusSubscription;

        /// <summary>
        /// Cached by RetrieveSelectedStorageAsync and read by CanExecute and
        /// GetCamerasUsingSelectedStorageAsync; it stays null until the first matching status
        /// notification arrives, so the command cannot execute before then.
        /// </summary>
        private IStorage selectedStorage;
        private bool isLocalStorageSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public override string TrackName { get; } = "Format SD card command";

        public bool IsLocalStorageSelected
        {
            get { return isLocalStorageSelected; }
            // PropertyChanged is raised only when the value actually changes, so repeated reloads
            // of the same storage type do not notify listeners.
            private set
            {
                bool changed = isLocalStorageSelected != value;
                isLocalStorageSelected = value;

                if (changed)
                {
                    OnPropertyChanged(nameof(IsLocalStorageSelected));
                }
            }
        }

        public FormatSDCardCommand(CameraId cameraId, ICameraService cameraService, IConfigurationStatusService configurationStatusService,
            IConfigurationService configurationService, ISDCardFormatter sdCardFormatter, IDoYouWantToContinueWarner doYouWantToContinueWarner,
            ISelectedStorageService selectedStorageService, IProgressService progressService, ICommandManagerService commandManagerService,
            IConfigurationErrorHandler configurationErrorHandler, IRefreshCameraOperation refreshCameraOperation, IDisposer disposer)
            : base()
        {
            this.cameraId = cameraId;
            this.cameraService = cameraService;
            this.configurationStatusService = configurationStatusService;
            this.configurationService = configurationService;
            this.sdCardFormatter = sdCardFormatter;
            this.doYouWantToContinueWarner = doYouWantToContinueWarner;
            this.selectedStorageService = selectedStorageService;
            this.progressService = progressService;
            this.commandManagerService = commandManagerService;
            this.configurationErrorHandler = configurationErrorHandler;
            this.refreshCameraOperation = refreshCameraOperation;

            // Only notifications for this camera pass the filter, and only when it is configurable
            // or in the Loading status. Each one starts a reload that is not awaited, so several
            // reloads can overlap, and whichever finishes last sets the cached storage.
            statusSubscription = configurationStatusService
                .CameraConfigurationStatusChanged
                .Where(n => n.CameraId == cameraId && (n.IsConfigurable || n.Status == Configuration.ConfigurationTasks.ConfigurationStatus.Loading))
                .Subscribe(notification =>
                {
                    RetrieveSelectedStorageAsync().FailOnFaulted();
                });

            // Registers this instance with the disposer under this camera's id, so disposal is
            // tied to that camera.
            disposer.DisposeWhenCameraIsRemoved(this, cameraId);
        }

        public override bool CanExecute(object parameter = null)
        {
            // Every condition must hold: a selected storage exists, it is local device storage, it
            // is connected and not locked, and the camera is configurable.
            return CanSelectedStorageBeFormatted() && configurationStatusService.IsConfigurable(cameraId);
        }

        public override async Task ExecuteAsync(object parameter = null)
        {
            // If the user declines the warning, nothing else runs.
            if (ConfirmFormatSDCard())
            {
                // The result checker treats a null or empty camera list as a failure; the progress
                // service receives it along with the could-not-get-configuration message.
                var camerasUsingSelectedStorage =
                    (await progressService.ShowProgressDialogAsync(GetCamerasUsingSelectedStorageAsync(), Resources.StorageSettings_ProgressTitle,
                        Resources.StorageSettings_Progress, Resources.StorageSettings_CouldNotGetCameraConfiguration,
                        GetCamerasUsingSelectedStorageResultChecker))
                        .ToReadOnlyList();

                // RunOperationOnAffectedCameras calls First() on its input, so this null and empty
                // check keeps an empty list away from it.
                if (camerasUsingSelectedStorage != null && camerasUsingSelectedStorage.Any())
                {
                    // Task.WhenAll enumerates the iterator fully, so the format task, every
                    // configure task and the unawaited refresh calls are all started here.
                    await Task.WhenAll(RunOperationOnAffectedCameras(camerasUsingSelectedStorage, CancellationToken.None));
                }
            }
        }

        public void Dispose()
        {
            statusSubscription?.Dispose();
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool GetCamerasUsingSelectedStorageResultChecker(System.Collections.Generic.IEnumerable<Camera> cameras)
        {
            // A null or empty camera list counts as a failed lookup.
            return cameras != null && cameras.Any();
        }

        private bool CanSelectedStorageBeFormatted()
        {
            return selectedStorage != null && IsLocalStorageSelected && selectedStorage.IsConnected && !selectedStorage.IsStorageLocked;
        }

        private async Task<System.Collections.Generic.IEnumerable<Camera>> GetCamerasUsingSelectedStorageAsync()
        {
            // With nothing selected, no cameras are affected and the format is skipped.
            if (selectedStorage == null)
            {
                return Enumerable.Empty<Camera>();
            }

            if (cameraService.TryGetCamera(cameraId, out Camera camera))
            {
                // Fetches the storage-to-cameras map for this camera's serial number and takes the
                // camera list of the first entry whose key has the same VapixDiskId as the
                // selected storage.
                return (await selectedStorageService.GetSelectedStoragesAsync(camera.SerialNumber))?.FirstOrDefault(disk =>
                    disk.Key.VapixDiskId == selectedStorage.VapixDiskId).Value;
            }

            return Enumerable.Empty<Camera>();
        }

        /// <summary>
        /// A lazy iterator: nothing runs, not even the format, until the caller starts enumerating.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Task<bool>> RunOperationOnAffectedCameras(System.Collections.Generic.IEnumerable<Camera> cameras, CancellationToken ct)
        {
            // The format is started once, and every CameraOperation below returns this same task.
            // With three affected cameras, three configure operations are queued but the disk is
            // formatted only once.
            var formatTask = sdCardFormatter.FormatSDCardAsync(cameraId, ct);

            // Only the first camera gets an error handler, which shows the error dialog for the
            // whole list. The rest use DoNothing, so a failure shows at most one dialog.
            yield return configurationService.ConfigureCameraAsync(cameras.First(), _ => configurationErrorHandler.ShowErrorDialog(cameras),
                new CameraOperation((_, __) => formatTask));

            foreach (var camera in cameras.Skip(1))
            {
                yield return configurationService.ConfigureCameraAsync(camera, Actions.DoNothing, new CameraOperation((_, __) => formatTask));
            }

            // Refresh operations are queued for every affected camera while the iterator is
            // enumerated, without being awaited. Their results are not part of the tasks that
            // ExecuteAsync awaits.
            foreach (var camera in cameras)
            {
                configurationService.ConfigureCameraAsync(camera, Actions.DoNothing, refreshCameraOperation).FailOnFaulted();
            }
        }

        private bool ConfirmFormatSDCard()
        {
            return doYouWantToContinueWarner.Warn(Resources.FormatSDCardTitle, Resources.FormatSDCardWarning,
                TelemetryResources.ConfirmFormat);
        }

        private async Task RetrieveSelectedStorageAsync()
        {
            // Re-reads the selected storage for this camera and caches it.
            selectedStorage = await selectedStorageService.GetSelectedStorageAsync(cameraId);
            IsLocalStorageSelected = selectedStorage is LocalDeviceStorage;
            // CanExecute depends on the cached storage, so the UI is asked to re-query it after
            // each reload.
            commandManagerService.InvalidateRequerySuggested();
        }
    }
}
