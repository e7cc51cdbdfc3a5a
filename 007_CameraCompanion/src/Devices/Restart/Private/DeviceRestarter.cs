/*
 * Restarts one device and waits for it to come back: it sends the restart request, waits until the
 * device can be connected again, then waits for the system-ready signal. All three steps share one
 * cancellation token. Failures after the request are only logged, so the method completes normally
 * even when the device never returns.
 */
namespace CameraCompanion.Devices.Restart.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using CameraCompanion.Devices.CollectionChanges;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Metadata.SystemReady;
    using CameraCompanion.Wrappers.Vapix.Maintenance;

    internal class DeviceRestarter : IDeviceRestarter
    {
        private readonly IMaintenanceClientWrapper maintenanceClient;
        private readonly IDeviceAwaiter deviceAwaiter;
        private readonly ISystemReadyService systemReadyService;
        private readonly IRemovingCancellationProvider removingCancellationProvider;

        public DeviceRestarter(
            IMaintenanceClientWrapper maintenanceClient,
            IDeviceAwaiter deviceAwaiter,
            ISystemReadyService systemReadyService,
            IRemovingCancellationProvider removingCancellationProvider)
        {
            this.maintenanceClient = maintenanceClient;
            this.deviceAwaiter = deviceAwaiter;
            this.systemReadyService = systemReadyService;
            this.removingCancellationProvider = removingCancellationProvider;
        }

        public async Task RestartAsync([NotNull] Device device, CancellationToken token)
        {
            Parameter.RequiresNotNull(device);

            // The linked token is cancelled either by the caller's token or by the device-removal
            // source for this serial number, so removing the device mid-restart stops the waits.
            // Both sources are disposed when the block ends.
            using (var removingDeviceCts = this.removingCancellationProvider.Create(device.SerialNumber))
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token, removingDeviceCts.Token))
            {
                var ct = cts.Token;

                await this.maintenanceClient.RestartAsync(device, ct);

                var connectionStatus = await this.deviceAwaiter.WaitForDeviceConnectableAsync(device.SerialNumber, ct, false);

                // Without a connection there is no point waiting for system ready, so the method
                // logs and returns here.
                if (connectionStatus != ConnectionStatus.Ok)
                {
                    Log.Warn(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Failed to restart device {0}, not possible to contact device again. " +
                            "Status: {1}",
                            device.SerialNumber,
                            connectionStatus));
                    return;
                }

                // The boolean from the ready wait only chooses between the success and the warning
                // log line.
                if (await this.systemReadyService.WaitAsync(device, ct))
                {
                    Log.Info($"Successfully restarted device {device.SerialNumber}");
                }
                else
                {
                    Log.Warn(
                        $"Failed to get system ready event after restart for: {device.SerialNumber}");
                }
            }
        }
    }
}
