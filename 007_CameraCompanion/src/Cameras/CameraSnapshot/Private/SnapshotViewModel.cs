/*
 * Holds the latest snapshot image for one camera. It refreshes that image when the view loads,
 * when the camera's configuration status turns Ok, and when its device status turns Ok. Every
 * refresh goes through TryGetSnapshotAsBitmapAsync with the default size and no cancellation
 * token. Both status subscriptions are handed to the disposer under the camera's id.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.Status;
using JetBrains.Annotations;
using System.Windows.Media;
using Telvonex.Vapix;
using CameraCompanion.Testing.Attributes;

namespace CameraCompanion.Cameras.CameraSnapshot.Private
{
    [UsedImplicitly]
    [ExcludeCodeCoverage]
    [AccessedThroughDependencyInjection]
    internal class SnapshotViewModel : ViewModelBase, ISnapshotViewModel
    {
        [NotNull]
        private readonly ISnapshotService snapshotService;

        [NotNull]
        private readonly Camera camera;

        public SnapshotViewModel(
            [NotNull] Camera camera,
            [NotNull] ISnapshotService snapshotService,
            [NotNull] IDeviceStatusService deviceStatusService,
            [NotNull] IConfigurationStatusService configurationStatusService,
            [NotNull] IDisposer disposer)
        {
            Parameter.RequiresNotNull(camera);

            this.camera = camera;
            this.snapshotService = snapshotService;

            // Filtering here stops other cameras' configuration notifications from triggering
            // fetches. Device status is instead filtered inside HandleStatusChangedAsync.
            var configurationSubscription = configurationStatusService.CameraConfigurationStatusChanged
                .Where(n => n.CameraId == camera.Id && n.Status == ConfigurationStatus.Ok)
                .Subscribe(_ => HandleConfigurationStatusChangedAsync().FailOnFaulted());

            var deviceStatusSubscription = deviceStatusService.StatusChanged
                .Subscribe(n => HandleStatusChangedAsync(n).FailOnFaulted());

            // Registered against the camera id, so the subscriptions' lifetime follows the camera
            // rather than this view model.
            disposer.DisposeWhenCameraIsRemoved(configurationSubscription, camera.Id);
            disposer.DisposeWhenCameraIsRemoved(deviceStatusSubscription, camera.Id);
        }

        public ImageSource Snapshot { get => Get<ImageSource>(); private set => Set(value); }

        public override Task OnLoadedAsync()
        {
            return FetchSnapshotAsync();
        }

        private async Task FetchSnapshotAsync()
        {
            Log.Debug($"Fetching snapshot from camera {camera}");

            try
            {
                var snapshot = await snapshotService
                    .TryGetSnapshotAsBitmapAsync(camera, default);
                // A failed fetch yields null, so the previously shown image stays in place instead
                // of being cleared.
                if (snapshot != null)
                {
                    Snapshot = snapshot;
                }
            }
            catch (VapixException e)
            {
                Log.Warn($"Vapix exception on camera {camera}, {e}");
            }
        }

        private async Task HandleConfigurationStatusChangedAsync()
        {
            await FetchSnapshotAsync();
        }

        private async Task HandleStatusChangedAsync(DeviceStatusChangedNotification notification)
        {
            // Device notifications arrive unfiltered, so only this camera's serial number together
            // with status Ok triggers a refetch.
            if (camera.SerialNumber == notification.SerialNumber && notification.Status == DeviceStatus.Ok)
            {
                await FetchSnapshotAsync();
            }
        }
    }
}
