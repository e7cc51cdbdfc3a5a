/*
 * Power-cycles one PoE port on an NVR and waits for the devices that the cache reports on that
 * port to become connectable again. RestartPoeAsync reads the device list first, then starts the
 * restart as a device operation and one maintenance-operation wait per device, and awaits them all
 * together inside a logging context. A cancelled device wait becomes a log line instead of an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Delay;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Wrappers.Vapix.Nvr.Poe;
using Common;

namespace CameraCompanion.Devices.Nvr.Poe.Private;

internal class RestartPoeService : IRestartPoeService
{
    /// <summary>
    /// This is the pause between switching the port off and switching it on, and it can be
    /// cancelled through the operation's token.
    /// </summary>
    private static readonly TimeSpan OneSecondDelay = TimeSpan.FromSeconds(1);

    private readonly IConfigurationService configurationService;
    private readonly IMaintenanceOperationService maintenanceOperationService;
    private readonly INvrPoeClientWrapper nvrPoeClientWrapper;
    private readonly IDelayService delayService;
    private readonly INvrRelatedDevicesCacheService nvrRelatedDevicesCacheService;
    private readonly IDeviceAwaiter deviceAwaiter;

    public RestartPoeService(
        IConfigurationService configurationService,
        IMaintenanceOperationService maintenanceOperationService,
        INvrPoeClientWrapper nvrPoeClientWrapper,
        IDelayService delayService,
        INvrRelatedDevicesCacheService nvrRelatedDevicesCacheService,
        IDeviceAwaiter deviceAwaiter)
    {
        this.configurationService = configurationService;
        this.maintenanceOperationService = maintenanceOperationService;
        this.nvrPoeClientWrapper = nvrPoeClientWrapper;
        this.delayService = delayService;
        this.nvrRelatedDevicesCacheService = nvrRelatedDevicesCacheService;
        this.deviceAwaiter = deviceAwaiter;
    }

    /// <summary>
    /// Completes only when the restart and every wait for the devices on the port have finished,
    /// or when the token is cancelled.
    /// </summary>
    public Task RestartPoeAsync(SerialNumber serialNumber, uint port, CancellationToken ct)
    {
        return Log.Context(
            async () =>
            {
                Log.Info($"Restarting PoE on port {port} for {serialNumber}.");

                // This holds the restart task plus one wait per device: two devices on port 3 give
                // three tasks, and an empty port gives only the restart task.
                var usingPortTasks = new List<Task>();

                // This call finishes before the restart task is created, so the list is read while
                // the port still has power.
                var devicesUsingPort = await nvrRelatedDevicesCacheService.GetDevicesUsingPortAsync(serialNumber, port);

                // The lambda's device and token come from whoever runs the operation, not from
                // this method's parameters.
                var restartPortOperation = new DeviceOperation(
                    (device, ct) => PerformRestartAsync(device, port, ct),
                    string.Empty);
                usingPortTasks.Add(configurationService.ConfigureDeviceAsync(serialNumber, restartPortOperation));

                foreach (var connectedDevice in devicesUsingPort)
                {
                    Log.Info($"Found {connectedDevice.Device} on port {port}.");
                    usingPortTasks.Add(WaitForDeviceConnectableAsync(connectedDevice.Device.SerialNumber));
                }

                // Cancelling the token ends this call's wait; the restart and the waits go on, as
                // stopping the restart between off and on would leave the port without power.
                await Task.WhenAll(usingPortTasks).WaitAsync(ct);
            });
    }

    /// <summary>
    /// If setting the port off or the delay fails or is cancelled, the call that sets the port back
    /// on is never made.
    /// </summary>
    private async Task PerformRestartAsync(Device device, uint port, CancellationToken ct)
    {
        Log.Debug($"Setting port {port} on {device} to off.");
        await nvrPoeClientWrapper.SetPortModeAsync(device, port, false, ct);

        await delayService.WaitAsync(OneSecondDelay, ct);

        Log.Debug($"Setting port {port} on {device} to on.");
        await nvrPoeClientWrapper.SetPortModeAsync(device, port, true, ct);
    }

    /// <summary>
    /// Only OperationCanceledException is caught, so a cancelled wait completes normally and does
    /// not fault Task.WhenAll in RestartPoeAsync, while any other exception still does.
    /// </summary>
    private async Task WaitForDeviceConnectableAsync(SerialNumber serialNumber)
    {
        try
        {
            var waitForDeviceConnectableOperation = new DeviceOperation(
                (d, ct) => deviceAwaiter.WaitForDeviceConnectableAsync(d.SerialNumber, ct),
                string.Empty);
            await maintenanceOperationService.RunAsync(serialNumber, Actions.DoNothing, waitForDeviceConnectableOperation);
        }
        catch (OperationCanceledException)
        {
            Log.Info($"Cancelled waiting for connection to {serialNumber}.");
        }
    }
}
