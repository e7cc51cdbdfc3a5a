/*
 * Presents one camera's cloud storage state. It loads the status, the earliest recording and the
 * recording count from the cloud storage service in parallel, works out from the status whether
 * storage counts as enabled, and keeps the camera's display name in step with name updates. A
 * toggle command then activates or deactivates storage, putting the flag back if the service
 * reports failure. The name subscription made in the constructor lasts until Dispose.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.CloudStorage;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Devices.Name;
using static System.Reactive.Linq.Observable;
using static System.ObservableExtensions;

namespace CameraCompanion.Configuration.CloudStorage.Private
{
    internal class CloudStorageCameraViewModel : ViewModelBase, 
        ICloudStorageCameraViewModel
    {
        private readonly ICloudStorageService cloudStorageService;
        private readonly IDisposable subscription;

        public CloudStorageCameraViewModel(
            Camera camera, 
            ICloudStorageService cloudStorageService,
            INameService nameService,
            Func<Camera, ISnapshotViewModel> snapshotViewModelProvider)
        {
            Parameter.RequiresNotNull(camera);

            this.cloudStorageService = cloudStorageService;
            ToggleCloudStorageCommand = new AsyncCommand(HandleToggleCloudStorageAsync);

            SnapshotViewModel = snapshotViewModelProvider(camera);

            Camera = camera;
            // Only notifications whose CameraId matches this camera update Name, so one shared
            // name stream can feed many of these view models.
            subscription = nameService.CameraNameObservable
                .Where(n => n.CameraId == camera.Id)
                .Subscribe(n => Name = n.Name);

            // Populate information about the device in the background
            RefreshAsync().FailOnFaulted();
        }

        public Camera Camera { get; }
        public AsyncCommand ToggleCloudStorageCommand { get; }
        public ISnapshotViewModel SnapshotViewModel { get; }

        public string Name
        {
            get => Get<string>();
            private set => Set(value);
        }

        public CloudStorageStatus CloudStorageStatus
        {
            get => Get<CloudStorageStatus>();
            private set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Unlike the other properties, this setter is public, so a caller can change it before
        /// running the toggle command. The command reads it as the requested state.
        /// </summary>
        public bool CloudStorageIsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public DateTime? EarliestRecording
        {
            get => Get<DateTime?>();
            private set => Set(value);
        }

        public int NumberOfRecordings
        {
            get => Get<int>();
            private set => Set(value);
        }

        public async Task RefreshAsync()
        {
            // IsLoading stays true while the three fetches run together, and the configuration
            // page uses it to skip cameras that are already refreshing. If a fetch throws, the
            // await rethrows, so neither the enabled flag nor IsLoading = false is set.
            IsLoading = true;
            await Task.WhenAll(
                RefreshCloudStorageStatusAsync(),
                RefreshEarliestRecordingAsync(),
                RefreshNumberOfRecordingsAsync());

            // Five statuses count as enabled; any other status gives false.
            CloudStorageIsEnabled =
                CloudStorageStatus == CloudStorageStatus.Running ||
                CloudStorageStatus == CloudStorageStatus.Provisioning ||
                CloudStorageStatus == CloudStorageStatus.Configuring ||
                CloudStorageStatus == CloudStorageStatus.Preparing ||
                CloudStorageStatus == CloudStorageStatus.Installing;

            IsLoading = false;
        }

        public void Dispose()
        {
            subscription.Dispose();
        }

        private async Task RefreshNumberOfRecordingsAsync()
        {
            var result = await cloudStorageService.GetNumberOfRecordingsAsync(Camera, default);
            // When the result carries no value, the previous count is kept rather than reset to
            // zero.
            if (result.TryGetResult(out var numberOfRecordings))
            {
                NumberOfRecordings = numberOfRecordings;
            }
        }

        /// <summary>
        /// Same pattern as the recording count: a result without a value leaves EarliestRecording
        /// unchanged, so it stays null until a value first arrives.
        /// </summary>
        private async Task RefreshEarliestRecordingAsync()
        {
            var result = await cloudStorageService.TryGetEarliestRecordingAsync(Camera, default);
            if (result.TryGetResult(out var earliestRecording))
            {
                EarliestRecording = earliestRecording;
            }
        }

        private async Task RefreshCloudStorageStatusAsync()
        {
            CloudStorageStatus = await cloudStorageService.GetCloudStorageStatusAsync(Camera, default);
        }

        private async Task HandleToggleCloudStorageAsync()
        {
            // CloudStorageIsEnabled already holds the requested state: false asks for deactivation
            // and true asks for activation. On failure the flag is set back to its previous value.
            if (!CloudStorageIsEnabled)
            {
                var success = await cloudStorageService.DeactivateCloudStorageAsync(Camera, default);
                if (!success)
                {
                    CloudStorageIsEnabled = true;
                }
            }
            else
            {
                var success = await cloudStorageService.ActivateCloudStorageAsync(Camera, default);
                if (!success)
                {
                    CloudStorageIsEnabled = false;
                }
            }
        }
    }
}
