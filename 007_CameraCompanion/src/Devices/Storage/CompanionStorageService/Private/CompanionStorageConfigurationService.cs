/*
 * Asks the companion storage service to refresh its configuration for camera devices. The
 * constructor may swap the injected client for one that targets a custom absolute URI from the
 * setting. Start subscribes to mediator installation-progress notifications, and each Completed
 * notification refreshes every camera device at once. RefreshConfigurationAsync refreshes a single
 * device that is found by serial number. Each refresh can be cancelled by device removal or by the
 * caller's token. Errors are logged as warnings instead of being thrown. Dispose ends the
 * subscription made by Start.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Storage;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.CollectionChanges;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Installation;
using Common;
using Common.Mediating;

namespace CameraCompanion.Devices.Storage.CompanionStorageService.Private
{
    /// <summary>
    /// Configuration service for the companion storage service.
    /// </summary>
    [SingleInstance]
    internal class CompanionStorageConfigurationService : ICompanionStorageConfigurationService, IAutoStartedPlugin, IDisposable
    {
        private readonly IDeviceService deviceService;
        private readonly ICompanionStorageClient companionStorageClient;
        private readonly IMediator mediator;
        private readonly IRemovingCancellationProvider removingCancellationProvider;

        private IDisposable wizardCompletedSubscription;

        /// <summary>
        /// Creates and instance of <see cref="CompanionStorageConfigurationService"/>.
        /// </summary>
        public CompanionStorageConfigurationService(IDeviceService deviceService, ICompanionStorageClient companionStorageClient,
            ICompanionStorageServiceSetting setting, IMediator mediator, IRemovingCancellationProvider removingCancellationProvider)
        {
            this.deviceService = deviceService;
            this.companionStorageClient = companionStorageClient;
            this.mediator = mediator;
            this.removingCancellationProvider = removingCancellationProvider;
            // A missing setting value, or a null, empty or whitespace CustomUri, keeps the
            // injected client and its default URI.
            if (String.IsNullOrWhiteSpace(setting.Value?.CustomUri))
            {
                return;
            }

            // Only an absolute URI is accepted. For example, a relative value such as
            // "storage/api" fails here, so a warning is logged and the default client stays in
            // use.
            if (Uri.TryCreate(setting.Value.CustomUri, UriKind.Absolute, out var customUri))
            {
                Log.Info($"Companion storage service configured with custom uri: '{customUri}'");
                // The readonly field is reassigned with the client returned by WithCustomUrl,
                // which is allowed inside the constructor, so every later refresh uses the custom
                // URI.
                this.companionStorageClient = companionStorageClient.WithCustomUrl(customUri);
            }
            else
            {
                Log.Warn($"Companion storage service custom url configuration invalid: '{setting.Value.CustomUri}'. Using default uri for environment.");
            }

        }

        /// <inheritdoc />
        public async Task RefreshConfigurationAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                Log.Info($"Trigger refresh Companion Storage Service configuration for {serialNumber}.");
                // A serial number the device service does not know ends the call with a warning.
                // No exception is thrown and the returned task completes normally.
                if (deviceService.TryGetDevice(serialNumber, out var appDevice) == false)
                {
                    Log.Warn($"Unable to trigger Companion Storage Service refresh, device '{serialNumber}' not in site.");
                    return;
                }
                await RefreshAsync(appDevice, ct);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // The null-conditional call covers a service that is disposed without Start ever
            // having been called.
            wizardCompletedSubscription?.Dispose();
        }

        /// <inheritdoc />
        public void Start()
        {
            Log.Info("Subscribing to add device wizard status completed");
            // Notifications with any other progress value are filtered out. The subscriber does
            // not await the refresh task; it passes the task to FailOnFaulted.
            wizardCompletedSubscription = mediator.DataObservable<InstallationProgressNotification>()
                .Where(n => n.Progress == InstallationProgress.Completed)
                .Subscribe(_ => RefreshAllDevicesAsync().FailOnFaulted());
        }

        private async Task RefreshAllDevicesAsync()
        {
            using (Log.CreateDisposableContext())
            {
                // Reads every ProductType value and keeps the ones for which IsCamera is true. If
                // that set is empty, GetDevices is called with no product types.
                var camerasTypes = Enum.GetValues(typeof(ProductType))
                    .OfType<ProductType>()
                    .Where(p => p.IsCamera())
                    .ToArray();
                Log.Info($"Trigger refresh for any device with product type {string.Join(",", camerasTypes)}.");
                // Select is lazy, so the refreshes start only when WhenAll enumerates them, and
                // then they run concurrently. CancellationToken.None means that only the removal
                // of a device can cancel its refresh.
                var tasks = deviceService.GetDevices(camerasTypes)
                    .Select(d => RefreshAsync(d, CancellationToken.None));
                await Task.WhenAll(tasks);
            }
        }

        private async Task RefreshAsync(CompanionDevice companionDevice, CancellationToken token)
        {
            // Gets a removal cancellation source for this serial number. Both sources are disposed
            // when the method exits, on every path.
            using var removingCts = removingCancellationProvider.Create(companionDevice.SerialNumber);
            // The linked token is cancelled when either the device-removal token or the caller's
            // token is cancelled.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(removingCts.Token, token);
            try
            {
                var response = await companionStorageClient.RefreshConfigurationAsync((string)companionDevice.Id, cts.Token);
                // An error response is logged and the method returns, so the failure does not
                // reach RefreshConfigurationAsync or WhenAll.
                if (response.HasError)
                {
                    Log.Warn($"Refresh for {companionDevice.SerialNumber} failed: '{response.ErrorInfo}'.");
                    return;
                }
                Log.Debug($"Successfully refreshed Companion Storage Service for {companionDevice.SerialNumber}.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to trigger Companion Storage Service for {companionDevice.SerialNumber}: {e}");
            }
        }
    }
}
