/*
 * Starts device restarts in the background. An ordinary device gets a single restart operation
 * through the maintenance operation service. A PritaRo device also affects the devices its
 * related-devices cache returns. For that case, one shared synchronize operation and one lazily
 * created restart task link the restarted device's own operation list with a separate list for
 * each affected device. Every list therefore waits on the same restart, and each affected device
 * then waits to reconnect.
 */
namespace CameraCompanion.Devices.Restart.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using CameraCompanion.Configuration.Operations;
    using CameraCompanion.Devices.CollectionChanges;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Status;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
    using CameraCompanion.Metadata.SystemReady;
    using CameraCompanion.Properties;

    using global::Common;

    internal class RestartService : Restart.IRestartService
    {
        private readonly IDeviceFactory deviceFactory;
        private readonly IProductTypeService productTypeService;
        private readonly INvrRelatedDevicesCacheService nvrRelatedDevicesCacheService;
        private readonly IMaintenanceOperationService maintenanceOperationService;
        private readonly IRestartDeviceOperation restartDeviceOperation;
        private readonly IDeviceStatusService deviceStatusService;
        /// <summary>
        /// Factory for wait operations: given a function that produces the task to wait on and a
        /// progress description, it builds an operation for a device's list.
        /// </summary>
        private readonly Func<Func<Task>, string, IWaitOperation> waitOperationProvider;
        private readonly IDeviceAwaiter deviceAwaiter;
        private readonly ISystemReadyService systemReadyService;
        private readonly IRemovingCancellationProvider removingCancellationProvider;
        /// <summary>
        /// Builds the synchronize operation from the serial numbers it should cover.
        /// </summary>
        private readonly Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider;

        public RestartService(
            IDeviceFactory deviceFactory,
            IProductTypeService productTypeService,
            INvrRelatedDevicesCacheService nvrRelatedDevicesCacheService,
            IMaintenanceOperationService maintenanceOperationService,
            IRestartDeviceOperation restartDeviceOperation,
            IDeviceStatusService deviceStatusService,
            Func<Func<Task>, string, IWaitOperation> waitOperationProvider,
            IDeviceAwaiter deviceAwaiter,
            ISystemReadyService systemReadyService,
            IRemovingCancellationProvider removingCancellationProvider,
            Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider)
        {
            this.deviceFactory = deviceFactory;
            this.productTypeService = productTypeService;
            this.nvrRelatedDevicesCacheService = nvrRelatedDevicesCacheService;
            this.maintenanceOperationService = maintenanceOperationService;
            this.restartDeviceOperation = restartDeviceOperation;
            this.deviceStatusService = deviceStatusService;
            this.waitOperationProvider = waitOperationProvider;
            this.deviceAwaiter = deviceAwaiter;
            this.systemReadyService = systemReadyService;
            this.removingCancellationProvider = removingCancellationProvider;
            this.synchronizeOperationProvider = synchronizeOperationProvider;
        }

        public Task RestartAsync([NotNull] SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // The returned task finishes once the work is dispatched, not when the restart is
            // done: both branches start their operation with FailOnFaulted instead of awaiting it.
            return Task.Run(
                () =>
                    {
                        Log.Info($"Restart {serialNumber}.");
                        // Product type decides the path; only PritaRo devices take the path that
                        // also handles related devices.
                        if (this.productTypeService.Get(serialNumber) == ProductType.PritaRo)
                        {
                            this.RestartNvrAsync(serialNumber).FailOnFaulted();
                        }
                        else
                        {
                            this.maintenanceOperationService.RunAsync(
                                serialNumber,
                                this.restartDeviceOperation).FailOnFaulted();
                        }
                    });
        }

        private async Task RestartNvrAsync([NotNull] SerialNumber serialNumber)
        {
            // Example: if the cache returns devices A and B for serial number N, the list handed
            // to the synchronize operation becomes A, B, N, with the restarted device added last.
            IImmutableList<Device> affectedDevices = await this.nvrRelatedDevicesCacheService.GetAffectedDevicesAsync(serialNumber);
            IImmutableList<SerialNumber> affectedSerialNumbers = affectedDevices.Select(d => d.SerialNumber).ToImmutableList();
            affectedSerialNumbers = affectedSerialNumbers.Add(serialNumber);

            var synchronizeOperation = this.synchronizeOperationProvider(new SynchronizeOperationParameters(affectedSerialNumbers));

            Log.Info($"Restart {serialNumber}. " +
                $"Affected devices: {string.Join(", ", affectedDevices)}.");

            // Lazy makes the restart start only once. The restart operation below and every
            // affected device's wait operation read Value; whichever reads it first creates the
            // task, and the others get that same task. Lazy<Task>'s default mode is thread-safe,
            // which matters because the affected devices run on their own threads.
            var lazyRestartTask = new Lazy<Task>(() => this.CreateRestartOperationAsync(serialNumber));

            // Each affected device's operations are queued on a separate background task and not
            // awaited, so this loop returns immediately.
            foreach (var affectedDevice in affectedDevices)
            {
                this.ExecuteMaintenanceOperationOnAffectedDevice(affectedDevice, synchronizeOperation, lazyRestartTask);
            }

            // The restarted device's own list runs synchronize first and only then triggers the
            // shared restart.
            var deviceOperations = new List<IDeviceOperation>
                                       {
                                           synchronizeOperation,
                                           new DeviceOperation(
                                               (_, __) => lazyRestartTask.Value,
                                               Resources.ConfigurationProgress_NvrRestart),
                                       };

            await this.maintenanceOperationService.RunAsync(
                   serialNumber,
                   deviceOperations.ToArray());
        }

        private void ExecuteMaintenanceOperationOnAffectedDevice(
            Device affectedDevice,
            ISynchronizeOperation synchronizeOperation,
            Lazy<Task> lazyRestartTask)
        {
            // The task is started without awaiting it; its fault handling is left to
            // FailOnFaulted.
            Task.Run(
                async () =>
                    {
                        // Status is read before any operation runs, so the later decision about
                        // waiting uses the status from before the restart.
                        var deviceStatus =
                            this.deviceStatusService.GetStatus(affectedDevice.SerialNumber);

                        // Each affected device joins the shared synchronize step, waits for the
                        // shared restart task, then waits for the device to reconnect.
                        var deviceOperations = new List<IDeviceOperation>
                                                   {
                                                       synchronizeOperation,
                                                       this.waitOperationProvider(
                                                           () => lazyRestartTask.Value,
                                                           Resources
                                                               .ConfigurationProgress_NvrRestart),
                                                       new DeviceOperation(
                                                           (_, ct) =>
                                                           this.WaitForConnectionAndReadyAsync(
                                                               affectedDevice,
                                                               deviceStatus,
                                                               ct),
                                                           Resources
                                                               .ConfigurationProgress_WaitingForDeviceConnectivity)
                                                   };

                        await this.maintenanceOperationService.RunAsync(
                               affectedDevice.SerialNumber,
                               _ => { },
                               deviceOperations.ToArray());
                    }).FailOnFaulted();
        }

        /// <summary>
        /// Waits for an affected device to reconnect and report system ready, but only when it was
        /// Ok or InMaintenance before the restart; any other earlier status skips the wait.
        /// </summary>
        private async Task WaitForConnectionAndReadyAsync(
            Device affectedDevice,
            DeviceStatus deviceStatus,
            CancellationToken ct)
        {
            if (deviceStatus != DeviceStatus.Ok
                && deviceStatus != DeviceStatus.InMaintenance)
            {
                // Nothing to wait for, device should have been OFF prior to restart
                Log.Info($"Wait for {affectedDevice} not needed because of previous connection status: " +
                    $"{deviceStatus}.");
                return;
            }

            var connectionStatus = await this.deviceAwaiter.WaitForDeviceConnectableAsync(affectedDevice.SerialNumber, ct, true);
            // Cancellation is checked again after the wait returns, so a cancelled token ends with
            // OperationCanceledException rather than a warning about the connection status.
            ct.ThrowIfCancellationRequested();

            if (connectionStatus != ConnectionStatus.Ok)
            {
                Log.Warn(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Failed to restart device {0}, not possible to contact device again. " +
                        "Status: {1}",
                        affectedDevice.SerialNumber,
                        connectionStatus));
                return;
            }

            Log.Info($"Successfully restarted device {affectedDevice.SerialNumber}.");
            // The ready wait's result is not checked; this method completes once it returns.
            await this.systemReadyService.WaitAsync(affectedDevice, ct);
        }

        /// <summary>
        /// Runs the restart operation on a device built from the serial number, with a token that
        /// is cancelled if the device is removed. The source is disposed once the restart finishes.
        /// </summary>
        private async Task CreateRestartOperationAsync(SerialNumber serialNumber)
        {
            using (var cts = this.removingCancellationProvider.Create(serialNumber))
            {
                var ct = cts.Token;

                var device = this.deviceFactory.Create(serialNumber);
                await this.restartDeviceOperation.RunAsync(device, ct);
            }
        }
    }
}
